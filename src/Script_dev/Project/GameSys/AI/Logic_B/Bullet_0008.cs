/*
 * Lobbed bullet: it travels to where the target stood at activation, along a parabola whose peak
 * is the travel distance times param1. It then spawns the bullet whose id is param0 at the landing
 * point and removes itself. It is removed early if the target dies or is null, or if its move
 * command ends.
 */
using UnityEngine;

public class Bullet_0008 : Bullet
{
	private int bulletID;

	private ImpactObject impactObject;

	private float _ParabolHeight;

	private float _ratio;

	private Vector2 _StartPos;

	private Vector2 _EndPos;

	private float _ParabolDist;

	private bool isGenerat;

	public Bullet_0008()
	{
		this._ratio = 2f;
	}

	public override void onActive()
	{
		if (this.target != null)
		{
			Vector2 position = this.target.getPosition();
			this._EndPos = position;
			this.startMove(position);
			this._StartPos = this.mMove.getTransformPos();
			this._ParabolDist = Vector2.Distance(this._StartPos, position);
			// With a distance of 5 and param1 0.5, the peak is 2.5, reached halfway.
			this._ParabolHeight = this._ParabolDist * this._ratio;
		}
	}

	public override void onCreate()
	{
		this.bulletID = this.INT(0);
		this._ratio = this.FLOAT(1);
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
		if (this.target == null || this.target.getDeath())
		{
			Bullet.RemoveBullet(this);
			return;
		}
		if (this.mCommand.getCurrentCommand() == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		if (this.mMove.isMoving())
		{
			float single = Vector2.Distance(this.mMove.getTransformPos(), this._StartPos);
			float single1 = Bullet.ComputerHeight(this._ParabolHeight, this._ParabolDist, single);
			// Height comes from the distance covered since the start, not from elapsed time.
			this.mMove.setDeltaHeight(single1);
		}
		if ((double)Vector2.Distance(this.getPosition(), this._EndPos) >= 0.2)
		{
			return;
		}
		// The callback checks the target and the command again before activating the spawned
		// bullet.
		Bullet.NewBullet(this.caster, this.bulletID, this._EndPos, this.SkillLevel, (Bullet bu1) => {
			Bullet bullet1 = null;
			if (this.target == null || this.target.getDeath())
			{
				Bullet.RemoveBullet(this);
				return;
			}
			if (this.mCommand.getCurrentCommand() == null)
			{
				Bullet.RemoveBullet(this);
				return;
			}
			bullet1 = bu1;
			bullet1.onActive();
			Bullet.RemoveBullet(this);
		});
		this.isGenerat = true;
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
