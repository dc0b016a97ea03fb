/*
 * Drives the hero bag screen, which has two parts: a fixed row of active hero slots
 * (m_Slots/_Slots) and paged bag items (_Bag), with pages built from _HeroBagModel. Hero data is
 * fetched by a single slot index. The active slots come first, and bag entry i reads slot i +
 * m_Slots.Length. OnEnable either requests the hero list or builds the pages. Bag events arriving
 * through OnEvent then refresh single items, play sale effects or finish the first build. Dragging
 * between the two parts calls Equip or Unequip, which send a request through GameData.Unit and set
 * _DragSucceed. UpdateBagSlot later redraws the two affected items from fresh data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 英雄背包界面
/// </summary>
public class GUIHeroBag : GUIEquipBag
{
    /// <summary>
    /// One hero cell in either the bag or the active row. reset either shows the hero or hides
    /// everything and marks the cell empty.
    /// </summary>
    protected class _HeroItem : _BagItem
    {
        public HeroInfo info;
        public UILabel limit;   // Lv. 150
        public UILabel rebuildLevel;

        public _HeroItem(Transform trans,GUIBagBase mybag)
            :base(trans, mybag)
        {
            Transform tmpTran = trans.FindChild("GUIBag_Limit");
    
            if ( tmpTran!= null )
            {
                limit = tmpTran.GetComponent<UILabel>();
            }
            rebuildLevel = trans.FindChild("GUIBag_RebuildLevel").GetComponent<UILabel>();
        }

        /// <summary>
        /// The boolData[0] flag on the cell's ExtendData selects the layout. Equip and Unequip
        /// treat true as a bag cell and false as an active slot.
        /// </summary>
        public void reset(HeroInfo heroinfo)
        {
            info = heroinfo;
            if ( limit != null)
            {
				// The level-limit label is hidden on every reset, whether or not a hero is
				// present.
				limit.gameObject.SetActive(false);
            }
            if (info == null)
            {
                // The (bool) casts use Unity's object check, so widgets that are missing from the
                // prefab are skipped.
                if ((bool)iconBorder)
                    iconBorder.gameObject.SetActive(false);

                if ((bool)icon)
                    icon.gameObject.SetActive(false);

                if ((bool)subfix)
                    subfix.gameObject.SetActive(false);

                if ((bool)iconBackground)
                    iconBackground.gameObject.SetActive(false);

                if ((bool)name )
                    name.gameObject.SetActive(false);

                // rebuildLevel is not null-checked, so every cell prefab must contain
                // GUIBag_RebuildLevel.
                rebuildLevel.gameObject.SetActive(false);

                IsNull = true;
            }
            else
            {
                // Bag cells get a 56-scale icon raised by 13 and a name colored by quality. Active
                // slots get a 64-scale icon and a plain name.
                if (this.obj.GetComponent<ExtendData>().boolData[0])
                {
                    icon.transform.localPosition = new Vector3(0, 13, -4);
                    icon.transform.localScale = new Vector3(56, 56, 1);
                    if ((bool)name)
                    {
                        name.text = GameData.ItemQuality[info.quality] + info.GetName() + "[-]";
                        name.gameObject.SetActive(true);
                    }
                }
                else
                {
                    icon.transform.localScale = new Vector3(64, 64, 1);

                    if ((bool)name)
                    {
                        name.text = info.GetName();
                        name.gameObject.SetActive(true);
                    }
                }

                if ((bool)iconBorder)
                    iconBorder.gameObject.SetActive(true);

                if ((bool)icon)
                {
                    icon.spriteNameEx = info.GetIcon();
                    icon.gameObject.SetActive(true);
                }

                if ((bool)subfix)
                {
                    subfix.text = "Lv." + info.level;
                    subfix.gameObject.SetActive(true);
                }

                if ((bool)iconBackground)
                {
                    iconBackground.spriteNameEx = GameData.QualityIcon[info.quality];
                    iconBackground.gameObject.SetActive(true);
                }
                // A rebuild level of 0 hides the badge, and any other value shows it as "+N", for
                // example "+3".
                if ( info.rebuildLevel == 0)
                {
                    rebuildLevel.gameObject.SetActive(false);
                }
                else
                {
                    rebuildLevel.gameObject.SetActive(true);
                    rebuildLevel.text = "+" + info.rebuildLevel;
                }
                IsNull = false;
            }
        }
    }
    public GameObject[] m_Slots;
    public UIButton m_SlotBK;
    public UIButton m_Sort;
    
    public UIButton m_ToCombine;
    public UIButton m_ToGacha;

    public GameObject _HeroBagModel;
	public GameObject m_FlyTemplate;

	private _HeroItem[] _Slots;
    /// <summary>
    /// A snapshot of the active-slot count. RefreshActived compares it with the current count to
    /// find a newly unlocked slot.
    /// </summary>
    private int _ActivedNum;

    private static Dictionary<string, int> ha;

    /// <summary>
    /// The layout fields and _OpenBag must be set before base.Initialize runs. Each active slot
    /// gets Equip as its drop handler, with itself as the drop argument. Its limit label shows the
    /// level from record i of Limit_Hero_Actived.
    /// </summary>
    protected override void Initialize()
    {
        _NewPageOffset = 418f;
        _PagePointOffsetY = -12;
        _BagClass = "GUIBagHero";
        _ActivedNum = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived);
        _OpenBag = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard);
        base.Initialize();
        m_SlotBK.onDrop = Equip;
        _Slots = new _HeroItem[m_Slots.Length];
        for (int i = 0; i < m_Slots.Length; i++)
        {
            _Slots[i] = new _HeroItem(m_Slots[i].transform,this);
            _Slots[i].button.onDrop = Equip;
            _Slots[i].button.onDropArg = _Slots[i];
            _Slots[i].limit.text = "Lv." + DBCManager.getDBC("Limit_Hero_Actived").getRecord(i).get("level").strVal();
        }
        // The page count is integer division: with a PageSize of 15 it is 10. AddPage compares
        // _OpenBag against _MaxPage * PageSize.
        _MaxPage = 150/PageSize;

        m_ToGacha.onClick = ToGacha;
        m_ToCombine.onClick = ToCombine;
    }

    /// <summary>
    /// Button visibility is refreshed first. If the hero list has not been fetched yet, only a
    /// request is sent, and the GUI_BAG_HEROINITIALIZE event builds the pages later. On the first
    /// open it builds ceil(_OpenBag / PageSize) pages, so 32 cells with a PageSize of 15 give 3
    /// pages. After that it only refreshes the cells.
    /// </summary>
    protected override void OnEnable()
    {
        CheckGUISwitch();
       if ( false == GameData.Unit.isHeroBagGeted )
       {
           GameData.Unit.RequestSelfHeroInfo(false);
       }
       else
       {
            if (_FirstTime)
            {
                for (int i = 0; i < Mathf.CeilToInt((float)_OpenBag / (float)PageSize); i++)
                {
                    AddPage(i); 
                }
                _FirstTime = false;
            }
            else
            {
                BagRefresh();
            }
            ResetBagNum();
       }
       base.OnEnable();
       // These subscriptions are removed in OnDisable with the same names and handler, so they
       // last only while the screen is enabled.
       EventSystem.NotifyEvent("GUI_BAG_REFRESHHERO", OnEvent);
       EventSystem.NotifyEvent("GUI_BAG_SALEHERO", OnEvent);
       EventSystem.NotifyEvent("GUI_BAG_HEROACTIVEOP", OnEvent);
       EventSystem.NotifyEvent("GUI_BAG_HEROINITIALIZE", OnEvent);
       ResetBagNum();
       RefreshHeroList();
       m_Sort.onClick = Sort;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventSystem.RemoveEvent("GUI_BAG_REFRESHHERO", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_SALEHERO", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_HEROACTIVEOP", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_HEROINITIALIZE", OnEvent);
        GameData.NewEvent.CloseNewEvent(GDNewEvent.eventHeroBag);
    }


    private void Sort(object arg)
    {
        GameData.Unit.RequestHeroBagSort();
    }

    /// <summary>
    /// Refreshes only cells that exist and are open: up to min(created pages * PageSize, _OpenBag).
    /// Each cell is filled from its offset data slot.
    /// </summary>
    protected override void BagRefresh()
    {
        for (int i = 0; i < Mathf.Min(_TotalPage*PageSize,_OpenBag); i++)
        {
            ((_HeroItem)_Bag[i]).reset(GameData.Unit.GetSelfHeroInfoBySlot(i + m_Slots.Length));
        }
    }

    /// <summary>
    /// _ButtonDown counts presses that are still held. The first press records the item and clears
    /// the drag flags. A release while at most one press is held ends the gesture. It shows the
    /// tooltip only if there was no scroll and no click delay, then resets the counters, re-enables
    /// the drag components and clears the cursor. Pressing an empty cell or nothing cancels the
    /// press state.
    /// </summary>
    protected override void BePressed(object arg,bool isPress)
    {
        if (isPress)
        {
            _ButtonDown++;
        }
        else if (_ButtonDown > 0)
        {
            _ButtonDown--;
        }
        _BagItem item = (_BagItem)arg;
        if (arg == null || item.IsNull)
        {
            _BePressed = false;
            return;
        }
        if (_ButtonDown == 1 && isPress)
        {
            _CurrentItem = item;
            _BePressed = true;
            _DragSucceed = false;
            _BeScrolled = false;
            _EnableEquip = false;
            _StartDrag = false;
        }
        else if (_ButtonDown <= 1 && !isPress)
        {
            if (_StartDrag)
            {
                _StartDrop = true;
            }
            if (!_BeScrolled && _ClickDelay == 0.0f)
            {
                ShowTooltip(_CurrentItem);
            }
            _ButtonDown = 0;
            _BeScrolled = false;
            _BePressed = false;
            _PressTimer = 0f;
            if (m_DragBag)
                m_DragBag.enabled = true;
            if (m_DragSlot)
                m_DragSlot.enabled = true;
            UICursor.Clear();
        }
    }

    /// <summary>
    /// Runs the base handling first. args[0] is a data slot for REFRESHHERO, a _Bag index plus an
    /// amount for SALEHERO, and a flag for HEROACTIVEOP.
    /// </summary>
    protected override void OnEvent(string evtStr, ArrayList args)
    {
        base.OnEvent(evtStr, args);
        switch (evtStr)
        {
            case "GUI_BAG_REFRESHHERO":
                RefreshBag((int)args[0]);
                break;
            case "GUI_USERINFO_REFRESH":
                RefreshActived();
                break;
            case "GUI_BAG_SALEHERO":
                   CreateFly((int)args[0], (int)args[1]);
                break;
            case "GUI_BAG_HEROACTIVEOP":
                _EquipOP = (bool)args[0];
                break;
            // Runs the same build-or-refresh step as OnEnable, once the requested hero list has
            // arrived.
            case "GUI_BAG_HEROINITIALIZE":
                if (_FirstTime)
                {
                    for (int i = 0; i < Mathf.CeilToInt((float)_OpenBag / (float)PageSize); i++)
                    {
                        AddPage(i);
                    }
                    _FirstTime = false;
                }
                else
                {
                    BagRefresh();
                }
                ResetBagNum();
                break;
        }
    }
	
	/// <summary>
	/// Creates a floating "+val" text that moves from 40 units below the cell's icon to 40 units
	/// above it, pushed forward in z.
	/// </summary>
	private void CreateFly(int pos,int val)
	{
		new GUIFlyObj(m_FlyTemplate,"+" + val, _Bag[pos].icon.transform.position + new Vector3(0f,-40f,-3000f),_Bag[pos].icon.transform.position + new Vector3(0f,40f,-3000f));
	}

    /// <summary>
    /// Slots below 9 are ignored here. A higher slot maps to bag cell slot - 9, so slot 12 updates
    /// _Bag[3].
    /// </summary>
    private void RefreshBag(int slot)
    {
        if (slot < 9 )
        {
			return;
        }
        HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoBySlot(slot);

        ((_HeroItem)_Bag[slot - 9]).reset(heroInfo);
    }

    protected override void CancelPress(Vector3 relative)
    {
        base.CancelPress(relative);
    }

    /// <summary>
    /// Shows the current card-hero count against the card capacity, for example "12/30".
    /// </summary>
    protected override void ResetBagNum()
    {
        int heroNum = GameData.Unit.GetSelfCardHeroCount();
        m_BagNum.text = heroNum.ToString() + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard);
    }

    /// <summary>
    /// Fills one page. Indices below min(end of page, _OpenBag) get a cell, created through
    /// AddNewPage when _Bag is too short, and are filled with hero data. The rest of the page is
    /// locked. For example, with a PageSize of 15 and _OpenBag 20, page 1 fills 15–19 and locks
    /// 20–29.
    /// </summary>
    protected override void AddPage(int page)
    {
        int currentIndex = _Bag.Count;
        int minIndex = page * PageSize;
        int maxIndex = (page + 1) * PageSize;
        if (maxIndex > _OpenBag)
            maxIndex = _OpenBag;
        for (int i = minIndex; i < minIndex + PageSize; i++)
        {
            if (i < maxIndex)
            {
                if (currentIndex <= i)
                {
                    AddNewPage();
                    currentIndex = _Bag.Count;
                }
                HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoBySlot(i + m_Slots.Length);
				_HeroItem item = ((_HeroItem)_Bag[i]);
                item.reset(heroInfo);
				
			}
            else
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }
        // When the open cells exactly fill their pages and capacity is below the maximum, an extra
        // page of locked cells is added. With _OpenBag 30 and a PageSize of 15, this appends cells
        // 30–44, all locked.
        if (_OpenBag % PageSize == 0 && maxIndex == _OpenBag && _OpenBag != _MaxPage * PageSize)
        {
            AddNewPage();
            for (int i = _Bag.Count - PageSize; i < _Bag.Count; i++)
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }

	}

    /// <summary>
    /// Each new page is placed _TotalPage * _NewPageOffset to the right and holds 15 cells. Each
    /// cell stores its overall index i + page * 15 in intData[0], which Equip uses to index _Bag,
    /// so this order must match the order of _Bag.Add. Dropping on a bag cell calls Unequip.
    /// </summary>
    protected override void AddNewPage()
    {


        GameObject bagSingleModel = (GameObject)Instantiate(_HeroBagModel);
        bagSingleModel.SetActive(true);
        bagSingleModel.transform.parent = m_BagContainer.transform;
        bagSingleModel.transform.localPosition = new Vector3(_TotalPage * _NewPageOffset, 0, -10f);
        bagSingleModel.transform.localScale = Vector3.one;
        bagSingleModel.transform.localRotation = Quaternion.identity;
        bagSingleModel.GetComponent<ExtendData>().intData[0] = _TotalPage;
        for (int i = 0; i < 15; i++)
        {
            _HeroItem button = new _HeroItem(bagSingleModel.transform.FindChild("GUIBag_"+i),this);
            button.button.GetComponent<ExtendData>().intData[0] = i + _TotalPage * 15;
            button.button.onPress = BePressed;
            button.button.onPressArg = button;
            button.button.onDrop = Unequip;
            _Bag.Add(button);
        }
        _TotalPage++;
        ChangePage();
    }

    /// <summary>
    /// Active slots below the unlocked count are filled and enabled. The rest are locked.
    /// </summary>
    private void RefreshHeroList()
    {
        for (int i = 0; i < m_Slots.Length; i++)
        {
            if (i < GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived))
            {
                HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoBySlot(i);
                _Slots[i].reset(heroInfo);
                ChangeButtonStatus(_Slots[i], true);
            }
            else
            {
                ChangeButtonStatus(_Slots[i], false);
            }
        }
    }

    /// <summary>
    /// Sets the parameters that base.OpenBag reads. true expands card capacity, with _OpenTime =
    /// (_OpenBag - PageSize) / 5 + 1, so 30 and 15 give 4. false unlocks an active slot, with
    /// _OpenTime set to the current active count.
    /// </summary>
    protected override void OpenBag(object arg)
    {
        if ((bool)arg)
        {
            _OpenNumOP = GDUserInfo.IDX_nHeroCard;
            _OpenBagOP = 5;
            _OpenTime = (_OpenBag - PageSize) / 5 + 1;
            _BagLimitData = DBCManager.getDBC("Limit_Hero_Card");
            base.OpenBag(arg);
        }
        else
        {
            _OpenBagOP = 4;
            _OpenNumOP = GDUserInfo.IDX_nHeroActived;
            _OpenTime = GameData.UserInfo.getInt(_OpenNumOP);
            _BagLimitData = DBCManager.getDBC("Limit_Hero_Actived");
            base.OpenBag(arg);
        }
    }

    /// <summary>
    /// A locked cell's click argument becomes its boolData[0] flag, which is the same bool that
    /// OpenBag branches on.
    /// </summary>
    protected override void ChangeButtonStatus(_BagItem item, bool status)
    {
        base.ChangeButtonStatus(item, status);
        if ( !status )
            item.button.onClickArg = item.button.GetComponent<ExtendData>().boolData[0];
    }

    /// <summary>
    /// Runs only after an open operation that changed the active count. The slot at the old count
    /// is the newly unlocked one, so a count going from 3 to 4 enables and clears _Slots[3].
    /// </summary>
    private void RefreshActived()
    {
        if (!_OpenBagOperation || _ActivedNum == GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived))
            return;
        ChangeButtonStatus(_Slots[_ActivedNum], true);
        _Slots[_ActivedNum].reset(null);
        _ActivedNum = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived);
    }

    /// <summary>
    /// The dragged object must be a bag cell (boolData[0] true) that holds a hero. The activation
    /// request is sent before the checks below, and those checks only set _DragSucceed.
    /// </summary>
    protected override void Equip(object arg, GameObject obj)
    {
        if (!_EnableEquip)
            return;

        if (obj.GetComponent<ExtendData>() == null || obj.GetComponent<ExtendData>().boolData.Length == 0)
        {
            return;
        }
        if (_BeScrolled || !obj.GetComponent<ExtendData>().boolData[0])
        {
            _BeScrolled = false;
            return;
        }
        if (_Bag[obj.GetComponent<ExtendData>().intData[0]].IsNull)
            return;
        _EquipOP = true;
        GameData.Unit.RequestHeroActive(obj.GetComponent<ExtendData>().intData[0]);

        Logger.LogDebug("Mount Bag " + (obj.GetComponent<ExtendData>().intData[0]));
        int heroMax = 0;
        _DragSucceed = true;
        for (int i = 0; i < 9; i++)
        {
            if (GameData.Unit.GetSelfHeroInfoBySlot(i) == null)
            {
                continue;
            }
            heroMax++;
            // Heroes match when id / 1000 is equal; for example, 1203 and 1205 both give 1. The
            // dragged bag cell's data slot is its index + 9.
            if (GameData.Unit.GetSelfHeroInfoBySlot(i).id / 1000 == GameData.Unit.GetSelfHeroInfoBySlot(obj.GetComponent<ExtendData>().intData[0] + 9).id / 1000)
            {
                _DragSucceed = false;
                return;
            }
        }
        // When every unlocked active slot already holds a hero, the drag is marked failed.
        if (heroMax == GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived))
        {
            _DragSucceed = false;
            return;
        }
        _DragSucceed = true;
    }

    /// <summary>
    /// The dragged object must be a non-empty active slot (boolData[0] false). If the card bag is
    /// already at _OpenBag, no request is sent. Otherwise the request carries the negation of
    /// CheckCanBeUnequiped.
    /// </summary>
    protected override void Unequip(object arg, GameObject obj)
    {
        if (!_EnableEquip)
            return;

        if (obj.GetComponent<ExtendData>() == null || obj.GetComponent<ExtendData>().boolData.Length == 0)
        {
            return;
        }
        if (_BeScrolled || obj.GetComponent<ExtendData>().boolData[0])
        {
            _BeScrolled = false;
            return;
        }
        if (_Slots[obj.GetComponent<ExtendData>().intData[0]].IsNull)
        {
            return;
        }

        Logger.LogDebug("UnMount Bag " + (obj.GetComponent<ExtendData>().intData[0]));
        _EquipOP = false;
        if ( GameData.Unit.GetSelfCardHeroCount() == _OpenBag)
        {
            _DragSucceed = false;
            return;
        }
        _DragSucceed = CheckCanBeUnequiped(obj.GetComponent<ExtendData>().intData[0]);
        GameData.Unit.RequestHeroToCard(obj.GetComponent<ExtendData>().intData[0], !_DragSucceed);
    }

    /// <summary>
    /// Returns false if the hero has any item equipped, or if it is the same HeroInfo object as a
    /// unit in any of the 3×3 tactic positions.
    /// </summary>
    private bool CheckCanBeUnequiped(int slot)
    {
        for (int i = 0; i < _Slots[slot].info.items.Length; i++)
        {
            if (_Slots[slot].info.items[i] != null)
            {
                return false;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (GameData.Tactic.GetTacticInfo(i).units[j] == null)
                {
                    continue;
                }
                if (_Slots[slot].info == GameData.Tactic.GetTacticInfo(i).units[j].info)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The larger data slot is the bag side (offset by m_Slots.Length) and the smaller is the
    /// active slot. Both cells are redrawn from fresh data, so a move from 12 to 2 resets _Bag[12 -
    /// m_Slots.Length] and _Slots[2].
    /// </summary>
    protected override void UpdateBagSlot(int fromSlot, int toSlot)
    {
        if (fromSlot > toSlot)
        {
            _HeroItem item1 = ((_HeroItem)_Bag[fromSlot - m_Slots.Length]);
            _HeroItem item2 = _Slots[toSlot];
            item1.reset(GameData.Unit.GetSelfHeroInfoBySlot(fromSlot));
            item2.reset(GameData.Unit.GetSelfHeroInfoBySlot(toSlot));
        }
        else
        {
            _HeroItem item1 = ((_HeroItem)_Bag[toSlot - m_Slots.Length]);
            _HeroItem item2 = _Slots[fromSlot];
            item1.reset(GameData.Unit.GetSelfHeroInfoBySlot(toSlot));
            item2.reset(GameData.Unit.GetSelfHeroInfoBySlot(fromSlot));
        }
    }

    /// <summary>
    /// Empty cells and null arguments show no tooltip.
    /// </summary>
    protected override void ShowTooltip(object obj)
    {
        if (obj == null || ((_HeroItem)obj).info == null)
            return;
        ((_HeroItem)obj).info.tooltip();
    }

    private void ToGacha(object arg)
    {
        GUISystem.Open("GUIGacha");
    }

    private void ToCombine(object arg)
    {
        GUISystem.Open("GUICombine");
    }

    /// <summary>
    /// Called at the start of each OnEnable, so the Combine and Gacha buttons follow the current
    /// switch state whenever the bag opens.
    /// </summary>
    private void CheckGUISwitch()
    {
        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine))
        {
            m_ToCombine.gameObject.SetActive(true);
        }
        else
        {
            m_ToCombine.gameObject.SetActive(false);
        }
        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Gacha))
        {
            m_ToGacha.gameObject.SetActive(true);
        }
        else
        {
            m_ToGacha.gameObject.SetActive(false);
        }
    }
}
