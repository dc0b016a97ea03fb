/*
 * Trigger component on a child of an AIObject that reports contacts with other "Human" AIObjects
 * to that parent. Entered and exited targets are queued and passed to the caster in the next
 * Update; entries are also passed at once as they happen.
 */
using UnityEngine;
using System.Collections;

public class AIObjectRadius : MonoBehaviour {

	public AIObject caster;

	private bool enter = false;
	private ArrayList mEnterTargetArray = new ArrayList();

	private bool exit = false;
	private ArrayList mExitTargetArray = new ArrayList();
	
	void Start()
	{	
		// Without an AIObject on the parent this object destroys itself, so later callbacks don't
		// run without a caster.
		caster = transform.parent.gameObject.GetComponent<AIObject>();
		if (caster == null || caster.gameObject == null)
		{
			Destroy(gameObject);
			return;
		}

		mEnterTargetArray.Clear();
		mExitTargetArray.Clear();
	}
	
	void Update () {

		// enter is set back to false right after each add, so the queue is emptied on every
		// Update.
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
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (caster == null)	return;
		
		// Skips objects sharing this object's name and the parent itself, so the caster does not
		// sense its own body.
		if (other.gameObject.name == this.gameObject.name)
		{
			return;
		}
		
		if (other.gameObject == this.transform.parent.gameObject)
		{
			return;
		}

		if (other.tag != "Human") return;

		AIObject AITarget = other.gameObject.GetComponent<AIObject>();
		if(AITarget == null) return;

		if (other != this.gameObject.collider)
		{
			enter = true;
			mEnterTargetArray.Add(AITarget);
			enter = false;
			
			caster.onTriggerEnter(AITarget);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (caster == null)	return;
		
		if (other.gameObject.name == this.gameObject.name)
		{
			return;
		}
		
		if (other.tag != "Human")
		{
			return;
		}
		
		AIObject AITarget = other.gameObject.GetComponent<AIObject>();
		if(AITarget == null) return;
		
		// Compares against the caster's collider, where OnTriggerEnter compares against this
		// object's own.
		if (other != caster.gameObject.collider)
		{
			exit = true;
			mExitTargetArray.Add(AITarget);
			exit = false;
		}	
	}
}
