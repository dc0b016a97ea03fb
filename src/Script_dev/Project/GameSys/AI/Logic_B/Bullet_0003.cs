/*
 * Timed area pulse: for param1 seconds it applies impact param0 every param2 seconds to live
 * objects within againstRadius. Objects are searched as friends when param3 is 0 and as foes
 * otherwise.
 */
using System.Collections;
using UnityEngine;

public class Bullet_0003 : Bullet
{
	private float lastTime;

	private float BeginTime;

	private int ImpactId;

	private float FireTime;

	private float TickTime;

	private int targetType;

	private bool fire;

	public Bullet_0003()
	{
	}

	public override void onActive()
	{
		this.BeginTime = 0f;
		// Starting at the interval makes the first tick fire at once; with param1 3 and param2 1,
		// pulses come at about 0, 1, 2 and 3 seconds before removal.
		this.TickTime = this.FireTime;
	}

	public override void onCreate()
	{
		this.lastTime = this.FLOAT(1);
		this.ImpactId = this.INT(0);
		this.FireTime = this.FLOAT(2);
		this.targetType = this.INT(3);
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		this.TickTime += Time.deltaTime;
		this.BeginTime += Time.deltaTime;
		if (this.TickTime >= this.FireTime)
		{
			ArrayList arrayLists = new ArrayList();
			if (this.targetType == 0)
			{
				arrayLists = this.caster.findFriObject(this.getPosition(), this.info.get("againstRadius").floatVal());
			}
			else
			{
				arrayLists = this.caster.findFoeObject(this.getPosition(), this.info.get("againstRadius").floatVal());
			}
			foreach (GameObject array in arrayLists)
			{
				AIObject component = array.GetComponent<AIObject>();
				if (component == null || component.getDeath())
				{
					continue;
				}
				// A missing caster ends the bullet mid-pulse.
				if (this.caster == null)
				{
					Bullet.RemoveBullet(this);
					return;
				}
				ImpactObject impactObject = ImpactObject.NewImpact(this.caster, component, this.ImpactId, this.SkillLevel);
			}
			this.TickTime = 0f;
		}
		// Removal waits until elapsed time strictly exceeds param1.
		if (this.BeginTime <= this.lastTime)
		{
			return;
		}
		Bullet.RemoveBullet(this);
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
