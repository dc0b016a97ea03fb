/*
 * Runs a shop panel with two tabs: one lists tower arms to buy and the other lists four upgradable
 * entries. Awake clones one arm entry per arm type from a template, builds the skill entries and
 * wires every button. OnEnable re-applies the current selection, shows the tower score and
 * subscribes to a user-info event that refreshes score, cost and description. The shared field
 * m_CurrentSkill picks the entry: 0 is the tower level and 1 to 3 are skill slots 0 to 2. The
 * level-up button reads its required score back from the cost label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIDefendShop : MonoBehaviour
{
    public GameObject m_DefendArm;                  //炮塔的显示
    /// <summary>
    /// TowerLevel table cached in Awake; RefreshSkillCost reads the cost from the row whose id is
    /// the next level.
    /// </summary>
    private DBCItem m_SkillDBC;
    public UIButton m_SkillLevelUp;
    public UILabel m_LevelUpCost;                   //升级的费用
    public UIButton[] m_SkillList;      //技能按钮
    public GameObject m_ArmForm;
    public GameObject m_SkillForm;
    public UILabel m_ScoreValue;                    //当前的积分
    public UIButton m_ArmTab;
    public UIButton m_SkillTab;
    public UIButton m_ReturnButton;
    public UILabel m_SkillContent;                  //技能的介绍

    /// <summary>
    /// Selection highlights, indexed like the skill buttons; only the one at m_CurrentSkill is
    /// active.
    /// </summary>
    public GameObject[] m_SkillSelect;

    private List<DefendArmUI> m_List = new List<DefendArmUI>();

    /// <summary>
    /// -1 means nothing selected, but SelectSkill turns -1 into 0, so after the first OnEnable this
    /// is always 0 to 3.
    /// </summary>
    private int m_CurrentSkill = -1;                //当前的技能

    /// <summary>
    /// Wraps one cloned arm entry; the index is used as the row id in the TowerArm table.
    /// </summary>
    private class DefendArmUI
    {
        private int ArmIndex;
        private UISprite ArmIcon;
        private UILabel ArmName;
        private UILabel ArmCost;

        private BaseInfo m_Info;

        public Transform m_Trans;

        public UIButton ArmButton;

        public DefendArmUI(Transform t, int index)
        {
            m_Trans = t;

            DBCItem db = DBCManager.getDBC("TowerArm");

            // Maps the row id to an arm code, and BaseInfo supplies the icon and name for that
            // code.
            int code = db.findValue("arm_id", "id", index.ToString()).intVal();
            m_Info = BaseInfo.Gen(BaseInfo.TYPE_ARM, code, 1);

            ArmIcon = m_Trans.FindChild("DefendArm_Icon").GetComponent<UISprite>();
            ArmButton = m_Trans.GetComponent<UIButton>();
            ArmName = m_Trans.FindChild("DefendArm_Name").GetComponent<UILabel>();
            ArmCost = m_Trans.FindChild("DefendArm_Price").GetComponent<UILabel>();

            ArmIndex = index;
        }

        public void Reset()
        {
            ArmIcon.spriteNameEx = m_Info.GetIcon();
            ArmIcon.depth = 1;
            ArmName.text = m_Info.GetName();
            ArmCost.text = DBCManager.getDBC("TowerArm").findValue("cost", "id", ArmIndex.ToString()).intVal().ToString ();

            // Lays entries in a grid four wide, 140 apart across and 180 apart down; for example,
            // index 5 is column 1, row 1, giving x = -70 and y = -165.
            m_Trans.localPosition = new Vector3(-210 + (ArmIndex % 4) * 140, 15 - (ArmIndex / 4) * 180, 0);
            m_Trans.localScale = Vector3.one;

            m_Trans.gameObject.SetActive(true);
        }

        public int GetCost()
        {
            // Reads the cost from the table on every call rather than caching it.
            return DBCManager.getDBC("TowerArm").findValue("cost", "id", ArmIndex.ToString()).intVal();
        }

        public string GetName()
        {
            return m_Info.GetName();
        }
    }


	private class SkillInfo
	{
		/// <summary>
		/// One Skill_Level record id per skill button, indexed by button position.
		/// </summary>
		static int[] m_SkillID = new int[4] {31, 34, 35, 36};
		UILabel m_Name;
		UISprite m_Icon;

		DBCRecord m_Rec;

		int m_Index = -1;

		public SkillInfo(Transform t, int index)
		{
			m_Index = index;
			m_Name = t.FindChild("Name").GetComponent<UILabel>();
			m_Icon = t.FindChild("SkillIcon").GetComponent<UISprite>();

			m_Rec = DBCManager.getDBC("Skill_Level").getRecord("id", m_SkillID[index].ToString());
		}

		public void Reset()
		{
			m_Name.text = Dic.get(m_Rec.get("name").strVal());
			m_Icon.spriteName = m_Rec.get("icon").strVal();
			m_Icon.depth = 6;
		}

		public DBCRecord GetSkillDiscripe()
		{
			return m_Rec;
		}
        
	}

	List<SkillInfo> m_SkillInfos = new List<SkillInfo>();


	void Awake()
    {
        m_SkillDBC = DBCManager.getDBC("TowerLevel");

        // Expects m_SkillList to have at least four buttons; each passes its own index to
        // SelectSkill.
        for (int i = 0; i < 4; i++)
        {
            m_SkillList[i].onClick = SelectSkill;
            m_SkillList[i].onClickArg = i;

			SkillInfo info = new SkillInfo(m_SkillList[i].transform, i);
			info.Reset();
			m_SkillInfos.Add(info);
        }

        for (int i = 0; i < GDDefend.DEFEND_ARMTYPE_SIZE; i++)
        {
            // Each clone is parented beside the template, so the grid positions set in Reset are
            // relative to the same parent.
            DefendArmUI obj = new DefendArmUI((Instantiate(m_DefendArm) as GameObject).transform, i);
            obj.m_Trans.parent = m_DefendArm.transform.parent;
            obj.Reset();

            obj.ArmButton.onClick = OnClickArm;
            obj.ArmButton.onClickArg = i;

            m_List.Add (obj);
        }

        m_SkillLevelUp.onClick = SkillUp;
        m_ArmTab.onClick = SelectArmTab;
        m_SkillTab.onClick = SelectSkillTab;
        m_ReturnButton.onClick = Return;
        // The arm tab is the starting view.
        SelectArmTab(0);
    }
    void Start()
    {
    }
    void OnEnable()
    {
        // Re-selecting refreshes cost and description each time the panel is shown; the first
        // time, -1 becomes 0.
        SelectSkill(m_CurrentSkill);

        SetDefendScore(GameData.UserInfo.getIntNum(GDUserInfo.TOWER_SCORE));

        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", new EventDelegate(OnEvent));
    }
    void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so a hidden panel stops reacting to the event.
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", new EventDelegate(OnEvent));
    }

    void OnEvent(string evt, ArrayList arg)
    {
        switch (evt)
        {
            case "GUI_USERINFO_DAILY":
                SetDefendScore(GameData.UserInfo.getIntNum(GDUserInfo.TOWER_SCORE));
                RefreshSkillCost();
                RefreshSkillContent();                
                break;
        }
    }

    void OnClickArm(object arg)
    {
        int index = (int)arg;
        GameObject obj = null;
        GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
        {
            obj = objUI;
            GUINumSelect sel = obj.GetComponent<GUINumSelect>();
            // Passes the arm index, its unit cost from the table and its name to the number-select
            // dialog once that dialog is open.
            sel.SetBuyDefendArm(99, index, 0, m_List[index].GetCost(), 1, m_List[index].GetName());
        });
    }

    void SkillUp(object arg)
    {
        if (m_CurrentSkill == -1)
        {
            return;
        }

        int score = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_SCORE);
        // Parses the cost label that RefreshSkillCost wrote, so that label must always hold an
        // integer.
        int needScore = int.Parse(m_LevelUpCost.text);

        if (score < needScore)
        {
            GameData.Message.OpenMessage((int)Message.FixedString.SCORE_NOT_ENOUGH);
            return;
        }

        // Entry 0 raises the tower level; other entries shift down by one, so button 2 requests
        // skill 1.
        if (m_CurrentSkill == 0)
        {
            GameData.Defend.RequestLevelUp();
            return;
        }

        GameData.Defend.RequestSkillUp(m_CurrentSkill - 1);
    }

    void SelectSkill(object arg)
    {
        int index = (int)arg;

        if(index == -1)
        {
            index = 0;
        }

        m_CurrentSkill = index;

        // Turns on only the highlight for the chosen entry.
        for (int i = 0; i < m_SkillSelect.Length; i++)
        {
            if (i == index)
            {
                m_SkillSelect[i].SetActive(true);
            }
            else
            {
                m_SkillSelect[i].SetActive(false);
            }
        }

        RefreshSkillCost();
        RefreshSkillContent();
    }
    
    void RefreshSkillCost()
    {
        if (m_CurrentSkill == -1)
        {
            m_LevelUpCost.text = "0";
			return;
        }

		if (m_CurrentSkill == 0)//球塔
		{
			int level = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL);
			// For example, at tower level 3 this reads column "level" of row "4".
			int cost = m_SkillDBC.findValue("level", "id", (level + 1).ToString()).intVal();
			m_LevelUpCost.text = cost.ToString();
		}
		else//技能
		{
			int level = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL_START + m_CurrentSkill - 1);
			// For example, button 2 reads the level at TOWER_LEVEL_START + 1 and the cost from
			// column "skill_1".
			int cost = m_SkillDBC.findValue("skill_" + (m_CurrentSkill - 1).ToString(), "id", (level + 1).ToString()).intVal();
			m_LevelUpCost.text = cost.ToString();
		}
	}
    
    void RefreshSkillContent()
    {
        if(m_CurrentSkill == -1)
        {
            m_SkillContent.text = string.Empty;
			return;
        }
        
        // m_SkillInfos parallels the buttons, so the same index selects the record.
        SkillInfo info = m_SkillInfos[m_CurrentSkill];
        DBCRecord rec = info.GetSkillDiscripe();

        string tmp = string.Empty;
        // Builds the text as the name, then "Lv." and the level, then a newline and the
        // description that GUISkill gives for that level.
        tmp += Dic.get(rec.get("name").strVal());
        tmp += "Lv.";

        int level = 0;

        if (m_CurrentSkill == 0)//球塔
        {
            level = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL);
        }
        else
        {
            level = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL_START + m_CurrentSkill - 1);
        }

        tmp += level.ToString ();
        tmp += "\n";
        tmp += GUISkill.GetDesc(rec, level);

        m_SkillContent.text = tmp;
    }
    
    void Return(object arg)
    {
        // Hiding the panel triggers OnDisable, which removes the event handler.
        this.gameObject.SetActive(false);
    }

    void SetDefendScore(int score)
    {
		m_ScoreValue.text = score.ToString();
	}

    void SelectArmTab(object arg)
    {
        m_ArmForm.SetActive(true);
        m_SkillForm.SetActive(false);
        // The active tab gets the first sprite and the other tab the second; SelectSkillTab swaps
        // them.
        m_ArmTab.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv_01";
        m_SkillTab.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lan";

    }
    void SelectSkillTab(object arg)
    {
        m_ArmForm.SetActive(false);
        m_SkillForm.SetActive(true);
        m_ArmTab.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lan";
        m_SkillTab.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv_01";
    }

 
}
