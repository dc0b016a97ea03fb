/*
 * One-step objective held as a count: flag 0 becomes 1 or 0 in city2 on each refresh, then
 * CheckSubmit runs, and the task finishes at 1.
 */
using System;
using System.Collections;

public class Task_211 : Task
{
    private int city2 = 0;

    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
    }

    protected override void onRefreshTask()
    {
        city2			= (this.getBool(0) ? (byte)1 : (byte)0);
		CheckSubmit();
    }

    protected override void onTickTask()
    {
    }

    protected override void EndTask()
    {
    }

    public override bool IsTaskFinish()
    {
        return city2 >= 1;
    }

	public override string GetNotice ()
	{
		string ret = string.Empty ;
		// A set flag makes [T0] read [FFFF00]1/1[-], and an unset flag makes it read
		// [FFFF00]0/1[-].
		ret = notice.Replace("[T0]", "[FFFF00]" + city2.ToString() + "/1[-]") ;
		return ret ;
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode			= GDInvade.modeCopy ;
		ArrayList list = new System.Collections.ArrayList();
		list.Add(22);
		list.Add(1);
		GameData.SceneSkip.Skip("GUICopy",list) ;
	}
}
