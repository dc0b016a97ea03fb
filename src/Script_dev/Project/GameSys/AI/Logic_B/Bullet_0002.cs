/*
 * Carrier bullet: it flies to where the target stood at activation. On arriving within 0.1 units
 * it spawns the bullet whose id is param0 there, activates it and removes itself in the spawn
 * callback.
 */
using System.Collections;
using UnityEngine;

public class Bullet_0002 : Bullet
{
	private Vector2 pos;

	private int bulletID;

	private ArrayList targetList;

	private int ImpactID;

	private bool isGenerat;

	public Bullet_0002()
	{
	}

	public override void onActive()
	{
		if (this.target != null)
		{
			this.pos = this.target.getPosition();
			this.startMove(this.pos);
		}
	}

	public override void onCreate()
	{
		this.mSprite.D_Speed = 10f;
		this.bulletID = this.INT(0);
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		if (this.isGenerat)
		{
			return;
		}
		Vector3 vector3 = base.transform.position;
		Vector3 vector31 = base.transform.position;
		if ((double)Vector2.Distance(new Vector2(vector3.x, vector31.z), this.pos) >= 0.1)
		{
			return;
		}
		Bullet.NewBullet(this.caster, this.bulletID, this.pos, this.SkillLevel, (Bullet bu) => {
			if (bu != null)
			{
				bu.Active();
			}
			Bullet.RemoveBullet(this);
		});
		// Set straight after NewBullet, so later ticks don't spawn again while the callback is
		// pending or after it has run.
		this.isGenerat = true;
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
