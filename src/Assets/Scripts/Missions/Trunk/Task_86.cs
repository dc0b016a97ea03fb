/*
 * Turns a single flag from slot 0 into 0 or 1 and treats the task as finished once the flag is
 * set. GetNotice shows 0/1 or 1/1, and GoOn sets copy battle mode and skips to GUICopy with
 * options 11 and 2.
 */
using System;
using System.Collections;

public class Task_86 : Task
{
	private int city2;


	public Task_86 ()
	{
	}
	
	protected override void BeginTask ()
	{
	}

	protected override void onChangeState ()
	{
	}
	
	protected override void onRefreshTask ()
	{		
		// The byte is stored as 1 or 0 so the notice can print the flag as a count.
		city2 =  (getBool(0)) ? (byte)1 : (byte)0;
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}

	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish ()
	{
		// Only the value 1 meets this test, so the task finishes exactly when getBool(0) is true.
		return city2 >= 1;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		notice = this.notice.Replace("[T0]", "[FFFF00]" + city2 + "/1[-]");
		
		return notice;
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList options = new ArrayList();
		{
			options.Add(11);
			options.Add(2);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
