/*
 * Finishes as soon as bool slot 0 is set. GoOn opens the GUICopy layer.
 */
using System;
using UnityEngine;

public class Task_37:Task{

	private bool b;

	public Task_37()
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
		// Stored before CheckSubmit so the finish test sees the new flag.
		b = getBool(0);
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
		return b;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		// The notice shows the player's user level against 20, not the stored flag, so the shown
		// count and the finish state are separate.
		name = notice.Replace("[T0]","[FFFF00]" + GameData.UserInfo.getInt(GDUserInfo.IDX_level) + "/20[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GUISystem.Open("GUICopy");
	}
}
