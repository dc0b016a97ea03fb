/*
 * Counts progress toward 5 from byte slot 0. Each refresh copies the value and calls CheckSubmit,
 * IsTaskFinish is true from 5 on, GetNotice shows the value as count/5, and GoOn opens GUICopy
 * with arguments 13 and 2.
 */
using UnityEngine;
using System;
using System.Collections;


public class Task_96 :  Task
{
	
	/*
	 * Values
	 */

	private int finishIndex = 0;
	
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_96 ()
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
		finishIndex = this.getByte(0);		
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
		// A value of 4 shows 4/5 and is not done, while 5 shows 5/5 and is done.
		return (finishIndex >= 5);
	}
	

	public override string GetNotice()
	{
		string text = string.Empty;
		
		text = notice.Replace("[T0]", "[FFFF00]"+finishIndex.ToString()+"/5[-]");
		return text;
	}

	// Jump
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList list = new ArrayList();
		list.Add(13);
		list.Add(2);
		GameData.SceneSkip.Skip("GUICopy",list);		
	}
	
	
}
