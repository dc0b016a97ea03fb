/*
 * Keeps a count from byte slot 0 of the task data, finishes the task at 3 or more and reports it
 * as n/3; GoOn skips to GUICopy with {18, 2}.
 */
using System;
using System.Collections;

public class Task_173 : Task {
	int finishIndex = 0;
	
	public Task_173 () : base() {}

	protected override void BeginTask()
	{
		
	}

	protected override void onChangeState ()
	{
		
	}

	protected override void onRefreshTask ()
	{
		finishIndex = getByte(0);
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
		// Values past 3 still count as finished, though the notice then shows more than 3/3.
		return finishIndex >= 3;
	} 

	public override string GetNotice ()
	{
		string _str = string.Empty;
		_str = notice.Replace("[T0]", "[FFFF00]" + finishIndex + "/3[-]");
		return _str;
	}

	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList list = new ArrayList(){18, 2};
		GameData.SceneSkip.Skip("GUICopy", list);
	}
}
