/*
 * Runs the league reward window, which has three tabs. Tabs 0 and 1 fill reward rows from the
 * League_reward table with the daily or the weekly reward. Tab 2 shows a shop built from
 * League_mall, laid out as pages of nine items with a row of dots that marks the current page.
 * Awake wires the tab buttons and the scroll-centering callback, and Start opens the shop tab.
 * OnEnable refreshes the current tab and the contribution label and subscribes to the info event,
 * and OnDisable removes that subscription. The shop pages are built once, and later visits only
 * reset the existing units.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GUILeagueReward : GUIBase
{
	public GameObject _ShopUnit;

	public GameObject _PointUnit;
	public Transform _PointParent;


	public UILabel _ContributeValue;

	public UIButton[] _TabList;
	public UISprite[] _TabIconList;

	public BoxCollider _BackCollider;

	/// <summary>
	/// A value of -1 means no tab has been chosen yet. RefreshCurrent skips its work in that state,
	/// and SelectTab ignores a click on the tab that is already open.
	/// </summary>
	int _CurrentTab = -1;

	#region 鍟嗗簵

	DBCItem _ShopDBC;
	List<LeagueShopUnit> m_ShopList = new List<LeagueShopUnit>();
	public Transform _ShopParent;
	public UICenterOnChild _ShopCenter;
	public Transform _ShopPage;
	/// <summary>
	/// Holds the page dots in page order. Index i must match the page index stored in that page's
	/// ExtendData, because RefreshPoint compares the two.
	/// </summary>
	ArrayList _PointList = new ArrayList();

	#endregion


	private void Awake()
	{
		_ShopDBC = DBCManager.getDBC("League_mall");

		for (int i = 0; i < _TabList.Length; i++)
		{
			_TabList[i].onClick = SelectTab;
			_TabList[i].onClickArg = i;
		}

		// Each time the scroll view settles on a page, the dots are highlighted again.
		_ShopCenter.onFinished = RefreshPoint;
	}

	private void OnEnable()
	{
		// On the first enable _CurrentTab is still -1, so this does nothing; Start then opens tab
		// 2 and builds the shop.
		RefreshCurrent();
		RefreshContribute();
		EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYINFO", OnEvent);
	}
	private void Start()
	{
		SelectTab(2);
	}

	void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYINFO", OnEvent);
	}

	void OnEvent(string evt, ArrayList arg)
	{
		switch (evt)
		{
			case "GUI_LEAGUE_REFRESHMYINFO":

				RefreshContribute();
				break;
		}
	}

	void SelectTab(object arg)
	{
		// The argument is the boxed index that Awake stored in onClickArg.
		int tabIndex = (int)arg;
		if (_CurrentTab == tabIndex)
		{
			return;
		}

		_CurrentTab = tabIndex;
		switch (tabIndex)
		{
			case 0:
			case 1:
				{
					_ShopParent.gameObject.SetActive(false);
					_PointParent.gameObject.SetActive(false);
					DBCItem rewardDBC = DBCManager.getDBC("League_reward");
					for (int i = 0; i < rewardDBC.getRecordCount(); i++)
					{
						DBCRecord rec = rewardDBC.getRecord(i);
						// Record i drives the child named GUILeagueRewardUnit_i, so the table must
						// not have more rows than the prefab has children. The record id becomes
						// the reward type that is later compared with the player's job.
						new LeagueRewardUnit(transform.Find("GUILeagueRewardUnit_" + i), rec.get("id").intVal(), rec).Reset(tabIndex);
					}
				}
				break;
			case 2:
				{
					_ShopParent.gameObject.SetActive(true);
					_BackCollider.enabled = true;

					_PointParent.gameObject.SetActive(true);
					RefreshShop();
					RefreshPoint();
				}
				break;
		}
	}


	void RefreshShop()
	{
		int count = _ShopDBC.getRecordCount();

		// An empty list means this is the first build; pages and dots are created only here.
		if (m_ShopList.Count == 0)
		{
			Transform page = _ShopPage;
			int pageIndex = 1;

			Transform tran = null;
			_PointList.Clear();
			_PointList.Add(_PointUnit);
			for (int i = 0; i < count; i++)
			{
				// Nine items fit on a page. For example, at i=9 the index is 1, which equals
				// pageIndex 1, so a new page is cloned at x=620, stamped with page index 1, and
				// pageIndex becomes 2.
				int index = i / 9;
				if (index == pageIndex)
				{
					page = ((GameObject)Instantiate(_ShopPage.gameObject)).transform;
					page.parent = _ShopParent;
					page.localPosition = new Vector3((i / 9) * 620, 0, 0);
					page.localScale = Vector3.one;
					page.GetComponent<ExtendData>().intData[0] = pageIndex;
					pageIndex += 1;
					tran = ((GameObject)Instantiate(_PointUnit)).transform;
					tran.parent = _PointParent;
					tran.localScale = new Vector3(13, 13, 1);
					// Dots are spaced 20 apart, so the dot for the second page sits at x=20.
					tran.localPosition = new Vector3((pageIndex - 1) * 20, 0, -64);
					_PointList.Add(tran.gameObject);
					// This shifts the dot row when pageIndex is odd and at least 3. For example,
					// with pageIndex 3 the row moves to x=-20, so dots at 0, 20 and 40 appear at
					// -20, 0 and 20.
					if (pageIndex / 2 > 0 && pageIndex % 2 > 0)
					{
						_PointParent.localPosition = new Vector3(pageIndex / 2 * -20, -178, 0);
					}

				}
				// Slot i%9 is filled on the page most recently created.
				Transform trans = page.Find("GUILeagueRewardShopUnit_" + (i % 9).ToString());
				LeagueShopUnit unit = new LeagueShopUnit(trans, _ShopDBC.getRecord(i));
				unit.Reset();

				m_ShopList.Add(unit);
			}
			// With only a single page the dots are hidden.
			if (pageIndex == 1)
			{
				_PointParent.gameObject.SetActive(false);
			}
			else
			{
				_PointParent.gameObject.SetActive(true);
			}

			// Hides the unused slots on the last page. With 20 items, slots 2 to 8 of the third
			// page are hidden; with 0 items, all nine slots of the template page are hidden.
			if (count == 0 || count % 9 != 0)
			{
				for (int i = count % 9; i < 9; i++)
				{
					Transform trans = page.Find("GUILeagueRewardShopUnit_" + i.ToString());
					LeagueShopUnit unit = new LeagueShopUnit(trans, null);
					unit.Hide();
				}
			}
		}
		else
		{
			// On later calls the units only re-read their records.
			foreach (LeagueShopUnit unit in m_ShopList)
			{
				unit.Reset();
			}
		}
	}

	void RefreshContribute()
	{

		_ContributeValue.text = GameData.League.Manager.myContribution.ToString();
	}

	void RefreshCurrent()
	{
		if (_CurrentTab == -1)
		{
			return;
		}

		switch (_CurrentTab)
		{
			case 2:
				{
					RefreshShop();
				}
				break;
		}
	}

	void RefreshPoint()
	{
		// Reads the page index that RefreshShop stamped on the centered page, then lights only the
		// dot at that index.
		int pageIndex = _ShopCenter.centeredObject.GetComponent<ExtendData>().intData[0];
		for (int i = 0; i < _PointList.Count; i++)
		{
			GameObject pointObj = (GameObject)_PointList[i];
			UISprite sprite = pointObj.GetComponent<UISprite>();
			if (pageIndex == i)
			{
				sprite.spriteName = "UI_ICONS_tishi02";
			}
			else
			{
				sprite.spriteName = "UI_ICONS_tishi01";
			}

		}
	}


	/// <summary>
	/// Wraps one reward row and finds its widgets by child path under the transform it is given.
	/// </summary>
	public class LeagueRewardUnit
	{
		public UIButton _GetReward;
		UILabel _Num;
		UILabel _TypeName;
		UIButton _ItemTip;
		UISprite _RewardTypeIcon;
		UISprite _RewardItemIcon;
		UISprite _RewardItemQuality;

		DBCRecord _Rec;
		int _RewardType = -1;

		public LeagueRewardUnit(Transform trans, int type, DBCRecord rec)
		{
			trans.gameObject.SetActive(true);
			_RewardType = type;
			_Rec = rec;

			_RewardTypeIcon = trans.Find("RewardTypeIcon").GetComponent<UISprite>();
			_RewardItemIcon = trans.Find("RewardItem/ItemIcon").GetComponent<UISprite>();
			_RewardItemQuality = trans.Find("RewardItem/QualityBack").GetComponent<UISprite>();
			_GetReward = trans.Find("RewardButton").GetComponent<UIButton>();
			_ItemTip = trans.Find("RewardItem").GetComponent<UIButton>();

			_Num = trans.Find("RewardItem/Num").GetComponent<UILabel>();
		}


		/// <summary>
		/// Type 0 reads the daily column for today's weekday and type 1 reads the weekly column
		/// code_8. Each entry has the form "code:count". The claim button is enabled only when the
		/// player's job equals this row's id.
		/// </summary>
		public void Reset(int type)
		{
			switch (type)
			{
				case 0:
					{
						_RewardTypeIcon.spriteName = _Rec.get("icon_1").strVal();
						// Sunday maps to 1 and Saturday to 7, so on a Wednesday the row reads
						// column code_4.
						int DayNum = GetIntOfWeek(MainProcedure.getServerTime().DayOfWeek);
						string item = _Rec.get("code_" + DayNum).strVal();
						// An entry such as "1001:3" gives item code 1001 and a count of 3. A count
						// of 1 or less hides the number label.
						string[] itemSql = item.Split(':');
						int itemCode = int.Parse(itemSql[0]);
						int itemNum = int.Parse(itemSql[1]);
						if (itemNum <= 1)
						{
							_Num.gameObject.SetActive(false);
						}
						else
						{
							_Num.gameObject.SetActive(true);
							_Num.text = itemNum.ToString();
						}
						Item one = Item.Gen(0, itemCode, itemNum);
						_RewardItemIcon.spriteName = one.getIcon();
						_RewardItemQuality.spriteName = GameData.QualityIcon[one.getQuality()];
						_ItemTip.onClick = OpenItemTip;
						_ItemTip.onClickArg = one;
						if (GameData.League.Manager.myJob == _RewardType)
						{
							_GetReward.isEnabled = true;
						}
						else
						{
							_GetReward.isEnabled = false;
						}
						_GetReward.onClick = RequestGetDayReward;
						_GetReward.onClickArg = _RewardType;
					}
					break;

				case 1:
					{
						_RewardTypeIcon.spriteName = _Rec.get("icon_2").strVal();
						string item = _Rec.get("code_8").strVal();
						string[] itemSql = item.Split(':');
						int itemCode = int.Parse(itemSql[0]);
						int itemNum = int.Parse(itemSql[1]);
						if (itemNum <= 1)
						{
							_Num.gameObject.SetActive(false);
						}
						else
						{
							_Num.gameObject.SetActive(true);
							_Num.text = itemNum.ToString();
						}
						Item one = Item.Gen(0, itemCode, itemNum);
						_RewardItemIcon.spriteName = one.getIcon();
						_RewardItemQuality.spriteName = GameData.QualityIcon[one.getQuality()];
						_ItemTip.onClick = OpenItemTip;
						_ItemTip.onClickArg = one;
						if (GameData.League.Manager.myJob == _RewardType)
						{
							_GetReward.isEnabled = true;
						}
						else
						{
							_GetReward.isEnabled = false;
						}
						_GetReward.onClick = RequestGetWeekReward;
						_GetReward.onClickArg = _RewardType;
					}
					break;
			}
		}
		int GetIntOfWeek(DayOfWeek day)
		{
			switch (day)
			{
				case DayOfWeek.Sunday:
					return 1;
				case DayOfWeek.Monday:
					return 2;
				case DayOfWeek.Tuesday:
					return 3;
				case DayOfWeek.Wednesday:
					return 4;
				case DayOfWeek.Thursday:
					return 5;
				case DayOfWeek.Friday:
					return 6;
				case DayOfWeek.Saturday:
					return 7;
			}
			// This is the fallback for values outside the seven weekdays.
			return -1;
		}

		void RequestGetDayReward(object arg)
		{
			GameData.League.Event.RequestDailyReward();
		}

		void RequestGetWeekReward(object arg)
		{
			GameData.League.Event.RequestWeekReward();
		}

		void OpenItemTip(object arg)
		{
			Item item = (Item)arg;
			item.tooltip(3);
		}
	}
}
