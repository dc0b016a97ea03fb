/*
 * Homing bullet: Active aims it at the target, and every tick it re-aims at the target's current
 * position. Within 0.3 units it creates the impact whose id is param0 and removes itself.
 */
using UnityEngine;

public class Bullet_0001 : Bullet
{
	private int impact;

	private ImpactObject impactObject;

	public Bullet_0001()
	{
	}

	public override void onActive()
	{
		if (this.target != null)
		{
			Vector2 position = this.target.getPosition();
			this.startMove(position);
		}
	}

	public override void onCreate()
	{
		this.impact = this.INT(0);
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		if (this.target == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		// No current command means movement has stopped, so the bullet is removed rather than left
		// idle.
		if (this.mCommand.getCurrentCommand() == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		Vector2 vector2 = this.target.getPosition();
		if ((double)Vector2.Distance(vector2, this.getPosition()) <= 0.3)
		{
			this.impactObject = ImpactObject.NewImpact(this.caster, this.target, this.impact, this.SkillLevel);
			Bullet.RemoveBullet(this);
			return;
		}
		this.startMove(vector2);
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
