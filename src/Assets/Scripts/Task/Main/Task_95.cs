/*
 * Counts progress toward 500 from short slot 0. onRefreshTask copies the value and calls
 * CheckSubmit, IsTaskFinish is true at 500 or more, GetNotice shows the value as count/500, and
 * GoOn jumps to GUICopy.
 */
using UnityEngine;
using System;
using System.Collections;


public class Task_95 :  Task
{
	
	/*
	 * Values
	 */

	private int finishIndex = 0;
	
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_95 ()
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
		finishIndex = this.getShort(0);		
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
		// Any value of 500 or more finishes. The notice is not capped, so a stored 612 shows as
		// 612/500.
		return (finishIndex >= 500);
	}
	

	public override string GetNotice()
	{
		string text = string.Empty;
		
		text = notice.Replace("[T0]", "[FFFF00]"+finishIndex.ToString()+"/500[-]");
		return text;
	}

	// Jump
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList list = new ArrayList();
		list.Add(13);
		list.Add(0);
		GameData.SceneSkip.Skip("GUICopy",list);		
	}
	
	
}
