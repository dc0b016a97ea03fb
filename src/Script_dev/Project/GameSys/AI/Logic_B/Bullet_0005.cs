/*
 * Chaining bullet: it chases its target and applies impact param0 once within againstRadius. It
 * then picks another unhit object within param2 of itself, until param1 hits are done or none is
 * left. notargetList holds every object already hit, and moveNode counts hits.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bullet_0005 : Bullet
{
	private Vector2 pos;

	private int impactID;

	private int moveNum;

	private float shootRange;

	private float radius;

	private int isFriend;

	private int moveNode;

	private ArrayList targetList;

	private ArrayList notargetList;

	public Bullet_0005()
	{
		this.targetList = new ArrayList();
		this.notargetList = new ArrayList();
	}

	/// <summary>
	/// Returns the first living object from the search, in the order returned, that is not in
	/// notargetList, or null. A positive param3 searches with findFoeObject, otherwise with
	/// findFriObject.
	/// </summary>
	public AIObject FindNextTarget()
	{
		ArrayList arrayLists;
		if (this.isFriend > 0)
		{
			arrayLists = this.caster.findFoeObject(this.getPosition(), this.shootRange);
		}
		else
		{
			arrayLists = this.caster.findFriObject(this.getPosition(), this.shootRange);
		}
		int count = arrayLists.Count;
		if (count == 0)
		{
			return null;
		}
		for (int i = 0; i < count; i++)
		{
			GameObject item = (GameObject)arrayLists[i];
			AIObject component = item.GetComponent<AIObject>();
			if (component == null || component.getDeath())
			{
				continue;
			}
			if (!this.notargetList.Contains(component))
			{
				return component;
			}
		}
		return null;
	}

	public override void onActive()
	{
		// Needs a target set beforehand; that target is excluded from later picks.
		this.notargetList.Add(this.target);
		this.startMove(this.target.getPosition());
	}

	public override void onCreate()
	{
		this.mSprite.D_Speed = this.getSpeed();
		this.radius = this.info.get("againstRadius").floatVal();
		this.impactID = this.INT(0);
		this.moveNum = this.INT(1);
		this.shootRange = this.FLOAT(2);
		this.isFriend = this.INT(3);
	}

	public override void onDestroy()
	{
	}

	public override void onTick()
	{
		if (this.target != null)
		{
			if ((double)Vector2.Distance(this.target.getPosition(), this.getPosition()) >= (double)this.radius)
			{
				// Re-aims each tick at the target's current position.
				this.startMove(this.target.getPosition());
				return;
			}
			ImpactObject impactObject = ImpactObject.NewImpact(this.caster, this.target, this.impactID, this.SkillLevel);
			this.notargetList.Add(this.target);
			this.target = null;
			this.moveNode++;
			return;
		}
		// With param1 3, the third hit makes moveNode 3, and the next tick removes the bullet.
		if (this.moveNode == this.moveNum)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		AIObject aIObject = this.FindNextTarget();
		if (aIObject == null)
		{
			Bullet.RemoveBullet(this);
			return;
		}
		this.target = aIObject;
	}

	public override void onTriggerEnter(AIObject ai)
	{
	}

	public override void onTriggerExit(AIObject ai)
	{
	}
}
