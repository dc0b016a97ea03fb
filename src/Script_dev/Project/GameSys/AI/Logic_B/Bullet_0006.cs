/*
 * Lingering zone: it tracks non-friendly living objects inside its trigger and applies impact
 * param0 to those still alive every param2 seconds. It removes itself once more than param1
 * seconds have passed.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bullet_0006 : Bullet
{
	private int impactID;

	private float preTime;

	private float TickTime;

	private float lastTime;

	private float BeginTime;

	private ArrayList targetList;

	public Bullet_0006()
	{
		this.targetList = new ArrayList();
	}

	public override void onActive()
	{
	}

	public override void onCreate()
	{
		this.impactID = this.INT(0);
		this.lastTime = this.FLOAT(1);
		this.preTime = this.FLOAT(2);
		this.BeginTime = 0f;
	}

	public override void onDestroy()
	{
	}

	public void hitTarget()
	{
		foreach (AIObject target in this.targetList)
		{
			if (target == null || target.getDeath())
			{
				continue;
			}
			ImpactObject impactObject = ImpactObject.NewImpact(this.caster, target, this.impactID, this.SkillLevel);
		}
	}

	public override void onTick()
	{
		this.TickTime += Time.deltaTime;
		this.BeginTime += Time.deltaTime;
		// TickTime starts at 0 and must strictly exceed param2, so the first hit comes one
		// interval after creation, not at once.
		if (this.TickTime > this.preTime)
		{
			this.hitTarget();
			this.TickTime = 0f;
		}
		if (this.BeginTime <= this.lastTime)
		{
			return;
		}
		Bullet.RemoveBullet(this);
	}

	public override void onTriggerEnter(AIObject ai)
	{
		if (ai.isFriend(this.caster))
		{
			return;
		}
		if (ai.getDeath())
		{
			return;
		}
		this.targetList.Add(ai);
	}

	public override void onTriggerExit(AIObject ai)
	{
		// Objects leaving the zone stop being hit.
		if (this.targetList.Contains(ai))
		{
			this.targetList.Remove(ai);
		}
	}
}
