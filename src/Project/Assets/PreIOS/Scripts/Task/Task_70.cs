/*
 * Finishes once a level read as a byte from slot 0 reaches 34. The notice shows progress as
 * "n/34", and GoOn opens GUICopy.
 */
using UnityEngine;

public class Task_70 : Task
{
    int level;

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
        // After each read CheckSubmit is called; for example, 33 leaves IsTaskFinish false, while
        // 34 or more makes it true.
        level = getByte(0);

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
        return level >= 34;
    }

    public override string GetNotice()
    {
        string content =  string.Empty;

        // [T0] becomes the current level over 34 inside an NGUI colour tag, such as
        // "[FFFF00]20/34[-]".
        content  = notice.Replace("[T0]", "[FFFF00]" + level.ToString() + "/34[-]");

        return content;
    }

    public override void GoOn()
    {
        GUISystem.Open("GUICopy");
    }

}
