/*
 * Command that stops movement and plays a skill action at a set speed, optionally sliding the
 * object from curPos to tarPos. It stays running until SkillAction reports the action has
 * finished.
 */
using UnityEngine;

public class ActionCommand : Command 
{
	public int actionID;
	public float fireTime;
	public Vector2 curPos = Vector2.zero;
	public Vector2 tarPos = Vector2.zero;
	public bool needMove = false;
	public float actionSpeed = 1.0f;
	public float moveSpeed;
	private float startTime =0.0f;

	public ActionCommand()
	{
		CMDTYPE = "Action";
	}


	public override GC_RESULT onCommand ()
	{
		startTime = Time.realtimeSinceStartup;

		Movement move = gameObj.GetComponent<Movement>();
		SkillAction action = gameObj.GetComponent<SkillAction>();

		move.stopMove();
		action.SetActionSpeed(actionSpeed);
		action.startAction(actionID);

		if(needMove == true)
		{
			// Stretches the action to last as long as the move: distance 6 at moveSpeed 3 gives 2;
			// a moveSpeed of 0 gives an infinite duration.
			action.changeLastTime(Vector2.Distance(curPos, tarPos) / moveSpeed);
			move.startMove(curPos, tarPos, moveSpeed, false);
		}

		return GC_RESULT.GC_RUN;
	}

	public override GC_RESULT onTick ()
	{
		SkillAction action = gameObj.GetComponent<SkillAction>();

		if(action.isAction() == true)
		{
			return GC_RESULT.GC_RUN;
		}

		return GC_RESULT.GC_OK;
	}

	/// <summary>
	/// Measures real time since onCommand against fireTime; before onCommand runs, startTime is 0.
	/// </summary>
	public bool isEndFire()
	{
		return ((Time.realtimeSinceStartup - startTime) > fireTime);
	}
}
