/*
 * Lists the one to three defensive stages of the league under siege, with each stage's opponent
 * power, population and remaining HP. The stage count comes from the tactic_num column of the
 * League_Level record for the siege level, and it decides how many stage panels show and where
 * they sit. Pressing start only requests defence info; a GUI_LEAGUE_REFRESHDEFINFO event received
 * while this window is enabled opens the siege view.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueBattle_Stage : GUIBase
{
    /// <summary>
    /// At least three stage panels are needed, since the layout indexes up to 2.
    /// </summary>
    public Transform[] m_Stages;
    public UILabel[] m_OppnetPowers;
    public UILabel[] m_OppnetArmy;

    public UIButton m_StartBattle;

    public UILabel m_DefenceLeague;

    /// <summary>
    /// Three slot positions, 234 units apart, centred on x = 0.
    /// </summary>
    Vector3[] _BPos = new Vector3[3]{new Vector3(234, 0, 0), new Vector3(0, 0, 0), new Vector3(-234, 0, 0)};

    void Start()
    {
        m_StartBattle.onClick = StartBattle;
    }

    void OnEnable()
    {
        RefreshData();
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);
    }

    void OnEvent(string strEvt, ArrayList args)
    {
        switch (strEvt)
        {
            case "GUI_LEAGUE_REFRESHDEFINFO":
                GUISystem.Open("GUILeagueBattle_SiegeView");
                break;
        }
    }

    void RefreshData()
    {
        m_DefenceLeague.text = Dic.get("league_defleague") + "\n" 
            + GameData.League.Battle.GetSiegeLeagueName() + " Lv." + GameData.League.Battle.GetSiegeLevel();

        int num = DBCManager.getDBC("League_Level").getRecord(GameData.League.Battle.GetSiegeLevel()).get("tactic_num").intVal();
        // A tactic_num other than 1, 2 or 3 leaves the layout unchanged, yet the loop below still
        // runs for that many stages.
        switch(num)
        {
            case 1:
                m_Stages[0].transform.localPosition = _BPos[1];
                m_Stages[0].gameObject.SetActive(true);
                m_Stages[1].gameObject.SetActive(false);
                m_Stages[2].gameObject.SetActive(false);
                break;
            case 2:
                // A pair sits between the slots at x = 117 and x = -117, so it stays centred.
                m_Stages[0].transform.localPosition = (_BPos[0] + _BPos[1])/2;
                m_Stages[1].transform.localPosition = (_BPos[1] + _BPos[2])/2;
                m_Stages[0].gameObject.SetActive(true);
                m_Stages[1].gameObject.SetActive(true);
                m_Stages[2].gameObject.SetActive(false);
                break;
            case 3:
                m_Stages[0].transform.localPosition = _BPos[0];
                m_Stages[1].transform.localPosition = _BPos[1];
                m_Stages[2].transform.localPosition = _BPos[2];
                m_Stages[0].gameObject.SetActive(true);
                m_Stages[1].gameObject.SetActive(true);
                m_Stages[2].gameObject.SetActive(true);
                break;
        }

        // Stage i's max HP is the column "tactic" + i; 450 of 1000 shows 45%, and partial percents
        // round up.
        for(int i = 0; i < num; i++)
        {
            int hp = DBCManager.getDBC("League_Level").getRecord(GameData.League.Battle.GetSiegeLevel()).get("tactic" + i).intVal();
            SiegeViewInfo info = GameData.League.Battle.GetSiegeViewInfo(i);
            m_Stages[i].transform.FindChild("GUIFindOpponet_Value1").GetComponentInChildren<UILabel>().text = Dic.get("battle_power") + info.power;
            m_Stages[i].transform.FindChild("GUIFindOpponet_Value2").GetComponentInChildren<UILabel>().text = Dic.get("battle_pop") + info.population;
            m_Stages[i].transform.FindChild("GUIFindOpponet_HP").GetComponent<UILabel>().text = 
                Dic.get("league_hp") + Mathf.CeilToInt((float)info.hp / hp * 100) + "%";
        }
    }

    void StartBattle(object arg)
    {
        GameData.League.Battle.RequestDefInfo();
    }
}
