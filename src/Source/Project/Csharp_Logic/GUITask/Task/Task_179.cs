/*
 * Turns bool slot 0 of the task data into a count of 0 or 1 shown as n/1, finishing at 1; GoOn
 * skips to GUICopy with {19, 2}.
 */
using System;
using System.Collections;

public class Task_179 : Task {
	int city2 = 0;
	
	public Task_179 () : base() {}

	protected override void BeginTask()
	{
		
	}

	protected override void onChangeState ()
	{
		
	}

	protected override void onRefreshTask ()
	{
		// The value is reloaded before CheckSubmit, so a set flag is seen in the same refresh.
		city2 = (byte)(getBool(0) ? 1 : 0);
		CheckSubmit();
	}

	protected override void onTickTask ()
	{
		
	}

	protected override void EndTask()
	{
		
	}

	public override bool IsTaskFinish ()
	{
		return city2 >= 1;
	}

	public override string GetNotice ()
	{
		string _str = string.Empty;
		_str = notice.Replace ("[T0]", "[FFFF00]" + city2 + "/1[-]");
		return _str;
	}

	public override void GoOn ()
	{
        GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList list=new ArrayList(){19,2};
		GameData.SceneSkip.Skip("GUICopy",list);
	}
}
