/*
 * Small monster AI: onCreate records the spawn point, Think keeps or finds a live target and
 * chooses attack, move or stay, and onTick runs the current state only after the previous action
 * has ended.
 */
using UnityEngine;

//小怪物AI
public class DefNormalAi : AIObject
{
	//瞬间攻击后，防御转为近身防御
	private bool isBehit;

	public override void onCreate ()
	{
		ai_state = AI_THINK ;
		spwanPos = getPosition ();
	}

	public override void Think ()
	{
		//当前目标不存在或已经死亡
		if (target == null || target.getDeath())
		{
			AIObject ai = findNextTarget();
			//找不到新目标
			if(ai == null)
			{	
				//认为返回出生点
				if (Vector2.Distance(getPosition(), spwanPos) < 0.1f) //已经到达出生点
				{
					ai_state = AI_STAY;
					return ;
				}
				else
				{
					//寻路、返回出生点
					FindPathByPos(spwanPos);
					ai_state = AI_STAY;
					return ;
				}
			}
			//找到新目标
			target = ai;
		}
		if( Vector2.Distance(target.getPosition() , getPosition()) < (readySkill().getRange() +  target.GetComponent<CharacterController>().radius ) )//距离比技能范围和怪的半径之和小
		{
			useSkill ();
			ai_state  = AI_ATTACK ;
			return ;
		}

		if ( FindPathByAI(target) )
		{
			ai_state = AI_MOVE;
			startMove( path[0] );
			return ;
		}
		ai_state = AI_STAY;
	}



	public override void onTick ()
	{
		if (caster == null) 
		{
			return ;
		}

		if(!isEndAction())
		{
			return ;
		}

		if(getDeath())
		{
			return ;
		}

		switch (ai_state) 
		{
		case AI_ATTACK:
			Attack() ;
			break ;
		case AI_STAY:
			Stay () ;
			break ;
		case AI_MOVE :
			Move () ;
			break;
		case AI_THINK:
			Think () ;
			break ;
		default:
			break;
		}
	}

	//我被攻击
	public override void onBeHit(AIObject ai)
	{
		base.onBeHit (ai);
		// Only the first hit switches the radius to hitRadius; later hits leave it unchanged.
		if (!isBehit)
		{
			isBehit = true;
			radius = hitRadius;
		}
	}
}
