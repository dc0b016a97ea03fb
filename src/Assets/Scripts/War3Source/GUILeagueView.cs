/*
 * Shows another league's details and a scrolling member list. OnEnable reads
 * GameData.League.Manager.viewLeague, fills the labels and requests the first member page. Each
 * GUI_LEAGUE_REFRESHMEMBER event redraws rows from otherMemberList, and dragging the list past its
 * edge asks for the next or previous page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUILeagueView : GUIBase {
    /// <summary>
    /// Reuses the member row of GUILeagueMine unchanged.
    /// </summary>
    public class _MemberInfo : GUILeagueMine._MemberInfo {
        public _MemberInfo(Transform trans) : base(trans) {
        }
    }

    public UILabel m_LName;
    public UILabel m_Master;
    public UILabel m_Num;
    public UILabel m_Level;
    public UILabel m_Fund;
    public UILabel m_Rank;
    public UILabel m_Announce;
    public Transform m_MemberTemplate;
    public UIDraggablePanel m_MemberList;

    List<_MemberInfo> _MemberList = new List<_MemberInfo>();
    LeagueInfo _Info;

    void Awake() {
        m_MemberList.onRestrict = ShowMore;
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMEMBER", OnEvent);
    }

    void OnDestroy() {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMEMBER", OnEvent);
    }

    void OnEnable() {
        _Info = GameData.League.Manager.viewLeague;
        Refresh();
        if (_Info != null) {
            GameData.League.Manager.RequestMemberList(_Info.id, 0);
        }
    }

    void OnDisable() {
        _Info = null;
    }

    void OnEvent(string evtStr, ArrayList args) {
        switch (evtStr) {
            case "GUI_LEAGUE_REFRESHMEMBER":
                RefreshMember();
                break;
        }
    }

    void RefreshMember() {
        // Rows are pooled: new ones are made until the pool matches the list, surplus rows are
        // reset with null, then each used row is refilled.
        for (int i = _MemberList.Count; i < GameData.League.Manager.otherMemberList.Count; i++) {
            AddNewMember();
        }
        for (int i = GameData.League.Manager.otherMemberList.Count; i < _MemberList.Count; i++) {
            _MemberList[i].Reset(null);
        }

        for (int i = 0; i < GameData.League.Manager.otherMemberList.Count; i++) {
            _MemberList[i].Reset(GameData.League.Manager.otherMemberList[i]);
        }

        if (GameData.League.Manager.otherMemberList.Count != 0) {
            // Moves the scroll back to its start after a non-empty page.
            m_MemberList.SetDragAmount(0.0f, 0.0f, false);
        }
    }

    /// <summary>
    /// Reads _Info fields directly, so it needs a non-null league.
    /// </summary>
    public void Refresh() {
        m_LName.text = Dic.get("league_name") + _Info.name;
        m_Master.text = Dic.get("league_master") + _Info.mastername;
        m_Num.text = Dic.get("league_num") + _Info.num.ToString() + "/" + DBCManager.getDBC("League_Level").getRecord(_Info.level).get("member_num").strVal();
        m_Level.text = Dic.get("league_level") + _Info.level.ToString();
        m_Fund.text = Dic.get("league_fund") + _Info.fund.ToString();
        m_Rank.text = Dic.get("league_ranking") + _Info.rank.ToString();
        m_Announce.text = _Info.announce;
    }

    void AddNewMember() {
        _MemberInfo member = new _MemberInfo((Object.Instantiate(m_MemberTemplate.gameObject) as GameObject).transform);
        member.obj.SetActive(true);
        member.obj.transform.parent = m_MemberList.transform;
        member.obj.transform.localScale = Vector3.one;
        // Rows stack downward 32 units apart from y = 95, giving 95, 63, 31 and so on.
        member.obj.transform.localPosition = new Vector3(0.0f, 95 - _MemberList.Count * 32, 0.0f);
        member.button.onClick = SearchFriend;
        member.button.onClickArg = member;
        _MemberList.Add(member);
    }

    void SearchFriend(object arg) {
        GameData.Friend.RequestSearchPlayer(((_MemberInfo)arg).info.name, 4);
    }

    void ShowMore(Vector3 direction) {
        // A drag of more than 32 units up loads the upper page and more than 32 down loads the
        // lower one; smaller drags do nothing.
        if (direction.y > 32.0f) {
            GameData.League.Manager.RequestMemberListUpper(_Info.id, 0);
        } else if (direction.y < -32.0f) {
            GameData.League.Manager.RequestMemberListDowner(_Info.id, 0);
        }
    }
}
