/*
 * Shows the tactics of the current hero in two modes: learned tactics, which can be levelled up,
 * and tactics not yet learned, which can be learned with an item. _TacticsList packs the tactics
 * that match the mode into the first list slots. SelectTactics highlights one slot and
 * ChangeTacticsType shows its description, cost and 25-cell grid for the chosen formation type.
 * The level-up and learn buttons send requests to the server, and the refresh event redraws the
 * list.
 */
using System.Collections;
using UnityEngine;

public class GUITactics : MonoBehaviour
{
	/// <summary>
	/// Up to eight list slots. The constructor needs at least eight transforms.
	/// </summary>
	private class _TacticsList
	{
		public UILabel[] names;

		public UISprite[] backgrounds;

		public UIButton[] buttons;

		public int[] codes;

		public int[] ids;

		public GameObject[] objs;

		private int _MaxTactics = 8;

		public _TacticsList(Transform[] trans)
		{
			names = new UILabel[_MaxTactics];
			backgrounds = new UISprite[_MaxTactics];
			buttons = new UIButton[_MaxTactics];
			objs = new GameObject[_MaxTactics];
			for (int i = 0; i < _MaxTactics; i++)
			{
				objs[i] = trans[i].gameObject;
				names[i] = trans[i].FindChild("GUIEmbattle_Tactics_Name").GetComponent<UILabel>();
				backgrounds[i] = trans[i].FindChild("GUIEmbattle_Tactics_Background").GetComponent<UISprite>();
				buttons[i] = trans[i].GetComponent<UIButton>();
				backgrounds[i].gameObject.SetActive(value: false);
			}
			codes = new int[_MaxTactics];
			ids = new int[_MaxTactics];
		}

		/// <summary>
		/// Slots are packed in order of tactic index, so slot numbers do not match tactic indexes.
		/// The id is 100 × index + level, or level 1 when not yet learned. With levels [2,0,1,…]
		/// the learned mode fills slot 0 with id 2 and slot 1 with id 201. Unused slots are hidden.
		/// </summary>
		public void Reset(HeroInfo info, bool state)
		{
			if (info == null)
			{
				Logger.LogWarning("info == null");
				return;
			}
			DBCItem dBC = DBCManager.getDBC("Tactic");
			int num = 0;
			for (int i = 0; i < _MaxTactics; i++)
			{
				if (state)
				{
					if (info.tacticLevel[i] == 0)
					{
						continue;
					}
					ids[num] = 100 * i + info.tacticLevel[i];
					names[num].text = Dic.get(dBC.findValue("name", "id", ids[num].ToString()).strVal()) + " Lv." + info.tacticLevel[i];
				}
				else
				{
					if (info.tacticLevel[i] != 0)
					{
						continue;
					}
					ids[num] = 100 * i + 1;
					names[num].text = Dic.get(dBC.findValue("name", "id", ids[num].ToString()).strVal());
				}
				objs[num].gameObject.SetActive(value: true);
				codes[num] = dBC.findValue("code", "id", ids[num].ToString()).intVal();
				num++;
			}
			for (int j = num; j < _MaxTactics; j++)
			{
				objs[j].gameObject.SetActive(value: false);
			}
		}
	}

	public AudioClip m_AudioTacticsLevelUp;

	public Transform[] m_TacticsList;

	public Transform m_TacticsShow;

	public UILabel m_TacticsListCaption;

	public UILabel m_TacticsDescription;

	public UILabel m_TacticsLevelUpCost;

	public UILabel m_LearnItemCost;

	public UISprite m_LearnItemCostIcon;

	public UIButton m_LearnItemShowTip;

	public UIButton m_Qian;

	public UIButton m_Kun;

	public UIButton m_LevelUp;

	public UIButton m_Learn;

	public UIButton m_SwitchState;

	public UIButton m_ShowHonourNotice;

	public TweenAlpha m_AlphaHonourNotice;

	/// <summary>
	/// The 5×5 preview grid. Each cell shows one of two sprites, based on
	/// TacticInfo.calculateCellType.
	/// </summary>
	private UISprite[] _TacShows = new UISprite[25];

	private HeroInfo _CurrentHero;

	private _TacticsList _TacList;

	private int _CurrentTactics;

	/// <summary>
	/// Selects the formation variant: 0 for m_Qian, 1 for m_Kun. It picks the description column,
	/// the colour and the grid pattern.
	/// </summary>
	private int _CurrentTacType;

	/// <summary>
	/// true lists learned tactics, false lists tactics that can be learned.
	/// </summary>
	private bool _CurrentState;

	private Color32[] _Color = new Color32[2]
	{
		new Color32(0, 148, byte.MaxValue, byte.MaxValue),
		new Color32(224, 106, 26, byte.MaxValue)
	};

	private void Awake()
	{
		m_ShowHonourNotice.onPress = ShowHonourNotice;
		m_LearnItemShowTip.onClick = ShowTip;
		m_Learn.onClick = LearnTactics;
		m_LevelUp.onClick = LevelUpTactics;
		m_Qian.onClick = ChangeTacticsType;
		m_Qian.onClickArg = 0;
		m_Kun.onClick = ChangeTacticsType;
		m_Kun.onClickArg = 1;
		_TacList = new _TacticsList(m_TacticsList);
		m_SwitchState.onClick = SwitchState;
		for (int i = 0; i < _TacList.buttons.Length; i++)
		{
			_TacList.buttons[i].onClick = SelectTactics;
			_TacList.buttons[i].onClickArg = i;
		}
		for (int j = 0; j < 25; j++)
		{
			_TacShows[j] = m_TacticsShow.FindChild("GUITactics_Show_" + j).GetComponent<UISprite>();
		}
		// _CurrentState starts false, so this call switches to the learned mode. _CurrentHero is
		// still null here, so the list is not filled yet.
		SwitchState(0);
		EventSystem.NotifyEvent("GUI_HERO_REFRESHTACTICS", OnEvent);
	}

	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_HERO_REFRESHTACTICS", OnEvent);
	}

	private void OnDisable()
	{
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
		case "GUI_HERO_REFRESHTACTICS":
			NGUITools.PlaySound(m_AudioTacticsLevelUp, GameData.Config.getUIVolume());
			RefreshTacticsList(_CurrentState, isSelect: true);
			break;
		}
	}

	/// <summary>
	/// In learned mode it only redraws. Otherwise it forces the learn mode for the new hero: it
	/// sets the state to true, and SwitchState then turns it back to false. If every tactic is
	/// learned, SwitchState refuses and the state stays true, so the second call shows the learned
	/// list instead.
	/// </summary>
	public void SetHero(HeroInfo info)
	{
		if (info != null)
		{
			_CurrentHero = info;
			if (_CurrentState)
			{
				RefreshTacticsList(_CurrentState, isSelect: true);
				return;
			}
			_CurrentState = true;
			SwitchState(0);
			if (_CurrentState)
			{
				_CurrentState = false;
				SwitchState(0);
			}
		}
	}

	private void RefreshTacticsList(bool state, bool isSelect)
	{
		if (_CurrentHero != null)
		{
			_TacList.Reset(_CurrentHero, state);
			if (!isSelect)
			{
				return;
			}
			// Keeps the current selection if its slot is still shown after the list is rebuilt.
			// Otherwise it falls back to the first slot.
			if (_TacList.objs[_CurrentTactics].activeSelf)
			{
				SelectTactics(_CurrentTactics);
			}
			else
			{
				SelectTactics(0);
			}
		}
	}

	/// <summary>
	/// The selected slot's collider is disabled so it can't be clicked again, and the previous
	/// slot's collider is turned back on. In learn mode the cost label shows how many of the
	/// required item the bag holds out of 1, red when there are none.
	/// </summary>
	private void SelectTactics(object arg)
	{
		_TacList.backgrounds[_CurrentTactics].gameObject.SetActive(value: false);
		_TacList.buttons[_CurrentTactics].GetComponent<BoxCollider>().enabled = true;
		_CurrentTactics = (int)arg;
		_TacList.backgrounds[_CurrentTactics].gameObject.SetActive(value: true);
		_TacList.buttons[_CurrentTactics].GetComponent<BoxCollider>().enabled = false;
		if (!_CurrentState)
		{
			int num = DBCManager.getDBC("Tactic").findValue("open_item", "id", _TacList.ids[_CurrentTactics].ToString()).intVal();
			int itemNumByCode = GameData.Bag.GetItemNumByCode(num);
			m_LearnItemCost.text = itemNumByCode + "/1";
			m_LearnItemCost.color = ((itemNumByCode < 1) ? Color.red : Color.white);
			Item item = Item.Gen(0, num, 0);
			m_LearnItemCostIcon.spriteNameEx = item.getIcon();
			m_LearnItemShowTip.onClickArg = item;
		}
		// Re-applies the current formation type so the description and grid follow the new
		// selection.
		ChangeTacticsType(_CurrentTacType);
	}

	private void ChangeTacticsType(object arg)
	{
		_CurrentTacType = (int)arg;
		if (_CurrentTacType == 0)
		{
			m_Qian.GetComponent<UISprite>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			m_Kun.GetComponent<UISprite>().color = new Color32(192, 192, 192, byte.MaxValue);
			m_Qian.GetComponent<BoxCollider>().enabled = false;
			m_Kun.GetComponent<BoxCollider>().enabled = true;
			m_TacticsDescription.color = _Color[0];
			// The description and colour come from column v5 for type 0 and from v7 for type 1.
			// The level-up cost always comes from v9.
			m_TacticsDescription.text = Dic.get("tactics_func") + Dic.get(DBCManager.getDBC("Tactic").findValue("v5", "id", _TacList.ids[_CurrentTactics].ToString()).strVal());
		}
		else
		{
			m_Kun.GetComponent<UISprite>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			m_Qian.GetComponent<UISprite>().color = new Color32(192, 192, 192, byte.MaxValue);
			m_Kun.GetComponent<BoxCollider>().enabled = false;
			m_Qian.GetComponent<BoxCollider>().enabled = true;
			m_TacticsDescription.color = _Color[1];
			m_TacticsDescription.text = Dic.get("tactics_func") + Dic.get(DBCManager.getDBC("Tactic").findValue("v7", "id", _TacList.ids[_CurrentTactics].ToString()).strVal());
		}
		m_TacticsLevelUpCost.text = Dic.get("tactics_cost") + " " + DBCManager.getDBC("Tactic").findValue("v9", "id", _TacList.ids[_CurrentTactics].ToString()).strVal();
		RefreshTacticsShow();
	}

	private void RefreshTacticsShow()
	{
		for (int i = 0; i < 25; i++)
		{
			if (TacticInfo.calculateCellType(_TacList.codes[_CurrentTactics], _CurrentTacType, i) == 1)
			{
				_TacShows[i].spriteName = "UI_ICON_zhenfa_fangkuai01";
			}
			else
			{
				_TacShows[i].spriteName = "UI_ICON_zhenfa_fangkuai02";
			}
		}
	}

	private void LevelUpTactics(object arg)
	{
		int serverID = _CurrentHero.serverID;
		// Integer division of the id by 100 gives the tactic index: id 302 gives tactic 3.
		GameData.Unit.RequestTacticsLevelUp(serverID, _TacList.ids[_CurrentTactics] / 100);
	}

	private void LearnTactics(object arg)
	{
		int serverID = _CurrentHero.serverID;
		GameData.Unit.RequestTacticsLearn(serverID, _TacList.ids[_CurrentTactics] / 100);
	}

	private void ShowHonourNotice(object arg, bool isPress)
	{
		if (isPress)
		{
			m_AlphaHonourNotice.Play(isForward: true);
		}
		else
		{
			m_AlphaHonourNotice.Play(isForward: false);
		}
	}

	/// <summary>
	/// Leaving learned mode is refused with message 67 when all eight tactics have a level, because
	/// the learn list would be empty. Otherwise it flips the mode, rebuilds the list, selects the
	/// first slot and swaps which action button is shown.
	/// </summary>
	private void SwitchState(object arg)
	{
		if (_CurrentState)
		{
			bool flag = true;
			for (int i = 0; i < 8; i++)
			{
				if (_CurrentHero.tacticLevel[i] == 0)
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				GameData.Message.OpenMessage(67);
				return;
			}
		}
		_CurrentState = !_CurrentState;
		RefreshTacticsList(_CurrentState, isSelect: false);
		SelectTactics(0);
		if (_CurrentState)
		{
			m_SwitchState.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
			m_SwitchState.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("tactic_learn");
			m_TacticsListCaption.text = Dic.get("tactic_learned");
			m_LevelUp.transform.parent.gameObject.SetActive(value: true);
			m_Learn.transform.parent.gameObject.SetActive(value: false);
		}
		else
		{
			m_SwitchState.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lan";
			m_SwitchState.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("tactic_levelup");
			m_TacticsListCaption.text = Dic.get("tactic_canlearn");
			m_LevelUp.transform.parent.gameObject.SetActive(value: false);
			m_Learn.transform.parent.gameObject.SetActive(value: true);
		}
	}

	private void ShowTip(object arg)
	{
		((Item)arg).tooltip(3);
	}
}
