/*
 * Drives the panel for the player's own league: it shows league details, the member roster, the
 * player's contribution and the buttons that the player's job and privileges allow. On enable it
 * first draws from whatever GameData.League.Manager already holds. It then asks the server for
 * fresh player, league and member data and subscribes to refresh events, which it drops again on
 * disable. Server replies come back through OnEvent, which redraws the matching section or opens a
 * follow-up window. The feature buttons set _CurrentOP before sending a request, so the shared
 * reply handlers can tell which window the reply should open.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueMine : GUIBase
{
	/// <summary>
	/// Wraps one roster row cloned from the member template, caching its labels, VIP badge and
	/// button so redraws don't search the hierarchy again; info holds the member the row currently
	/// shows, which the row's click handler reads.
	/// </summary>
	public class _MemberInfo
	{
		public UIButton button;
		public UILabel name;
		public UILabel job;
		public UILabel power;
		public UILabel contributionToday;
		public UILabel contributionTotal;
		public GUIVIP_Level vip;
		public GameObject obj;

		public LeagueMemberInfo info;

		/// <summary>
		/// Looks up fixed child names under the row; the template must contain every one of them,
		/// because FindChild yields null for a missing name and the GetComponent call on it would
		/// then throw.
		/// </summary>
		public _MemberInfo(Transform trans)
		{
			obj = trans.gameObject;
			button = trans.GetComponent<UIButton>();
			name = trans.FindChild("GUILeagueMemberList_Name").GetComponent<UILabel>();
			job = trans.FindChild("GUILeagueMemberList_Job").GetComponent<UILabel>();
			power = trans.FindChild("GUILeagueMemberList_Power").GetComponent<UILabel>();
			contributionToday = trans.FindChild("GUILeagueMemberList_Contribution_Today").GetComponent<UILabel>();
			contributionTotal = trans.FindChild("GUILeagueMemberList_Contribution_Total").GetComponent<UILabel>();
			vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
		}

		/// <summary>
		/// Binds a member to the row, or hides the row when given null; rows are reused, so a null
		/// here is how surplus rows are cleared without destroying them.
		/// </summary>
		public void Reset(LeagueMemberInfo info)
		{
			this.info = info;

			if (info != null)
			{
				obj.SetActive(true);

				name.text = info.name;
				// The job number is appended to a dictionary key prefix, so job 3 is looked up as
				// league_job_3.
				job.text = Dic.get("league_job_" + info.job);
				power.text = info.power.ToString();
				contributionToday.text = info.contributionToday.ToString();
				contributionTotal.text = info.contributionTotal.ToString();

				// A VIP value of 0 hides the badge; any other value shows it at that level.
				if (info.vip != 0)
				{
					vip.gameObject.SetActive(true);
					vip.SetLevel(info.vip);
				}
				else
				{
					vip.gameObject.SetActive(false);
				}
			}
			else
			{
				obj.SetActive(false);
			}
		}
	}

    public UIButton m_Leave0;
    public UIButton m_Leave1;
    public UIButton m_ToRank;
    public UIButton m_Edit;

    public UIButton m_ToApply;      
    public UIButton m_ToOP;
    public UIButton m_CloseOP;
	public UIButton m_ToAbdicate;
	public UIButton m_ToDismiss;

    public TweenAlpha m_OPAlpha;

    public UILabel m_LName;
    public UILabel m_Master;
    public UILabel m_Num;
    public UILabel m_Level;
    public UILabel m_Fund;
    public UILabel m_Exp;
    public UILabel m_Rank;

    public UIInput m_Announce;
    public UILabel m_AnnounceNotice;

    public UIButton[] m_ToInterface;
    public GameObject[] m_Interface;

	public Effect_JumpNum m_Contribution;

    public Transform m_MemberTemplate;
    public UIDraggablePanel m_MemberList;

    public UIButton m_LevelUp;
    public UILabel m_LevelUpLevel;
    public UILabel m_LevelUpFund;
    public UILabel m_LevelUpExp;

	public UIButton[] m_EventOP;
	public UIButton[] m_ArmyOP;
	public UIButton[] m_KingdomOP;

    /// <summary>
    /// -1 means no tab is open yet, which lets the first ToInterface(0) call skip the step that
    /// closes the previous tab.
    /// </summary>
    int _CurrentInterface = -1;
	/// <summary>
	/// Pool of roster rows; it only grows, and rows beyond the current member count stay hidden
	/// rather than being removed.
	/// </summary>
	System.Collections.Generic.List<_MemberInfo> _MemberList = new System.Collections.Generic.List<_MemberInfo>();

	/// <summary>
	/// Last feature code chosen, kept so the shared KINGDOMLIST and UNIT_HEROLIST replies know
	/// which window to open; -1 until a code-setting button is pressed.
	/// </summary>
	int _CurrentOP = -1;

    // Use this for initialization
    void Awake()
    {
        m_Leave0.onClick = Leave;
        m_Leave1.onClick = Leave;

		m_ToRank.onClick = ToRank;
        m_Edit.onClick = EnableInput;
        m_Announce.onSubmit = SubmitAnnounce;
        m_MemberList.onRestrict = ShowMore; 
        // Open and close share ShowOP and differ only in the bool stored as their click argument,
        // which plays the alpha tween forward or back.
        m_ToOP.onClick = ShowOP;
        m_ToOP.onClickArg = true;
        m_CloseOP.onClick = ShowOP;
        m_CloseOP.onClickArg = false;
        m_ToApply.onClick = ToApply;
		m_ToAbdicate.onClick = ToAbdicate;
		m_ToDismiss.onClick = ToDismiss;
        m_LevelUp.onClick = LevelUp;

        // Each tab button carries its own index as click argument, so one handler serves all tabs
        // and the index picks the matching entry of m_Interface.
        for (int i = 0; i < m_ToInterface.Length; ++i)
        {
            m_ToInterface[i].onClick = ToInterface;
            m_ToInterface[i].onClickArg = i;
        }
        // Opens the first tab at start, which also hides the level-up panel because tab 0 is
        // chosen.
        ToInterface(0);

		for (int i = 0; i < m_EventOP.Length; ++i)
		{
			m_EventOP[i].onClick = EventOP;
			m_EventOP[i].onClickArg = i;
		}

		for (int i = 0; i < m_ArmyOP.Length; ++i)
		{
			m_ArmyOP[i].onClick = ArmyOP;
			m_ArmyOP[i].onClickArg = i;
		}

		for (int i = 0; i < m_KingdomOP.Length; ++i)
		{
			m_KingdomOP[i].onClick = KingdomOP;
			m_KingdomOP[i].onClickArg = i;
		}
    }

    void OnEnable()
    {
        // Draws from cached data first so the panel is not blank, then requests fresh data whose
        // replies arrive through the events subscribed below.
        RefreshInfo();
        RefreshMy();

        GameData.League.Manager.RequestMyInfo();
        GameData.League.Manager.RequestLeagueInfo(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID));
		GameData.League.Manager.RequestMemberList(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 0);

        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYMEMBER_0", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYINFO", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_KINGDOMLIST", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_ENTERTACTIC", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_MYKINGDOMINFO", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_UNIT_HEROLIST", OnEvent);
    }

    void OnDestroy()
    {
    }

    void OnDisable()
    {
        // Mirrors the subscriptions made in OnEnable, so a hidden panel receives none of these
        // events.
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYMEMBER_0", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYINFO", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_KINGDOMLIST", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_ENTERTACTIC", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_MYKINGDOMINFO", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_UNIT_HEROLIST", OnEvent);
    }

    private void OnEvent(string evtStr, System.Collections.ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_REFRESHMYLEAGUE":
                RefreshInfo();
                break;
            case "GUI_LEAGUE_REFRESHMYMEMBER_0":
                RefreshMember();
                break;
            case "GUI_LEAGUE_REFRESHMYINFO":
                RefreshMy();
                break;
		    case "GUI_LEAGUE_KINGDOMLIST":
			    {
			        // The kingdom list reply serves two buttons: after EventOP 4 (_CurrentOP 14)
			        // it opens the battle window, after KingdomOP 0 (_CurrentOP 30) the kingdom
			        // world window, and for any other code nothing opens.
			        if (_CurrentOP == 14)
			        {
				        GUISystem.Open("GUILeagueBattle_Main");
			        }
					else if (_CurrentOP == 30)
					{
						GUISystem.Open("GUILeagueKingdom_World");
					}
		        }
			    break;
		    case "GUI_LEAGUE_ENTERTACTIC":
			    GUISystem.Open("GUILeagueTactic");
			    break;
            case "GUI_LEAGUE_MYKINGDOMINFO":
                GUISystem.Open("GUILeagueDefencer_Transport");
                break;
		    case "GUI_LEAGUE_UNIT_HEROLIST":
				{
					// The hero list reply is shared too: _CurrentOP 13 points the unit data at the
					// reward view, 21 at the summon view, and both then open the same hero window.
					if (_CurrentOP == 13)
					{
						GameData.League.Unit.JumpToHeroReward();

						GUISystem.Open("GUILeagueUnit_Hero");
					}
					else if (_CurrentOP == 21)
					{
						GameData.League.Unit.JumpToHeroSummon();

						GUISystem.Open("GUILeagueUnit_Hero");
					}
				}
				break;
        }
    }

    /// <summary>
    /// Sets which action buttons are shown; the three branches are exclusive and checked in order,
    /// so a job value of 100 takes precedence over the op_3 privilege.
    /// </summary>
    private void RefreshMy()
    {
		m_Contribution.SetNum(GameData.League.Manager.myContribution);

        if (GameData.League.Manager.myJob == 100)
        {
            m_ToApply.gameObject.SetActive(true);
            m_ToOP.gameObject.SetActive(true);
            m_Leave0.gameObject.SetActive(false);
            m_Leave1.gameObject.SetActive(false);
        }
        else if (GameData.League.Manager.CheckPrivilege("op_3"))
        {
            m_ToApply.gameObject.SetActive(true);
            m_ToOP.gameObject.SetActive(false);
            m_Leave0.gameObject.SetActive(false);
            m_Leave1.gameObject.SetActive(true);
        }
        else
        {
            m_ToApply.gameObject.SetActive(false);
            m_ToOP.gameObject.SetActive(false);
            m_Leave0.gameObject.SetActive(true);
            m_Leave1.gameObject.SetActive(false);
        }

        // Announcement editing and its notice are shown together, only with the op_0 privilege.
        if (GameData.League.Manager.CheckPrivilege("op_0"))
        {
            m_Edit.gameObject.SetActive(true);
            m_AnnounceNotice.gameObject.SetActive(true);
        }
        else
        {
            m_Edit.gameObject.SetActive(false);
            m_AnnounceNotice.gameObject.SetActive(false);
        }

        // Level-up is live only with op_24 and while the league level is below the last
        // League_Level record index; with 5 records, level 4 is the cap and disables it. The
        // sprite swaps along with the enabled state.
        if (GameData.League.Manager.CheckPrivilege("op_24") && GameData.League.Manager.myLeague.level != DBCManager.getDBC("League_Level").getRecordCount() - 1)
        {
            m_LevelUp.isEnabled = true;
            m_LevelUp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
        }
        else
        {
            m_LevelUp.isEnabled = false;
            m_LevelUp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }
    }

    /// <summary>
    /// Grows the row pool to the member count, hides rows past it, then fills rows in order, so row
    /// i always shows memberList[i].
    /// </summary>
    private void RefreshMember()
    {
        for (int i = _MemberList.Count; i < GameData.League.Manager.memberList.Count; ++i)
        {
            AddNewMember();
        }

        for (int i = GameData.League.Manager.memberList.Count; i < _MemberList.Count; ++i)
        {
            _MemberList[i].Reset(null);
        }

        for (int i = 0; i < GameData.League.Manager.memberList.Count; ++i)
        {
            _MemberList[i].Reset(GameData.League.Manager.memberList[i]);
        }

		// Resets the scroll position only when there are members to show.
		if (GameData.League.Manager.memberList.Count != 0)
		{
			m_MemberList.SetDragAmount(0, 0, false);
		}
    }

    private void RefreshInfo()
    {
        LeagueInfo info = GameData.League.Manager.myLeague;

        // Nothing is drawn until league info exists; the later REFRESHMYLEAGUE event calls this
        // again.
        if (info == null) return;

        // Repeats RefreshMy's top-level check so the button is turned off when new league info
        // arrives; this method only ever disables it, and re-enabling is left to RefreshMy.
        if (GameData.League.Manager.myLeague.level == DBCManager.getDBC("League_Level").getRecordCount() - 1)
        {
            m_LevelUp.isEnabled = false;
            m_LevelUp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }

        m_LName.text = Dic.get("league_name") + info.name;
        m_Master.text = Dic.get("league_master") + info.mastername;
		// Shows current members over the member_num cap in the League_Level record for this level,
		// e.g. 12/30.
		m_Num.text = Dic.get("league_num") + info.num + "/" + DBCManager.getDBC("League_Level").getRecord(info.level).get("member_num").strVal();
        m_Level.text = Dic.get("league_level") + info.level;
        m_Fund.text = Dic.get("league_fund") + info.fund;
        m_Exp.text = Dic.get("league_exp") + info.exp;
        m_Rank.text = Dic.get("league_ranking") + info.rank;
        m_Announce.text = info.announce;

        m_LevelUpLevel.text = "Lv." + info.level;
        // The level-up cost labels read lvup_fund and lvup_exp from the record of the current
        // level.
        DBCRecord record = DBCManager.getDBC("League_Level").getRecord(info.level);
        m_LevelUpFund.text = Dic.get("league_fund") + record.get("lvup_fund").strVal();
        m_LevelUpExp.text = Dic.get("league_exp") + record.get("lvup_exp").strVal();
    }

    /// <summary>
    /// Both leave buttons share this; the leave request is sent only from the confirm callback of
    /// message 2126.
    /// </summary>
    private void Leave(object arg)
    {
        GameData.Message.OpenMessage(2126, null, ConfirmLeave, Cancel);
    }

    private void ConfirmLeave()
    {
        GameData.League.Manager.RequestLeave();
    }

    private void ToRank(object arg)
    {
        GameData.League.Manager.RequestList();
    }

    private void EnableInput(object arg)
    {
        m_Announce.selected = true;
    }

    /// <summary>
    /// Banned words are filtered before the announcement is sent, and the input is deselected so
    /// editing ends with the submit.
    /// </summary>
    private void SubmitAnnounce(string str)
    {
        GameData.League.Manager.RequestSetAnnounce(GameData.ProcessBanWord(str));
        m_Announce.selected = false;
    }

    /// <summary>
    /// arg is the tab index boxed as object; pressing the open tab does nothing. The old tab is
    /// hidden and its button sprite reset before the new tab is shown and highlighted.
    /// </summary>
    private void ToInterface(object arg)
    {
        if (_CurrentInterface == (int)arg)
            return;

        if (_CurrentInterface >= 0)
        {
            m_Interface[_CurrentInterface].SetActive(false);
            m_ToInterface[_CurrentInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_hengyeqian02";
        }

        // The level-up panel's parent is hidden on tab 0 and shown on every other tab.
        if ((int)arg == 0)
        {
            m_LevelUp.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_LevelUp.transform.parent.gameObject.SetActive(true);
        }

        _CurrentInterface = (int)arg;
        m_Interface[_CurrentInterface].SetActive(true);
        m_ToInterface[_CurrentInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_hengyeqian01";
    }

    private void ShowOP(object arg)
    {
        m_OPAlpha.Play((bool)arg);
    }

    /// <summary>
    /// Clones the member template under the draggable list, 32 units below the previous row: rows
    /// 0, 1, 2 sit at y 152, 120, 88. The row object itself is the click argument, so OpenOp reads
    /// whichever member the row shows at click time.
    /// </summary>
    private void AddNewMember()
    {
        _MemberInfo member = new _MemberInfo(((GameObject)Instantiate(m_MemberTemplate.gameObject)).transform);

        member.obj.SetActive(true);
        member.obj.transform.parent = m_MemberList.transform;
        member.obj.transform.localScale = Vector3.one;
        member.obj.transform.localPosition = new Vector3(0, 152 - _MemberList.Count * 32, 0);

        member.button.onClick = OpenOp;
        member.button.onClickArg = member;

        _MemberList.Add(member);
    }

    private void OpenOp(object arg)
    {
        LeagueMemberInfo info = ((_MemberInfo)arg).info;

        // Clicking the player's own row does nothing.
        if (info.uid == GameData.Login.mUID) return;

        // Mode 0 is used only when the player's job is at least 90 and higher than the clicked
        // member's; job 95 against 90 gives 0, job 95 against 95 gives 1.
        int Job = GameData.League.Manager.myJob;
        if (Job >= 90 && Job > info.job)
            GameData.League.OpenOP(0, info);
        else
            GameData.League.OpenOP(1, info);
    }

    /// <summary>
    /// Called when the list is dragged past its bounds; a y offset above 32 requests the upper part
    /// of the member list, below -32 the lower part, and anything in between is ignored, so y 40
    /// asks for the upper part.
    /// </summary>
    private void ShowMore(Vector3 direction)
    {
        if (direction.y > 32)
        {
			GameData.League.Manager.RequestMemberListUpper(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 0);
        }
        else if (direction.y < -32)
        {
			GameData.League.Manager.RequestMemberListDowner(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 0);
        }
    }

    private void ToApply(object arg)
    {
        GameData.League.Manager.RequestRequestList();
    }

	/// <summary>
	/// Closes the op panel, then requests the member list with 1 as the second argument where
	/// OnEnable passes 0.
	/// </summary>
	private void ToAbdicate(object arg)
	{
		ShowOP(false);
		GameData.League.Manager.RequestMemberList(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 1);
	}

	/// <summary>
	/// Dismissing takes two confirmations, message 2119 then message 2120, and only the second
	/// sends the request.
	/// </summary>
	private void ToDismiss(object arg)
	{
		ShowOP(false);

		GameData.Message.OpenMessage(2119, null, ConfirmDismiss, Cancel);

	}

	private void ConfirmDismiss()
	{
		// Clears the first message before opening the second.
		GameData.Message.Clean();
		GameData.Message.OpenMessage(2120, null, ConfirmConfirmDismiss, Cancel);
	}

	private void ConfirmConfirmDismiss()
	{
		GameData.League.Manager.RequestDismiss();
	}

    /// <summary>
    /// No-op callback for the cancel choice of the confirmation messages.
    /// </summary>
    private void Cancel()
    {
    }

    private void LevelUp(object arg)
    {
        GameData.League.Manager.RequestLevelUp();
    }

	/// <summary>
	/// Each button index maps to a _CurrentOP code; buttons that open a window directly need no
	/// reply, while the others only send a request and let OnEvent open the window when the reply
	/// arrives.
	/// </summary>
	private void EventOP(object arg)
	{
		switch ((int)arg)
		{
			case 0:
			{
				_CurrentOP = 10;
				GUISystem.Open("GUILeagueGold");
			}
			break;
			case 1:
			{
				_CurrentOP = 11;
				GUISystem.Open("GUILeagueReward");
			}
			break;
			case 2:
			{
				
			}
			break;
			case 3:
			{
                _CurrentOP = 13;
				GameData.League.Unit.RequestHeroList();
			}
			break;
			case 4:
			{
                // The KINGDOMLIST reply that follows opens the battle window because of code 14.
                _CurrentOP = 14;
				GameData.League.Battle.RequestWarState();
				GameData.League.Kingdom.RequestKingdomList();
			}
			break;
            case 5:
			{
                // The MYKINGDOMINFO reply opens its window without checking _CurrentOP.
                _CurrentOP = 15;
                GameData.League.Kingdom.RequestMyKingdomInfo();
			}
			break;
		}
	}

	/// <summary>
	/// Same pattern as EventOP: index 0 opens its window directly, 1 waits for the hero list reply
	/// under code 21, and 2 only sends a tactic request.
	/// </summary>
	private void ArmyOP(object arg)
	{
		switch ((int)arg)
		{
			case 0:
			{
                _CurrentOP = 20;
				GUISystem.Open("GUILeagueUnit_Arm");
			}
			break;
			case 1:
			{
                _CurrentOP = 21;
				GameData.League.Unit.RequestHeroList();
			}
			break;
			case 2:
			{
				_CurrentOP = 22;
				GameData.League.Battle.RequestLeagueTactic();
			}
			break;
		}
	}

	/// <summary>
	/// Code 30 makes the KINGDOMLIST reply open the kingdom world window rather than the battle
	/// window.
	/// </summary>
	private void KingdomOP(object arg)
	{
		switch ((int)arg)
		{
			case 0:
			{
                _CurrentOP = 30;
                GameData.League.Kingdom.RequestKingdomList();
			}
			break;
		}
	}
}
