/*
 * Builds the soul bag screen, which shows a paged bag of Item_Soul items next to the soul slots of
 * one hero. SetHero sets that hero. Dragging between bag cells and slots goes through Mount,
 * UnMount and UpdateBagSlot, which send requests through GameData.Bag and redraw the cells. A rank
 * chosen in the popup sets which quality one-key fusion targets. OnEnable builds every open page
 * the first time and subscribes to five events, and OnDisable removes them in the same set.
 */
using System.Collections;
using UnityEngine;

public class GUIWarriorSoul : GUIEquipBag
{
    public AudioClip        m_AudioDecompose;
    public AudioClip        m_AudioLevelUp;
    public UIButton         m_FuseOneKey;
    public UIButton         m_Sort;
    public UIButton         m_ToAlche;
    public UIPopupList      m_RankSelector;
    public GameObject[]     m_Slots;
    public UILabel          m_TotalSoulValue;

    public GameObject       m_FlyTemplate;

    private HeroInfo _CurrentHero;
    private GUIBagBase._BagItem[] _Slots;
    /// <summary>
    /// _CurrentRank is set by SelectRank and read by one-key fusion.
    /// </summary>
    private int _OpenSlot = -1;
    private int _CurrentRank;

    /// <summary>
    /// A null hero is ignored, so the previous hero's slots stay on screen.
    /// </summary>
    public void SetHero(HeroInfo info)
    {
        if (info == null)
            return;
        _CurrentHero = info;
        RefreshSlot();
    }

    /// <summary>
    /// The slots are wrapped after base.Initialize, and each is wired to press and drop handlers
    /// with its own bag item as the argument, just like the bag cells.
    /// </summary>
    protected override void Initialize()
    {
        _NewPageOffset = 372;
        _BagType = GDBag.Bag_Soul;
        _BagClass = "GUIBagSoul";
        m_Sort.onClick = Sort;
        m_RankSelector.onSelectionChange = SelectRank;
        m_FuseOneKey.onClick = FuseOneKey;
        m_ToAlche.onClick = ToAlche;

        _OpenBag = GameData.UserInfo.getInt(GDUserInfo.IDX_nItemSoul);
        base.Initialize();
        _Slots = new GUIBagBase._BagItem[m_Slots.Length];

        for(int i = 0; i < m_Slots.Length; ++i)
        {
            _Slots[i] = new GUIBagBase._BagItem(m_Slots[i].transform, this);
            _Slots[i].button.onPress = BePressed;
            _Slots[i].button.onPressArg = _Slots[i];
            _Slots[i].button.onDrop = Equip;
            _Slots[i].button.onDropArg = _Slots[i];
        }

        _BagLimitData = DBCManager.getDBC("Limit_Item_Soul");
        _OpenNumOP = 18;
        _OpenBagOP = 1;
        _MaxPage = 90 / PageSize;
    }

    /// <summary>
    /// On the first enable, every page that holds an open cell is added. Example with a page size
    /// of 15 and 20 open cells: CeilToInt(20 / 15.0) = 2 pages.
    /// </summary>
    protected override void OnEnable()
    {
        if (_FirstTime)
        {
            for (int i = 0; i < Mathf.CeilToInt(_OpenBag / (float)PageSize); ++i)
            {
                AddPage(i);
            }
            _FirstTime = false;
        }
        else
        {
            BagRefresh();
        }
        base.OnEnable();
        RefreshTotalSoulValue();

        EventSystem.NotifyEvent("GUI_BAG_REFRESHSOUL", OnEvent);
        EventSystem.NotifyEvent("GUI_WARRIORSOUL_REFRESHSLOT", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
        EventSystem.NotifyEvent("GUI_BAG_SALESOUL", OnEvent);
        EventSystem.NotifyEvent("GUI_HERO_UPDATEINFO", OnEvent);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        EventSystem.RemoveEvent("GUI_BAG_REFRESHSOUL", OnEvent);
        EventSystem.RemoveEvent("GUI_WARRIORSOUL_REFRESHSLOT", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_SALESOUL", OnEvent);
        EventSystem.RemoveEvent("GUI_HERO_UPDATEINFO", OnEvent);
        GameData.NewEvent.CloseNewEvent(GDNewEvent.eventSoul);
    }

    /// <summary>
    /// Moving the panel cancels the pending press and marks the bag as scrolled.
    /// </summary>
    protected override void CancelPress(Vector3 relative)
    {
        _BePressed = false;
        _BeScrolled = true;
    }

    private void Sort(object arg)
    {
        GameData.Bag.RequestBagSort(GDBag.Bag_Soul);
    }

    /// <summary>
    /// Maps the localized popup text to ranks 0 to 4. Any text that does not match leaves the
    /// previous rank in place.
    /// </summary>
    private void SelectRank(string item)
    {
        if (item == Dic.get("soul_quality_0"))
            _CurrentRank = 0;
        else if (item == Dic.get("soul_quality_1"))
            _CurrentRank = 1;
        else if (item == Dic.get("soul_quality_2"))
            _CurrentRank = 2;
        else if (item == Dic.get("soul_quality_3"))
            _CurrentRank = 3;
		else if (item == Dic.get("soul_quality_4"))
            _CurrentRank = 4;
    }

    /// <summary>
    /// Ranks 3 and 4 need confirmation through message 7, which shows the rank's name first. Lower
    /// ranks are fused at once.
    /// </summary>
    private void FuseOneKey(object arg)
    {
        if (_CurrentRank == 3 || _CurrentRank == 4)
        {
            ArrayList strings = new ArrayList();
            strings.Add(Dic.get("soul_quality_" + _CurrentRank));
            GameData.Message.OpenMessage(7, strings, FuseOneKeyComfirm);
        }
        else
        {
            FuseOneKeyComfirm();
        }
    }
    
    private void FuseOneKeyComfirm()
    {
        GameData.WarriorSoul.RequestFuseAll(_CurrentRank);
    }

    protected override void OnEvent(string evtStr, ArrayList args)
    {
        base.OnEvent(evtStr, args);
        switch(evtStr)
        {
            case "GUI_BAG_REFRESHSOUL":
                RefreshBag((int)args[0]);
                RefreshTotalSoulValue();
                break;
            case "GUI_WARRIORSOUL_REFRESHSLOT":
                RefreshSlot((int)args[0], (int)args[1]);
                NGUITools.PlaySound(m_AudioLevelUp, GameData.Config.getUIVolume());
                break;
            case "GUI_USERINFO_REFRESH":
                RefreshTotalSoulValue();
                break;
            // RefreshSlot() clears _CurrentItem, so the selection is saved beforehand and put back
            // afterwards.
            case "GUI_HERO_UPDATEINFO":
                GUIBagBase._BagItem held = _CurrentItem;
                RefreshSlot();
                if (held != null)
                    _CurrentItem = held;
                break;
            case "GUI_BAG_SALESOUL":
                // The fly effect plays only when the position lies on the current page, counted as
                // 15 cells per page. For example, page 2 covers positions 30 to 44. The sound
                // plays either way.
                if (_CurrentPage * 15 <= (int)args[0] && _CurrentPage * 15 + 15 > (int)args[0])
                    CreateFly((int)args[0], (int)args[1]);
                NGUITools.PlaySound(m_AudioDecompose, GameData.Config.getUIVolume());
                break;
        }
    }

    /// <summary>
    /// Floats a "+value" label from 40 units below the cell icon to 40 units above it.
    /// </summary>
    private void CreateFly(int pos, int val)
    {
        new GUIFlyObj(m_FlyTemplate, GameData.ItemQuality[1] + "+" + val.ToString(), _Bag[pos].icon.transform.position + new Vector3(0, -40, -3000), _Bag[pos].icon.transform.position + new Vector3(0, 40, -3000));
    }

    protected override void ResetBagNum()
    {
        int bagcount = GameData.Bag.getSoulCount();
        m_BagNum.text = bagcount.ToString() + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_nItemSoul);
    }

    /// <summary>
    /// The first argument is a hero id and the second is the soul slot index. Only that slot is
    /// redrawn, and its name label is flashed.
    /// </summary>
    private void RefreshSlot(int heroID, int slot)
    {
        Item_Soul item = GameData.Unit.GetSelfHeroInfoByID(heroID).getSoul(slot);
        _Slots[slot].reset(item);
        new GUIFlashLabel("GUIFlashLabel", _Slots[slot].name, 2.0f, false);
    }
    /// <summary>
    /// Fusion is offered only for items whose boolData[0] is true, and only after confirming
    /// message 6. Decompose checks the flag again before it sends the request.
    /// </summary>
    protected override void DoubleClick()
    {
        if (_CurrentItem != null && _CurrentItem.button.GetComponent<ExtendData>().boolData[0])
        {
            base.DoubleClick();
            GameData.Message.OpenMessage(6, null, Decompose);
        }
    }

    private void Decompose()
    {
        if (!_CurrentItem.button.GetComponent<ExtendData>().boolData[0])
            return;
        GameData.WarriorSoul.RequestFuse(_CurrentItem.button.GetComponent<ExtendData>().intData[0]);
    }

    /// <summary>
    /// Slots below the hero's open count show that hero's souls. Locked slots are marked empty and
    /// disabled, with their names hidden, and their icons play an animation whose prefix ends in
    /// the slot index. The selection is cleared even when no hero is set.
    /// </summary>
    private void RefreshSlot()
    {
        if (_CurrentHero != null)
        {
            for (int i = 0; i < m_Slots.Length; ++i)
            {
                GUIBagBase._BagItem slot = _Slots[i];
                if (i < _CurrentHero.getOpenSoul())
                {
                    Item_Soul item = _CurrentHero.getSoul(i);
                    slot.reset(item);
                    slot.button.isEnabled = true;
                }
                else
                {
                    slot.IsNull = true;
                    slot.icon.gameObject.SetActive(true);
                    slot.icon.GetComponent<UISpriteAnimation>().namePrefix = "UI_ICONS_zhanhundengji0" + i;
                    slot.icon.GetComponent<UISpriteAnimation>().Reset();
                    slot.icon.MakePixelPerfect();
                    slot.button.isEnabled = false;
                    slot.name.gameObject.SetActive(false);
                }
            }
        }
        _CurrentItem = null;
    }

    /// <summary>
    /// This follows the same paging rules as the equip bag: cells past the open count are disabled,
    /// and a blank disabled page is appended when the open count exactly fills this last page and
    /// is still below the cap.
    /// </summary>
    protected override void AddPage(int page)
    {
        int bagcount = _Bag.Count;
        int BeginIndex = page * PageSize;
        int EndIndex = (page + 1) * PageSize;
        if (EndIndex > _OpenBag)
            EndIndex = _OpenBag;
        for (int i = BeginIndex; i < BeginIndex + PageSize; i++)
        {
            if (i < EndIndex)
            {
                if (bagcount <= i)
                {
                    AddNewPage();
                    bagcount = _Bag.Count;
                }
                Item_Soul soul = GameData.Bag.getSoul(i);
                _Bag[i].reset(soul);
            }
            else
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }
        if (_OpenBag % PageSize == 0 &&
            EndIndex == _OpenBag &&
            _OpenBag != _MaxPage * PageSize)
        {
            //new blankpage
            AddNewPage();
            for (int i = _Bag.Count - PageSize; i < _Bag.Count; ++i)
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }
    }

    /// <summary>
    /// After sending the mount request, _DragSucceed is false if any of the six shown slots already
    /// holds a soul of the same group as the dragged item.
    /// </summary>
    protected override void Mount(Item item, int slot)
    {
        if (item == null)
            return;
        int pos = GameData.Bag.getSoulPos(item);
        if (pos < 0 || pos >= GDBag.MaxSoulBagNum)
            return;
        if (_CurrentHero == null)
            return;
        GameData.Bag.RequestBagMountSoul(pos, _CurrentHero.serverID, slot);
        for (int i = 0; i < 6; i++)
        {
            if (_Slots[i].item == null)
                continue;
            if ((_Slots[i].item as Item_Soul).getGroup() == (item as Item_Soul).getGroup())
            {
                _DragSucceed = false;
                return;
            }
        }
        _DragSucceed = true;
    }

    /// <summary>
    /// The drag counts as failed when the soul count equals the open cell count, meaning there is
    /// no free cell to unmount into.
    /// </summary>
    protected override void UnMount(int slot)
    {
        if (_CurrentHero == null)
            return;
        GameData.Bag.RequestBagUnMountSoul(_CurrentHero.serverID, slot);
        if(GameData.Bag.getSoulCount() == _OpenBag)
            _DragSucceed = false;
        else
            _DragSucceed = true;
    }

    /// <summary>
    /// Redraws both the bag cell and the hero slot, then tells the guide that the slot changed.
    /// Both redraws need _CurrentHero to be set.
    /// </summary>
    protected override void UpdateBagSlot(int bagIndex, int slotIndex)
    {
        base.UpdateBagSlot(bagIndex, slotIndex);
        _Bag[bagIndex].reset(GameData.Bag.getSoul(bagIndex));
        _Slots[slotIndex].reset(_CurrentHero.getSoul(slotIndex));
        EventSystem.PushEvent("GUIDE_SOULSLOTREFRESH");
    }

    /// <summary>
    /// Puts the quality-coloured level line above the existing name, and drives the icon animation
    /// from the sprite name and the soul's frame rate.
    /// </summary>
    protected override void ResetEx(GUIBagBase._BagItem item)
    {
        UISpriteAnimation anim = item.icon.GetComponent<UISpriteAnimation>();
        if (item.item != null)
        {
            item.name.text = GameData.ItemQuality[item.item.getQuality()] + "Lv." + (item.item as Item_Soul).getLevel() + "\n" + item.name.text + "[-]";
            anim.framesPerSecond = (item.item as Item_Soul).getFrameRate();
            anim.namePrefix = item.icon.spriteName;
            anim.Reset();
            item.icon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// A position beyond the pages built so far adds the next page instead of redrawing a cell.
    /// Example with a page size of 15 and two pages: position 30 adds page 2.
    /// </summary>
    private void RefreshBag(int pos)
    {
        if (pos >= _TotalPage*PageSize)
        {
            AddPage(_TotalPage);
        }
        else
        {
            _Bag[pos].reset(GameData.Bag.getSoul(pos));
        }
    }

    /// <summary>
    /// Also notifies the guide, because a change in soul value can affect guide steps that watch
    /// the slots.
    /// </summary>
    private void RefreshTotalSoulValue()
    {
		m_TotalSoulValue.text = Dic.get("soul_totalvalue") + "   " + GameData.UserInfo.getInt(GDUserInfo.IDX_soulexp).ToString();
        EventSystem.PushEvent("GUIDE_SOULSLOTREFRESH");
    }

    private void ToAlche(object arg)
    {
        GUISystem.Open("GUIAlchemy");
    }
}
