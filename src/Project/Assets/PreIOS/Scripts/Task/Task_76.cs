/*
 * Finishes once a byte level from slot 0 reaches 4, showing "n/4" in the notice and opening
 * GUIArmy on GoOn.
 */
using UnityEngine;

public class Task_76 : Task
{
    int armLevel;

    //======================================================================
    protected override void BeginTask()
    {

    }
    //======================================================================
    protected override void onChangeState()
    {

    }
    //======================================================================
    protected override void onRefreshTask()
    {
        // The value is stored on every refresh before CheckSubmit; it stays 0 until the first
        // refresh.
        armLevel = getByte(0);

        CheckSubmit();
    }
    //======================================================================
    protected override void onTickTask()
    {

    }
    //======================================================================
    protected override void EndTask()
    {
    }
    //======================================================================
    public override bool IsTaskFinish()
    {
        // For example, a level of 3 keeps the task open, while 4 or more finishes it.
        return armLevel >= 4;
    }

    public override string GetNotice()
    {
        string content =  string.Empty;

        content  = notice.Replace("[T0]", "[FFFF00]" + armLevel.ToString() + "/4[-]");

        return content;
    }

    public override void GoOn()
    {
        GUISystem.Open("GUIArmy");
    }
}
