/*
 * A hero that marches on the level's final target and attacks whatever stands in its way, driven
 * each tick by a think, move and attack state machine. onCreate picks the final target and
 * subscribes to obstacle-death events, which send the AI back to Think so it plans a new path.
 * Think chooses the current target and either attacks or starts along a path; Move follows that
 * path and falls back to Think on arrival, timeout or loss of target. Any lifetime other than -1
 * kills the hero when it runs out.
 */
using UnityEngine;
using System.Collections;

//进攻boss英雄
public class AtkHeroAi : AIObject
{
	public override void onCreate()
	{
		// Without mission data this returns before setting AI_THINK or subscribing to events.
		if (mMissionData == null)
			return;

		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if(gameLevel != null)
		{
			finalTarget = gameLevel.GetFinalTarget();
			
			//实例出圆形
			GameObject circle = null;
			// Camp c0 gets circle 0 and every other camp gets circle 1; the circle is attached
			// under the jiaodi bone, 0.2 up, and scaled by this unit's m_Scale.
			if (gameLevel.mCamp == "c0")
			{
				circle = Generator.GenerateCircle(0);
			}
			else
			{
				circle = Generator.GenerateCircle(1);
			}
			if(circle != null)
			{
				circle.layer = 0;
				circle.transform.parent = transform.Find("Bone/jiaodi");
				circle.transform.localPosition = new Vector3(0 , 0.2f , 0);
				circle.transform.localScale = circle.transform.localScale * this.m_Scale;
			}
		}
		else
		{
			finalTarget = mMissionData.getMainCity();
		}
		ai_state = AI_THINK;
		EventSystem.NotifyEvent("AI_OBSTACLE_DEAD" , new EventDelegate( OnEvent ));
	}
	
	public override void onDestroy()
	{
		EventSystem.RemoveEvent("AI_OBSTACLE_DEAD" , new EventDelegate( OnEvent ));
	}
	
	public void OnEvent( string evt , ArrayList arg )
	{
		switch( evt )
		{
		case "AI_OBSTACLE_DEAD":
		{
			//重新寻路
			ai_state = AI_THINK;
		}
			break;
		}
	}
	
	public override void Think ()
	{
		AIObject nextTarget = findNextTarget();
		if (nextTarget == null)
		{
			curTarget = finalTarget;
		}
		else
		{
			curTarget = nextTarget;
		}
		target = GetHinder(curTarget);
		
		// In range means the gap is below skill range plus the target's controller radius; for
		// example, a range of 2 and a radius of 0.5 attacks under 2.5.
		if( Vector2.Distance(target.getPosition() , getPosition()) < ( readySkill().getRange() + target.GetComponent<CharacterController>().radius) )//距离比技能范围和怪的半径之和小
		{
			useSkill ();
			ai_state = AI_ATTACK;
			return ;
		}
		FindPathByAI(target);
		startMove( path[0] );
		ai_state = AI_MOVE;
	}
	
	public override void Move()
	{
		//如果寻路结果目标是NULL或已死亡，则会到Think，大本营有效，保证大本营死亡仍有AI_THINK
		if (target == null || target.getDeath())
		{
			ai_state = AI_THINK ;
			return ;
		}
		
		if( Vector2.Distance(target.getPosition() , getPosition()) < ( readySkill().getRange() + target.GetComponent<CharacterController>().radius) )//距离比技能范围和怪的半径之和小
		{
			ai_state = AI_ATTACK;
			useSkill ();
			return ;
		}
		
		if(path == null || path.size() == 0)
		{
			ai_state = AI_THINK ;
			return ;
		}
		
		Vector2 des = path[0] ;
		// A waypoint within 0.1 counts as reached and is popped; an emptied path sends the AI back
		// to Think.
		if(Vector2.Distance(des , getPosition() ) < 0.1f )
		{
			path.pop() ;
			if(path.size() == 0)
			{
				ai_state = AI_THINK ;
				return ;
			}
			des = path[0] ;
		}
		startMove( des );
		if(responseTick > responseTime)
		{
			//行走时间大于responseTime认为没找到目标
			ai_state = AI_THINK ;
			responseTick = 0;
			return ;
		}
		responseTick += Time.deltaTime ;
	}
	
	
	public override void onTick ()
	{
		if (caster == null) 
			return ;
		if(getDeath())
		{
			return ;
		}
		
		//英雄存留时间
		if (ExsitTime != -1)
		{
			// -1 means unlimited; once the countdown reaches zero, the hero sets its own HP to 0
			// and goes through the hit path.
			if (ExsitTime <= 0)
			{
				getAtt().HP = 0;
				onBeHit(this);
				return;
			}
			ExsitTime -= Time.deltaTime;
		}
		
		if(!isEndAction())
		{
			return ;
		}

		switch (ai_state) 
		{
		case AI_ATTACK:
			Attack() ;
			break ;
		case AI_THINK:
			Think () ;
			break ;
		case AI_MOVE :
			Move () ;
			break ;
		}
	}
	
	//我被攻击
	public override void onBeHit(AIObject ai)
	{
		base.onBeHit (this);
	}
	
	public override void onDead()
	{
		// Timed heroes die without telling the level.
		if (ExsitTime != -1)
		{
			return;
		}
		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if(gameLevel != null)
		{
			gameLevel.AtkHeroDead(this);
		}
	}
}
