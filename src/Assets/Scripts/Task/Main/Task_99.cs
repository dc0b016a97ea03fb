/*
 * A single-flag task: the boolean in slot 0, read on each refresh before CheckSubmit, decides
 * completion. The notice is returned unchanged, and GoOn opens GUIEmbattleSelector.
 */
using UnityEngine;


public class Task_99 :  Task
{
	/*
	 * Values
	 */

	private bool isfinish = false;
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_99 ()
	{
	}
	
	/*
	 * Methods
	 */

	protected override void BeginTask ()
	{
	}
	
	protected override void onChangeState()
	{
	}
	
	protected override void onRefreshTask ()
	{			
		isfinish = this.getBool(0);
							
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish()
	{
		return isfinish;
	}
	

	public override string GetNotice()
	{
		return notice;
	}

	// Jump
	public override void GoOn ()
	{
		GUISystem.Open("GUIEmbattleSelector");
	}
	
	
}
