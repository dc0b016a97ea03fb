/*
 * Tracks a count read as a byte from slot 0 and finishes once it reaches 5. Each refresh stores
 * the value and then calls CheckSubmit; GetNotice shows progress as "n/5".
 */
using UnityEngine;
using System.Collections;

public class Task_63 : Task
{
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
        // finishIndex stays at its default 0 until the first refresh, so IsTaskFinish and
        // GetNotice report no progress before then.
        finishIndex = getByte(0);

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
        return finishIndex >= 5;
    }

    public override string GetNotice()
    {
        string content =string.Empty;

        // Only the [T0] placeholder is replaced; with a count of 3 it becomes "[FFFF00]3/5[-]",
        // which is an NGUI colour tag around "3/5".
        content = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/5[-]");

        return content;
    }

    public override void GoOn()
    {
        // The battle mode is set before the skip, and the list passes 8 and then 2 to Skip for the
        // GUICopy screen.
        GameData.Invade.battleMode = GDInvade.modeCopy;
        System.Collections.ArrayList stack = new System.Collections.ArrayList();
        stack.Add(8);
        stack.Add(2);
        GameData.SceneSkip.Skip("GUICopy", stack);
        
    }
}
