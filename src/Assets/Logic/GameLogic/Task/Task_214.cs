/*
 * Counter objective with a target of 500. The value is read as a short from slot 0 of the task
 * data, since a byte cannot hold 500. Refresh stores it in finishIndex and calls CheckSubmit.
 */
using System;
using System.Collections;

public class Task_214 : Task
{
    private int finishIndex = 0;

    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
    }

    protected override void onRefreshTask()
    {
        finishIndex		= this.getShort(0);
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
        return finishIndex >= 500;
    }

	public override string GetNotice ()
	{
		string ret = string.Empty ;
		// A count of 120 shows as [FFFF00]120/500[-], and the task finishes once the count reaches
		// 500 or more.
		ret = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/500[-]") ;
		return ret ;
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode			= GDInvade.modeCopy ;
		ArrayList list = new System.Collections.ArrayList();
		list.Add(22);
		list.Add(0);
		GameData.SceneSkip.Skip("GUICopy",list) ;
	}
}
