/*
 * Trigger component under a Bullet that collects enter, exit and stay contacts with "Human"
 * AIObjects other than the bullet. It delivers them to the Bullet in the next Update, in that
 * order. Each list is emptied after delivery, so each queued contact is passed once.
 */
using UnityEngine;
using System.Collections;

public class BulletRadius : MonoBehaviour {

	public Bullet caster;

	private bool enter = false;
	private ArrayList mEnterTargetArray = new ArrayList();

	private bool exit = false;
	private ArrayList mExitTargetArray = new ArrayList();

	private bool stay = false;
	private ArrayList mStayTargetArray = new ArrayList();

	void Start()
	{	
		// Without a Bullet on the parent this object destroys itself.
		caster = transform.parent.gameObject.GetComponent<Bullet>();
		if (caster == null)
		{
			Destroy(gameObject);
			return;
		}

		// mStayTargetArray starts empty and is emptied on every Update.
		mEnterTargetArray.Clear();
		mExitTargetArray.Clear();
	}
	
	void Update () {

		if (enter == false)
		{
			foreach(AIObject TargetComp in mEnterTargetArray)
			{	
				caster.onTriggerEnter(TargetComp);
			}
			
			mEnterTargetArray.Clear();
		}
		
		if (exit == false)
		{
			foreach(AIObject TargetComp in mExitTargetArray)
			{	
				caster.onTriggerExit(TargetComp);
			}
			
			mExitTargetArray.Clear();
		}
		
		if (stay == false)
		{
			foreach(AIObject TargetComp in mStayTargetArray)
			{	
				caster.onTriggerStay(TargetComp);
			}
			
			mStayTargetArray.Clear();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (caster == null)	return;

		if (other.tag != "Human") return;

		AIObject AITarget = other.gameObject.GetComponent<AIObject>();
		if(AITarget == null) return;
		
		if (other != caster.gameObject.collider)
		{
			enter = true;
			mEnterTargetArray.Add(AITarget);
			enter = false;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (caster == null)	return;
		
		if (other.tag != "Human") return;
		
		AIObject AITarget = other.gameObject.GetComponent<AIObject>();
		if(AITarget == null) return;

		if (other != caster.gameObject.collider)
		{
			exit = true;
			mExitTargetArray.Add(AITarget);
			exit = false;
		}	
	}
	
	/// <summary>
	/// Stay can fire on several physics steps between two Updates, so one target may be queued and
	/// delivered several times in a frame.
	/// </summary>
	void OnTriggerStay(Collider other)
	{		
		if (other.tag != "Human") return;
		
		AIObject AITarget = other.gameObject.GetComponent<AIObject>();
		if(AITarget == null) return;
		
		if (other != caster.gameObject.collider)
		{
			stay = true;
			mStayTargetArray.Add(AITarget);
			stay = false;
		}
	}
}
