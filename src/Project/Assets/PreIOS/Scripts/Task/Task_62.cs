/*
 * Reads a counter from the task data, finishes the task once it reaches 500 and shows the progress
 * as "count/500" in the notice. onRefreshTask reloads the counter and then calls CheckSubmit, so
 * the value is current when CheckSubmit runs. GoOn switches the invade battle mode to copy mode
 * and jumps to the GUICopy screen with a two-item argument list.
 */
using UnityEngine;
using System.Collections;

public class Task_62 : Task
{
    /// <summary>
    /// Progress count; it stays 0 until the first refresh.
    /// </summary>
    int finishIndex;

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
        // Must be assigned before CheckSubmit below so that any submit check sees the new count.
        finishIndex = getShort(0);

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
        // The threshold is inclusive: a count of exactly 500 finishes the task.
        return finishIndex >= 500;
    }

    public override string GetNotice()
    {
        string content =  string.Empty;

        // For example, a count of 120 replaces "[T0]" with "[FFFF00]120/500[-]", a colour tag
        // closed by [-].
        content  = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/500[-]");

        return content;
    }

    public override void GoOn()
    {
        // Set before the skip so the mode is already in place when GUICopy opens.
        GameData.Invade.battleMode = GDInvade.modeCopy;
        // The skip receives its arguments by position: 8 first, then 0.
        System.Collections.ArrayList stack = new System.Collections.ArrayList();
        stack.Add(8);
        stack.Add(0);
        GameData.SceneSkip.Skip("GUICopy", stack);
    }
}
