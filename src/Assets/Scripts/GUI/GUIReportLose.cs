/*
 * Builds a horizontal list of the heroes and army units reported by the invade mission when the
 * panel is enabled. OnEnable finds the ArmList child and its drag panel. ResetArm then clones the
 * ArmBase template once per hero and once per army entry, filling each card's background, icon,
 * level and name. Both loops share the armNum counter, so the army cards continue in the same row
 * after the heroes, and the final count decides whether the list can be dragged.
 */
using UnityEngine;
using System.Collections;
public class GUIReportLose : MonoBehaviour {
    
    private Transform ArmParent;
    private UIDraggablePanel ArmDrag;
    
    /// <summary>
    /// Running card index across both loops; it sets each card's x position and decides the drag
    /// threshold.
    /// </summary>
    private int armNum = 0;
    public GameObject ArmBase;

	// Use this for initialization
	void Start () {
	 
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnEnable()
    {
        ArmParent = transform.Find("ArmList");
        ArmDrag = ArmParent.GetComponent<UIDraggablePanel>();
        ResetArm();
    }

    private void ResetArm()
    {
        ArrayList reportHero = null;
        reportHero = GameData.Mission.InvadeMission.getReportHero();
        foreach(GSInvadeMission._HeroInfo info in reportHero)
        {
            GameObject heroObj = (GameObject)Instantiate(ArmBase);
            heroObj.SetActive(true);

            heroObj.transform.parent = ArmParent;
            heroObj.transform.localScale = new Vector3(0.9f,0.9f,1);
            // Cards are 80 units apart, starting at x = -232, so the third card (armNum 2) lands
            // at -72.
            heroObj.transform.localPosition = new Vector3(-232 + armNum * 80, 0, -50);
            UISprite uiSprite = null;
            uiSprite = heroObj.transform.Find("GUIWarrior_Background").GetComponent<UISprite>();
            uiSprite.spriteNameEx = GameData.QualityIcon[info.heroQuality];
            uiSprite.depth = 4;
            uiSprite.transform.localScale = new Vector3(69, 84, 1);
            uiSprite = heroObj.transform.Find("GUIWarrior_Icon").GetComponent<UISprite>();
            // The hero id is scaled by 10000 before the lookup, so hero id 3 is passed as 30000.
            BaseInfo baseInfo = BaseInfo.Gen(0, info.heroid*10000, 1);
            uiSprite.spriteNameEx = baseInfo.GetIcon();
            uiSprite.depth = 5;
            uiSprite.transform.localScale = new Vector3(60, 60, 1);
            UILabel uiLabel = null;
            uiLabel = heroObj.transform.Find("GUIWarrior_Level").GetComponent<UILabel>();
            uiLabel.text = "Lv" + info.heroLevel;
            uiLabel = heroObj.transform.Find("GUIWarrior_Name").GetComponent<UILabel>();
            uiLabel.text = baseInfo.GetName();
            armNum++;
        }

        reportHero = GameData.Mission.InvadeMission.getReportArm();
        // The reportHero variable is reused for the army list, and its entries are cast to
        // _ArmyInfo here.
        foreach (GSInvadeMission._ArmyInfo info in reportHero)
        {            
            GameObject armObj = (GameObject)Instantiate(ArmBase);
            armObj.SetActive(true);
            armObj.transform.parent = ArmParent;
            armObj.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            armObj.transform.localPosition = new Vector3(-232 + armNum * 80, 0, 0);
            UISprite uiSprite = null;
            uiSprite = armObj.transform.Find("GUIWarrior_Background").GetComponent<UISprite>();
            uiSprite.spriteNameEx = "UI_ICON_dikuang_xia01";
            uiSprite.depth = 4;
            uiSprite.transform.localScale = new Vector3(69, 84, 1);
            uiSprite = armObj.transform.Find("GUIWarrior_Icon").GetComponent<UISprite>();
            BaseInfo baseInfo = BaseInfo.Gen(1, info.armId, 1);
            uiSprite.spriteNameEx = baseInfo.GetIcon();
            uiSprite.depth = 5;
            uiSprite.transform.localScale = new Vector3(60, 60, 1);
            UILabel uiLabel = null;
            uiLabel = armObj.transform.Find("GUIWarrior_Level").GetComponent<UILabel>();
            uiLabel.text = "Lv" + info.armLevel;
            uiLabel = armObj.transform.Find("GUIWarrior_Name").GetComponent<UILabel>();
            // Army cards show the unit count as "X" plus the number instead of a name.
            uiLabel.text = "X" + info.armNum;
            armNum++;            
        }

        // Dragging is enabled only when there are seven or more cards in total; with six or fewer
        // the panel stays fixed.
        if (armNum >= 7)
            ArmDrag.enabled = true;
        else
            ArmDrag.enabled = false;
    }
}
