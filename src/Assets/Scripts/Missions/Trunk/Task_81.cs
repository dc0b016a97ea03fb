/*
 * Reads a progress count from slot 0 with getShort and treats the task as finished at 500.
 * GetNotice puts "count/500" in place of [T0], and GoOn sets copy battle mode and jumps to GUICopy
 * with options 10 and 0.
 */
using System;
using System.Collections;

public class Task_81 : Task
{
	private int finishIndex;


	public Task_81 ()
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
		// The field is updated before CheckSubmit runs. Until the first refresh, finishIndex stays
		// 0.
		finishIndex = getShort(0);
		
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
		// For example, 499 is unfinished and 500 is finished. A count of 620 still shows as
		// 620/500.
		return finishIndex >= 500;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		notice = this.notice.Replace("[T0]", "[FFFF00]" + finishIndex + "/500[-]");
		
		return notice;
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList options = new ArrayList();
		{
			options.Add(10);
			options.Add(0);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
