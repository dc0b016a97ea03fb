/*
 * Command that kills a living character: it stops its movement and action, plays "Dead" or a given
 * action, and marks it dead. It then stays running for as long as the character is flagged dead.
 */
using UnityEngine;

public class DeadCommand : Command 
{
	/// <summary>
	/// -1 selects the "Dead" animation clip; any other value is a SkillAction id.
	/// </summary>
	public int deadAction = -1;

	public DeadCommand()
	{
		CMDTYPE = "Dead";
	}

	public override GC_RESULT onCommand ()
	{
		Animation animation = gameObj.GetComponent<Animation>();
		Charactor charactor = gameObj.GetComponent<Charactor>();

		Movement move = gameObj.GetComponent<Movement>();
		SkillAction action = gameObj.GetComponent<SkillAction>();

		if(charactor.getDeath() == false)
		{
			move.stopMove();
			action.stopAction();

			if(deadAction == -1)
			{
				animation.Play("Dead");
			}else{
				action.startAction(deadAction);
			}
			

			charactor.setDeath();

			return GC_RESULT.GC_RUN;
		}

		// An already dead character gets GC_FAIL, so GameCommand does not keep the command.
		return GC_RESULT.GC_FAIL;
	}

	public override GC_RESULT onTick ()
	{
		Charactor charactor = gameObj.GetComponent<Charactor>();

		if(charactor.getDeath() == true)
		{
			return GC_RESULT.GC_RUN;
		}else{
			return GC_RESULT.GC_OK;
		}
	}
}
