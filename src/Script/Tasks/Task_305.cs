/*
 * Counts progress from short slot 0 and finishes at 500, showing the count against 500. GoOn sets
 * copy battle mode and skips to the GUICopy scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class Task_305:Task{
	
	private int finishIndex;
	
	public Task_305()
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
		// Read as a short because the target of 500 is beyond what a byte can hold (255).
		finishIndex = getShort(0);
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
		return finishIndex >= 500;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		name = notice.Replace("[T0]","[FFFF00]"+finishIndex+"/500[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;

		
		// The skip receives the arguments 7 and 0.
		ArrayList argv = new ArrayList(){7,0};
		GameData.SceneSkip.Skip("GUICopy",argv);
	}
}
