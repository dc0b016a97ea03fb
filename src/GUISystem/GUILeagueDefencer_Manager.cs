/*
 * Shows each town of the player's kingdom with its defender, and lets the player view a town or
 * choose a new defender for it. Town rows are built once in Awake with their index as the click
 * argument, then redrawn from GameData.League.Kingdom.kingdomInfo on each enable. Choosing a
 * defender stores the town id and requests the member list. When the member refresh event arrives,
 * the assign window opens; a battle strike event opens the battle view instead.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueDefencer_Manager : GUIBase
{
    public Transform[] m_Towns;
    class _TownInfo
    {
        public UILabel name;
        public UILabel defencer;
        public GUIVIP_Level vip;
        public UIButton setdef;
        public UIButton view;

        public KingdomInfo info;
        public int index;

        public _TownInfo(Transform trans)
        {
            name = trans.FindChild("GUILeague_Defencer_Name").GetComponent<UILabel>();
            defencer = trans.FindChild("GUILeague_Defencer_Defencer").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            setdef = trans.FindChild("GUILeague_Defencer_Set").GetComponent<UIButton>();
            view = trans.FindChild("GUILeague_Defencer_View").GetComponent<UIButton>();
        }
        /// <summary>
        /// A null kingdom or an index outside 0 to 7 logs an error and leaves the row as it was, so
        /// at most eight rows can be filled.
        /// </summary>
        public void Reset(KingdomInfo info, int index)
        {
            if(info == null || index < 0 || index > 7)
            {
                Logger.LogError("KingdomInfo Error in Towns @ " + index);
                return;
            }

            this.info = info;
            this.index = index;

            name.text = info.GetTownName(index);
            
            // A uid of 0 marks a town with no defender; it shows the set-defender prompt and no
            // VIP badge.
            if (info.towns[index].uid != 0)
            {
                vip.gameObject.SetActive(true);
                defencer.text = info.towns[index].name + " Lv." + info.towns[index].level;
                
                if (info.towns[index].vip != 0)
                {
                    vip.gameObject.SetActive(true);
                    vip.SetLevel(info.towns[index].vip);
                }
                else vip.gameObject.SetActive(false);
            }
            else
            {
                defencer.text = Dic.get("league_setdef");
                vip.gameObject.SetActive(false);
            }
        }
    }

    _TownInfo[] _Towns;

    void Awake()
    {
        // Row index i is bound as the click argument of both buttons and later indexes
        // kingdomInfo.townRecords.
        _Towns = new _TownInfo[m_Towns.Length];
        for (int i = 0; i < _Towns.Length; i++)
        {
            _Towns[i] = new _TownInfo(m_Towns[i]);
            _Towns[i].view.onClick = ToView;
            _Towns[i].view.onClickArg = i;

            _Towns[i].setdef.onClick = ToSet;
            _Towns[i].setdef.onClickArg = i;
        }
    }

    void OnEnable()
    {
        Refresh();
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYMEMBER_2", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_STRIKE", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYMEMBER_2", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_STRIKE", OnEvent);
    }

    public void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_REFRESHMYMEMBER_2":

                GUISystem.Open("GUILeagueDefencer_Assign"); 
                break;
            case "GUI_BATTLE_STRIKE":
                GUISystem.Open("GUILeagueBattle_View");
                break;
        }
    }

    void Refresh()
    {
        for (int i = 0; i < _Towns.Length; i++)
        {
            _Towns[i].Reset(GameData.League.Kingdom.kingdomInfo, i);
        }
    }

    void ToView(object arg)
    {
        KingdomInfo info = GameData.League.Kingdom.kingdomInfo;
        // Turns the row index into the town's tid from its record before requesting town info.
        GameData.League.Kingdom.RequestTownInfo(info.id, info.townRecords[(int)arg].get("tid").intVal());
    }

    void ToSet(object arg)
    {
        // setDefencerTownID must be set before the member list arrives, because the assign rows
        // compare each member's townID with it.
        GameData.League.Kingdom.setDefencerTownID = GameData.League.Kingdom.kingdomInfo.townRecords[(int)arg].get("tid").intVal();
        GameData.League.Manager.RequestMemberList(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 2, 0);
    }
}
