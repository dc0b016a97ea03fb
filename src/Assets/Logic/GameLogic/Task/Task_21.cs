/*
 * Four-part objective. Refresh reads flags 0 to 3 into item0 to item3 and calls CheckSubmit. The
 * task counts as finished only when all four flags are set.
 */
using System;

public class Task_21 : Task
{
    private bool item0 = false;
    private bool item1 = false;
    private bool item2 = false;
	private bool item3 = false;

    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
    }

    protected override void onRefreshTask()
    {
        item0			= this.getBool(0);
        item1			= this.getBool(1);
        item2			= this.getBool(2);
		item3			= this.getBool(3);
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
        return item0 && item1 && item2 && item3;
    }

	public override string GetNotice ()
	{
		// Counts the set flags for the notice. For example, item0 and item2 true with the others
		// false gives [FFFF00]2/4[-] in place of [T0].
		int finishNum = 0 ;
		finishNum += item0 ? 1 : 0 ;
		finishNum += item1 ? 1 : 0 ;
		finishNum += item2 ? 1 : 0 ;
		finishNum += item3 ? 1 : 0 ;
		
		string ret = string.Empty ;
		ret = notice.Replace("[T0]", "[FFFF00]" + finishNum + "/4[-]") ;
		return ret ;
	}
	
	public override void GoOn ()
	{
		// Opens GUICopy directly, without setting a battle mode or passing any arguments.
		GUISystem.Open("GUICopy");	
	}
}
