/*
 * One-flag objective. Flag 0 is cached in finish on refresh before CheckSubmit, and the notice
 * text is passed through unchanged.
 */
using System.Collections;

public class Task_219 : Task
{
    private bool finish = false;

    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
    }

    protected override void onRefreshTask()
    {
        finish			= this.getBool(0);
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
        return finish;
    }

	public override string GetNotice ()
	{
		return this.notice ;
	}
	
	public override void GoOn ()
	{
		// The battle mode is set before the jump, then SceneSkip opens GUICopy with 22, 1.
		GameData.Invade.battleMode			= GDInvade.modeCopy ;
		ArrayList list = new System.Collections.ArrayList();
		list.Add(22);
		list.Add(1);
		GameData.SceneSkip.Skip("GUICopy",list) ;
	}
}
