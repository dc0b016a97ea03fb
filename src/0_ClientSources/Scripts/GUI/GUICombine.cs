/*
 * Runs a three-tab hero screen for combining, rebuilding and inheriting heroes, where the player
 * long-presses hero icons and drags them between a scrolling pooled list and fixed tab slots.
 * Awake wires every button, tween and slot callback, and each tab shares one press/drag state
 * (_CurrentHero, _LastHero, _BePressed, _StartDrag) that Update advances and PutIn or GetOut
 * finishes. Slot 0 of each tab holds the main hero and decides which heroes the other slots
 * accept. Request methods on GameData.Unit send the action. The matching success event then plays
 * a tween chain whose forward finish runs the success handler, and the public Finish methods later
 * play it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The screen's single component; the m_ fields are scene references and the underscore fields are
/// runtime state shared by the drag, cost and attribute-animation code.
/// </summary>
public class GUICombine : GUIBase
{
	public AudioClip m_AudioCombine;
	public AudioClip m_AudioRebuild;
	public UILabel m_Caption;
	public UISprite m_ToCombineIcon;
	public UISprite m_ToRebuildIcon;
	public UISprite m_ToInheritIcon;
	public UIDraggablePanel m_HeroListDragger;
	public UIButton m_DraggerBk;
	/// <summary>
	/// True when the list holds too few icons to scroll, so a finished drag must not turn the list
	/// dragger back on.
	/// </summary>
	private bool _LockDragger;
	public UIButton m_ToCombine;
	public UIButton m_ToRebuild;
	public UIButton m_ToInherit;
	public TweenAlpha m_AlphaCombine;
	public TweenAlpha m_AlphaRebuild;
	public TweenAlpha m_AlphaInherit;
	public UITweener[] m_TweenCombine;
	public UITweener[] m_TweenRebuild;
	public UITweener[] m_TweenInherit;
	public UIButton m_Combine;
	public Effect_4Rolling m_Rolling;
	public Transform[] m_CombineSlots;
	public UILabel m_CostCombine;
	public UILabel m_PersentCombine;
	public UISprite m_CostCombineIcon;
	public Effect_Rebuild m_EffectRebuild;
	public UILabel m_AutoPutInRebuild;
	public UIButton m_Rebuild;
	public Transform[] m_RebuildSlots;
	public UILabel[] m_Attributes;
	public UISlider[] m_AttributeBars;
	public UILabel m_CostRebuild;
	public UISprite m_CostRebuildIcon;
	/// <summary>
	/// Per-frame step for each of the four rebuild attributes, worked out by JumpRefreshAttribute
	/// as (target minus current) divided by m_JumpTime.
	/// </summary>
	private float[] _JumpValues = new float[4];
	/// <summary>
	/// The attribute values being animated; Update adds _JumpValues to them and
	/// RefreshAttributePlus draws them rounded.
	/// </summary>
	private float[] _OriginValues = new float[4];
	/// <summary>
	/// Number of steps the attribute animation is split into; with 64 and an attribute going from
	/// 100 to 164, each step adds 1.
	/// </summary>
	public int m_JumpTime = 64;
	private int _JumpCount;
	public float m_JumpInterval = 0.01f;
	private float _JumpTimer;
	private bool _StartJump;
	public Effect_Inherit m_EffectInherit;
	public UIButton m_Inherit;
	public Transform[] m_InheritSlots;
	public UICheckbox[] m_InheritLevel;
	public UILabel[] m_InheritNotice;
	public UILabel[] m_CostInherit;
	/// <summary>
	/// Selected inheritance option index, or -1 before any selection so SelectInheritLevel has
	/// nothing to uncheck the first time.
	/// </summary>
	int _InheritLevelSelect = -1;
	public UIButton m_ToHeroBag;
	public UIButton m_ToGacha;
	/// <summary>
	/// Starts at -1 so that whichever tab is opened first is not skipped by the "already on this
	/// tab" check in ToCombine, ToRebuild and ToInherit.
	/// </summary>
	private int _CurrentInterface = -1; // -1:首次进入 0:合成 1:重铸 2:传承
	/// <summary>
	/// Combine slots: index 0 is the main hero and indices 1 to 4 are materials; Combine sends a
	/// request only when all five are filled.
	/// </summary>
	private _HeroInfo[] _CombineSlots = new _HeroInfo[5];
	private _HeroInfo[] _RebuildSlots = new _HeroInfo[2];
	private _HeroInfo[] _InheritSlots = new _HeroInfo[2];
	/// <summary>
	/// Pool of list icons created by AddNew; RefreshHeroList reuses them in order and hides the
	/// ones it does not need.
	/// </summary>
	private List<_HeroInfo> _HeroInfos = new List<_HeroInfo>();
	/// <summary>
	/// Hero last placed into a rebuild or inherit slot; RefreshAttributePlus reads its maximum
	/// while the attribute numbers animate.
	/// </summary>
	private HeroInfo _LastHeroSlot0;
	private _HeroInfo _CurrentHero;
	/// <summary>
	/// Info of the icon being dragged, saved by HideIcon before the source slot is cleared, so the
	/// drop can place it and RestoreIcon can put it back.
	/// </summary>
	private HeroInfo _LastHero;
	private bool _BePressed;
	private bool _StartDrag;
	private float _PressTimer;
	/// <summary>
	/// Bag slot number of the current main hero, used to read that hero again after a server update
	/// and to price costs.
	/// </summary>
	private int _MainSlotSlot;

	public GameObject _CombineListModel;

	/// <summary>
	/// Wraps one icon slot (fixed tab slot or pooled list item) and finds its child widgets by
	/// fixed child names, so every slot prefab must contain those children.
	/// </summary>
	public class _HeroInfo
    {
		public UIButton button;
		public UISprite icon;
		public UISprite iconbackground;
		public UILabel level;
		public UILabel rebuildLevel;
		public UISprite border;
		public GameObject obj;
		public HeroInfo info;
		public _HeroInfo(Transform trans)
        {
			obj = trans.gameObject;
			button = trans.GetComponent<UIButton>();
			icon = trans.FindChild("GUICombine_Icon").GetComponent<UISprite>();
			iconbackground = trans.FindChild("GUICombine_Icon_Background").GetComponent<UISprite>();
			border = trans.FindChild("GUICombine_Border").GetComponent<UISprite>();
			level = trans.FindChild("GUICombine_Level").GetComponent<UILabel>();
			rebuildLevel = trans.FindChild("GUICombine_RebuildLevel").GetComponent<UILabel>();
		}
		/// <summary>
		/// Shows a hero in the slot or, on null, hides every child widget and drops the stored
		/// info; callers use info == null to mean the slot is empty.
		/// </summary>
		public void Reset(HeroInfo info)
        {
			if(info != null)
            {
				this.info = info;
				icon.gameObject.SetActive(true);
				iconbackground.gameObject.SetActive(true);
				level.gameObject.SetActive(true);
				border.gameObject.SetActive(true);
				icon.spriteNameEx = info.GetIcon();
				iconbackground.spriteNameEx = GameData.QualityIcon[info.quality];
				level.text = "Lv." + info.level;
				// A rebuild level of 0 hides the label, so only heroes with a nonzero rebuild
				// level show "+n".
				if(info.rebuildLevel == 0)
                {
					rebuildLevel.gameObject.SetActive(false);
                }
				else
				{
					rebuildLevel.gameObject.SetActive(true);
					rebuildLevel.text = "+" + info.rebuildLevel;
				}
				// Slots below 9 are the range RefreshHeroList reads as active heroes (bag cards
				// start at 9), and those get a red border.
				if(info.slot < 9)
                {
					border.color = Color.red;
                }
				else
				{
					border.color = Color.white;
				}
			}
			else
            {
				this.info = null;
				icon.gameObject.SetActive(false);
				iconbackground.gameObject.SetActive(false);
				level.gameObject.SetActive(false);
				border.gameObject.SetActive(false);
				rebuildLevel.gameObject.SetActive(false);
				border.color = Color.white;
			}
        }
	}

	void Awake()
    {
		// A drop on the list background goes to GetOut, the same handler list icons use, so
		// releasing a dragged slot hero anywhere over the list takes it out of its slot.
		m_DraggerBk.onDrop = GetOut;
		m_Rebuild.onClick = Rebuild;
		m_Inherit.onClick = Inherit;
		m_HeroListDragger.onMove = CancelPress;
		m_ToHeroBag.onClick = ToHeroBag;
		m_ToGacha.onClick = ToGacha;
		// Only the first tween of each success chain reports its finish, so the success handler
		// runs once per chain and not once per tween.
		m_TweenCombine[0].onFinished = CombineSuccess;
		m_TweenRebuild[0].onFinished = RebuildSuccess;
		m_TweenInherit[0].onFinished = InheritSuccess;
		// The tab alpha tweens hide their panel through DisableSelf once they fade back to zero.
		m_AlphaCombine.onFinished = DisableSelf;
		m_AlphaRebuild.onFinished = DisableSelf;
		m_AlphaInherit.onFinished = DisableSelf;
		// The three loops give every tab slot the same press and drop handlers, passing the slot
		// wrapper itself as the callback argument.
		for(int i = 0;i < _CombineSlots.Length;i++)
        {
			_CombineSlots[i] = new _HeroInfo(m_CombineSlots[i]);
			_CombineSlots[i].button.onPress = BePressed;
			_CombineSlots[i].button.onPressArg = _CombineSlots[i];
			_CombineSlots[i].button.onDrop = PutIn;
			_CombineSlots[i].button.onDropArg = _CombineSlots[i];
        }
		for (int i = 0; i < _RebuildSlots.Length; i++)
		{
			_RebuildSlots[i] = new _HeroInfo(m_RebuildSlots[i]);
			_RebuildSlots[i].button.onPress = BePressed;
			_RebuildSlots[i].button.onPressArg = _RebuildSlots[i];
			_RebuildSlots[i].button.onDrop = PutIn;
			_RebuildSlots[i].button.onDropArg = _RebuildSlots[i];
		}
		for (int i = 0; i < _InheritSlots.Length; i++)
		{
			_InheritSlots[i] = new _HeroInfo(m_InheritSlots[i]);
			_InheritSlots[i].button.onPress = BePressed;
			_InheritSlots[i].button.onPressArg = _InheritSlots[i];
			_InheritSlots[i].button.onDrop = PutIn;
			_InheritSlots[i].button.onDropArg = _InheritSlots[i];
		}
		// Each inheritance option button passes its own index as the click argument to
		// SelectInheritLevel.
		for (int i = 0;i < m_InheritLevel.Length;i++)
        {
			m_InheritLevel[i].transform.GetComponent<UIButton>().onClick = SelectInheritLevel;
			m_InheritLevel[i].transform.GetComponent<UIButton>().onClickArg = i;
		}
		// These four events stay registered from Awake until OnDestroy, so success events and the
		// initial hero data are handled while the screen is hidden too.
		EventSystem.NotifyEvent("GUI_HEROCOMBINE_SUCCESS", OnEvent);
		EventSystem.NotifyEvent("GUI_HEROREBUILD_SUCCESS", OnEvent);
		EventSystem.NotifyEvent("GUI_HEROINHERIT_SUCCESS", OnEvent);
		EventSystem.NotifyEvent("GUI_BAG_HEROINITIALIZE", OnEvent);
	}

	/// <summary>
	/// Each time the screen opens it checks tab locks, asks for a sorted bag, loads hero data if it
	/// has not been fetched yet, drops any leftover drag cursor and empties all three tabs' slots.
	/// </summary>
	void OnEnable()
    {
		CheckGUISwitch();
		GameData.Unit.RequestHeroBagSort();
		if(!GameData.Unit.isHeroBagGeted)
        {
			GameData.Unit.RequestSelfHeroInfo(false);
        }
		UICursor.Clear();
		ClearCombineSlots();
		ClearRebuildSlots();
		ClearInheritSlots();
		// Bag refresh events are only wanted while the screen is visible; OnDisable removes this
		// registration.
		EventSystem.NotifyEvent("GUI_BAG_REFRESH", OnEvent);
	}

    /// <summary>
    /// Hides the three result effects and sets every success tween back to its start, so a later
    /// success plays again from the beginning.
    /// </summary>
    void OnDisable()
	{
		m_Rolling.gameObject.SetActive(false);
		m_EffectRebuild.gameObject.SetActive(false);
		m_EffectInherit.gameObject.SetActive(false);
		for (int i = 0;i < m_TweenCombine.Length;i++)
        {
			m_TweenCombine[i].ToFrom();
        }
		for (int i = 0; i < m_TweenRebuild.Length; i++)
		{
			m_TweenRebuild[i].ToFrom();
		}
		for (int i = 0; i < m_TweenInherit.Length; i++)
		{
			m_TweenInherit[i].ToFrom();
		}
		EventSystem.RemoveEvent("GUI_BAG_REFRESH", OnEvent);
	}

    /// <summary>
    /// Opens the combine tab if it is unlocked, otherwise the rebuild tab if that one is unlocked;
    /// if neither is, no tab is chosen here.
    /// </summary>
    void Start()
    {
        if(GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Combine))
        {
            ToCombine(0);
        }
        if(!GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Combine) && GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Rebuild))
        {
            ToRebuild(0);
        }
    }

	void OnDestroy()
    {
		EventSystem.RemoveEvent("GUI_HEROCOMBINE_SUCCESS", OnEvent);
		EventSystem.RemoveEvent("GUI_HEROREBUILD_SUCCESS", OnEvent);
		EventSystem.RemoveEvent("GUI_HEROINHERIT_SUCCESS", OnEvent);
		EventSystem.RemoveEvent("GUI_BAG_HEROINITIALIZE", OnEvent);
	}

	/// <summary>
	/// Success events play the matching tween chain forward, and the success handler hooked in
	/// Awake reacts when it finishes; bag events rebuild the hero list.
	/// </summary>
	void OnEvent(string evtStr, System.Collections.ArrayList args)
	{
		switch (evtStr)
		{
		case "GUI_HEROCOMBINE_SUCCESS":
			for (int i = 0;i < m_TweenCombine.Length;i++)
            {
				NGUITools.PlaySound(m_AudioCombine, GameData.Config.getUIVolume());
				m_TweenCombine[i].Play(true);
			}
			break;
		case "GUI_HEROREBUILD_SUCCESS":
			for (int i = 0; i < m_TweenRebuild.Length; i++)
			{
				NGUITools.PlaySound(m_AudioRebuild, GameData.Config.getUIVolume());
				m_TweenRebuild[i].Play(true);
			}
			break;
		case "GUI_HEROINHERIT_SUCCESS":
			for (int i = 0; i < m_TweenInherit.Length; i++)
			{
				NGUITools.PlaySound(m_AudioRebuild, GameData.Config.getUIVolume());
				m_TweenInherit[i].Play(true);
			}
			break;
		case "GUI_BAG_REFRESH":
			RefreshHeroList();
			break;
		case "GUI_BAG_HEROINITIALIZE":
			RefreshHeroList();
			break;
		}
	}

	/// <summary>
	/// Runs as a radio group over m_InheritLevel. Clicking the checked option sets it checked again
	/// rather than letting it toggle off.
	/// </summary>
	void SelectInheritLevel(object arg)
    {
		if ((int)arg == _InheritLevelSelect)
		{
			m_InheritLevel[_InheritLevelSelect].isChecked = true;
			return;
		}
		if(_InheritLevelSelect >= 0)
        {
			m_InheritLevel[_InheritLevelSelect].isChecked = false;
        }
		_InheritLevelSelect = (int)arg;
		m_InheritLevel[_InheritLevelSelect].isChecked = true;
		// Option 0 swaps "100" in the two notice texts for 80 and 50 in grey; any other option
		// swaps them back to 100 in yellow. Both sides depend on the notice texts holding those
		// exact numbers.
		if ((int)arg == 0)
		{
			m_InheritNotice[0].text = m_InheritNotice[0].text.Replace("100", "80");
			m_InheritNotice[0].color = new Color32(240, 240, 240, 255);
			m_InheritNotice[1].text = m_InheritNotice[1].text.Replace("100", "50");
			m_InheritNotice[1].color = new Color32(240, 240, 240, 255);
		}
		else
		{
			m_InheritNotice[0].text = m_InheritNotice[0].text.Replace("80", "100");
			m_InheritNotice[0].color = new Color32(255, 240, 0, 255);
			m_InheritNotice[1].text = m_InheritNotice[1].text.Replace("50", "100");
			m_InheritNotice[1].color = new Color32(255, 240, 0, 255);
		}
	}

	/// <summary>
	/// Switching tabs clears that tab's slots, rebuilds the list for it, fades this tab's panel in
	/// and the other two out, and marks its button as selected.
	/// </summary>
	void ToCombine(object arg) //前往合成
    {
		if (_CurrentInterface == 0)
			return;
		_CurrentInterface = 0;
		ClearCombineSlots();
		RefreshHeroList();
		m_AlphaCombine.gameObject.SetActive(true);
		m_AlphaCombine.Play(true);
		m_AlphaRebuild.Play(false);
		m_AlphaInherit.Play(false);
		m_Caption.text = Dic.get("combine_combine");
		m_ToCombineIcon.spriteName = "UI_CTRL_junying01";
		m_ToRebuildIcon.spriteName = "UI_CTRL_junying02";
		m_ToInheritIcon.spriteName = "UI_CTRL_junying02";
	}

	void ToRebuild(object arg) //前往重铸
    {
		if (_CurrentInterface == 1)
			return;
		_CurrentInterface = 1;
		ClearRebuildSlots();
		RefreshHeroList();
		m_AlphaCombine.Play(false);
		m_AlphaRebuild.Play(true);
		m_AlphaInherit.Play(false);
		m_AlphaRebuild.gameObject.SetActive(true);
		m_Caption.text = Dic.get("combine_rebuild");
		m_ToCombineIcon.spriteName = "UI_CTRL_junying02";
		m_ToRebuildIcon.spriteName = "UI_CTRL_junying01";
		m_ToInheritIcon.spriteName = "UI_CTRL_junying02";
	}

	void ToInherit(object arg) //前往传承
	{
		if (_CurrentInterface == 2)
			return;
		_CurrentInterface = 2;
		ClearInheritSlots();
		RefreshHeroList();
		m_AlphaInherit.gameObject.SetActive(true);
		m_AlphaCombine.Play(false);
		m_AlphaRebuild.Play(false);
		m_AlphaInherit.Play(true);
		m_Caption.text = Dic.get("combine_inherit");
		m_ToCombineIcon.spriteName = "UI_CTRL_junying02";
		m_ToRebuildIcon.spriteName = "UI_CTRL_junying02";
		m_ToInheritIcon.spriteName = "UI_CTRL_junying01";
	}

	/// <summary>
	/// Click handler for a locked tab; its argument is the unlock level that CheckGUISwitch set,
	/// shown through message 38.
	/// </summary>
	void PopNotOpenMsg(object arg)
	{
		GameData.Message.OpenMessage(38, new System.Collections.ArrayList
			{
				((int)arg).ToString(),
			});
	}

	/// <summary>
	/// Each tab button gets its switch handler when its GUI switch is on; otherwise it gets
	/// PopNotOpenMsg with the required level as argument.
	/// </summary>
	void CheckGUISwitch()
	{
		if(GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Combine))
        {
			m_ToCombine.onClick = ToCombine;
        }
		else
        {
			m_ToCombine.onClick = PopNotOpenMsg;
			m_ToCombine.onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Combine_Combine);
        }
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Rebuild))
		{
			m_ToRebuild.onClick = ToRebuild;
		}
		else
		{
			m_ToRebuild.onClick = PopNotOpenMsg;
			m_ToRebuild.onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Combine_Rebuild);
		}
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine_Inherit))
		{
			m_ToInherit.onClick = ToInherit;
		}
		else
		{
			m_ToInherit.onClick = PopNotOpenMsg;
			m_ToInherit.onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Combine_Inherit);
		}
	}

	/// <summary>
	/// Emptying the slots also puts the combine button back into auto-fill mode and hides the
	/// combine cost.
	/// </summary>
	void ClearCombineSlots()
    {
		for(int i = 0;i < _CombineSlots.Length;i++)
        {
			_CombineSlots[i].Reset(null);
        }
		ChangeCombineButtonState(false);
    }

	/// <summary>
	/// Resets the animated attribute values to zero and draws them at once. Slot 1 loses its
	/// click-to-autofill handler until a main hero is placed again.
	/// </summary>
	void ClearRebuildSlots()
    {
		for (int i = 0; i < _RebuildSlots.Length; i++)
		{
			_RebuildSlots[i].Reset(null);
		}
		for (int i = 0;i < 4;++i)
		{
			_OriginValues[i] = 0;
		}
		m_AutoPutInRebuild.gameObject.SetActive(false);
		_RebuildSlots[1].button.onClick = null;
		RefreshRebuildButtonState();
		RefreshAttribute();
	}

	void ClearInheritSlots()
    {
		for (int i = 0; i < _RebuildSlots.Length; i++)
		{
			_InheritSlots[i].Reset(null);
		}
		// Drops the material slot's click handler, turns the inherit button off and selects option
		// 0 again.
		_InheritSlots[1].button.onClick = null;
		RefreshInheritButtonState();
		SelectInheritLevel(0);
	}

	/// <summary>
	/// Like ClearRebuildSlots, but it keeps _OriginValues and animates the attribute numbers down
	/// to zero instead of resetting them at once.
	/// </summary>
	void ClearRebuildSlotsEx()
	{
		for (int i = 0; i < _RebuildSlots.Length; i++)
		{
			_RebuildSlots[i].Reset(null);
		}
		m_AutoPutInRebuild.gameObject.SetActive(false);
		_RebuildSlots[1].button.onClick = null;
		RefreshRebuildButtonState();
		JumpRefreshAttribute();
	}

	/// <summary>
	/// With flag true it prices the action on the current tab from the "Quality" table using the
	/// main hero read from _MainSlotSlot, and turns the price red when it is more than the player
	/// has. With flag false it hides the cost widgets or shows zero.
	/// </summary>
	void RefreshCost(bool flag)
    {
		if (flag)
		{
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(_MainSlotSlot);
			int cost = 0;
			DBCItem dbc = DBCManager.getDBC("Quality");
			switch (_CurrentInterface)
			{
				case 0:
					m_CostCombineIcon.gameObject.SetActive(true);
					m_CostCombine.gameObject.SetActive(true);
					m_PersentCombine.gameObject.SetActive(true);
					// The success rate text is the table's combine_rate for the main hero's
					// quality with a percent sign appended.
					m_PersentCombine.text = Dic.get("combine_sucper") + dbc.findValue("combine_rate", "tid", info.quality.ToString()).strVal() + "%";
					// Combine cost is the quality's combine value times the hero's level; a value
					// of 100 at level 30 gives 3000.
					cost = dbc.findValue("combine", "tid", info.quality.ToString()).intVal() * info.level;
					m_CostCombine.text = cost.ToString();
					if (cost > GameData.UserInfo.getInt(GDUserInfo.IDX_gold))
					{
						m_CostCombine.color = Color.red;
					}
					else
					{
						m_CostCombine.color = Color.white;
					}
					break;
				case 1:
					m_CostRebuildIcon.gameObject.SetActive(true);
					m_CostRebuild.gameObject.SetActive(true);
					cost = dbc.findValue("respawn", "tid", info.quality.ToString()).intVal() * info.level;
					m_CostRebuild.text = cost.ToString();
					if (cost > GameData.UserInfo.getInt(GDUserInfo.IDX_gold))
					{
						m_CostRebuild.color = Color.red;
					}
					else
					{
						m_CostRebuild.color = Color.white;
					}
					break;
				case 2:
					// Inheritance needs both slots filled; otherwise it falls back to the zeroed
					// display and stops.
					for (int i = 0; i < _InheritSlots.Length; i++)
					{
						if (_InheritSlots[i].info == null)
						{
							RefreshCost(false);
							return;
						}
					}
					// Gold cost is inherit_gold of the main quality times the material's level
					// times inherit_vice of the material's quality, never below 1000; for example
					// 5 × 20 × 3 = 300 gives 1000.
					cost = dbc.findValue("inherit_gold", "tid", info.quality.ToString()).intVal() * _InheritSlots[1].info.level * dbc.findValue("inherit_vice", "tid", _InheritSlots[1].info.quality.ToString()).intVal();
					cost = cost < 1000 ? 1000 : cost;
					m_CostInherit[0].text = cost.ToString();
					if (cost > GameData.UserInfo.getInt(GDUserInfo.IDX_gold))
					{
						m_CostInherit[0].color = Color.red;
					}
					else
					{
						m_CostInherit[0].color = Color.white;
					}
					// The second cost uses inherit_money in the same formula, is never below 10,
					// and is checked against the IDX_rmb balance instead of gold.
					cost = dbc.findValue("inherit_money", "tid", info.quality.ToString()).intVal() * _InheritSlots[1].info.level * dbc.findValue("inherit_vice", "tid", _InheritSlots[1].info.quality.ToString()).intVal();
					cost = cost < 10 ? 10 : cost;
					m_CostInherit[1].text = cost.ToString();
					if (cost > GameData.UserInfo.getInt(GDUserInfo.IDX_rmb))
					{
						m_CostInherit[1].color = Color.red;
					}
					else
					{
						m_CostInherit[1].color = Color.white;
					}
					break;
			}
		}
		else
		{
			switch (_CurrentInterface)
			{
				case 0:
					m_CostCombineIcon.gameObject.SetActive(false);
					m_CostCombine.gameObject.SetActive(false);
					m_PersentCombine.gameObject.SetActive(false);
					break;
				case 1:
					m_CostRebuildIcon.gameObject.SetActive(false);
					m_CostRebuild.gameObject.SetActive(false);
					break;
				case 2:
					m_CostInherit[0].text = "0";
					m_CostInherit[0].color = Color.white;
					m_CostInherit[1].text = "0";
					m_CostInherit[1].color = Color.white;
					break;
			}
		}
    }

	/// <summary>
	/// Runs when the first rebuild tween finishes either way. Factor 0 means the chain just played
	/// back, so only the forward finish animates the attributes toward the new values and empties
	/// the material slot.
	/// </summary>
	void RebuildSuccess(UITweener tweener)
	{
		if (tweener.tweenFactor == 0)
			return;
		m_EffectRebuild.gameObject.SetActive(true);
		JumpRefreshAttribute();
		_RebuildSlots[1].Reset(null);
		RefreshCost(false);
		m_AutoPutInRebuild.gameObject.SetActive(true);
	}

    /// <summary>
    /// After a combine succeeds, the four material slots are emptied and the rolling effect gets
    /// the main hero read again from its bag slot.
    /// </summary>
    void CombineSuccess(UITweener tweener)
    {
		if (tweener.tweenFactor == 0)
			return;
		for (int i = 1; i < _CombineSlots.Length; i++)
		{
			_CombineSlots[i].Reset(null);
		}
		m_Rolling.SetHero(GameData.Unit.GetSelfHeroInfoBySlot(_MainSlotSlot));
		m_Rolling.gameObject.SetActive(true);
		RefreshCost(false);
	}

	void InheritSuccess(UITweener tweener)
    {
		if (tweener.tweenFactor == 0)
			return;
		m_EffectInherit.gameObject.SetActive(true);
		_InheritSlots[1].Reset(null);
		RefreshCost(false);
	}

	/// <summary>
	/// Plays the combine success tweens back, which triggers no success handler because of the
	/// factor-0 check, and puts the updated main hero back in slot 0 with the button in auto-fill
	/// mode.
	/// </summary>
	public void FinishCombineEffect()
    {
		_CombineSlots[0].Reset(GameData.Unit.GetSelfHeroInfoBySlot(_MainSlotSlot));
		ChangeCombineButtonState(false);
		for (int i = 0; i < m_TweenCombine.Length; ++i)
		{
			m_TweenCombine[i].Play(false);
		}
	}

	/// <summary>
	/// Clears the main combine slot.
	/// </summary>
	public void FinishRoll()
    {
		_CombineSlots[0].Reset(null);
	}

	/// <summary>
	/// Shows the updated main hero again and plays the rebuild tweens back to their start.
	/// </summary>
	public void FinishRebuildEffect()
	{
		_RebuildSlots[0].Reset(GameData.Unit.GetSelfHeroInfoBySlot(_MainSlotSlot));
		for (int i = 0; i < m_TweenRebuild.Length; ++i)
		{
			m_TweenRebuild[i].Play(false);
		}
	}

	public void FinishInheritEffect()
	{
		_InheritSlots[0].Reset(GameData.Unit.GetSelfHeroInfoBySlot(_MainSlotSlot));
		for (int i = 0; i < m_TweenInherit.Length; ++i)
		{
			m_TweenInherit[i].Play(false);
		}
	}

	/// <summary>
	/// Gathers the slot numbers of the filled combine slots, main hero first, and sends a request
	/// only when all five slots are filled.
	/// </summary>
	void Combine(object arg)
    {
		ArrayList hero = new ArrayList();
		for (int i = 0; i < _CombineSlots.Length; ++i)
        {
			if (_CombineSlots[i].info != null)
            {
				hero.Add(_CombineSlots[i].info.slot);
            }
        }
		if (hero.Count != 5)
			return;
		GameData.Unit.RequestHeroCombine(hero);
    }

	/// <summary>
	/// Rebuild needs both the main hero and the material; the request sends their two slot numbers
	/// in slot order.
	/// </summary>
	void Rebuild(object arg)
    {
		ArrayList hero = new ArrayList();
		for (int i = 0; i < _RebuildSlots.Length; ++i)
		{
			if (_RebuildSlots[i].info != null)
			{
				hero.Add(_RebuildSlots[i].info.slot);
			}
		}
		if (hero.Count != 2)
			return;
		GameData.Unit.RequestHeroRebuild(hero);
	}

	/// <summary>
	/// If the material has a higher quality or a lower level than the main hero, a confirmation
	/// message is shown first and ComfirmInherit runs only on confirm; otherwise it runs at once.
	/// </summary>
	void Inherit(object arg)
	{
		for (int i = 0; i < _InheritSlots.Length; ++i)
		{
			if (_InheritSlots[i].info == null)
				return;
		}
		if (_InheritSlots[1].info.quality > _InheritSlots[0].info.quality)
		{
			GameData.Message.OpenMessage(55, null, ComfirmInherit, CancelInherit);
			return;
		}
		else if (_InheritSlots[1].info.level < _InheritSlots[0].info.level)
		{
			GameData.Message.OpenMessage(56, null, ComfirmInherit, CancelInherit);
			return;
		}
		ComfirmInherit();
	}

	/// <summary>
	/// Sends both inherit slots' numbers along with the chosen inheritance option index.
	/// </summary>
	void ComfirmInherit()
	{
		ArrayList hero = new ArrayList();
		for (int i = 0; i < _InheritSlots.Length; ++i)
		{
			if (_InheritSlots[i].info != null)
			{
				hero.Add(_InheritSlots[i].info.slot);
			}
		}
		GameData.Unit.RequestHeroInherit(hero, _InheritLevelSelect);
	}

	void CancelInherit()
	{}

	/// <summary>
	/// With an empty main slot every attribute shows "0/0" with an empty bar. With a main hero each
	/// shows base plus bonus over getMaxZiZhi, and the bar is that ratio, e.g. 150/300 gives 0.5.
	/// </summary>
	void RefreshAttribute()
    {
		if(_RebuildSlots[0].info == null)
        {
			for(int i = 0;i < m_Attributes.Length;++i)
            {
				m_Attributes[i].text = "0/0";
				m_AttributeBars[i].sliderValue = 0;
            }
        }
		else
        {
			HeroInfo info = _RebuildSlots[0].info;

			int maxZiZhi = info.getMaxZiZhi();
			// A maximum of zero or less would divide by zero in the bar ratios, so the labels are
			// left as they were.
			if (maxZiZhi <= 0)
				return;

			m_Attributes[0].text = (info.force + info.forceEx).ToString() + "/" + maxZiZhi;
			m_Attributes[1].text = (info.physique + info.physiqueEx).ToString() + "/" + maxZiZhi;
			m_Attributes[2].text = (info.knack + info.knackEx).ToString() + "/" + maxZiZhi;
			m_Attributes[3].text = (info.tactic + info.tacticEx).ToString() + "/" + maxZiZhi;
			m_AttributeBars[0].sliderValue = (float)(info.force + info.forceEx) / maxZiZhi;
			m_AttributeBars[1].sliderValue = (float)(info.physique + info.physiqueEx) / maxZiZhi;
			m_AttributeBars[2].sliderValue = (float)(info.knack + info.knackEx) / maxZiZhi;
			m_AttributeBars[3].sliderValue = (float)(info.tactic + info.tacticEx) / maxZiZhi;
		}
	}

	/// <summary>
	/// Draws the in-between animated values against _LastHeroSlot0's maximum instead of reading the
	/// slot, so it still draws after the main slot has been emptied.
	/// </summary>
	void RefreshAttributePlus()
    {
		if (_LastHeroSlot0 == null)
			return;
		HeroInfo info = _LastHeroSlot0;
		int maxZiZhi = info.getMaxZiZhi();
		if (maxZiZhi <= 0)
			return;
		m_Attributes[0].text = Mathf.RoundToInt(_OriginValues[0]).ToString() + "/" + maxZiZhi;
		m_Attributes[1].text = Mathf.RoundToInt(_OriginValues[1]).ToString() + "/" + maxZiZhi;
		m_Attributes[2].text = Mathf.RoundToInt(_OriginValues[2]).ToString() + "/" + maxZiZhi;
		m_Attributes[3].text = Mathf.RoundToInt(_OriginValues[3]).ToString() + "/" + maxZiZhi;
		m_AttributeBars[0].sliderValue = _OriginValues[0] / maxZiZhi;
		m_AttributeBars[1].sliderValue = _OriginValues[1] / maxZiZhi;
		m_AttributeBars[2].sliderValue = _OriginValues[2] / maxZiZhi;
		m_AttributeBars[3].sliderValue = _OriginValues[3] / maxZiZhi;
	}

	/// <summary>
	/// Starts the attribute count-up or count-down from the current _OriginValues toward the main
	/// hero's base-plus-bonus totals, or toward zero when the main slot is empty. Update does the
	/// stepping.
	/// </summary>
	void JumpRefreshAttribute()
    {
		_StartJump = true;
		_JumpCount = 0;
		HeroInfo info = _RebuildSlots[0].info;
		if(_RebuildSlots[0].info == null)
        {
			_JumpValues[0] = (0 - _OriginValues[0]) / m_JumpTime;
			_JumpValues[1] = (0 - _OriginValues[1]) / m_JumpTime;
			_JumpValues[2] = (0 - _OriginValues[2]) / m_JumpTime;
			_JumpValues[3] = (0 - _OriginValues[3]) / m_JumpTime;
		}
		else
        {
			_JumpValues[0] = (info.force + info.forceEx - _OriginValues[0]) / m_JumpTime;
			_JumpValues[1] = (info.physique + info.physiqueEx - _OriginValues[1]) / m_JumpTime;
			_JumpValues[2] = (info.knack + info.knackEx - _OriginValues[2]) / m_JumpTime;
			_JumpValues[3] = (info.tactic + info.tacticEx - _OriginValues[3]) / m_JumpTime;
		}
    }

	/// <summary>
	/// A press on an empty slot cancels any drag. A press on a filled slot makes it the drag
	/// candidate, and Update turns it into a drag after 0.5 seconds of holding.
	/// </summary>
	void BePressed(object arg, bool isPress)
    {
		_HeroInfo id = (_HeroInfo)arg;
		if(id.info == null && isPress)
        {
			RestoreIcon();
			_CurrentHero = null;
			_BePressed = false;
			return;
		}
		// A new press while an earlier drag is still marked puts the earlier hidden icon back
		// first.
		if (isPress)
        {
			if(_StartDrag)
            {
				RestoreIcon();
            }
			_CurrentHero = id;
			_BePressed = true;
			_StartDrag = false;
		}
		else
        {
			if(!_LockDragger)
            {
				m_HeroListDragger.enabled = true;
            }
			// A release that comes before the hold time (the press flag is still set) counts as a
			// tap and opens the hero's tooltip.
			if(_BePressed)
            {
				id.info.tooltip(0);
			}
			_BePressed = false;
			_PressTimer = 0;
			UICursor.Clear();
			// Releasing after a drag puts the icon back in its source slot; a drop handler that
			// ran first has already cleared _CurrentHero, and then RestoreIcon does nothing.
			if(_StartDrag)
            {
				RestoreIcon();
            }
			else
            {
				_CurrentHero = null;
            }
		}
    }

	/// <summary>
	/// Moving the list cancels a pending long-press, so scrolling does not start a drag.
	/// </summary>
	void CancelPress(Vector3 relative)
    {
		_BePressed = false;
	}

	/// <summary>
	/// Runs the long-press timer and the attribute animation once per frame.
	/// </summary>
	void Update()
    {
		if(_BePressed)
        {
			_PressTimer += Time.deltaTime;
			if(_PressTimer >= 0.5f)
            {
				StartDrag();
				_BePressed = false;
            }
        }
		if(_StartJump)
        {
			// The values move one step every frame while the animation runs.
			for (int i = 0;i < 4;++i)
            {
				_OriginValues[i] += _JumpValues[i];
			}
			// Once _JumpTimer has reached m_JumpInterval, each frame draws the in-between values
			// and counts a step. After m_JumpTime - 1 counted steps it draws the real values with
			// RefreshAttribute and stops.
			if(_JumpTimer >= m_JumpInterval)
            {
				if (_JumpCount < m_JumpTime - 1)
				{
					RefreshAttributePlus();
					_JumpCount++;
				}
				else
                {
					RefreshAttribute();
					_StartJump = false;
				}
            }
			_JumpTimer += Time.deltaTime;
        }
	}

    /// <summary>
    /// Saves the dragged hero's info before emptying the source slot, so the icon seems to leave
    /// its place while it follows the cursor.
    /// </summary>
    void HideIcon()
    {
		_LastHero = _CurrentHero.info;
		_CurrentHero.Reset(null);
    }

    void RestoreIcon()
    {
		if (_CurrentHero == null)
			return;
		_CurrentHero.Reset(_LastHero);
	}

    /// <summary>
    /// Locks list scrolling, puts the dragged icon on the cursor at 1.25 scale and partly
    /// transparent, and then hides the source slot.
    /// </summary>
    void StartDrag()
    {
		if(m_HeroListDragger)
        {
			m_HeroListDragger.enabled = false;
        }
		_StartDrag = true;
		UICursor.Set(_CurrentHero.icon.atlas, _CurrentHero.icon.spriteName, new Vector3(1.25f, 1.25f, 1f));
		UICursor.SetAlpha(192);
		HideIcon();
    }

	/// <summary>
	/// Refills combine slots 1 to 4 from bag slots starting at 9 with cards of the same quality and
	/// the same id / 10 group as the main hero (ids 1203 and 1207 both give 120). The main hero's
	/// own card is skipped.
	/// </summary>
	void AutoPutInCombine(object arg)
    {
		if (_CombineSlots[0].info == null)
			return;
		HeroInfo info = _CombineSlots[0].info;
		for (int j = 1; j < _CombineSlots.Length; ++j)
		{
			_CombineSlots[j].Reset(null);
		}
		int count = 1;
		for (int i = 0;i < GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard);++i)
		{
			HeroInfo bagInfo = GameData.Unit.GetSelfHeroInfoBySlot(i + 9);
			if (bagInfo == null || bagInfo == info)
				continue;
			if (bagInfo.quality == info.quality && bagInfo.id / 10 == info.id / 10)
            {
				_CombineSlots[count].Reset(bagInfo);
				count++;
				// Stops as soon as all four material slots are filled and turns the button into
				// the real combine action.
				if(count == _CombineSlots.Length)
                {
					ChangeCombineButtonState(true);
					if ((bool)arg)
						RefreshHeroList();
					return;
				}
            }
        }
		// The argument says whether to rebuild the list here; PutIn passes false because it
		// rebuilds the list itself afterwards.
		if ((bool)arg)
			RefreshHeroList();
		// Fewer than four matches leaves the button in auto mode and shows message 24; the matches
		// found stay in their slots.
		ChangeCombineButtonState(false);
		GameData.Message.OpenMessage(24);
	}

	/// <summary>
	/// Fills rebuild slot 1 only when a main hero is set and slot 1 is empty. The loop keeps
	/// scanning after a match, so the last matching card in bag order is the one that stays.
	/// </summary>
	void AutoPutInRebuild(object arg)
    {
		if (_RebuildSlots[0].info == null)
        {
			return;
        }
		if(_RebuildSlots[1].info != null)
        {
			return;
        }
		HeroInfo info = _RebuildSlots[0].info;
		for (int i = 0; i < GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard); ++i)
		{
			HeroInfo bagInfo = GameData.Unit.GetSelfHeroInfoBySlot(i + 9);
			if (bagInfo == null || bagInfo == info)
				continue;
			if (bagInfo.quality == info.quality && bagInfo.id / 10 == info.id / 10)
			{
				_RebuildSlots[1].Reset(bagInfo);
			}
		}
		RefreshRebuildButtonState();
		if ((bool)arg)
			RefreshHeroList();
		// The auto-fill hint stays visible when no match was found, and slot 1 keeps its click
		// handler for trying again.
		if (_RebuildSlots[1].info == null)
        {
			m_AutoPutInRebuild.gameObject.SetActive(true);
			GameData.Message.OpenMessage(24);
        }
		else
        {
			m_AutoPutInRebuild.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Handles dropping a dragged icon onto a tab slot. It goes on only if the dragged object's
	/// ExtendData flag is set, while GetOut needs that flag clear, so each kind of drop target
	/// accepts drags from one kind of source.
	/// </summary>
	void PutIn(object arg, GameObject obj)
    {
		if (_CurrentHero == null)
			return;
		if (!_CurrentHero.obj.GetComponent<ExtendData>().boolData[0])
			return;
		_HeroInfo toInfo = (_HeroInfo)arg;
		switch (_CurrentInterface)
        {
			case 0:
				// The object name GUICombine_HeroList_0 marks the main slot; a material slot
				// rejects drops (message 21) while no main hero is set.
				if (toInfo.obj.name != "GUICombine_HeroList_0" && _CombineSlots[0].info == null)
				{
					GameData.Message.OpenMessage(21);
					return;
				}
				if (toInfo.obj.name == "GUICombine_HeroList_0")
				{
					// A hero of quality 6 cannot be the main combine hero (message 23).
					if(_CurrentHero.info.quality == 6)
                    {
						GameData.Message.OpenMessage(23);
						return;
                    }
					// A new main hero empties all combine slots, records its bag slot, and
					// auto-fills the materials without rebuilding the list.
					ClearCombineSlots();
					toInfo.Reset(_LastHero);
					_MainSlotSlot = _LastHero.slot;
					AutoPutInCombine(false);
				}
				else
				{
					// A combine material must have the main hero's id / 10 group and the same
					// quality, otherwise message 22.
					if (_CurrentHero.info.id / 10 != _CombineSlots[0].info.id / 10 || _CurrentHero.info.quality != _CombineSlots[0].info.quality)
					{
						GameData.Message.OpenMessage(22);
						return;
					}
					toInfo.Reset(_LastHero);
				}
				// Finds the first empty material slot; if there is none, all four are filled and
				// the combine action is turned on.
				int i = 1;
				for(; i < _CombineSlots.Length; i++)
                {
					if(_CombineSlots[i].info == null)
                    {
						break;
                    }
                }
				if (i == _CombineSlots.Length)
					ChangeCombineButtonState(true);
				break;
			case 1:
				if (toInfo.obj.name != "GUICombine_HeroList_0" && _RebuildSlots[0].info == null)
				{
					GameData.Message.OpenMessage(21);
					return;
				}
				if (toInfo.obj.name == "GUICombine_HeroList_0")
				{
					for (int j = 0; j < _RebuildSlots.Length; j++)
					{
						_RebuildSlots[j].Reset(null);
					}
					m_AutoPutInRebuild.gameObject.SetActive(true);
					_RebuildSlots[1].button.onClick = AutoPutInRebuild;
					_RebuildSlots[1].button.onClickArg = true;
					toInfo.Reset(_LastHero);
					_MainSlotSlot = _LastHero.slot;
					AutoPutInRebuild(false);
					JumpRefreshAttribute();
				}
				else
				{
					if (_CurrentHero.info.id / 10 != _RebuildSlots[0].info.id / 10 || _CurrentHero.info.quality != _RebuildSlots[0].info.quality)
					{
						GameData.Message.OpenMessage(22);
						return;
					}
					toInfo.Reset(_LastHero);
				}
				// Rebuild and inherit drops record the dropped hero for RefreshAttributePlus and
				// refresh the action button and cost.
				_LastHeroSlot0 = _LastHero;
				RefreshRebuildButtonState();
				break;
			case 2:
				if (toInfo.obj.name != "GUICombine_HeroList_0" && _InheritSlots[0].info == null)
				{
					GameData.Message.OpenMessage(21);
					return;
				}
				if (toInfo.obj.name == "GUICombine_HeroList_0")
				{
					for (int j = 0; j < _InheritSlots.Length; j++)
					{
						_InheritSlots[j].Reset(null);
					}
					_InheritSlots[1].button.onClickArg = true;
					toInfo.Reset(_LastHero);
					_MainSlotSlot = _LastHero.slot;
				}
				else
				{
					// An inheritance material only has to share the main hero's id / 10 group;
					// quality may differ, and Inherit asks for confirmation on that.
					if (_CurrentHero.info.id / 10 != _InheritSlots[0].info.id / 10)
					{
						GameData.Message.OpenMessage(340);
						return;
					}
					toInfo.Reset(_LastHero);
				}
				_LastHeroSlot0 = _LastHero;
				RefreshInheritButtonState();
				break;
        }
		// Clearing _CurrentHero here stops the release in BePressed from putting the dragged icon
		// back into its source slot.
		_CurrentHero = null;
		RefreshHeroList();
    }

	/// <summary>
	/// Handles dropping a dragged tab-slot hero onto the list, so the slot stays empty. Taking out
	/// the main hero empties the whole tab; taking out a material only refreshes the tab's button
	/// and cost.
	/// </summary>
	void GetOut(object arg, GameObject obj)
    { 
		if (_CurrentHero == null)
			return;
		if (_CurrentHero.obj.GetComponent<ExtendData>().boolData[0])
			return;
		// The slot is emptied before the name checks below; they still work because only the
		// slot's info and widgets change, not its object.
		_CurrentHero.Reset(null);
		switch (_CurrentInterface)
        {
			case 0:
				GameData.Unit.RequestHeroBagSort();
				if(_CurrentHero.obj.name == "GUICombine_HeroList_0")
                {
					ClearCombineSlots();
				}
				ChangeCombineButtonState(false);
				break;
			case 1:
				if(_CurrentHero.obj.name == "GUICombine_HeroList_0")
                {
					// Removing the rebuild main hero animates the attributes down to zero instead
					// of resetting them at once.
					ClearRebuildSlotsEx();
				}
				else
                {
					m_AutoPutInRebuild.gameObject.SetActive(true);
				}
				RefreshRebuildButtonState();
				break;
			case 2:
				if (_CurrentHero.obj.name == "GUICombine_HeroList_0")
				{
					ClearInheritSlots();
				}
				RefreshInheritButtonState();
				break;
		}
		_CurrentHero = null;
		RefreshHeroList();
	}

	/// <summary>
	/// The rebuild button and its cost show only while both slots are filled.
	/// </summary>
	void RefreshRebuildButtonState()
    {
		if (_RebuildSlots[0].info == null || _RebuildSlots[1].info == null)
        {
			m_Rebuild.isEnabled = false;
			RefreshCost(false);
		}
		else
        {
			m_Rebuild.isEnabled = true;
			RefreshCost(true);
		}
    }

	void RefreshInheritButtonState()
	{
		if (_InheritSlots[0].info == null || _InheritSlots[1].info == null)
		{
			m_Inherit.isEnabled = false;
			RefreshCost(false);
		}
		else
		{
			m_Inherit.isEnabled = true;
			RefreshCost(true);
		}
	}

	/// <summary>
	/// True turns the button into the real combine action with its cost shown. False makes it an
	/// auto-fill button that is usable only while a main hero is set, with the cost hidden.
	/// </summary>
	void ChangeCombineButtonState(bool state)
    {
		if (state)
		{
			m_Combine.isEnabled = true;
			m_Combine.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("combine_combine");
			m_Combine.onClick = Combine;
		}
		else
		{
			m_Combine.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("combine_auto");
			m_Combine.onClick = AutoPutInCombine;
			m_Combine.onClickArg = true;
			if (_CombineSlots[0].info == null)
			{
				m_Combine.isEnabled = false;
			}
			else
			{
				m_Combine.isEnabled = true;
			}
		}
		RefreshCost(state);
	}

    /// <summary>
    /// When the current tab has no main hero, active heroes from slots 0 up to IDX_nHeroActived are
    /// listed first. Bag cards from slot 9 on then follow, leaving out any hero already placed in
    /// the current tab's slots.
    /// </summary>
    void RefreshHeroList()
    {
		int count = 0;
		if(_CombineSlots[0].info == null && _CurrentInterface == 0 || _RebuildSlots[0].info == null && _CurrentInterface == 1 || _InheritSlots[0].info == null && _CurrentInterface == 2)
        {
			for (int i = 0;i < GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived);i++)
            {
				HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
				if (info == null)
					continue;
				_HeroInfo slot;
				// The pool grows only when every existing icon is already used, so icons are
				// reused across refreshes.
				if (count == _HeroInfos.Count)
                {
					slot = AddNew();
                }
				else
                {
					slot = _HeroInfos[count];
				}
				count++;
				slot.obj.SetActive(true);
				slot.Reset(info);
            }
        }
		for (int i = 0; i < GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard); i++) //从9开始循环
		{
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i + 9);
			if (info == null)
				continue;
			switch (_CurrentInterface)
            {
				case 0:
					bool con = false;
					for (int j = 0; j < _CombineSlots.Length; j++)
                    {
						if(info == _CombineSlots[j].info)
                        {
							con = true;
							break;
						}
                    }
					if (con)
						continue;
					break;
				case 1:
					if (_RebuildSlots[0].info == info || _RebuildSlots[1].info == info)
						continue;
					break;
				case 2:	
					if (_InheritSlots[0].info == info || _InheritSlots[1].info == info)
						continue;
					break;
			}
			_HeroInfo slot;
			if (count == _HeroInfos.Count)
			{
				slot = AddNew();
			}
			else
			{
				slot = _HeroInfos[count];
			}
			count++;
			slot.obj.SetActive(true);
			slot.Reset(info);
		}
		// Sixteen icons or fewer fit without scrolling, so the dragger is locked and a
		// SpringPanel, if the list has one, moves the list back to its resting position.
		if(count <= 16)
        {
			_LockDragger = true;
			m_HeroListDragger.enabled = false;
			SpringPanel sp = m_HeroListDragger.GetComponent<SpringPanel>();
			if (sp != null)
			{
				sp.target = Vector3.one;
				sp.enabled = true;
			}
		}
		else
        {
			_LockDragger = false;
			m_HeroListDragger.enabled = true;
		}
		for (int i = count; i < _HeroInfos.Count; i++) //剩余的隐藏
		{
			_HeroInfos[i].obj.SetActive(false);
		}
	}

	/// <summary>
	/// Creates a list icon from _CombineListModel in a grid of four columns spaced 76 apart; the
	/// sixth icon (index 5) goes at x = -114 + 76 = -38, y = 140 - 76 = 64.
	/// </summary>
	_HeroInfo AddNew()
    {
		GameObject obj = (GameObject)Instantiate(_CombineListModel);
		obj.transform.parent = m_HeroListDragger.transform;
		obj.transform.localPosition = new Vector3(-114 + _HeroInfos.Count % 4 * 76, 140 - _HeroInfos.Count / 4 * 76, 0);
		obj.SetActive(true);
		obj.transform.localScale = Vector3.one;
		_HeroInfo element = new _HeroInfo(obj.transform);
		_HeroInfos.Add(element);
		element.button.onPress = BePressed;
		element.button.onPressArg = element;
		// List icons take drops through GetOut, so a tab-slot hero dropped on a list icon is taken
		// out of its slot too; GetOut does not read the argument.
		element.button.onDrop = GetOut;
		element.button.onDropArg = _HeroInfos.Count;
		return element;
	}

	/// <summary>
	/// A tab panel is hidden only when its alpha tween ends at factor 0, after it has faded out
	/// completely.
	/// </summary>
	void DisableSelf(UITweener tweener)
    {
		if(tweener.tweenFactor == 0)
        {
			tweener.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the hero bag screen.
    /// </summary>
    private void ToHeroBag(object arg)
    {
        GUISystem.Open("GUIHeroBag");
    }

    /// <summary>
    /// Opens the gacha screen.
    /// </summary>
    private void ToGacha(object arg)
    {
        GUISystem.Open("GUIGacha");
    }
}
