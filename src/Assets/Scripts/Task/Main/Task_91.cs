/*
 * Tracks a one-step goal held in boolean slot 0. onRefreshTask turns the slot into a 0 or 1 count
 * before calling CheckSubmit, IsTaskFinish treats 1 as done, GetNotice shows the count, and GoOn
 * opens the GUICopy scene.
 */
using UnityEngine;
using System;
using System.Collections;


public class Task_91 :  Task
{
	/*
	 * Values
	 */

	private int city2 = 0;
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_91 ()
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
		city2 = (byte)(this.getBool(0)?1:0);
		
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
		return (city2 >= 1);
	}
	

	public override string GetNotice()
	{
		string text = string.Empty;
		
		// Swaps the [T0] placeholder for a yellow count, e.g. "[FFFF00]1/1[-]" once the slot is
		// true and "[FFFF00]0/1[-]" before.
		text = notice.Replace("[T0]", "[FFFF00]"+city2.ToString()+"/1[-]");
		return text;
	}

	// Jump
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList list = new ArrayList();
		list.Add(13);
		list.Add(1);
		GameData.SceneSkip.Skip("GUICopy",list);		
	}
	
	
}
