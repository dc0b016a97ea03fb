/*
 * Runs the same seek, attack and return-to-spawn state machine as the personal boss, with two
 * additions. Every second, while alive and once its current action has ended, it applies impact
 * 180101 to itself before dispatching the current state. Each hit also reports the HP lost since
 * the previous hit to the world boss mission, using CurrentHp as the last seen value. The first
 * hit that leaves HP at or below zero triggers onBuildDestroy.
 */
using UnityEngine;

public class AI_WorldBoss : AIObject
{
	private bool isEnter = false;
	private float HeroStayTime = 3f;
	/// <summary>
	/// HP as seen at creation or after the last hit; onBeHit subtracts the current HP from it to
	/// measure damage.
	/// </summary>
	private int CurrentHp = 0;
	private float ImpactTick = 0;
	private float ImpactCD = 1;

	public override void onCreate ()
	{
		//实例出圆形
		GameObject circle = Generator.GenerateCircle(0);
		if(circle != null)
		{
			circle.layer = 0;
			circle.transform.parent = transform.Find("Bone/jiaodi");
			circle.transform.localPosition = new Vector3(0 , 0.2f , 0);
			circle.transform.localScale = circle.transform.localScale * this.m_Scale;
		}
		
		ai_state = AI_THINK;
		spwanPos = getPosition ();
		CurrentHp = attribute.HP;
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
		
		if(!isEndAction())
		{
			return ;
		}
		
		if(getDeath())
		{
			return ;
		}

		ImpactTick += Time.deltaTime;
		if (ImpactTick >= ImpactCD)
		{
			// The timer resets to zero instead of subtracting ImpactCD, so any overshoot is
			// dropped: 0.98 plus a 0.05 frame gives 1.03, the impact fires, and the next second
			// counts from 0.
			ImpactTick = 0;
			ImpactObject.NewImpact(this, this, 180101,1);
		}

	
		switch (ai_state) 
		{
		case AI_STAY:
			Stay () ;
			break ;
		case AI_ATTACK:
			Attack () ;
			break;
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
	
	public override void onBeHit (AIObject ai)
	{
		base.onBeHit (ai);
		// For example, CurrentHp 500 and HP 420 after base.onBeHit adds 80, and 420 then becomes
		// the new baseline.
		GameData.Mission.WorldBossMission.AddDamage(CurrentHp - attribute.HP);
		CurrentHp = attribute.HP;
		if(attribute.HP <= 0 && !isEnter) //怪物血量<0
		{
			isEnter = true;
			MainProcedure.GetGameLevel().onBuildDestroy( gameObject ) ;
		}
	}
}
