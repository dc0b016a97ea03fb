/*
 * Tracks a kill count from short slot 0 and finishes at 300, showing the count against 300. GoOn
 * sets copy battle mode and skips to the GUICopy scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class Task_36:Task{

	private int killSize;

	public Task_36()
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
		// Read as a short because 300 is beyond what a byte can hold (255).
		killSize = getShort(0);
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
		return killSize >= 300;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		name = notice.Replace("[T0]","[FFFF00]" + killSize.ToString() + "/300[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		// The skip receives the arguments 4 and 0.
		ArrayList argv = new ArrayList(){4,0};
		GameData.SceneSkip.Skip("GUICopy",argv);
	}
}
