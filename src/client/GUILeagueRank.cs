/*
 * Shows the league ranking list and a search view holding one found league, plus a main action
 * button that either creates a league or fetches the player's own, depending on membership. Rows
 * are pooled wrappers around a cloned template and are refilled from
 * GameData.League.Manager.rankList on OnEnable and on refresh events. Event subscriptions are made
 * in Awake and removed in OnDestroy, so the list keeps updating while the panel is hidden. The
 * search and ranking views share m_Action1, which is rebound on each switch so it toggles between
 * them.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueRank : GUIBase
{
    /// <summary>
    /// One ranking row: caches its widgets and wires its ask and view buttons to act on the league
    /// info the row currently holds.
    /// </summary>
    class _LeagueRank
    {
        public UILabel rank;
        public UISprite rankIcon;
        public UILabel name;
        public UILabel master;
        public UILabel level;
        public UILabel num;
        public UISprite background;
        public UIButton ask;
        public UIButton view;

        public GameObject obj;
        public LeagueListInfo info;

        public _LeagueRank(Transform trans)
        {
            obj = trans.gameObject;

            rank = trans.FindChild("GUILeagueRankList_Rank").GetComponent<UILabel>();
            rankIcon = trans.FindChild("GUILeagueRankList_RankIcon").GetComponent<UISprite>();
            name = trans.FindChild("GUILeagueRankList_Name").GetComponent<UILabel>();
            master = trans.FindChild("GUILeagueRankList_Master").GetComponent<UILabel>();
            level = trans.FindChild("GUILeagueRankList_Level").GetComponent<UILabel>();
            num = trans.FindChild("GUILeagueRankList_Num").GetComponent<UILabel>();
            background = trans.FindChild("GUILeagueRankList_Background").GetComponent<UISprite>();
            ask = trans.FindChild("GUILeagueRank_Ask").GetComponent<UIButton>();
            view = trans.FindChild("GUILeagueRank_View").GetComponent<UIButton>();

            ask.onClick = Ask;
            view.onClick = View;
        }

        /// <summary>
        /// Null hides the row; surplus pooled rows and the cleared search result rely on this.
        /// </summary>
        public void Reset(LeagueListInfo info)
        {
            this.info = info;

            if (info != null)
            {
                obj.SetActive(true);
                rank.text = "" + info.rank;
                name.text = info.name;
                master.text = info.mastername;
                level.text = "Lv." + info.level;
                num.text = info.num + "/" + DBCManager.getDBC("League_Level").getRecord(info.level).get("member_num").strVal();

                // The icon is shown first, then hidden or given a sprite by rank: above 10 hidden,
                // 4 to 10 the third sprite, 2 and 3 the second, 1 or below the first, so rank 7
                // gets chenghao03.
                rankIcon.gameObject.SetActive(true);
                if (info.rank > 10)
                {
                    rankIcon.gameObject.SetActive(false);
                }
                else if (info.rank >= 4)
                {
                    rankIcon.spriteName = "UI_BK_paihangbang_chenghao03";
                }
                else if (info.rank > 1)
                {
                    rankIcon.spriteName = "UI_BK_paihangbang_chenghao02";
                }
                else
                {
                    rankIcon.spriteName = "UI_BK_paihangbang_chenghao01";
                }

                // Visible rows also re-evaluate the ask button against the player's current
                // league.
                Check();
            }
            else
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// The ask button shows only while the stored league id is 0, the same test RefreshButton
        /// uses to offer league creation.
        /// </summary>
        public void Check()
        {
            if (GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) != 0)
            {
                ask.gameObject.SetActive(false);
            }
            else
            {
                ask.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Both buttons use the id of the bound info, so they act on whichever league the row shows
        /// at click time.
        /// </summary>
        public void Ask(object arg)
        {
            GameData.League.Manager.RequestAsk(info.id);
        }

        public void View(object arg)
        {
            GameData.League.Manager.RequestLeagueInfo(info.id);
        }
    }

    public UIButton m_Action0;
    public UIButton m_Action1;

    public UIInput m_SearchInput;
    public UIButton m_Search;

    public Transform m_LeagueFound;
    /// <summary>
    /// Wraps the single search-result row, which is a scene object rather than a clone.
    /// </summary>
    private _LeagueRank _LeagueFound;

    public Transform m_LeagueTemplate;
    public UIDraggablePanel m_LeagueList;
    /// <summary>
    /// Row pool that only grows; rows past rankList's count are hidden.
    /// </summary>
    System.Collections.Generic.List<_LeagueRank> _LeagueList = new System.Collections.Generic.List<_LeagueRank>();

    public UILabel m_Desc;

    public UILabel m_Caption;

    void Awake()
    {
        m_Desc.text = Dic.get("league_rankdesc");

        _LeagueFound = new _LeagueRank(m_LeagueFound);
        m_LeagueList.onRestrict = ShowMore;

        m_Search.onClick = Search;
        m_Action1.onClick = ToSearch;
        m_Action1.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_search");

        // Subscriptions live from Awake until OnDestroy, so events reach the panel even while it
        // is disabled.
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESH", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHRANKLIST", OnEvent);

        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHFOUND", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHVIEW", OnEvent);
    }

    void OnEnable()
    {
        RefreshRankList();
        RefreshButton();
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHRANKLIST", OnEvent);

        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHFOUND", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHVIEW", OnEvent);
    }

    /// <summary>
    /// GUI_LEAGUE_REFRESH updates the action button before the list, since membership may have
    /// changed; REFRESHFOUND expects the found league as the first argument.
    /// </summary>
    private void OnEvent(string eventStr, System.Collections.ArrayList arrayList)
    {
        switch (eventStr)
        {
            case "GUI_LEAGUE_REFRESHRANKLIST":
                RefreshRankList();
                break;
            case "GUI_LEAGUE_REFRESH":
                RefreshButton();
                RefreshRankList();
                break;
            case "GUI_LEAGUE_REFRESHFOUND":
                RefreshFound((LeagueListInfo)arrayList[0]);
                break;
        }
    }

    void RefreshFound(LeagueListInfo info)
    {
        _LeagueFound.Reset(info);
    }

    /// <summary>
    /// Same three-step sync as the member list: grow the pool, hide extra rows, then fill row i
    /// from rankList[i].
    /// </summary>
    void RefreshRankList()
    {
        for (int i = _LeagueList.Count; i < GameData.League.Manager.rankList.Count; ++i)
        {
            AddNew();
        }

        for (int i = GameData.League.Manager.rankList.Count; i < _LeagueList.Count; ++i)
        {
            _LeagueList[i].Reset(null);
        }

        for (int i = 0; i < GameData.League.Manager.rankList.Count; ++i)
        {
            _LeagueList[i].Reset(GameData.League.Manager.rankList[i]);
        }

		if (GameData.League.Manager.rankList.Count != 0)
		{
			m_LeagueList.SetDragAmount(0, 0, false);
		}
    }

    /// <summary>
    /// Rebinds the main action button each time: with league id 0 it opens league creation,
    /// otherwise it requests the player's own league data.
    /// </summary>
    void RefreshButton()
    {
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) == 0)
        {
            m_Action0.onClick = ToCreate;
            m_Action0.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_create");
        }
        else
        {
            m_Action0.onClick = ToMine;
            m_Action0.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_mine");
        }
    }

    /// <summary>
    /// Clones a row under the draggable list, 40 units below the previous one: y 140, 100, 60 for
    /// the first three.
    /// </summary>
    void AddNew()
    {
        _LeagueRank league = new _LeagueRank(((GameObject)Instantiate(m_LeagueTemplate.gameObject)).transform);

        league.obj.SetActive(true);
        league.obj.transform.parent = m_LeagueList.transform;
        league.obj.transform.localScale = Vector3.one;
        league.obj.transform.localPosition = new Vector3(0, 140 - _LeagueList.Count * 40, 0);

        _LeagueList.Add(league);
    }

    /// <summary>
    /// Switches to the search view: clears the old result, hides the ranking list and rebinds
    /// m_Action1 to switch back.
    /// </summary>
    private void ToSearch(object arg)
    {
        _LeagueFound.Reset(null);

        m_Caption.text = Dic.get("league_search");

        m_Action1.onClick = ToRank;
        m_Action1.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_rank");

        m_LeagueList.gameObject.SetActive(false);
        m_LeagueFound.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverse of ToSearch; it leaves the last search result in place, and ToSearch clears it next
    /// time.
    /// </summary>
    private void ToRank(object arg)
    {
        m_Caption.text = Dic.get("league_rank");

        m_Action1.onClick = ToSearch;
        m_Action1.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_search");

        m_LeagueList.gameObject.SetActive(true);
        m_LeagueFound.parent.gameObject.SetActive(false);
    }

    private void ToCreate(object arg)
    {
        GUISystem.Open("GUILeagueCreate");
    }

    private void ToMine(object arg)
    {
        GameData.League.Manager.RequestMyInfo();
        GameData.League.Manager.RequestLeagueInfo(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID));
    }

    /// <summary>
    /// An empty query sends nothing; after sending, the input is cleared.
    /// </summary>
    private void Search(object arg)
    {
        if (m_SearchInput.text == string.Empty)
            return;

        GameData.League.Manager.RequestFind(m_SearchInput.text);

        m_SearchInput.text = string.Empty;
    }

    /// <summary>
    /// A past-bounds drag of more than 32 units up or down pages the ranking list; smaller offsets
    /// do nothing.
    /// </summary>
    private void ShowMore(Vector3 direction)
    {
        if (direction.y > 32)
        {
            GameData.League.Manager.RequestListUpper();
        }
        else if (direction.y < -32)
        {
            GameData.League.Manager.RequestListDowner();
        }
    }
}
