/// <summary>
/// Finishes on flag 0, read directly in IsTaskFinish with no cached field. GoOn sets match battle
/// mode and opens GUIBattle.
/// </summary>
public class Task_23 : Task
{
    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
    }

    protected override void onRefreshTask()
    {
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
        return getBool(0);
    }

    public override void GoOn()
    {
        GameData.Invade.battleMode			= GDInvade.modeMatch;
        GUISystem.Open("GUIBattle");
    }
}
