/*
 * Guides the player through claiming two resources: gold and jade flags come from slots 0 and 1,
 * and the task finishes when both are true. ResetGuideObj runs on each state change and builds
 * markers in one of two places. With no open layer on the main level, it marks the affairs extend
 * button and the resource button. On the GUIResource layer, it marks two list entries. GuideState
 * records which set is complete, each tick switches or removes markers for that set, and
 * isEndGuide stops ticking once the task is done. EndTask destroys every marker still held.
 */
using UnityEngine;

public class Task_7 : Task
{
    bool goldFinish;
    bool jadeFinish;

    GameObject ExtendGuide;
    GameObject ResourceButtonGuide;
    TweenRotation ExtendTween;

    GameObject GoldResourceGuide;
    GameObject JadeResourceGuide;
    GameObject GuidePacket;

    /// <summary>
    /// This is set once a refresh finds the task finished; after that, onTickTask returns at once.
    /// </summary>
    bool isEndGuide;

    //引导状态
    string GuideState = "1";

    //======================================================================
    protected override void BeginTask()
    {

    }
    //======================================================================
    protected override void onChangeState()
    {
        ResetGuideObj();
    }
    //======================================================================
    protected override void onRefreshTask()
    {
        goldFinish = getBool(0);
        jadeFinish = getBool(1);

        CheckSubmit();
        
        
        // The current marker is hidden as soon as both flags are in, so no prompt remains before
        // EndTask runs.
        if (IsTaskFinish())
        {
            HideGuideIcon(CurrentGuide);
            isEndGuide = true;
        }
    }
    //======================================================================
    protected override void onTickTask()
    {

        if (isEndGuide)
        {
            return;
        }


        // An empty state means both main-bar markers exist. The extend tween acts as a switch: at
        // factor 1 the resource-button marker is shown, and at 0 the extend marker is shown.
        // Partway through the animation nothing changes, and the CurrentGuide checks keep the same
        // marker from being shown again every frame.
        if (GuideState == "")
        {
            if (ExtendTween.tweenFactor == 1.0f && CurrentGuide != ResourceButtonGuide)
            {
                ShowGuideIcon(ResourceButtonGuide);

            }
            else if (ExtendTween.tweenFactor == 0 && CurrentGuide != ExtendGuide)
            {
                ShowGuideIcon(ExtendGuide);
                
            }
        }



        if (GuideState == "GUIResource")
        {
            // Each finished resource loses its list marker. After Destroy, Unity's null comparison
            // holds, so each branch acts once.
            if (goldFinish && GoldResourceGuide != null)
            {
                
                GameObject.Destroy(GoldResourceGuide);
                
            }
            if (jadeFinish && JadeResourceGuide != null)
            {
               
                GameObject.Destroy(JadeResourceGuide);
                
            }
        }



    }

    //======================================================================
    protected override void EndTask()
    {
        DestroyGuide();
    }

    //======================================================================
    public override bool IsTaskFinish()
    {
        return goldFinish && jadeFinish;
    }
    //======================================================================
    public override string GetNotice()
    {
        string content = string.Empty;


        // Each resource prints as 0/1 or 1/1 in its own placeholder: [T0] for gold and [T1] for
        // jade.
        content = notice.Replace("[T0]", "[FFFF00]" + (goldFinish ? "1" : "0") + "/1[-]");
        content = content.Replace("[T1]", "[FFFF00]" + (jadeFinish ? "1" : "0") + "/1[-]");
        return content;
    }
    //======================================================================
    public void ResetGuideObj()
    {
        // The state is reset so that ticks pause until callbacks confirm the markers for the
        // current screen.
        GuideState = "1";

        GameObject parentObj = null;

        if (GUISystem.getCurrentLayer() == null)
        {
            // With no open layer, markers are built only when the current game level is Pro_Main.
            if (MainProcedure.GetGameLevel().GetType() != typeof(Pro_Main))
            {
                return;
            }

            // This check runs before spawning, so markers kept from an earlier pass bring back the
            // empty state at once.
            checkMainGuide();

            if (ExtendTween == null)
                ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>();


            if (ExtendGuide == null)
            {
                parentObj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");

                // Each callback runs the check again, so the state turns empty only after the
                // second marker arrives, whichever order they come in.
                Task.GenGuide(parentObj, 0, 0, 50.0f, delegate(GameObject obj1)
                {
                    ExtendGuide = obj1;
                    checkMainGuide();
                });

            }


            if (ResourceButtonGuide == null)
            {
                parentObj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
                parentObj = parentObj.transform.Find("GUIAffairs_7_Resource/GUIMain_Button_Icon").gameObject;
                Task.GenGuide(parentObj, 0, 0, 50.0f, delegate(GameObject obj1)
                {
                    ResourceButtonGuide = obj1;
                    checkMainGuide();
                });

            }


        }
        else if (GUISystem.getCurrentLayer().LayerName == "GUIResource")
        {
            checkResourceGuide();

            parentObj = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIResource(Clone)");


            if (JadeResourceGuide == null)
            {

                // The field first holds the list entry as the parent for GenGuide; the callback
                // then replaces it with the new marker and activates it.
                JadeResourceGuide = parentObj.transform.Find("GUIResourceInterface/GUIResource_List_0/GUIResource_List_0").gameObject;


                // Both list markers use the same offsets, 3 and 80, on their entries.
                Task.GenGuide(JadeResourceGuide, 3f, 80f, 0, delegate(GameObject obj1)
                {
                    JadeResourceGuide = obj1;
                    JadeResourceGuide.SetActive(true);
                    checkResourceGuide();
                });

            }

            if (GoldResourceGuide == null)
            {

                GoldResourceGuide = parentObj.transform.Find("GUIResourceInterface/GUIResource_List_5/GUIResource_List_5").gameObject;


                Task.GenGuide(GoldResourceGuide, 3f, 80f, 0, delegate(GameObject obj1)
                {
                    GoldResourceGuide = obj1;
                    GoldResourceGuide.SetActive(true);
                    checkResourceGuide();
                });

            }

        }
    }
    //======================================================================
    void checkMainGuide()
    {
        // Both main-bar markers must exist before the tick switching begins.
        if (ExtendGuide != null && ResourceButtonGuide != null)
        {
            GuideState = "";
        }
    }
    //======================================================================
    void checkResourceGuide()
    {
        // Both list markers must exist before the tick starts removing them.
        if (JadeResourceGuide != null && GoldResourceGuide != null)
        {
            GuideState = "GUIResource";
        }
    }
    //======================================================================
    void DestroyGuide()
    {
        if (ExtendGuide != null)
        {
            GameObject.Destroy(ExtendGuide);
        }
        if (ResourceButtonGuide != null)
        {
            GameObject.Destroy(ResourceButtonGuide);
        }
        if (GoldResourceGuide != null)
        {
            GameObject.Destroy(GoldResourceGuide);
        }
        if (JadeResourceGuide != null)
        {
            GameObject.Destroy(JadeResourceGuide);
        }
    }

    public override void GoOn()
    {
        // GoOn only requests resource info from GameData.Resource and opens no screen here.
        GameData.Resource.RequestResourceInfo();
    }

}
