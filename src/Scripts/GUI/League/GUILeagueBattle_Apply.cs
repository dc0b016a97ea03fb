/*
 * Runs the siege-application tab: it lists the leagues that have applied and turns one button into
 * either apply or cancel. It listens for GUI_LEAGUE_SIEGEAPPLY from Awake to OnDestroy, but for
 * the list event only while enabled. OnEnable redraws both parts and hides the button when the
 * player's league already holds the capital of the siege kingdom. Confirmations only send
 * requests, and the button changes only when RefreshApply runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILeagueBattle_Apply : GUIBase
{
	/// <summary>
	/// One row per applying league. Its View button is wired once in the constructor and uses
	/// whatever info the row holds at click time.
	/// </summary>
	private class _LeagueApply
	{
		public UILabel name;
		public UILabel master;
		public UILabel level;
		public UILabel num;
		public UISprite background;
		public UIButton view;
		public GameObject obj;
		public LeagueListInfo info;
		public _LeagueApply(Transform trans)
		{
			obj = trans.gameObject;
			name = trans.FindChild("GUILeagueRankList_Name").GetComponent<UILabel>();
		    master = trans.FindChild("GUILeagueRankList_Master").GetComponent<UILabel>();
			level = trans.FindChild("GUILeagueRankList_Level").GetComponent<UILabel>();
		    num = trans.FindChild("GUILeagueRankList_Num").GetComponent<UILabel>();
		    background = trans.FindChild("GUILeagueRankList_Background").GetComponent<UISprite>();
		    view = trans.FindChild("GUILeagueRank_View").GetComponent<UIButton>();
            view.onClick = View;
		}
		public void Reset(LeagueListInfo info)
		{
		    this.info = info;
			if (info != null)
			{
				obj.SetActive(true);
				name.text = info.name;
				master.text = info.mastername;
				level.text = "Lv." + info.level.ToString();
                // Shows the member count against member_num from the League_Level row for the
                // league's level. For example, 12 members and a member_num of 30 read "12/30".
                num.text = info.num.ToString() + "/" + DBCManager.getDBC("League_Level").getRecord(info.level).get("member_num").strVal();
                // The player's own league gets no View button.
                if (info.id == GameData.League.Manager.myLeague.id)
                    view.gameObject.SetActive(false);
                else
                    view.gameObject.SetActive(true);
			}
			else
				obj.SetActive(false);
		}
		/// <summary>
		/// Reset hides rows with null info, so only a bound row can be clicked here.
		/// </summary>
		public void View(object arg)
		{
		    GameData.League.Manager.RequestLeagueInfo(info.id);
		}
	}
	public UIButton m_Apply;
	public Transform m_LeagueTemplate;
    public UIDraggablePanel m_LeagueList;
	List<_LeagueApply> _LeagueList = new List<_LeagueApply>();
	void Awake()
	{
        EventSystem.NotifyEvent("GUI_LEAGUE_SIEGEAPPLY", OnEvent);
	}
	void OnDestroy()
	{
        EventSystem.RemoveEvent("GUI_LEAGUE_SIEGEAPPLY", OnEvent);
	}
	void OnEnable()
	{
        RefreshApply();
        RefreshList();
        EventSystem.NotifyEvent("GUI_LEAGUE_SIEGEAPPLYLIST", OnEvent);
        // If the kingdom being besieged is held by the player's own league, the apply button is
        // hidden.
        if (GameData.League.Kingdom.kingdomList[GameData.League.Battle.GetSiegeKingdom()].lid == GameData.League.Manager.myLeague.id)
            m_Apply.gameObject.SetActive(false);
        else
            m_Apply.gameObject.SetActive(true);
	}
    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_SIEGEAPPLYLIST", OnEvent);
    }
    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_SIEGEAPPLY":
                RefreshApply();
                break;
            case "GUI_LEAGUE_SIEGEAPPLYLIST":
                RefreshList();
                break;
        }
    }
    /// <summary>
    /// Both the click handler and the label are rebound each time, depending on the applied flag.
    /// </summary>
    void RefreshApply()
    {
        if (GameData.League.Battle.applied)
        {
            m_Apply.onClick = Cancel;
            m_Apply.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_appcnl");
        }
        else
        {
            m_Apply.onClick = Apply;
            m_Apply.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegeapp");
        }
    }
    /// <summary>
    /// Grows the pool to applyList, hides the surplus rows, rebinds the rest, and scrolls to the
    /// top when the list has entries.
    /// </summary>
    void RefreshList()
    {
        for (int i = _LeagueList.Count; i < GameData.League.Battle.applyList.Count; i++)
        {
            AddNew();
        }
        for (int i = GameData.League.Battle.applyList.Count; i < _LeagueList.Count; i++)
        {
            _LeagueList[i].Reset(null);
        }
        for (int i = 0; i < GameData.League.Battle.applyList.Count; i++)
        {
            _LeagueList[i].Reset(GameData.League.Battle.applyList[i]);
        }
        if (GameData.League.Battle.applyList.Count != 0)
            m_LeagueList.SetDragAmount(0, 0, false);
    }
	void AddNew()
	{
		_LeagueApply l = new _LeagueApply(((GameObject)GameObject.Instantiate(m_LeagueTemplate.gameObject)).transform);
		l.obj.SetActive(true);
		l.obj.transform.parent = m_LeagueList.transform;
		l.obj.transform.localScale = Vector3.one;
        // Rows start at y=136 and step down by 40.
        l.obj.transform.localPosition = new Vector3(0, 136 - _LeagueList.Count * 40, 0);
		_LeagueList.Add(l);
	}
	void Apply(object arg)
	{
		// The Conf value num_league_siegeapply is passed as the message argument. Dismissing the
		// message does nothing.
		GameData.Message.OpenMessage(2127, new ArrayList(){DBCManager.getDBC("Conf").findValue("value","name","num_league_siegeapply").strVal()}, ConfirmApply, CancelCancel);
	}
    void Cancel(object arg)
    {
		GameData.Message.OpenMessage(2128,null, ConfirmCancel, CancelCancel);
    }
	void ConfirmApply()
	{
		GameData.League.Battle.RequestApply();
	}
    void ConfirmCancel()
    {
        GameData.League.Battle.RequestCancelApply();
    }
    void CancelCancel()
    {
    }
}
