/*
 * Makes the bullet circle its caster on the horizontal plane, turning its offset each tick and
 * placing it at caster position plus offset times radius, until its lifetime runs out or the
 * caster is gone or dead.
 */
using UnityEngine;

public class Bullet_0009 : Bullet
{
	private ImpactObject impactObject;

	private float Speed;

	private float radius;

	private float LastTime;

	private float TickTime;

	private Vector3 Direct;

	private float Angle;

	public Bullet_0009()
	{
		this.Direct = Vector3.zero;
	}

	public override void onActive()
	{
	}

	public override void onCreate()
	{
		// The offset from caster to bullet at creation sets the starting bearing, and its length
		// is later multiplied by radius.
		this.Direct = base.transform.position - this.caster.transform.position;
		this.LastTime = this.FLOAT(1);
		this.Speed = this.getSpeed();
		this.radius = this.info.get("againstRadius").floatVal();
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		if (this.caster == null || this.caster.getDeath() || this.TickTime > this.LastTime)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		this.TickTime = this.TickTime + Time.deltaTime;
		if (this.TickTime > this.LastTime)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		// Speed is in degrees per second around the Y axis; Speed 180 with deltaTime 0.02 turns
		// 3.6 degrees this tick.
		this.Angle = this.Speed * Time.deltaTime;
		this.Direct = Quaternion.Euler(new Vector3(0f, this.Angle, 0f)) * this.Direct;
		Transform position = base.transform;
		Vector3 direct = this.Direct * this.radius;
		Vector3 vector3 = this.caster.transform.position;
		position.position = direct + vector3;
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
