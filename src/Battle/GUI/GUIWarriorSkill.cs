/*
 * Builds the skill-equip screen, which pairs a paged bag of Item_Equip items with a scrolling list
 * of up to nine hero cards, each holding four skill slots. Dragging between bag cells and hero
 * slots goes through Mount, UnMount and UpdateBagSlot, which send requests through GameData.Bag
 * and redraw the cells involved. OnEnable fills the pages, rebuilds the hero cards and subscribes
 * to bag and slot events, and OnDisable removes the same subscriptions. The selected hero comes
 * from the card centred in the drag panel, and the selected bag item comes from presses handled in
 * the base bag class.
 */
using UnityEngine;

public class GUIWarriorSkill : GUIEquipBag
{
    public AudioClip        m_AudioDecompose;
    public AudioClip        m_AudioLevelUp;

    public UIDraggablePanel m_DragHeroList;
    public GameObject[]     m_HeroList;
    public UIButton         m_LevelUp;
    public UILabel          m_Chip;
    public UILabel          m_ChipNeed;
    public UISprite         m_ChipNeedIcon;
    public UIButton         m_Sort;

    public UIPanel          m_HeroPanel;
    public UIButton         m_ToHero;
    public UIButton         m_ToDevelop;
    public UIButton         m_ToTrain;
    public UIButton         m_ToTactic;
    public UIButton         m_ToSkill;
    public UIButton         m_ToItemSoul;

    /// <summary>
    /// One hero card in the list: its labels, its four skill slots and the booth model shown in its
    /// model slot. modelID remembers which model is currently spawned, so the model is only rebuilt
    /// when the hero's model changes.
    /// </summary>
    class _HeroInfo
    {
    	public GameObject hero;
        public HeroInfo info;

        public GameObject obj;
        public GUIBagBase._BagItem[] slots = new GUIBagBase._BagItem[4];
        public UILabel name;
        public UILabel heropower;

        private Transform modelSlot;
        private int modelID;

        /// <summary>
        /// Finds the card's child widgets by their fixed child names. Each of the four slots named
        /// GUIEquipSlot_0 to GUIEquipSlot_3 is wrapped as a bag item that belongs to the owning
        /// bag, so presses on it reach that bag.
        /// </summary>
        public _HeroInfo(Transform trans, GUIBagBase mybag)
        {
            info = null;
            obj = trans.gameObject;
            heropower = trans.FindChild("GUIHeroList_Power").GetComponent<UILabel>();
			name = trans.FindChild("GUIHeroList_Name").GetComponent<UILabel>();
            for (int i = 0; i < 4; ++i)
            {
                Transform t = trans.FindChild("GUIEquipSlot_" + i.ToString());
                slots[i] = new GUIBagBase._BagItem(t, mybag);
            }

            modelSlot = trans.FindChild("GUIHeroList_Slot").transform;
        }

        /// <summary>
        /// Destroys every spawned model under the model slot. Unity defers Destroy to the end of
        /// the frame, so the child count stays valid while the loop walks the children by index.
        /// </summary>
        private void DeleteHero()
        {
            int childCount = modelSlot.GetChildCount();
            for (int i = 0; i < childCount; ++i)
            {
                Transform child = modelSlot.GetChild(i);
                GameObject.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Passing null hides the card and sets modelID to -1, so the next hero shown always
        /// respawns its model. Passing a hero fills its power and name, loads the equipped item
        /// into each slot below getOpenSkill(), and turns off the colliders of the remaining slots
        /// so they cannot be pressed or dropped on.
        /// </summary>
        public void reset(HeroInfo info)
        {
            this.info = info;
            if (info != null)
            {
            	heropower.text = Dic.get("heroatt_power") + info.getCombat();
                // The closing [-] is NGUI markup that ends the colour run begun by the ItemQuality
                // prefix.
                name.text = GameData.ItemQuality[info.quality] + info.GetName() + " " + info.level + Dic.get("level") + "[-]";
                obj.SetActive(true);

                for (int i = 0; i < 4; ++i)
                {
                    GUIBagBase._BagItem slot = slots[i];
                    if (i < info.getOpenSkill())
                    {
                        Item_Equip item = info.getEquip(i);
                        slot.reset(item);
                       slot.button.GetComponent<BoxCollider>().enabled = true;
                    }
                    else
                    {
                        slot.button.GetComponent<BoxCollider>().enabled = false;
                    }
                }

                this.info = info;
                // Respawns the model only when the booth model id differs from the one already
                // shown. The callback stores the spawned object in hero, so UpdateAction waits
                // until it exists.
                if (info != null && modelID != info.GetBoothModel())
                {
                    DeleteHero();
                    modelID = info.GetBoothModel();
                    info.generatorBoothModel(modelSlot, (GameObject obj1) =>
                    {
                        hero = obj1;
                    });
                }
            }
            else
            {
                obj.SetActive(false);
                modelID = -1;
                hero = null;
            }
        }

        /// <summary>
        /// Runs every frame from Update. It pushes an action on the spawned model only while the
        /// model has no current command, so an action is never replaced while it is still playing.
        /// </summary>
        public void UpdateAction()
        {
            if (hero == null)
                return;
            if (info == null)
                return;
            GameCommand comm = hero.GetComponent<GameCommand>();
            if (comm == null)
                return;
            if (comm.getCurrentCommand() != null)
                return;
            ActionCommand action = new ActionCommand();
            // Worked example: a client id of 23 gives 524, which becomes (524 / 10) * 10 + 1 =
            // 521. The last digit is always forced to 1.
            int id = info.getClientID() + 501;
            id = (id / 10) * 10 + 1;
            action.actionID = id;
            action.gameObj = hero;
            action.PushCommand();
        }
    }

    /// <summary>
    /// There are nine cards, filled in order with the heroes that are present. _CurrentHero is the
    /// hero whose slots are the target for mount, unmount and level-up.
    /// </summary>
    private _HeroInfo[] _HeroInfos = new _HeroInfo[9];
    private HeroInfo _CurrentHero;

    /// <summary>
    /// The bag type, bag class and open-cell count are set before base.Initialize so they are in
    /// place when it runs. Moving the drag panel cancels a pending press, and when the centring
    /// finishes, SelectHero runs.
    /// </summary>
    protected override void Initialize()
    {
        _BagType = GDBag.Bag_Equip;
        _BagClass = "GUIBag";
        _OpenBag = GameData.UserInfo.getInt(GDUserInfo.IDX_nItemEquip);

        base.Initialize();
        m_DragHeroList.onMove += CancelPress;
        m_DragHeroList.GetComponent<UICenterOnChild>().onFinished = SelectHero;
        m_LevelUp.onClick = LevelUp;
        m_Sort.onClick = Sort;
        m_ToHero.onClick = ToHero;
        m_ToDevelop.onClick = ToDevelop;
        m_ToTrain.onClick = ToTrain;
        m_ToTactic.onClick = ToTactic;
        m_ToSkill.onClick = ToSkill;
        m_ToItemSoul.onClick = ToItemSoul;
        for (int i = 0; i < 9; ++i)
            _HeroInfos[i] = new _HeroInfo(m_HeroList[i].transform, this);

        _OpenBagOP = 2;
        _OpenNumOP = 19;
        // The capacity cap is 90 cells, so _MaxPage is that many cells divided by the page size.
        _MaxPage = 90 / PageSize;
        _BagLimitData = DBCManager.getDBC("Limit_Item_Skill");
        _OpenBag = GameData.UserInfo.getInt(GDUserInfo.IDX_nItemEquip);
    }

    /// <summary>
    /// On the first enable, only page 0 is built, plus page 1 when more than one page of cells is
    /// open. Later enables redraw the pages that already exist. The order here matters: pages, then
    /// the base class, then a bag-list request, then hero cards, and the chip label and cost
    /// display last.
    /// </summary>
    protected override void OnEnable()
    {
        if (_FirstTime)
        {
            AddPage(0);
            if (_OpenBag > PageSize)
            {
                AddPage(1);
            }
            _FirstTime = false;
        }
        else
        {
            BagRefresh();
        }
        base.OnEnable();
        GameData.Bag.RequestBagList(GDBag.Bag_Equip);
        InitHeroList();
        RefreshTotalChip();
        RefreshValueNeed(false);

        //接受技能之外跳转
        if (GameData.SceneSkip.skipName == "GUIGacha")
        {
            if (GameData.SceneSkip.SkipParam != null)
            {
                for (int i = 0; i < _HeroInfos.Length; ++i)
                {
                    if (_HeroInfos[i].info == (GameData.SceneSkip.SkipParam as HeroInfo))
                    {
                        _CurrentHero = _HeroInfos[i].info;
                        UIPanel.ScrollTo(m_HeroPanel, new Vector3(268 * i, -4, 0));
                        GameData.SceneSkip.clear();
                        break;
                    }
                }
            }
        }

        // These subscriptions must stay paired with the RemoveEvent calls in OnDisable.
        EventSystem.NotifyEvent("GUI_BAG_REFRESHEQUIP", OnEvent);
        EventSystem.NotifyEvent("GUI_WARRIORSKILL_REFRESHSLOT", OnEvent);
        EventSystem.NotifyEvent("GUI_BAG_SALEEQUIP", OnEvent);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventSystem.RemoveEvent("GUI_BAG_REFRESHEQUIP", OnEvent);
        EventSystem.RemoveEvent("GUI_WARRIORSKILL_REFRESHSLOT", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_SALEEQUIP", OnEvent);
        GameData.NewEvent.CloseNewEvent(GDNewEvent.eventEquip);
    }

    protected override void OnEvent(string evtStr, System.Collections.ArrayList args)
    {
        base.OnEvent(evtStr, args);
        switch (evtStr)
        {
            case "GUI_BAG_REFRESHEQUIP":
                RefreshBag((int)args[0]);
                break;
            // The first argument is a hero id and the second is the slot index. After the slot
            // refreshes, the cost display is shown again for the current item.
            case "GUI_WARRIORSKILL_REFRESHSLOT":
                RefreshSlot((int)args[0], (int)args[1]);
                NGUITools.PlaySound(m_AudioLevelUp, GameData.Config.getUIVolume());
                RefreshValueNeed(true);
                break;
            case "GUI_USERINFO_REFRESH":
                RefreshTotalChip();
                break;
            case "GUI_BAG_SALEEQUIP":
                CreateFly((int)args[0], (int)args[1]);
                NGUITools.PlaySound(m_AudioDecompose, GameData.Config.getUIVolume());
                break;
        }
    }

    private void CreateFly(int pos, int val)
    {
    }

    private void Sort(object arg)
    {
        GameData.Bag.RequestBagSort(GDBag.Bag_Equip);
    }

    private void RefreshTotalChip()
    {
        m_Chip.text = Dic.get("soul_totalvalue") + "   " + GameData.UserInfo.getInt(GDUserInfo.IDX_debris).ToString();
    }

    /// <summary>
    /// Shows the cost and enables level-up only when show is true, an item is selected, and its
    /// level-up need is not zero. A need of zero, or show being false, hides the cost and its icon
    /// and disables the button.
    /// </summary>
    private void RefreshValueNeed(bool show)
    {
        if (show && _CurrentItem != null)
        {
            int levelup = (_CurrentItem.item as Item_Equip).getLevelUpNeed();
            if (levelup == 0)
            {
                m_ChipNeed.gameObject.SetActive(false);
                m_ChipNeedIcon.gameObject.SetActive(false);
                m_LevelUp.isEnabled = false;
            }
            else
            {
                m_ChipNeed.gameObject.SetActive(true);
                m_ChipNeedIcon.gameObject.SetActive(true);
                m_LevelUp.isEnabled = true;
                m_ChipNeed.text = Dic.get("soul_valueneed") + "   " + levelup.ToString();
            }
        }
        else
        {
            m_ChipNeed.gameObject.SetActive(false);
            m_ChipNeedIcon.gameObject.SetActive(false);
            m_LevelUp.isEnabled = false;
        }
    }

    protected override void Update()
    {
        base.Update();
        for (int i = 0; i < 9; ++i)
        {
            _HeroInfos[i].UpdateAction();
        }
    }

    protected override void ResetBagNum()
    {
        int bagcount = GameData.Bag.getEquipCount();
        m_BagNum.text = bagcount.ToString() + " / " + GameData.UserInfo.getInt(GDUserInfo.IDX_nItemEquip);
    }

    /// <summary>
    /// Redraws a single bag cell from the current bag data at that position.
    /// </summary>
    private void RefreshBag(int pos)
    {
       _Bag[pos].reset(GameData.Bag.getEquip(pos));
    }

    /// <summary>
    /// Every card that shows the hero with this id is redrawn, and the updated slot's label is
    /// flashed.
    /// </summary>
    private void RefreshSlot(int heroID, int slot)
    {
        HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(heroID);
        for (int i = 0; i < 9; ++i)
        {
            if (_HeroInfos[i].info == hero)
            {
                _HeroInfos[i].reset(hero);
                new GUIFlashLabel("GUIFlashLabel", _HeroInfos[i].slots[slot].subfix, 2.0f, false);
            }
        }
    }

    /// <summary>
    /// Opens GUIHero with the current hero and a tab index; this button uses 0. ToDevelop, ToTrain,
    /// ToTactic and ToSkill do the same with 1 to 4. When no hero is selected, GUIHero opens with
    /// no arguments.
    /// </summary>
    private void ToHero(object arg)
    {
        if(_CurrentHero != null)
        {
            System.Collections.ArrayList args = new System.Collections.ArrayList();
            args.Add(_CurrentHero);
            args.Add(0);
            GameData.SceneSkip.Skip("GUIHero", args);
        } else
        {
            GameData.SceneSkip.Skip("GUIHero", null);
        }
        
    }

    private void ToDevelop(object arg)
    {
		if(_CurrentHero != null)
        {
            System.Collections.ArrayList args = new System.Collections.ArrayList();
			args.Add(_CurrentHero);
			args.Add(1);
			GameData.SceneSkip.Skip("GUIHero", args);
		}
        else
        {
			GameData.SceneSkip.Skip("GUIHero", null);
		}
    }

    private void ToTrain(object arg)
    {
		if(_CurrentHero != null)
        {
			System.Collections.ArrayList args = new System.Collections.ArrayList();
			args.Add(_CurrentHero);
			args.Add(2);
			GameData.SceneSkip.Skip("GUIHero", args);
		}
        else
        {
			GameData.SceneSkip.Skip("GUIHero", null);
		}
    }

    private void ToTactic(object arg)
    {
		if(_CurrentHero != null)
        {
			System.Collections.ArrayList args = new System.Collections.ArrayList();
			args.Add(_CurrentHero);
			args.Add(3);
			GameData.SceneSkip.Skip("GUIHero", args);
		}
        else
        {
			GameData.SceneSkip.Skip("GUIHero", null);
		}
    }

    private void ToSkill(object arg)
    {
		if(_CurrentHero != null)
        {
			System.Collections.ArrayList args = new System.Collections.ArrayList();
			args.Add(_CurrentHero);
			args.Add(4);
			GameData.SceneSkip.Skip("GUIHero", args);
		}
        else
        {
			GameData.SceneSkip.Skip("GUIHero", null);
		}
    }

    private void ToItemSoul(object arg)
    {

    }

    /// <summary>
    /// Clearing the selected item and hiding the cost stops a level-up from being aimed at the old
    /// hero. The new hero is found by the index stored in intData[0] of the centred card's
    /// ExtendData.
    /// </summary>
    private void SelectHero()
    {
        _CurrentItem = null;
        RefreshValueNeed(false);
        _CurrentHero = _HeroInfos[m_DragHeroList.GetComponent<UICenterOnChild>().centeredObject.GetComponent<ExtendData>().intData[0]].info;
    }

    /// <summary>
    /// Fills cells page * PageSize up to the open count, and creates new pages as needed. Cells on
    /// the page that lie past the open count are disabled. Example with a page size of 15 and 20
    /// open cells: page 1 fills cells 15 to 19 and disables cells 20 to 29.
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
                Item_Equip skill = GameData.Bag.getEquip(i);
               _Bag[i].reset(skill);
            }
            else
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }

        // When the open count fills a page exactly, this page ends at it, and the cap is not yet
        // reached, a fully disabled blank page is appended. Example: with 30 open cells and a page
        // size of 15, page 1 adds a blank third page.
        if (_OpenBag % PageSize == 0 &&
            EndIndex == _OpenBag &&
            _OpenBag != _MaxPage * PageSize)
        {
            //new blankpage
            AddNewPage();
            for (int i = _Bag.Count - PageSize; i < _Bag.Count; ++i )
            {
                ChangeButtonStatus(_Bag[i], false);
            }
        }
    }

    /// <summary>
    /// Only items whose ExtendData boolData[0] is true can be decomposed, and only after confirming
    /// message 20. Decompose checks the flag again, because the selection can change while the
    /// message is open.
    /// </summary>
    protected override void DoubleClick()
    {
        if (_CurrentItem != null && _CurrentItem.button.GetComponent<ExtendData>().boolData[0])
        {
            base.DoubleClick();
            GameData.Message.OpenMessage(20, null, Decompose);
        }
    }

    private void Decompose()
    {
        if (!_CurrentItem.button.GetComponent<ExtendData>().boolData[0])
            return;
        GameData.WarriorSkill.RequestDecompose(_CurrentItem.button.GetComponent<ExtendData>().intData[0]);
    }

    /// <summary>
    /// When a press is released with no drag in progress, the cost display is shown only for items
    /// whose boolData[0] is false. Those are the same items LevelUp accepts.
    /// </summary>
    protected override void BePressed(object arg, bool isPress)
    {
        base.BePressed(arg, isPress);
        if (_CurrentItem == null || _CurrentItem.IsNull)
            return;
        if (_ButtonDown <= 1 && !isPress)
        {
            bool isLock = _CurrentItem.button.GetComponent<ExtendData>().boolData[0];
            if (!_StartDrag)
            {
                RefreshValueNeed(!isLock);
            }
        }
    }

    /// <summary>
    /// Sends the current hero's server id and the item's intData[0]. For hero slots, InitHeroList
    /// set that value to the slot index.
    /// </summary>
    private void LevelUp(object obj)
    {
        if (_CurrentItem == null)
            return;
        bool isLock = _CurrentItem.button.GetComponent<ExtendData>().boolData[0];
        if (!isLock)
        {
            GameData.WarriorSkill.RequestLevelUp(_CurrentHero.serverID, _CurrentItem.button.GetComponent<ExtendData>().intData[0]);
        }
    }

    //heroinfo
    private void InitHeroList()
    {
        int current = 0;
        for (int i = 0; i < 9; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info != null)
            {
                _HeroInfos[current].reset(info);
                for (int j = 0; j < 4; ++j)
                {
					_HeroInfos[current].slots[j].button.GetComponent<ExtendData>().intData[0] = j;
 					_HeroInfos[current].slots[j].button.onPress = BePressed;
 					_HeroInfos[current].slots[j].button.onPressArg = _HeroInfos[current].slots[j];
 					_HeroInfos[current].slots[j].button.onDrop = Equip;
 					_HeroInfos[current].slots[j].button.onDropArg = _HeroInfos[current].slots[j];
                }
                ++current;
            }
        }

        for (int i = current; i < 9; ++i)
			_HeroInfos[i].reset(null);
        _CurrentHero = _HeroInfos[0].info;
    }

    /// <summary>
    /// Sends a mount request when the item's bag position is valid and a hero is selected.
    /// _DragSucceed is then false if one of the hero's four getSoul entries has the same dictionary
    /// name as the item, and true otherwise.
    /// </summary>
    protected override void Mount(Item item, int slot)
    {
        if (item == null)
            return;
        int pos = GameData.Bag.getEquipPos(item);
        if (pos < 0 || pos >= GDBag.MaxEquipBagNum)
            return;
        if (_CurrentHero == null)
            return;
        GameData.Bag.RequestBagMountEquip(pos, _CurrentHero.serverID, slot);
        for (int i = 0; i < 4; i++)
        {
            if (_CurrentHero.getSoul(i) == null)
                continue;
            if (_CurrentHero.getSoul(i).getDicName() == item.getDicName())
            {
                _DragSucceed = false;
                return;
            }
        }
        _DragSucceed = true;
    }

    /// <summary>
    /// The drag counts as failed when the equip count already equals the open cell count, meaning
    /// the bag has no free cell to receive the item.
    /// </summary>
    protected override void UnMount(int slot)
    {
        if (_CurrentHero == null)
            return;
        GameData.Bag.RequestBagUnMountEquip(_CurrentHero.serverID, slot);
        if (GameData.Bag.getEquipCount() == _OpenBag)
            _DragSucceed = false;
        else
            _DragSucceed = true;
    }

    /// <summary>
    /// Redraws the changed bag cell and every card showing the current hero.
    /// </summary>
    protected override void UpdateBagSlot(int bagIndex, int slotIndex)
    {
        base.UpdateBagSlot(bagIndex, slotIndex);
        _Bag[bagIndex].reset(GameData.Bag.getEquip(bagIndex));
        if (_CurrentHero != null)
        {
            Item_Equip item = _CurrentHero.getEquip(slotIndex);
            for (int i = 0; i < 9; ++i)
            {
                if (_HeroInfos[i].info == _CurrentHero)
                {
                    _HeroInfos[i].reset(_CurrentHero);
                }
            }
        }
    }

    /// <summary>
    /// Centres the level label and places it at (0, -10) under the icon. Empty cells are left
    /// unchanged.
    /// </summary>
    protected override void ResetEx(GUIBagBase._BagItem item)
    {
        if (item.item != null)
        {
            item.subfix.pivot = UIWidget.Pivot.Center;
            
	        Vector3 localPosition = item.subfix.transform.localPosition;   
	        localPosition.x = 0.0f;   
	        localPosition.y = -10.0f;
	        item.subfix.transform.localPosition = localPosition;
            item.subfix.text = GameData.ItemQuality[item.item.getQuality()] + "Lv." + (item.item as Item_Equip).getLevel() + "[-]";
        }
    }
}
