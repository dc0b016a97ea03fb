/*
 * Counts progress from byte slot 0 and finishes at 5. The notice shows the count against 5, and
 * GoOn opens the GUIArmy layer.
 */
using System;
using UnityEngine;

public class Task_301:Task{

	private int finishIndex;

	public Task_301()
	{
	}

	protected override void BeginTask()
	{
	}

	protected override void onChangeState()
	{
	}

	protected override void onRefreshTask()
	{
		// Stored before CheckSubmit so the finish test uses this refresh's value.
		finishIndex = getByte(0);
		this.CheckSubmit();
	}

	protected override void onTickTask()
	{
	}

	protected override void EndTask()
	{
	}
	
	
	public override bool IsTaskFinish()
	{
		return finishIndex >= 5;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		name = notice.Replace("[T0]","[FFFF00]"+finishIndex+"/5[-]");
		return name;
	}

	public override void GoOn()
	{
		GUISystem.Open("GUIArmy");
	}
}
