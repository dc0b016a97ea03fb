/*
 * Drives the formation screen, where the player's heroes are placed into three scenes of three
 * positions each (a leader and two others), and enters a scene. OnEnable builds a shared table
 * that maps each hero to the scene and position it holds. It then wraps the nine hero-list entries
 * and nine slot widgets in helper objects that all read and write that same table. RefreshSlot
 * clears every hero's position and lets each filled slot write its own scene and position back in.
 * RefreshHeroData must therefore run after it, so that the list's location and job labels are
 * current. Adding, removing and unlocking only send requests; the screen redraws when the refresh
 * events arrive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIEmbattleSelector : GUIBase
{
	public UILabel[] m_Powers;
	
	public GameObject m_HeroListWindow;
	public GameObject[] m_HeroLists;
	public GameObject[] m_SlotLists;
	public GameObject m_HeroBeSelected;

	public UIButton m_CloseList;
	public UIDraggablePanel m_ListDragger;

	public UIButton[] m_SceneSelect;

	private _HeroInfoUIEx _HeroBeSelected;
	private List<_HeroInfoUI> _Heros = new List<_HeroInfoUI>();
	private List<_SlotInfo> _Slots = new List<_SlotInfo>();
	
	/// <summary>
	/// Maps each HeroInfo to its _HeroState; a scene or type of -1 means the hero holds no slot.
	/// </summary>
	private Hashtable _HeroStateHash = new Hashtable();

	/// <summary>
	/// Index 0..8 of the slot whose hero list is open, or -1 when none is open.
	/// </summary>
	private int _SelectedSlot;
	/// <summary>
	/// Per scene, how many positions are usable: the leader plus the unlocked extra positions.
	/// </summary>
	private int[] _HeroSlotNums = new int[3];
	/// <summary>
	/// Row index into the Limit_Tacitc table, kept for ConfirmOpenBag because the confirm callback
	/// takes no argument.
	/// </summary>
	private int _CurrentLockedSlot;

	/// <summary>
	/// Cleared by SelectScene so a second tap cannot request the scene twice; set again on each
	/// enable.
	/// </summary>
	private bool isEnter = true;
	
	void Awake()
	{
		_HeroBeSelected = new _HeroInfoUIEx(_HeroStateHash, m_HeroBeSelected.transform);
		_HeroBeSelected.button.onClick += new OnClick(FallBack);
		m_CloseList.onClick += new OnClick(CloseList);
	}
	
	void OnEnable()
	{
		isEnter = true;
		EventSystem.PushEvent("GUIDE_ENTEREMBATTLE");
		int scenes = GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic);
		for(int i =0; i < m_SceneSelect.Length; i++)
		{
			m_SceneSelect[i].onClick = new OnClick(SelectScene);
			m_SceneSelect[i].onClickArg = i;
			// Buttons past the count of open tactics are hidden; with scenes = 2, buttons 0 and 1
			// show and button 2 is hidden.
			if(i + 1 > scenes)
			{
				// No open
				m_SceneSelect[i].transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				m_SceneSelect[i].transform.parent.parent.gameObject.SetActive(true);
			}
		}
		// The table is rebuilt on each enable, so it only knows heroes present now; the helper
		// reset methods cast its entries and need every shown hero to be in it.
		_HeroStateHash.Clear();
		for(int i = 0; i< 9; i++)
		{
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if(info != null)
			{
				_HeroState hs = new _HeroState();
				hs.info = info;
				hs.scene = -1;
				hs.type = -1;
				_HeroStateHash.Add(hs.info, hs);
			}
		}
		for(int i = 0; i < scenes; i++)
		{
			m_Powers[i].text = Dic.get("heroatt_power") + GameData.Tactic.GetTacticInfo(i).atk.ToString();
		}
		_Heros.Clear();
		_Slots.Clear();
		_SelectedSlot = -1;
		for(int i = 0; i < 9; i++)
		{
			_HeroInfoUI hi = new _HeroInfoUI(_HeroStateHash, m_HeroLists[i].transform);
			_Heros.Add(hi);
		}

		for(int i = 0; i < 9; i++)
		{
			_SlotInfo si = new _SlotInfo(_HeroStateHash, m_SlotLists[i].transform);
			// Slot index i maps to scene i / 3 and position i % 3; slot 5 is scene 1, position 2.
			si.scene = i / 3;
			si.type = i % 3;
			_Slots.Add(si);
			if( i % 3 != 0)
			{
				// Only non-leader positions have an unlock row; i - i/3 - 1 numbers them 0..5 in
				// order, so slots 1, 2, 4, 5, 7, 8 map to rows 0..5.
				si.limit.text = "Lv." + DBCManager.getDBC("Limit_Tacitc").getRecord(i - i/3 - 1).get("level").strVal();
			}
		}
		// RefreshSlot goes first so the hero table already holds each hero's position when the
		// list labels are drawn.
		RefreshSlot();
		RefreshHeroData();
		EventSystem.NotifyEvent("GUI_EMBATTLE_REFRESHSLOT", new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
	}

	void OnDisable()
	{
		GameData.NewEvent.CloseNewEvent(GDNewEvent.eventEmbattle);
		EventSystem.RemoveEvent("GUI_EMBATTLE_REFRESHSLOT", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
	}
	
	void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_EMBATTLE_REFRESHSLOT":
			// This event also informs the guide system that a hero was chosen before the slots are
			// redrawn.
			EventSystem.PushEvent("GUIDE_SELECTHERO", null);
			RefreshSlot();
			break;
		
		case "GUI_USERINFO_REFRESH":
			RefreshSlot();
			break;
		}
	}

	void RefreshSlotStatus()
	{
		// The stored value is the number of extra positions, so adding 1 counts the leader as
		// well; a stored 0 leaves only the leader usable.
		_HeroSlotNums[0] = GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic0Vice) + 1;
		_HeroSlotNums[1] = GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic1Vice) + 1;
		_HeroSlotNums[2] = GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic2Vice) + 1;
	}

	/// <summary>
	/// Click handler for a usable slot; the argument is the slot index 0..8, and it is stored so
	/// SelectHero and FallBack know which slot to change.
	/// </summary>
	void ToHeroList(System.Object arg)
	{
		int slot = (int)arg;
		_SelectedSlot = slot;
		m_HeroListWindow.SetActive(true);
		EventSystem.PushEvent("GUIDE_OPENMAINFORM", null);
		RefreshHeroData();
	}

	void CloseList(System.Object arg)
	{
		m_HeroListWindow.SetActive(false);
	}

	void CalculatePower(int index)
	{
		int power = 0;
		m_Powers[index].text = power.ToString();
	}

	/// <summary>
	/// Moves the picked hero into the selected slot. It first frees the hero's current position,
	/// then clears the slot's occupant, then requests the add.
	/// </summary>
	void SelectHero(System.Object arg)
	{
		HeroInfo info = (HeroInfo)arg;

		if(info != null)
		{
			_SlotInfo si = _Slots[_SelectedSlot];
			_HeroState hs = (_HeroState)_HeroStateHash[info];
			// A hero already placed elsewhere is removed first, so it never holds two positions.
			if(hs.scene >= 0 && hs.type >= 0)
			{
				GameData.Unit.RequestTacticRemoveHero(hs.scene, hs.type);
			}
			if(si.info != null && si.scene >= 0 && si.type >= 0)
			{
				GameData.Unit.RequestTacticRemoveHero(si.scene, si.type);
			}
			GameData.Unit.RequestTacticAddHero(si.scene, si.type, info);
		}
		// Floors the slot index to its scene; slot 7 gives scene 2.
		CalculatePower(Mathf.FloorToInt(_SelectedSlot / 3f));
		m_HeroListWindow.SetActive(false);
		_SelectedSlot = -1;
	}

	/// <summary>
	/// Removes the hero shown in the selected-hero card from the open slot. That card has a hero
	/// only after a refresh made with a slot selected.
	/// </summary>
	void FallBack(System.Object arg)
	{
		Logger.LogInfo("Hero Fall back!");
		if(_HeroBeSelected.info != null)
		{
			_SlotInfo si = _Slots[_SelectedSlot];
			GameData.Unit.RequestTacticRemoveHero(si.scene, si.type);
		}
		m_HeroListWindow.SetActive(false);
		_SelectedSlot = -1;
	}

	/// <summary>
	/// Fills the hero list with every owned hero except the one already in the selected slot,
	/// packed into the first entries; the left-over entries are hidden.
	/// </summary>
	void RefreshHeroData()
	{
		Unit test = null;
		if(_SelectedSlot >= 0)
		{
			int scene = _SelectedSlot / 3;
			int type = _SelectedSlot % 3;
			TacticInfo ti = GameData.Tactic.GetTacticInfo(scene);
			if(ti != null)
			{
				test = ti.units[type];
			}
		}
		int count = 0;
		// Heroes are read from the same nine hero slots that OnEnable used, so each one is found
		// in the state table.
		for(int i =0; i < 9; i++)
		{
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if(info != null)
			{
				if(test != null && test.info == info)
				{
					continue;
				}
				_Heros[count].reset(info);
				_Heros[count].button.onClick = new OnClick(SelectHero);	
				_Heros[count].button.onClickArg = info;
				count++;
			}
		}

		// With fewer than five entries, dragging is turned off and the panel springs back to a
		// fixed position.
		if(count < 5)
		{
			m_ListDragger.enabled = false;
			SpringPanel sp = m_ListDragger.GetComponent<SpringPanel>();
			if(sp)
			{
				sp.target = new Vector3(0.0f, -78.0f, 0.0f);
				sp.enabled = true;
			}
		}
		else
		{
			m_ListDragger.enabled = true;
		}

		for(int i = count; i < m_HeroLists.Length; i++)
		{
			_Heros[i].reset(null);
		}

		if(test != null)
		{
			_HeroBeSelected.reset((HeroInfo)test.info);
		}
		else
		{
			_HeroBeSelected.reset(null);
		}
	}

	void RefreshPower()
	{
		// Writes all three scenes, whatever number is open, using the same label format as
		// RefreshSlot.
		for(int i = 0; i < 3; i++)
		{
			m_Powers[i].text = Dic.get("heroatt_power") + "  " + GameData.Tactic.GetTacticInfo(i).atk.ToString();
		}
	}
	
	void RefreshSlot()
	{
		RefreshSlotStatus();
		RefreshPower();
		// Every position is cleared before the slots are reset, because only filled slots write a
		// position back; a hero that was taken out then shows no location.
		foreach(DictionaryEntry de in _HeroStateHash)
		{
			_HeroState hs = (_HeroState)de.Value;
			hs.scene = -1;
			hs.type = -1;
		}
		for(int i = 0; i < GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic); i++)
		{
			TacticInfo ti = GameData.Tactic.GetTacticInfo(i);
			if(ti == null) continue;
			for(int j = 0; j < 3; j++)
			{
				// Positions under the usable count open the hero list; the rest are locked and
				// start the unlock flow.
				if(j < _HeroSlotNums[i])
				{
					// Operatable
					Unit u = ti.units[j];
					if(u != null)
					{
						_Slots[i * 3 + j].reset((HeroInfo)u.info);
					}
					else
					{
						// An empty leader position shows the scene's power as 0 and overwrites the
						// value from RefreshPower.
						if(j == 0)
						{
							m_Powers[i].text = Dic.get("heroatt_power") + "  0";
						}
						_Slots[i * 3 + j].reset(null);
					}
					_Slots[i * 3 + j].button.onClick = new OnClick(ToHeroList);
					_Slots[i * 3 + j].button.onClickArg = i * 3 + j;
				}
				else
				{
					// Locked
					_Slots[i * 3 + j].button.onClick = new OnClick(OpenSlot);
					// Converts the slot to its Limit_Tacitc row in the same way OnEnable does:
					// scene 1, position 2 gives row 3. A locked position is never 0 while the
					// stored extra count is not negative.
					_Slots[i * 3 + j].button.onClickArg = i * 2 + j - 1;
				}
			}
		}
	}

	void OpenSlot(System.Object arg)
	{
		_CurrentLockedSlot = (int)arg;
		DBCRecord record = DBCManager.getDBC("Limit_Tacitc").getRecord(_CurrentLockedSlot);
		// Below the row's required level a message is shown and nothing is requested.
		if(GameData.UserInfo.getInt(GDUserInfo.IDX_level) < record.get("level").intVal())
		{
			GameData.Message.OpenMessage(9);
			return;
		}
		string money = record.get("money").strVal();
		string gold = record.get("gold").strVal();
		string jade = record.get("jade").strVal();
		// Costs are compared as strings; when all three are "0" the unlock is sent with no
		// confirmation, otherwise the costs go to the confirm dialog.
		if(money== "0" && gold == "0" && jade == "0")
		{
			ConfirmOpenBag();		
		}
		else
		{
			ArrayList param = new ArrayList();
			param.Add(money);
			param.Add(gold);
			param.Add(jade);
			GameData.Message.OpenMessage(10, param, ConfirmOpenBag, Cancel);
		}
	}

	void ConfirmOpenBag()
	{
		GameData.UserInfo.RequestTacticLimitRelease(_CurrentLockedSlot);
	}

	void Cancel()
	{
	}

	void SelectScene(System.Object arg)
	{
		if(!isEnter)
		{
			return;
		}
		TacticInfo info = GameData.Tactic.GetTacticInfo((int)arg);
		// A scene can only be entered when its leader position is filled.
		if(info == null || info.units[0] == null)
		{
			GameData.Message.OpenMessage(46);
			return;
		}
		isEnter = false;
		GameData.Tactic.EnterScene((int)arg);
	}

	/// <summary>
	/// Shared record of a hero's placement, with scene and type set to -1 when the hero is not
	/// placed.
	/// </summary>
	private class _HeroState
	{
		public HeroInfo info;
		public int scene;
		public int type;
	}
	
	private class _HeroInfoUI
	{
		public Hashtable stateHash;
		public GameObject obj;
		public HeroInfo info;
		public UIButton button;
		public UISprite icon;
		public UILabel name;
		public UILabel level;
		public UILabel location;
		public UILabel job;
		public UISprite iconbk;
		public UILabel rebuildLevel;
		/// <summary>
		/// Finds each widget by child name under the entry's transform; all of those children must
		/// exist.
		/// </summary>
		public _HeroInfoUI(Hashtable hash, Transform trans)
		{
			stateHash = hash;
			obj = trans.gameObject;
			info = null;
			button = trans.FindChild("GUIEmbattle_HeroList_Background").GetComponent<UIButton>();
			icon = trans.FindChild("GUIEmbattle_HeroList_Icon").GetComponent<UISprite>();
			name = trans.FindChild("GUIEmabttle_HeroList_Name").GetComponent<UILabel>();
			level = trans.FindChild("GUIEmabttle_HeroList_Level").GetComponent<UILabel>();
			location = trans.FindChild("GUIEmabttle_HeroList_Location").GetComponent<UILabel>();
			job = trans.FindChild("GUIEmabttle_HeroList_Job").GetComponent<UILabel>();
			iconbk = trans.FindChild("GUIEmbattle_HeroList_IconBackground").GetComponent<UISprite>();
			rebuildLevel = trans.FindChild("RebuildLevel").GetComponent<UILabel>();
		}
		/// <summary>
		/// Draws the hero or hides the whole entry on null. The location and job labels come from
		/// the hero's state, so its position must be set beforehand.
		/// </summary>
		public virtual void reset(HeroInfo info)
		{
			this.info = info;
			if(info != null)
			{
				_HeroState state = (_HeroState)stateHash[info];
				icon.spriteNameEx = info.GetIcon();
				iconbk.spriteNameEx = GameData.QualityIcon[info.quality];
				name.text = GameData.ItemQuality[info.quality] + info.GetName() + "[-]";
				level.text = GameData.ItemQuality[info.quality] + info.level.ToString() + Dic.get("level") + "[-]";
				if(state.scene >= 0)
				{
					location.text = Dic.get("tactic_level_" + state.scene);
					location.gameObject.SetActive(true);
				}
				else
				{
					location.gameObject.SetActive(false);
				}
				if(state.type >= 0)
				{
					job.text = Dic.get("tactic_hero_" + state.type);
					job.gameObject.SetActive(true);
				}
				else
				{
					job.gameObject.SetActive(false);
				}

				if(info.rebuildLevel == 0)
				{
					rebuildLevel.gameObject.SetActive(false);
				}
				else
				{
					rebuildLevel.gameObject.SetActive(true);
					rebuildLevel.text = "+"+info.rebuildLevel.ToString();
				}

				name.gameObject.SetActive(true);
				level.gameObject.SetActive(true);
				icon.gameObject.SetActive(true);
				obj.SetActive(true);
			}
			else
			{
				rebuildLevel.gameObject.SetActive(false);
				name.gameObject.SetActive(false);
				level.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
				location.gameObject.SetActive(false);
				job.gameObject.SetActive(false);
				obj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Card for the hero in the selected slot; it shows the fall-back label when the slot has a
	/// hero and a placeholder when it is empty.
	/// </summary>
	private class _HeroInfoUIEx : _HeroInfoUI
	{
		public UILabel fallback;
		public GameObject heronull;
		public int scene;
		public int type;
		public _HeroInfoUIEx(Hashtable hash, Transform trans) : base(hash, trans)
		{
			fallback = trans.FindChild("GUIEmbattle_HeroList_Fallback").GetComponent<UILabel>();
			heronull = trans.FindChild("GUIEmbattle_HeroList_Null").gameObject;
		}
		public override void reset(HeroInfo info)
		{
			base.reset(info);
			if(info != null)
			{
				_HeroState state =(_HeroState)stateHash[info];
				// Copies the hero's current position, read after the base reset.
				scene = state.scene;
				type = state.type;
				fallback.gameObject.SetActive(true);
				iconbk.gameObject.SetActive(true);
				heronull.SetActive(false);
			}
			else
			{
				fallback.gameObject.SetActive(false);
				iconbk.gameObject.SetActive(false);
				heronull.SetActive(true);
			}
		}
	}
	
	private class _SlotInfo
	{
		private Hashtable stateHash;
		public int scene;
		public int type;
		public HeroInfo info;
		public UIButton button;
		public UISprite background;
		public UISprite quality;
		public UISprite icon;
		public UILabel level;
		public UILabel limit;
		public UILabel rebuildLevel;
		public _SlotInfo(Hashtable hash, Transform trans)
		{
			stateHash = hash;
			info = null;
			button = trans.GetComponent<UIButton>();
			background = trans.FindChild("GUIEmbattle_Slot_IconBackground").GetComponent<UISprite>();
			icon = trans.FindChild("GUIEmbattle_Slot_Icon").GetComponent<UISprite>();
			level = trans.FindChild("GUIEmbattle_Slot_Level").GetComponent<UILabel>();
			quality = trans.FindChild("GUIEmbattle_Slot_Quality").GetComponent<UISprite>();
			limit = trans.FindChild("GUIEmbattle_Slot_Limit").GetComponent<UILabel>();
			rebuildLevel = trans.FindChild("RebuildLevel").GetComponent<UILabel>();

			icon.spriteNameEx = "UI_suo";
		}
		/// <summary>
		/// Besides drawing, this writes the slot's own scene and position into the hero's state,
		/// which is how RefreshSlot rebuilds the placement table.
		/// </summary>
		public void reset(HeroInfo info)
		{
			this.info = info;
			// The unlock-level label is hidden on every reset, so it only shows on slots that were
			// never reset.
			limit.gameObject.SetActive(false);
			if(info != null)
			{
				level.gameObject.SetActive(true);
				quality.gameObject.SetActive(true);
				background.gameObject.SetActive(true);
				icon.gameObject.SetActive(true);
				
				_HeroState state = (_HeroState)stateHash[info];
				state.scene = this.scene;
				state.type = this.type;
				icon.spriteNameEx = info.GetIcon();
				level.text = "Lv." + info.level.ToString();
				quality.spriteNameEx = GameData.QualityIcon[info.quality];
				if(info.rebuildLevel == 0)
				{
					rebuildLevel.gameObject.SetActive(false);
				}
				else
				{
					rebuildLevel.gameObject.SetActive(true);
					rebuildLevel.text = "+"+info.rebuildLevel.ToString();
				}
			}
			else
			{
				rebuildLevel.gameObject.SetActive(false);
				level.gameObject.SetActive(false);
				quality.gameObject.SetActive(false);
				background.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
			}
		}
	}
}
