/*
 * Finishes once the bool in slot 0 is true, showing it as a "0/1" or "1/1" count. GoOn sets the
 * copy battle mode and skips to GUICopy with two values.
 */
using UnityEngine;
using System.Collections;

public class Task_72 : Task
{
    int city2;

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
        // The flag is kept as the number 0 or 1 so the notice can print it as a count and the
        // finish test can compare it against 1.
        city2 = (getBool(0) ? (byte)1 : (byte)0);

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
        return city2 >= 1;
    }

    public override string GetNotice()
    {
        string content =  string.Empty;

        // When the flag is true, [T0] becomes "[FFFF00]1/1[-]"; when it is false, it becomes
        // "0/1".
        content  = notice.Replace("[T0]", "[FFFF00]" + city2.ToString() + "/1[-]");

        return content;
    }

    public override void GoOn()
    {
        // The mode is set before the skip, and 10 and then 1 are passed to Skip for the GUICopy
        // screen.
        GameData.Invade.battleMode = GDInvade.modeCopy;
        System.Collections.ArrayList stack = new System.Collections.ArrayList();
        stack.Add(10);
        stack.Add(1);
        GameData.SceneSkip.Skip("GUICopy", stack);
        
    }
}
