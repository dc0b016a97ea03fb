/*
 * Reads four separate bools from slots 0 to 3 and finishes only when all of them are true. The
 * notice counts how many are set, out of 4, and GoOn opens GUICopy.
 */
using UnityEngine;

public class Task_74 : Task
{
    bool item0;
    bool item1;
    bool item2;
    bool item3;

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
        item0 = getBool(0);
        item1 = getBool(1);
        item2 = getBool(2);
        item3 = getBool(3);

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
        // Any false item keeps the task open; the order of the flags does not matter.
        return item0 && item1 && item2 && item3;
    }

    public override string GetNotice()
    {
        // The count adds one for each true flag; for example, item0 and item2 set gives 2, shown
        // as "2/4".
        int count = 0;
        count += item0 ? 1 : 0;
        count += item1 ? 1 : 0;
        count += item2 ? 1 : 0;
        count += item3 ? 1 : 0;
        string content = string.Empty;

        content = notice.Replace("[T0]", "[FFFF00]" + count.ToString() + "/4[-]");

        return content;
    }

    public override void GoOn()
    {
        GUISystem.Open("GUICopy");
    }

}
