/*
 * Tracks a level read from slot 0 and treats the task as finished at 38. GetNotice shows
 * "level/38" in place of [T0].
 */
using System;

public class Task_83 : Task
{
	private int level;


	public Task_83 ()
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
		level = getByte(0);
		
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
		return level >= 38;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		notice = this.notice.Replace("[T0]", "[FFFF00]" + level + "/38[-]");
		
		return notice;
	}
	
	public override void GoOn ()
	{
		// Unlike the sibling tasks, this opens GUICopy directly, without setting a battle mode or
		// passing options.
		GUISystem.Open("GUICopy");
	}
}
