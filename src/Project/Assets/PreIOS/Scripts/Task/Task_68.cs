/*
 * Guides the player to a tab in the army screen and finishes once the bool in slot 0 is true. On a
 * state change while GUIArmy is the top layer, ResetGudieObj finds the tab background sprite and
 * asks Task.GenGuide for a marker. The marker's callback stores it and sets GuideState to
 * "GUIArmy". From then on each tick shows the marker while the background sprite differs from
 * "UI_CTRL_junying01", and hides it once the two match. EndTask destroys the marker.
 */
using UnityEngine;

public class Task_68 : Task
{
    bool armLevel;

    GameObject ArmTab;
    UISprite TabBack;

    /// <summary>
    /// "1" means no confirmed marker; only the GenGuide callback sets "GUIArmy", which turns on the
    /// tick logic.
    /// </summary>
    string GuideState = "1";

    //======================================================================
    protected override void BeginTask()
    {
        
    }
    //======================================================================
    protected override void onChangeState()
    {
        ResetGudieObj();
    }
    //======================================================================
    protected override void onRefreshTask()
    {
        armLevel = getBool(0);

        CheckSubmit();
    }
    //======================================================================
    protected override void onTickTask()
    {
        // Both stay null until ResetGudieObj has run on the army layer and the callback has fired,
        // so ticks do nothing before that.
        if (ArmTab == null || TabBack == null)
        {
            return;
        }

        if (GuideState == "GUIArmy")
        {
            // The background sprite name acts as the tab's selected state: while it is any other
            // name the marker is shown, and once it matches, an active marker is hidden.
            if (TabBack.spriteName != "UI_CTRL_junying01")
            {
                ShowGuideIcon(ArmTab);
            }
            else if (ArmTab.activeSelf)
            {
                HideGuideIcon(ArmTab);
            }
        } 
    }
    //======================================================================
    protected override void EndTask()
    {
        if (ArmTab != null)
            GameObject.Destroy(ArmTab);
    }
    //======================================================================
    public override bool IsTaskFinish()
    {
        return armLevel;
    }

    public override string GetNotice()
    {
        string content = notice;

        return content;
    }

    public override void GoOn()
    {
        GUISystem.Open("GUIArmy");
    }

    void ResetGudieObj()
    {

        GuideState = "1";

        if (GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUIArmy")
        {

            // The window is located by its full hierarchy path, and go is used without a check, so
            // the army window must already exist at that path.
            GameObject go = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIArmy(Clone)");

            if (TabBack == null)
            {
                Transform t = go.transform.Find("GUIBackBorder/GUIArmy_Page/GUIWindow_ToResearch/Background");
                if (t != null)
                {
                    TabBack = t.GetComponent<UISprite>();
                }
            }

            if (ArmTab == null)
            {
                // The marker hangs off the tab's parent at offsets 1 and -40, which requires
                // TabBack to have been found above.
                Task.GenGuide(TabBack.transform.parent.gameObject, 1.0f, -40.0f, 0f, delegate(GameObject obj1)
                {
                    ArmTab = obj1;
                    // The marker is shifted 500 units along negative z before the state is
                    // switched.
                    ArmTab.transform.Translate(new Vector3(0, 0, -500));
                    GuideState = "GUIArmy";

                });
            }
        }
    }
}
