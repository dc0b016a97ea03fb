/*
 * Builds a wanted-list screen from GameData.Wanted data, with five tabbed panels: one per wanted
 * type 0–2, one for all entries and one for the player's own. Awake wires the tab buttons and
 * subscribes to GUI_WANTED_REFRESHLIST; OnEnable shows the "all" tab and requests lists 0 and 1;
 * RefreshAll runs only when that event arrives. Each panel keeps a pool of row objects cloned from
 * _WantedModel that only grows. Rows past the current data are hidden rather than destroyed, and a
 * row's button calls Action with that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIWanted : GUIBase
{
	/// <summary>
	/// One row of a list: cached widget references plus the WantedInfo it is currently showing,
	/// which Action reads when the row's button is clicked.
	/// </summary>
	private class _WantedInfo
	{
		public UISprite head;

		public UISprite level;

		public UISprite state;

		public UILabel type;

		public UILabel invName;

		public UILabel tagName;

		public UILabel tagLevel;

		public UILabel tagPower;

		public UILabel time;

		public UIButton action;

		public GameObject obj;

		public WantedInfo info;

		/// <summary>
		/// Looks up every widget by its child name under the row's transform, so the row prefab
		/// must contain all of these children. The level sprite sits one level deeper, under a
		/// child with the same name.
		/// </summary>
		public _WantedInfo(Transform trans)
		{
			this.obj = trans.gameObject;
			this.head = trans.FindChild("GUIWanted_List_Head").GetComponent<UISprite>();
			this.state = trans.FindChild("GUIWanted_List_State").GetComponent<UISprite>();
			this.level = trans.FindChild("GUIWanted_List_WantedLevel").FindChild("GUIWanted_List_WantedLevel").GetComponent<UISprite>();
			this.type = trans.FindChild("GUIWanted_List_WantedType").GetComponent<UILabel>();
			this.invName = trans.FindChild("GUIWanted_List_NameSrc").GetComponent<UILabel>();
			this.tagName = trans.FindChild("GUIWanted_List_NameTgt").GetComponent<UILabel>();
			this.tagLevel = trans.FindChild("GUIWanted_List_Level").GetComponent<UILabel>();
			this.tagPower = trans.FindChild("GUIWanted_List_Power").GetComponent<UILabel>();
			this.time = trans.FindChild("GUIWanted_List_Time").GetComponent<UILabel>();
			this.action = trans.FindChild("GUIWanted_List_Action").GetComponent<UIButton>();
		}

		/// <summary>
		/// A null info hides the row; the Refresh methods pass null for pooled rows that have no
		/// data.
		/// </summary>
		public void Reset(WantedInfo info)
		{
			this.info = info;
			if (info != null)
			{
				this.obj.gameObject.SetActive(true);
				this.head.spriteNameEx = GameData.HeadIcon[info.tagIcon];
				this.level.spriteName = "UI_ICON_xuanshang0" + info.level.ToString();
				this.level.MakePixelPerfect();
				this.type.text = Dic.@get("wanted_type_" + info.type.ToString());
				this.invName.text = info.invName;
				this.tagName.text = info.tagName;
				this.tagLevel.text = "Lv." + info.tagLevel.ToString();
				this.tagPower.text = Dic.@get("heroatt_power") + info.tagPower.ToString();
				// Builds "MM/DD/HH:mm" with zero padding, e.g. month 3, day 7, 9:05 gives
				// "03/07/09:05".
				this.time.text = string.Empty;
				if (info.time.Month < 10)
				{
					UILabel monthLabel = this.time;
					monthLabel.text = monthLabel.text + "0" + info.time.Month.ToString();
				}
				else
				{
					this.time.text += info.time.Month.ToString();
				}
				this.time.text += "/";
				if (info.time.Day < 10)
				{
					UILabel dayLabel = this.time;
					dayLabel.text = dayLabel.text + "0" + info.time.Day.ToString();
				}
				else
				{
					this.time.text += info.time.Day.ToString();
				}
				this.time.text += "/";
				if (info.time.Hour < 10)
				{
					UILabel hourLabel = this.time;
					hourLabel.text = hourLabel.text + "0" + info.time.Hour.ToString();
				}
				else
				{
					this.time.text += info.time.Hour.ToString();
				}
				this.time.text += ":";
				if (info.time.Minute < 10)
				{
					UILabel minuteLabel = this.time;
					minuteLabel.text = minuteLabel.text + "0" + info.time.Minute.ToString();
				}
				else
				{
					this.time.text += info.time.Minute.ToString();
				}
				// An idEx of -1 shows a state icon in place of the action button; any other value
				// shows the button, labelled by type.
				if (info.idEx == -1L)
				{
					this.action.gameObject.SetActive(false);
					this.state.spriteName = "UI_ICONS_xuanshang_" + info.state.ToString();
				}
				else
				{
					this.state.gameObject.SetActive(false);
					this.action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.@get("wanted_button_" + info.type.ToString());
				}
			}
			else
			{
				this.obj.gameObject.SetActive(false);
			}
		}
	}

	public UILabel m_Caption;

	public UIButton[] m_ToInterface;

	public TweenAlpha m_AlphaAll;

	public TweenAlpha m_AlphaRevolt;

	public TweenAlpha m_AlphaRevenge;

	public TweenAlpha m_AlphaSuppress;

	public TweenAlpha m_AlphaMine;

	public UIDraggablePanel[] m_Lists;

	public UIDraggablePanel m_ListAll;

	public UIDraggablePanel m_ListMine;

	/// <summary>
	/// One row pool per wanted type 0..2, indexed in parallel with m_Lists.
	/// </summary>
	private List<GUIWanted._WantedInfo>[] _Lists = new List<GUIWanted._WantedInfo>[3];

	private List<GUIWanted._WantedInfo> _ListAll = new List<GUIWanted._WantedInfo>();

	private List<GUIWanted._WantedInfo> _ListMine = new List<GUIWanted._WantedInfo>();

	private TweenAlpha _LastAlpha;

	private UIButton _LastToButton;

	public GameObject _WantedModel;

	private void Awake()
	{
		this.m_AlphaAll.onFinished = new UITweener.OnFinished(this.DisableSelf);
		this.m_AlphaRevolt.onFinished = new UITweener.OnFinished(this.DisableSelf);
		this.m_AlphaRevenge.onFinished = new UITweener.OnFinished(this.DisableSelf);
		this.m_AlphaMine.onFinished = new UITweener.OnFinished(this.DisableSelf);
		this.m_AlphaSuppress.onFinished = new UITweener.OnFinished(this.DisableSelf);
		// The per-type lists must exist before any Refresh(int) call reaches them.
		for (int i = 0; i < this._Lists.Length; i++)
		{
			this._Lists[i] = new List<GUIWanted._WantedInfo>();
		}
		// The button's array index becomes its click argument, which ToInterface maps to a tab (0
		// revenge, 1 suppress, 2 revolt, 3 mine, 4 all).
		for (int i = 0; i < this.m_ToInterface.Length; i++)
		{
			this.m_ToInterface[i].onClick = new OnClick(this.ToInterface);
			this.m_ToInterface[i].onClickArg = i;
		}
		EventSystem.NotifyEvent("GUI_WANTED_REFRESHLIST", new EventDelegate(this.OnEvent));
	}

	private void OnDestroy()
	{
		// Passes a fresh delegate for the same method and target as the one registered in Awake.
		EventSystem.RemoveEvent("GUI_WANTED_REFRESHLIST", new EventDelegate(this.OnEvent));
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		string eventName = evtStr;
		if (eventName == "GUI_WANTED_REFRESHLIST")
		{
			this.RefreshAll();
		}
	}

	private void OnEnable()
	{
		this.ToInterface(4);
		GameData.Wanted.RequestWantedList(0);
		GameData.Wanted.RequestWantedList(1);
	}

	private void RefreshAll()
	{
		this.Refresh(this._ListAll, GameData.Wanted.wantedList, this.m_ListAll);
		this.Refresh(this._ListMine, GameData.Wanted.wantedListMine, this.m_ListMine);
		this.Refresh(0);
		this.Refresh(1);
		this.Refresh(2);
	}

	/// <summary>
	/// Grows the row pool to info.Count, then fills row j from info[j] and hides the surplus rows.
	/// For example, 7 pooled rows and 3 entries leave rows 3–6 hidden.
	/// </summary>
	private void Refresh(List<GUIWanted._WantedInfo> list, List<WantedInfo> info, UIDraggablePanel container)
	{
		for (int i = list.Count; i < info.Count; i++)
		{
			this.AddNew(list, container.transform);
		}
		for (int j = 0; j < list.Count; j++)
		{
			if (j < info.Count)
			{
				list[j].Reset(info[j]);
			}
			else
			{
				list[j].Reset(null);
			}
		}
		// With fewer than 5 entries, dragging is turned off and a SpringPanel, if there is one,
		// pulls the panel back to the origin so a short list is not left scrolled away.
		if (info.Count < 5)
		{
			container.enabled = false;
			SpringPanel component = container.GetComponent<SpringPanel>();
			if (component)
			{
				component.target = Vector3.zero;
				component.enabled = true;
			}
		}
		else
		{
			container.enabled = true;
		}
	}

	/// <summary>
	/// Fills the tab for one wanted type from the shared wantedList, using wantedCount[type] as the
	/// expected number of entries of that type.
	/// </summary>
	private void Refresh(int type)
	{
		for (int i = this._Lists[type].Count; i < GameData.Wanted.wantedCount[type]; i++)
		{
			this.AddNew(this._Lists[type], this.m_Lists[type].transform);
		}
		int num = 0;
		// Matching entries go into consecutive rows in their wantedList order; num counts how many
		// have been placed.
		for (int i = 0; i < GameData.Wanted.wantedList.Count; i++)
		{
			if (GameData.Wanted.wantedList[i].type == type)
			{
				this._Lists[type][num].Reset(GameData.Wanted.wantedList[i]);
				num++;
			}
		}
		// Hides pooled rows from index wantedCount[type] onward.
		for (int i = GameData.Wanted.wantedCount[type]; i < this._Lists[type].Count; i++)
		{
			this._Lists[type][i].Reset(null);
		}
		if (GameData.Wanted.wantedCount[type] < 5)
		{
			this.m_Lists[type].enabled = false;
			SpringPanel component = this.m_Lists[type].GetComponent<SpringPanel>();
			if (component)
			{
				component.target = Vector3.zero;
				component.enabled = true;
			}
		}
		else
		{
			this.m_Lists[type].enabled = true;
		}
	}

	/// <summary>
	/// Stacks each new row 78 units below the previous one, starting at y = 156. The first row sits
	/// at 156, the third at 0 and the fifth at -156.
	/// </summary>
	private void AddNew(List<GUIWanted._WantedInfo> list, Transform parent)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this._WantedModel);
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = new Vector3(0f, 156f - (float)(list.Count * 78), 0f);
		gameObject.SetActive(true);
		gameObject.transform.localScale = Vector3.one;
		// Links the row to its parent's UIDraggablePanel so that dragging a row scrolls the list.
		UIDragPanelContents component = gameObject.GetComponent<UIDragPanelContents>();
		UIDraggablePanel component2 = parent.GetComponent<UIDraggablePanel>();
		component.draggablePanel = component2;
		GUIWanted._WantedInfo item = new GUIWanted._WantedInfo(gameObject.transform);
		list.Add(item);
		item.action.onClick = new OnClick(this.Action);
		// The row itself is the click argument, so Action can read the info that row currently
		// shows.
		item.action.onClickArg = item;
	}

	/// <summary>
	/// Maps wanted type 0, 1 and 2 to battle mode 1, 2 and 3; any other type does nothing.
	/// </summary>
	private void Action(object arg)
	{
		GUIWanted._WantedInfo wantedInfo = (GUIWanted._WantedInfo)arg;
		switch (wantedInfo.info.type)
		{
		case 0:
			GameData.Invade.EnterBattle(1, wantedInfo.info.tagUID, 2, wantedInfo.info.idEx, wantedInfo.info.invReportID, wantedInfo.info.invCityID);
			break;
		case 1:
			GameData.Invade.EnterBattle(2, wantedInfo.info.tagUID, 2, wantedInfo.info.idEx, wantedInfo.info.invReportID, wantedInfo.info.invCityID);
			break;
		case 2:
			GameData.Invade.EnterBattle(3, wantedInfo.info.tagUID, 2, wantedInfo.info.idEx, wantedInfo.info.invReportID, wantedInfo.info.invCityID);
			break;
		}
	}

	/// <summary>
	/// Runs at the end of every tween, but only a tween played back to factor 0 (faded out)
	/// deactivates its panel, so a panel that has faded in stays active.
	/// </summary>
	private void DisableSelf(UITweener tweener)
	{
		if (tweener.tweenFactor == 0f)
		{
			tweener.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fades out the panel and resets the button of the previous tab, then highlights the chosen
	/// button, sets the caption and fades in the matching panel.
	/// </summary>
	private void ToInterface(object arg)
	{
		if (this._LastAlpha != null)
		{
			this._LastAlpha.Play(false);
		}
		if (this._LastToButton != null)
		{
			this._LastToButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
		}
		this.m_ToInterface[(int)arg].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying01";
		this._LastToButton = this.m_ToInterface[(int)arg];
		this.m_Caption.text = Dic.@get("wanted_type_" + arg.ToString());
		switch ((int)arg)
		{
		case 0:
			this.m_AlphaRevenge.gameObject.SetActive(true);
			this.m_AlphaRevenge.Play(true);
			this._LastAlpha = this.m_AlphaRevenge;
			break;
		case 1:
			this.m_AlphaSuppress.gameObject.SetActive(true);
			this.m_AlphaSuppress.Play(true);
			this._LastAlpha = this.m_AlphaSuppress;
			break;
		case 2:
			this.m_AlphaRevolt.gameObject.SetActive(true);
			this.m_AlphaRevolt.Play(true);
			this._LastAlpha = this.m_AlphaRevolt;
			break;
		case 3:
			this.m_AlphaMine.gameObject.SetActive(true);
			this.m_AlphaMine.Play(true);
			this._LastAlpha = this.m_AlphaMine;
			break;
		case 4:
			this.m_AlphaAll.gameObject.SetActive(true);
			this.m_AlphaAll.Play(true);
			this._LastAlpha = this.m_AlphaAll;
			break;
		}
	}
}
