/*
 * Controls a hero on the player's side that chases targets, returns to its spawn point when none
 * remain, and may exist only for a limited time. onCreate records the spawn point and attaches a
 * ground circle whose kind depends on the level's camp. In the level named GameLevel_Defend it
 * also subscribes to DEFEND_BEGIN_FIGHT, which asks the level to create a hero, and onDestroy
 * unsubscribes under the same name check. onTick counts down ExsitTime, then runs Think, Stay,
 * Move or Attack by ai_state. onDead reports the death to the level only for heroes without a time
 * limit.
 */
using UnityEngine;
using System.Collections;

//我方英雄
public class DefHeroAi : AIObject
{
	/// <summary>
	/// Starts at 1, so a fresh hero waits one second in Stay before returning home; Think raises it
	/// to 3 on each new target.
	/// </summary>
	private float HeroStayTime = 1f;
	//瞬间攻击后，防御转为近身防御
	private bool isBehit;

	public override void onCreate ()
	{
		ai_state = AI_THINK ;
		spwanPos = getPosition ();
		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if (gameLevel == null)
			return;
		GameObject circle = null;
		if (gameLevel.mCamp == "c0")
		{
			circle = Generator.GenerateCircle(1);
		}
		else
		{
			circle = Generator.GenerateCircle(0);
		}
		if(circle != null)
		{
			circle.layer = 0;
			circle.transform.parent = transform.Find("Bone/jiaodi");
			circle.transform.localPosition = new Vector3(0 , 0.2f , 0);
			circle.transform.localScale = circle.transform.localScale * this.m_Scale;
		}

		if (gameLevel.name == "GameLevel_Defend")
		{
			EventSystem.NotifyEvent("DEFEND_BEGIN_FIGHT" , new EventDelegate( OnEvent ));
		}
	}

	private void OnEvent( string evt , ArrayList arg )
	{
		switch( evt )
		{
		case "DEFEND_BEGIN_FIGHT":
		{
			GameLevel gameLevel = MainProcedure.GetGameLevel();
			if(gameLevel != null)
			{
				//生成我方英雄
				gameLevel.DefHeroCreate(this);
			}
		}
			break;
		}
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
			HeroStayTime = 3f;
			target = ai;
		}
		if( Vector2.Distance(target.getPosition() , getPosition()) < ( readySkill().getRange() + target.GetComponent<CharacterController>().radius) )//距离比技能范围和怪的半径之和小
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

	public override void Stay ()
	{
		if(HeroStayTime > 0)
		{
			HeroStayTime -= Time.deltaTime;
		}
		else
		{
			if (Vector2.Distance(getPosition(), spwanPos) > 0.1f)
			{
				if (path == null || path.size () == 0)
				{
					ai_state = AI_THINK;
					return ;
				}

				Vector2 des = path[0] ;
				if(Vector2.Distance(getPosition() , des) < 0.1f)
				{
					path.pop();
					if (path.size () == 0)
					{
						ai_state = AI_THINK;
						return ;
					}
					des = path[0] ;
				}
				startMove( des );
			}
		}

		responseTick += Time.deltaTime;
		if (responseTick > this.responseTime ) 
		{		
			ai_state = AI_THINK ;
		}
	}

	public override void onTick ()
	{
		if (caster == null) 
		{
			return ;
		}

		if (getDeath())
		{
			return ;
		}

		//英雄存留时间
		if (ExsitTime != -1)
		{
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
		if (!isBehit)
		{
			isBehit = true;
			// Only the first hit switches radius to hitRadius; later hits leave it unchanged.
			radius = hitRadius;
		}
	}


	public override void onDead()
	{
		if (ExsitTime != -1)
		{
			return;
		}
		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if(gameLevel != null)
		{
			gameLevel.DefHeroDead(this);
		}
	}

	public override void onDestroy()
	{
		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if (gameLevel == null)
			return;

		if (gameLevel.name == "GameLevel_Defend")
		{
			EventSystem.RemoveEvent("DEFEND_BEGIN_FIGHT", new EventDelegate(OnEvent));
		}
	}
}
