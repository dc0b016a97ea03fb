/*
 * Renders a month calendar from server time, marks signed-in days from a bitmask in user data, and
 * keeps a running sign-in total that drives a progress bar and four milestone reward packages.
 * onCreate binds the UI cells, builds the calendar, then applies the sign state and the make-up
 * cost. Sign-in and make-up requests go through GameData.Event.DailyReward. The
 * "GUI_DAILYREWARD_SIGH" event reports each result back, so the matching cell is animated and the
 * total grows. GenerateCalendar and RefreshSign set _IndexOfFisrtDay, _DaysOfMonth and _TotalSign,
 * and each later refresh reads them.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIEvent_DailyReward : GUIEvent_Base {
	public UIButton					m_ShowManual;
	public TweenAlpha				m_AlphaMask;
	public UISlider					m_TotalSignBar;
	public UISprite[]				m_ReachRewardPoint;
	public UILabel					m_Cost;
	public UILabel					m_TotalSign;
	public UIButton					m_Sign;
	public UIButton					m_AddSign;
	public UILabel					m_Month;
	public Transform[]				m_RewardItems;
	public GameObject[]				m_RewardMasks;
	public Transform				m_Dates;

	/// <summary>
	/// Six rows of seven cells, with Sunday in column 0 as mapped by GetIntOfWeek; cells before and
	/// after the current month show greyed days of the neighbouring months.
	/// </summary>
	private _DateInfo[]				_Dates = new _DateInfo[42];
	private _ItemInfo[]				_RewardItems = new _ItemInfo[4];
	private int						_IndexOfFisrtDay;
	private int						_IndexOfToday;
	private int						_DaysOfMonth;
	private int						_DaySigned;
	private Color					_OriginColor;
	/// <summary>
	/// Count of signed days this month; RefreshSign adds one per set bit, and each sign-in event
	/// adds one more.
	/// </summary>
	private int						_TotalSign;
	private _ItemInfo				_CurrentItem;
	
	protected override void onCreate()
	{
		for (int i = 0; i < _Dates.Length; ++i)
		{
			_Dates[i] = new _DateInfo(m_Dates.FindChild("Calendar_Date_" + i));
		}
		
		for (int i = 0; i < _RewardItems.Length; ++i)
		{
			_RewardItems[i] = new _ItemInfo(m_RewardItems[i]);
			
			DBCRecord record = DBCManager.getDBC("Sign_Package").getRecord(i);
			Item item = Item.Gen(0, record.get("packageCode").intVal(), record.get("tile").intVal());
			
			_RewardItems[i].reset(item);
			_RewardItems[i].button.onClick = ShowReward;
			_RewardItems[i].button.onClickArg = i;
		}
		
		m_AddSign.onClick = AddSign;
		m_Sign.onClick = SignToday;
		m_ShowManual.onClick = ShowManual;
		
		// Captured before GenerateCalendar greys any cells, so in-month cells can be set back to
		// the original label colour.
		_OriginColor = _Dates[0].date.color;
		
		// Must run before RefreshSign, which reads the first-day index and month length that this
		// sets.
		GenerateCalendar();
		RefreshSign();
		RefreshCost();
		
		EventSystem.NotifyEvent("GUI_DAILYREWARD_SIGH", OnEvent);
		EventSystem.NotifyEvent("GUI_DAILYREWARD_GETREWARD", OnEvent);
	}
	
	protected override void onDestroy()
	{
		EventSystem.RemoveEvent("GUI_DAILYREWARD_SIGH", OnEvent);
		EventSystem.RemoveEvent("GUI_DAILYREWARD_GETREWARD", OnEvent);
	}
	
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
		case "GUI_DAILYREWARD_SIGH":
			{
				// args[0] true means today was signed; false means a make-up sign-in for the day
				// of the month given in args[1].
				if ((bool)args[0])
				{
					RefreshSignToday();
				}
				else
				{
					RefreshSignAdd((int)args[1]);
				}
				
				RefreshTotalSign();
				string[] items = new string[3];
				for (int i = 0; i < 3; ++i)
				{
					// The bonus strings come from the Sign_Reward row indexed by the new total, so
					// the award shown depends on how many days are now signed.
					items[i] = DBCManager.getDBC("Sign_Reward").getRecord(_TotalSign).get("bonus" + i).strVal();
				}
				GameData.Event.OpenAward(items);
			}
			break;
		case "GUI_USERINFO_DAILY":
			RefreshRewardItemState();
			RefreshCost();
			
			break;
		}
	}
	
	protected override void onOpen()
	{
		m_AlphaMask.Play(true);
	}
	
	protected override void onClose()
	{
		m_AlphaMask.Play(false);
	}
	
	private void OnEnable()
	{
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
	}
	
	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
	}
	
	protected override void onTick()
	{
	}
	
	private void GenerateCalendar()
	{
		DateTime time = MainProcedure.getServerTime();
		m_Month.text = Dic.get("num_" + time.Month) + Dic.get("month");
		// Steps back from today's weekday by the days already elapsed, wrapped into 0–6. Example:
		// Wednesday the 10th gives ((3 - 9 % 7) + 7) % 7 = 1, so the 1st falls on Monday in column
		// 1 and today sits at index 10.
		_IndexOfFisrtDay = ((GetIntOfWeek(time.DayOfWeek) - (time.Day - 1) % 7) + 7) % 7;
		_IndexOfToday = _IndexOfFisrtDay + time.Day - 1;
		_DaysOfMonth = DateTime.DaysInMonth(time.Year, time.Month);
		// j is the label offset, running 0..days-1 inside the month; it resets to 0 at the first
		// cell past the month, so the trailing grey cells read 1, 2, 3 and so on.
		for (int i = _IndexOfFisrtDay, j = 0; i < _Dates.Length; ++i, ++j)
		{
			if (i < _IndexOfFisrtDay + _DaysOfMonth)
			{
				_Dates[i].date.color = _OriginColor;
			}
			else
			{
				if (i == _IndexOfFisrtDay + _DaysOfMonth)
				{
					j = 0;
				}
				_Dates[i].date.color = Color.grey;
			}
			
			
			_Dates[i].date.text = (j + 1).ToString();
		}
		// January wraps to December of the previous year so that DaysInMonth gets a valid month.
		int prevMonth, year;
		if (time.Month == 1)
		{
			prevMonth = 12;
			year = time.Year - 1;
		}
		else
		{
			prevMonth = time.Month - 1;
			year = time.Year;
		}
		int daysOfPrevMonth = DateTime.DaysInMonth(year, prevMonth);
		// Fills the leading cells from right to left, counting down from the previous month's last
		// day.
		for (int i = _IndexOfFisrtDay - 1; i >= 0; --i)
		{
			_Dates[i].date.color = Color.grey;
			_Dates[i].date.text = daysOfPrevMonth.ToString();
			daysOfPrevMonth--;
		}
	}
	
	private void RefreshSign()
	{
		int sign = GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_SIGNINSTATE);
		for (int i = _IndexOfFisrtDay, j = 0; i < _DaysOfMonth + _IndexOfFisrtDay; ++i, ++j)
		{
			// Bit j of the sign-in state means day j+1 is signed; for example, 0b101 fills days 1
			// and 3 and adds 2 to the total.
			if ((sign & (1 << j)) != 0)
			{
				_Dates[i].fill.gameObject.SetActive(true);
				_TotalSign++;
			}
			else
			{
				_Dates[i].fill.gameObject.SetActive(false);
			}
		}
		RefreshTotalSign();
	}
	
	private void RefreshSignToday()
	{
		_Dates[_IndexOfToday].fill.gameObject.SetActive(true);
		_Dates[_IndexOfToday].fill.Play(true);
		_TotalSign++;
	}
	
	private void RefreshSignAdd(int date)
	{
		// date is a 1-based day of the month, shifted by the first-day column to reach its cell.
		_Dates[_IndexOfFisrtDay + date - 1].fill.gameObject.SetActive(true);
		_Dates[_IndexOfFisrtDay + date - 1].fill.Play(true);
		_TotalSign++;
	}
	
	private void RefreshTotalSign()
	{
		// Past totals of 2, 7 and 15, the bar is pushed 1, 2 or 3 extra steps; e.g. a total of 8
		// yields (8 + 2) / (numberOfSteps - 1). The float type keeps the division fractional.
		float bonusBarSign = 0;
		if (_TotalSign > 15)
		{
			bonusBarSign = 3;
		}
		else if (_TotalSign > 7)
		{
			bonusBarSign = 2;
		}
		else if (_TotalSign > 2)
		{
			bonusBarSign = 1;
		}
		
		m_TotalSign.text = Dic.get("sign_total") + _TotalSign + Dic.get("day");
		m_TotalSignBar.sliderValue = (_TotalSign + bonusBarSign) / (m_TotalSignBar.numberOfSteps - 1);
		
		RefreshRewardItemState();
	}
	
	private void RefreshRewardItemState()
	{
		// Bit i of this byte marks package i as already claimed.
		int getFlag = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BYTE_SIGNINREWARD);
		for (int i = 0; i < 4; ++i)
		{
			DBCRecord record = DBCManager.getDBC("Sign_Package").getRecord(i);
			
			// A package is reached once the total meets its "time" column; a reached package loses
			// its mask and shows either the claimed or the claimable state.
			if (_TotalSign >= record.get("time").intVal())
			{
				m_ReachRewardPoint[i].spriteName = "UI_BK_huodong_jindutiao_man";
				if ((getFlag & (1 << i)) != 0)
				{
					_RewardItems[i].SetGeted();
				}
				else
				{
					_RewardItems[i].SetGet();
				}
				m_RewardMasks[i].gameObject.SetActive(false);
			}
			else
			{
				m_ReachRewardPoint[i].spriteName = "UI_BK_huodong_jindutiao_kong";
			}
		}
	}
	
	private void RefreshCost()
	{
		int addNum = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BYTE_ADDSIGNTIME);
		// The next make-up costs what the Sign_Reward row one past the number of make-ups already
		// used says.
		m_Cost.text = DBCManager.getDBC("Sign_Reward").getRecord(addNum + 1).get("cost_money").strVal();
	}
	
	private void SignToday(object arg)
	{
		GameData.Event.DailyReward.RequestSign();
	}
	
	private void AddSign(object arg)
	{
		ArrayList args = new ArrayList();
		// Reads the cost back from the label, so the label must hold a plain integer for int.Parse
		// to succeed.
		args.Add(int.Parse(m_Cost.text));
		GameData.Message.OpenMessage(42, args, ComfirmAddSign, CancelAddSign);
	}
	
	private void ComfirmAddSign()
	{
		GameData.Event.DailyReward.RequestAddSign();
	}
	
	private void CancelAddSign()
	{
	}
	
	private int GetIntOfWeek(DayOfWeek day)
	{
		switch (day)
		{
		case DayOfWeek.Sunday:
			return 0;
		case DayOfWeek.Monday:
			return 1;
		case DayOfWeek.Tuesday:
			return 2;
		case DayOfWeek.Wednesday:
			return 3;
		case DayOfWeek.Thursday:
			return 4;
		case DayOfWeek.Friday:
			return 5;
		case DayOfWeek.Saturday:
			return 6;
		default:
			return -1;
		}
	}
	
	private void ShowReward(object arg)
	{
		// Passes the item, its package index and whether it is claimable, as last set by
		// RefreshRewardItemState.
		GameData.Event.OpenDailyDesc(_RewardItems[(int)arg].item, (int)arg, _RewardItems[(int)arg].canGet);
	}
	
	private void ShowManual(object arg)
	{
		GUISystem.Open("GUIEvent_DailyReward_Manual");
	}
	
	private class _DateInfo
	{
		public UILabel		date;
		public TweenFill	fill;
		
		public _DateInfo(Transform trans)
		{
			date = trans.FindChild("Date").GetComponent<UILabel>();
			fill = trans.FindChild("Sign").GetComponent<TweenFill>();
		}
	}
	
	private class _ItemInfo : GUIBagBase._BagItem
	{
		public UISprite			state;
		public UILabel			notice;
		public bool				canGet;
		
		public _ItemInfo(Transform trans) : base(trans, null)
		{
			notice = trans.FindChild("GUIBag_Notice").GetComponent<UILabel>();
			state = trans.FindChild("GUIBag_State").GetComponent<UISprite>();
		}
		
		public override void reset(Item item) {
			base.reset(item);
			// Appends the package's tile count to the suffix label, e.g. "x5".
			subfix.text = "x" + item.tile;
		}
		
		public void SetGet()
		{
			notice.gameObject.SetActive(false);
			state.spriteName = "UI_huodong_weilingqu";
			state.gameObject.SetActive(true);
			canGet = true;
		}
		
		public void SetGeted()
		{
			notice.gameObject.SetActive(false);
			state.spriteName = "UI_huodong_yilingqu";
			state.gameObject.SetActive(true);
			canGet = false;
		}
	}
}
