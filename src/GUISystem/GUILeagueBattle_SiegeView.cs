/*
 * Displays the defending side of a league siege: the current defence scene's HP, troop counts per
 * arm type, the defending league and kingdom, and a scrolling battle report. Awake wires the
 * buttons and runs Initialize once, which caches the level record and the town and kingdom names
 * that every later Refresh reads. Each enable redraws from GameData.League.Battle and subscribes
 * to three events until disable. Defence info events redraw the numbers, siege report events
 * append a line and re-check scrolling, and battle rank events open the rank window.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueBattle_SiegeView : GUIBase
{
    /// <summary>
    /// One row per arm type; row i gets arm 101 + i in Initialize and armNum[i] in Refresh, so the
    /// server arrays must be at least this long.
    /// </summary>
    public Transform[] m_Arms;
    public UILabel m_Level;
    public UISlider m_Slider;
    public UILabel m_HP;
    public UILabel m_HPPersent;
    public UILabel m_Kingdom;
    public UILabel m_DefenceLeague;
    public UILabel m_Report;
    public UIDraggablePanel m_ReportDP;
    public SpringPanel m_ReportSP;
    public UIButton m_ToBattle;
    public UIButton m_ToAdd;
    public UIButton m_ToRank;
    public UIButton m_ShowManual;

    /// <summary>
    /// Wraps one arm row's widgets, found by fixed child names that the row prefab must contain.
    /// </summary>
    public class _ArmInfo
    {
        public UISprite icon;
        public UILabel name;
        public UILabel num;
        public UISlider slider;

        public int max;

        public _ArmInfo(Transform trans)
        {
            icon = trans.FindChild("GUILeagueBattle_Arm_Icon").GetComponent<UISprite>();
            name = trans.FindChild("GUILeagueBattle_Arm_Name").GetComponent<UILabel>();
            num = trans.FindChild("GUILeagueBattle_Arm_Num").GetComponent<UILabel>();
            slider = trans.FindChild("GUILeagueBattle_Arm_NumSlider").GetComponent<UISlider>();
        }

        public void Reset(ArmInfo info)
        {
            icon.spriteNameEx = info.GetIcon();
            name.text = info.GetName();
        }
        /// <summary>
        /// Fills the slider by num / max, so 30 of 120 gives 0.25; a max of 0 gives an empty bar
        /// instead of dividing by zero.
        /// </summary>
        public void SetNum(int num, int max)
        {
            this.max = max;
            this.num.text = num.ToString() + "/" + max.ToString();
            if(max == 0)
            {
                slider.sliderValue = 0.0f;
            }
            else
            {
                slider.sliderValue = (float)(num) / max;
            }
        }
    };

    _ArmInfo[] _Arms;

    /// <summary>
    /// Level record read once in Initialize; Refresh takes scene n's full HP from its column
    /// "tactic" + n.
    /// </summary>
    DBCRecord _Record;
    string _TownName;
    string _KingdomName;

    void Awake()
    {
        m_ToRank.onClick = ToRank;
        m_ToBattle.onClick = ToBattle;
        m_ToAdd.onClick = ToAdd;
        m_ShowManual.onClick = ShowManual;

        Initialize();
    }

    /// <summary>
    /// Redraws before subscribing so the view is current even if no event arrives; the log is
    /// rebuilt from the shared report buffer.
    /// </summary>
    void OnEnable()
    {
        Refresh();
        RefreshReport();

        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);

        EventSystem.NotifyEvent("GUI_LEAGUE_SIEGEREPORT", OnEvent);

        EventSystem.NotifyEvent("GUI_LEAGUE_BATTLERANK", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);

        EventSystem.RemoveEvent("GUI_LEAGUE_SIEGEREPORT", OnEvent);

        EventSystem.RemoveEvent("GUI_LEAGUE_BATTLERANK", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch(evtStr)
        {
            case "GUI_LEAGUE_REFRESHDEFINFO":
                Refresh();
                break;
            // args[0] carries the new report line.
            case "GUI_LEAGUE_SIEGEREPORT":

                AddReport((string)args[0]);

                ResetReport();
                break;
            case "GUI_LEAGUE_BATTLERANK":
                GUISystem.Open("GUILeagueBattle_Rank");
                break;
        }
    }

    /// <summary>
    /// ResetReport runs now and again 0.05 seconds later via Invoke, when the label's size may
    /// reflect the new text.
    /// </summary>
    void RefreshReport()
    {
        m_Report.text = string.Empty;

        for (int i = 0; i < GameData.League.Battle.reportBuff.Count; i++)
        {
            AddReport(GameData.League.Battle.reportBuff[i]);
        }

        ResetReport();
        Invoke("ResetReport", 0.05f);
    }
    void AddReport(string str)
    {
        // Once the log grows past 1000 units tall it is emptied and rebuilt from the buffer before
        // the new line is appended.
        if (m_Report.relativeSize.y > 1000)
        {
            m_Report.text = string.Empty;
            RefreshReport();
        }

        m_Report.text += str + "\n";
	}

    void ResetReport()
    {
        // Logs taller than 20 units become draggable and jump to the end (drag amount y = 1);
        // shorter logs keep the panel fixed.
        if (m_Report.relativeSize.y > 20)
        {
            m_ReportDP.SetDragAmount(0, 1, false);
            m_ReportDP.enabled = true;
        }
        else  m_ReportDP.enabled = false;
    }

    void Initialize()
    {
        int level = GameData.League.Battle.GetSiegeLevel();
        _Record = DBCManager.getDBC("League_Level").getRecord(level);

        _Arms = new _ArmInfo[m_Arms.Length];
        for (int i = 0; i < m_Arms.Length; i++)
        {
            _Arms[i] = new _ArmInfo(m_Arms[i]);  

            // Only icon and name are set here; counts are filled by Refresh from the defence info.
            ArmInfo info = (ArmInfo)(object)BaseInfo.Gen(1, 101 + i, 1);
            _Arms[i].Reset(info);
        }

        m_Level.text = "Lv." + level;
        m_DefenceLeague.text = Dic.get("league_defleague") + GameData.League.Battle.GetSiegeLeagueName();

        // The kingdom's dictionary name is cut to its first two characters for the short tag shown
        // in Refresh.
        _KingdomName = Dic.get(DBCManager.getDBC("League_Kingdom").getRecord(GameData.League.Battle.GetSiegeKingdom()).get("dic_name").strVal()).Substring(0, 2);
        _TownName = GameData.League.Kingdom.kingdomList[GameData.League.Battle.GetSiegeKingdom()].GetCapitalName();

        // Members of the defending league get the reinforce button, everyone else the attack
        // button.
        if(GameData.League.Battle.GetSiegeLeagueID() == GameData.League.Manager.myLeague.id)
        {
            m_ToAdd.gameObject.SetActive(true);
            m_ToBattle.gameObject.SetActive(false);
        }
        else
        {
            m_ToAdd.gameObject.SetActive(false);
            m_ToBattle.gameObject.SetActive(true);
        }
    }

    void Refresh()
    {
        SiegeDefInfo info = GameData.League.Battle.siegeDefInfo;

        // HP 300 against a tactic value of 1200 gives a slider of 0.25 and 25%; CeilToInt rounds a
        // partial percent up, so any HP left shows at least 1%.
        m_HP.text = info.hp + "/" + _Record.get("tactic" + info.scene).strVal();
        m_Slider.sliderValue = (float)info.hp / (float)_Record.get("tactic" + info.scene).intVal();
        m_HPPersent.text = Mathf.CeilToInt(m_Slider.sliderValue * 100) + "%";

        m_Kingdom.text = _TownName + Dic.get("point2") + Dic.get("league_pos" + info.scene) + "(" + _KingdomName + ")";

        for (int i = 0; i < _Arms.Length; i++)
        {
            _Arms[i].SetNum(info.armNum[i], info.armNumMax[i]);
        }
    }


    void ToBattle(object arg)
    {
        GameData.Invade.battleMode = GDInvade.modeSiege;
        GUISystem.Open("GUIBattle");
    }

    void ToAdd(object arg)
    {
        GUISystem.Open("GUILeagueBattle_SiegeAdd");
    }

    /// <summary>
    /// The rank window is opened from OnEvent on GUI_LEAGUE_BATTLERANK, not here.
    /// </summary>
    void ToRank(object arg)
    {
        GameData.League.Battle.RequestAtkInfo();
    }

    void ShowManual(object arg)
    {
        GUISystem.Open("GUILeagueBattle_Manual");
    }
}
