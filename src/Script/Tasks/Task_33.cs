/*
 * A one-shot task: bool slot 0 is turned into 0 or 1 so it can be shown as a count against 1. GoOn
 * sets copy battle mode and skips to the GUICopy scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class Task_33:Task{
	
	private byte finish;
	
	public Task_33()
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
		// true becomes 1 and false becomes 0, so the notice reads "1/1" or "0/1".
		finish = (byte)(getBool(0) ? 1 : 0);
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
		return finish >= 1;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		name = notice.Replace("[T0]","[FFFF00]" + finish.ToString() + "/1[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		// The skip receives the arguments 4 and 2.
		ArrayList argv = new ArrayList(){4,2};
		GameData.SceneSkip.Skip("GUICopy",argv);
	}
}
