/*
 * Tracks a count read from slot 0 with getByte and treats the task as finished at 5. GetNotice
 * puts "count/5" in place of [T0], and GoOn sets copy battle mode and skips to GUICopy with
 * options 10 and 2.
 */
using System;
using System.Collections;

public class Task_82 : Task
{
	private int finishIndex;


	public Task_82 ()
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
		// Slot 0 is read as a byte, so the count can only be 0 to 255.
		finishIndex = getByte(0);
		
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
		// For example, 4 gives 4/5 and is unfinished, while 5 or more is finished.
		return finishIndex >= 5;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		notice = this.notice.Replace("[T0]", "[FFFF00]" + finishIndex + "/5[-]");
		
		return notice;
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList options = new ArrayList();
		{
			options.Add(10);
			options.Add(2);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
