/*
 * Lists league members so that one can be assigned as defender of the town stored earlier in
 * GameData.League.Kingdom.setDefencerTownID. Rows are cloned from a template into a pool that only
 * grows, and rows past the member count are hidden, not destroyed. The list redraws on enable and
 * on each GUI_LEAGUE_REFRESHMYMEMBER_2 event, which stays subscribed from Awake until the object
 * is destroyed. Dragging past either end of the list asks the league manager for more members.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILeagueDefencer_Assign : GUIBase
{
    public Transform m_MemberTemplate;

    public UIDraggablePanel m_MemberList;

    class _MemberInfo
    {
        public UILabel name;
        public UILabel job;
        public UILabel power;
        public UILabel town;
        public GUIVIP_Level vip;
        public UIButton setdef;

        public LeagueMemberInfo info;
        public GameObject obj;

        public _MemberInfo(Transform trans)
        {
            obj = trans.gameObject;

            name = trans.FindChild("GUILeague_Defencer_Name").GetComponent<UILabel>();
            job = trans.FindChild("GUILeague_Defencer_Job").GetComponent<UILabel>();
            power = trans.FindChild("GUILeague_Defencer_Power").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            town = trans.FindChild("GUILeague_Defencer_Town").GetComponent<UILabel>();
            setdef = trans.FindChild("GUILeague_Defencer_Set").GetComponent<UIButton>();
        }
        /// <summary>
        /// A null info hides the row. The button's label and sprite follow three cases: townID -1
        /// (no town), the town chosen in setDefencerTownID, or any other town.
        /// </summary>
        public void Reset(LeagueMemberInfo info)
        {
            this.info = info;
            if (info != null)
            {
                obj.SetActive(true);
                name.text = info.name + " Lv." + info.level;
                job.text = Dic.get("league_job_" + info.job);
                power.text = info.power.ToString();

                if (info.townID == -1)
                {
                    town.text = string.Empty;
                    setdef.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_defset");
                    setdef.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
                }
                else
                {
                    town.text = Dic.get(DBCManager.getDBC("League_Town").getRecord(info.townID).get("dic_name").strVal());

                    if (info.townID == GameData.League.Kingdom.setDefencerTownID)
                    {
                        setdef.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("leauge_defcan");
                        setdef.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hong";
                    }
                    else
                    {
                        setdef.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_defmove");
                        setdef.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lan";
                    }
                }

                // A VIP level of 0 hides the badge.
                if (info.vip != 0)
                {
                    vip.gameObject.SetActive(true);
                    vip.SetLevel(info.vip);
                }
                else vip.gameObject.SetActive(false);
            }
            else obj.SetActive(false);
        }
    }

    List<_MemberInfo> _MemberList = new List<_MemberInfo>();

    void Awake()
    {
        m_MemberList.onRestrict = ShowMore;
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYMEMBER_2", OnEvent);
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYMEMBER_2", OnEvent);
    }

    public void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_REFRESHMYMEMBER_2":
                RefreshMember();
                break;
        }
    }

    void OnEnable()
    {
        RefreshMember();
    }

    /// <summary>
    /// Grows the pool to the member count, hides the surplus, then fills each row; 8 rows and 5
    /// members hide rows 5 to 7. The scroll position is reset only when there are members.
    /// </summary>
    void RefreshMember()
    {
        for (int i = _MemberList.Count; i < GameData.League.Manager.memberList.Count; i++)
        {
            AddNewMember();
        }
        for (int i = GameData.League.Manager.memberList.Count; i < _MemberList.Count; i++)
        {
            _MemberList[i].Reset(null);
        }
        for (int i = 0; i < GameData.League.Manager.memberList.Count; i++)
        {
            _MemberList[i].Reset(GameData.League.Manager.memberList[i]);
        }
        if(GameData.League.Manager.memberList.Count != 0)
        {
            m_MemberList.SetDragAmount(0, 0, false);
        }
    }

    /// <summary>
    /// Rows stack 40 units apart from y = 158 in creation order, so row index 2 lands at y = 78.
    /// The row itself is the click argument, so SetDefencer knows which member was pressed.
    /// </summary>
    void AddNewMember()
    {
        _MemberInfo info = new _MemberInfo(((GameObject)Instantiate(m_MemberTemplate.gameObject)).transform);
        info.obj.SetActive(true);
        info.obj.transform.parent = m_MemberList.transform;
        info.obj.transform.localScale = Vector3.one;
        info.obj.transform.localPosition = new Vector3(0, 158 - _MemberList.Count * 40, 0); 

        info.setdef.onClick = SetDefencer;
        info.setdef.onClickArg = info;
        
        _MemberList.Add(info);
    }

    /// <summary>
    /// Reads the row's member at click time, so the request targets whoever the row shows after the
    /// latest refresh.
    /// </summary>
    void SetDefencer(object arg)
    {
        _MemberInfo info = (_MemberInfo)arg;
        KingdomInfo kininfo = GameData.League.Kingdom.kingdomInfo;
        GameData.League.Kingdom.RequestSetDefencer(kininfo.id, info.info.uid);
    }

    /// <summary>
    /// A drag beyond 32 units up calls RequestMemberListUpper, one beyond 32 units down calls
    /// RequestMemberListDowner; smaller drags do nothing.
    /// </summary>
    void ShowMore(Vector3 direction)
    {
        if (direction.y > 32)
        {
            GameData.League.Manager.RequestMemberListUpper(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 2);
        }
        else if(direction.y < -32)
        {
            GameData.League.Manager.RequestMemberListDowner(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 2);
        }
    }
}
