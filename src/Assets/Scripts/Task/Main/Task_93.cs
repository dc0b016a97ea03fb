/*
 * Tracks four boolean progress flags read from task slots 0 to 3 on each refresh, then calls
 * CheckSubmit. The task counts as finished only when all four flags are set.
 */
using UnityEngine;
using System;


public class Task_93 :  Task
{
	/*
	 * Values
	 */

	private bool item0;
	private bool item1;
	private bool item2;
	private bool item3;
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_93 ()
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
		item0 = this.getBool(0);
		item1 = this.getBool(1);
		item2 = this.getBool(2);
		item3 = this.getBool(3);
		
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
		return ( item0 && item1 && item2 && item3);
	}
	

	public override string GetNotice()
	{
		// Counts the set flags to fill the [T0] placeholder. For example, two set flags give a
		// yellow-tagged "2/4".
		int finishCount = 0;
		finishCount += item0?1:0;
		finishCount += item1?1:0;
		finishCount += item2?1:0;
		finishCount += item3?1:0;
		string text = string.Empty;
		
		
		text = notice.Replace("[T0]", "[FFFF00]"+finishCount+"/4[-]");

		return text;
	}

	// Jump
	public override void GoOn ()
	{
		GUISystem.Open("GUICopy");
	}
	
	
}
