/*
 * Counts progress from byte slot 0 and finishes at 5, showing the count against 5. GoOn sets copy
 * battle mode and skips to the GUICopy scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class Task_304:Task{
	
	private int finishIndex;
	
	public Task_304()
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
		GameData.Invade.battleMode = GDInvade.modeCopy;
		// The skip receives the arguments 7 and 2.
		ArrayList argv = new ArrayList(){7,2};
		GameData.SceneSkip.Skip("GUICopy",argv);
	}
}
