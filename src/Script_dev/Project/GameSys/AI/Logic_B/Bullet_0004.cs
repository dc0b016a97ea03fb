/*
 * Piercing bullet: it moves to targetPos at the row's speed and applies impact param0 to each
 * non-friendly, living object it touches, once per object, until its move command ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bullet_0004 : Bullet
{
	private Vector2 pos;

	private int impactID;

	private float length;

	private ArrayList DisableTarget;

	public Bullet_0004()
	{
		this.DisableTarget = new ArrayList();
	}

	public override void onActive()
	{
		this.startMove(this.targetPos);
	}

	public override void onCreate()
	{
		this.mSprite.D_Speed = this.getSpeed();
		float single = this.info.get("againstRadius").floatVal();
		// Only a positive againstRadius adds a hit radius through Generator.
		if (single > 0f)
		{
			Generator.AddBulletRadius(base.gameObject, single);
		}
		this.impactID = this.INT(0);
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		if (this.mCommand.getCurrentCommand() == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
	}

	public override void onTriggerEnter(AIObject ai)
	{
		if (ai == null)
		{
			return;
		}
		if (ai.getDeath())
		{
			return;
		}
		if (ai.isFriend(this.caster))
		{
			return;
		}
		if (this.DisableTarget.Contains(ai))
		{
			return;
		}
		if (this.caster == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		// Recorded before the impact, so this bullet never hits the same object twice.
		this.DisableTarget.Add(ai);
		ImpactObject impactObject = ImpactObject.NewImpact(this.caster, ai, this.impactID, this.SkillLevel);
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
