/*
 * Reads the gold and jade amounts from task slots 0 and 1 on each refresh and treats the task as
 * finished once both reach 80000. The notice shows each amount against that target.
 */
using UnityEngine;
using System;

public class Task_94 :  Task
{
	/*
	 * Values
	 */

	private int resourceGold = 0;
	private int resourceJade = 0;
	
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_94 ()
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
		resourceGold = getInt(0); 
		resourceJade = getInt(1); 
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
		// Both thresholds are inclusive, so 80000 gold with 79999 jade is still unfinished.
		return resourceGold >= 80000 && resourceJade >= 80000;
	}
	

	public override string GetNotice()
	{
		string text = string.Empty;
		
		text = notice.Replace("[T0]", "[FFFF00]"+resourceGold.ToString()+"/80000\t "+"[-]");
		text = text.Replace("[T1]", "[FFFF00]"+resourceJade.ToString()+"/80000    "+"[-]");
		
		return text;
	}

	// Jump
	public override void GoOn ()
	{
		GUISystem.Open("GUICopy");
	}
	
	
}
