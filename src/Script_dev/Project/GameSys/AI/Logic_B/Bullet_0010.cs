/*
 * Bullet attached to a generated trail effect that follows the caster. It applies one impact to
 * allies and another to enemies that enter its trigger, and it tears itself and the trail down
 * when its lifetime ends or the caster is lost.
 */
using System;
using UnityEngine;

public class Bullet_0010 : Bullet
{
	private float lastTime;

	private float tickTime;

	private int TrailID;

	private int FoeImpactID;

	private int FriImpactID;

	private float Angle;

	private GameObject Trail;

	public Bullet_0010()
	{
	}

	public override void onActive()
	{
	}

	public override void onCreate()
	{
		// Parameter slots: 0 is the foe impact id, 1 the friend impact id, 2 the lifetime in
		// seconds, 3 the trail id and 4 the yaw offset in degrees. An impact id of -1 means no
		// effect on that side.
		this.FoeImpactID = this.INT(0);
		this.FriImpactID = this.INT(1);
		this.lastTime = this.FLOAT(2);
		this.TrailID = this.INT(3);
		this.Angle = this.FLOAT(4);
		float single = this.info.get("againstRadius").floatVal();
		// A collision radius is added only for positive againstRadius values; zero or negative
		// leaves the bullet's collider as it is.
		if (single > 0f)
		{
			Generator.AddBulletRadius(base.gameObject, single);
		}
		this.Trail = Generator.GenerateTrail(this.TrailID);
		// The bullet becomes a child of the trail's "tx_zd_guiji" node at local zero, so it moves
		// along with the trail's animation.
		base.transform.parent = this.Trail.transform.Find("tx_zd_guiji");
		base.transform.localPosition = Vector3.zero;
		// The trail points along the caster's facing, turned Angle degrees about the vertical
		// axis.
		this.Trail.transform.forward = Quaternion.Euler(0f, this.Angle, 0f) * this.caster.transform.forward;
		this.Trail.transform.position = this.caster.getPosition();
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		this.tickTime = this.tickTime + Time.deltaTime;
		if (this.tickTime > this.lastTime || this.caster == null || this.caster.getDeath())
		{
			// The bullet is moved back to the shared container before the trail is destroyed.
			// Otherwise, as a child of the trail, its own GameObject would be destroyed along with
			// it.
			base.transform.parent = Bullet.s_BulletContainer.transform;
			Bullet.RemoveBullet(this);
			UnityEngine.Object.Destroy(this.Trail);
			return;
		}
		this.Trail.transform.position = this.caster.transform.position;
	}

	public override void onTriggerEnter(AIObject ai)
	{
		if (ai == null || ai.getDeath())
		{
			return;
		}
		// Allies get FriImpactID and everyone else gets FoeImpactID. Each side is skipped when its
		// id is -1.
		if (this.caster.isFriend(ai))
		{
			if (this.FriImpactID == -1)
			{
				return;
			}
			ImpactObject impactObject = ImpactObject.NewImpact(this.caster, ai, this.FriImpactID, this.SkillLevel);
		}
		else
		{
			if (this.FoeImpactID == -1)
			{
				return;
			}
			ImpactObject impactObject1 = ImpactObject.NewImpact(this.caster, ai, this.FoeImpactID, this.SkillLevel);
		}
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
