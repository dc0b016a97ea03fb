/*
 * Runs a paged inventory grid. Slots are grouped into pages of PageSize, each page is created
 * through GUISystem.Open, and a row of dots marks the current page. Slots past the open count are
 * locked, and clicking one starts an unlock flow priced by a limit table keyed by _OpenTime.
 * Pressing and releasing an open slot that holds an item shows its tooltip. Subclasses supply
 * Initialize, AddPage, ResetEx and ResetBagNum, and Awake runs Initialize before the page dots are
 * built from _OpenBag and _MaxPage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIBagBase : GUIBase {
    public int              PageSize = 15;

    public AudioClip        m_AudioChangePage;
    public UICenterOnChild  m_CenterBag;
    public GameObject       m_BagContainer;
    public GameObject       m_PagePointContainer;
    public UIDraggablePanel m_DragBag;
    public UILabel          m_BagNum;
    public GameObject       _PagPointModel;

    protected int           _MaxPage            = -1;
    /// <summary>
    /// The number of open slots. -1 until it is set, either by a subclass or by RefreshBagSlot.
    /// </summary>
    protected int           _OpenBag            = -1;
    protected int           _BagType;
    /// <summary>
    /// Nonzero while a click cooldown runs. Update counts it down and sets it back to exactly 0,
    /// which the checks below test for.
    /// </summary>
    protected float         _ClickDelay;
    protected bool          _FirstTime          = true;
    protected int           _CurrentPage;
    protected int           _TotalPage;
    protected int           _TotalPoint;
    protected int           _OpenPage           = -1;
    /// <summary>
    /// The width of one page. Pages sit this far apart on x, and RollPage uses two thirds of it as
    /// its overscroll threshold.
    /// </summary>
    protected float         _NewPageOffset      = 480.0f;
    protected _BagItem		_CurrentItem;
    protected List<_BagItem> _Bag               = new List<_BagItem>();
    protected List<UISprite> _PagePoints        = new List<UISprite>();
    protected int           _OpenBagOP;
    protected int           _OpenNumOP;
    protected int           _OpenTime;
    protected DBCItem       _BagLimitData;
    protected string        _BagClass;
    /// <summary>
    /// The number of slot buttons currently held down, kept by BePressed.
    /// </summary>
    protected int           _ButtonDown;
    protected bool          _BePressed;
    /// <summary>
    /// Set when the player confirms an unlock, so RefreshBagSlot acts only on the user refresh that
    /// follows it.
    /// </summary>
    protected bool          _OpenBagOperation;
    protected float         _PagePointOffsetY;

    private bool            _JumpLeft;

    protected void Awake()
    {
        if (m_DragBag)
        {
            m_DragBag.onRestrictByDrag = RollPage;
        }

        if (m_CenterBag)
        {
            m_CenterBag.onFinished = ChangePage;
        }

        Initialize();
        RefreshPagePoint();

        if (m_DragBag)
        {
            m_DragBag.onMove = CancelPress;
        }
        // Slots unlock five at a time past the first 15, so this is the limit table's sn for the
        // next unlock. For example, 15 open slots give 1 and 20 give 2, using integer division.
        _OpenTime = (_OpenBag - 15) / 5 + 1;
    }

    protected virtual void RefreshPagePoint()
    {
        for (int i = 0; i < m_PagePointContainer.transform.GetChildCount(); ++i)
        {
            Transform child = m_PagePointContainer.transform.GetChild(i);
            if (child != null && child.name.Contains("(Clone)"))
            {
                // Destroy takes effect at the end of the frame, so the child count stays stable
                // during this loop.
                Destroy(child.gameObject);
            }
        }
        
        _TotalPoint = 0;
        _PagePoints.Clear();
        _OpenPage = Mathf.CeilToInt((float)_OpenBag / (float)PageSize);
        // One dot per open page. If the last open page is exactly full and the maximum allows
        // more, one extra dot is added for the next locked page. For example, with PageSize 15 and
        // _MaxPage 4, 30 open slots give 3 dots and 35 give 3.
        int pagelimit = (_OpenPage < _MaxPage) && ((_OpenBag % PageSize) == 0) ? _OpenPage + 1 : _OpenPage;
        for (int i = 0; i < pagelimit; ++i)
        {
            AddPagePoint();
        }

        ChangePage();
    }

    protected virtual void OnEnable()
    {
        ResetBagNum();

        EventSystem.NotifyEvent("GUI_BAG_UPDATENUM", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_BAG_REFRESH", new EventDelegate(OnEvent));
    }

    protected virtual void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_BAG_UPDATENUM", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_BAG_REFRESH", new EventDelegate(OnEvent));
    }

    protected virtual void BagRefresh()
    {
        switch (_BagType)
        {
            case GDBag.Bag_Main:
                // Fills only slots that both exist and are open, from the data source matching the
                // bag type.
                for (int i = 0; i < Mathf.Min(_TotalPage * PageSize, _OpenBag); ++i)
                {
                    _Bag[i].reset(GameData.Bag.getMain(i));
                    ChangeButtonStatus(_Bag[i], true);
                }
                break;

            case GDBag.Bag_Soul:
                for (int i = 0; i < Mathf.Min(_TotalPage * PageSize, _OpenBag); ++i)
                {
                    _Bag[i].reset(GameData.Bag.getSoul(i));
                    ChangeButtonStatus(_Bag[i], true);
                }
                break;

            case GDBag.Bag_Equip:
                for (int i = 0; i < Mathf.Min(_TotalPage * PageSize, _OpenBag); ++i)
                {
                    _Bag[i].reset(GameData.Bag.getEquip(i));
                    ChangeButtonStatus(_Bag[i], true);
                }
                break;
        }
    }

    protected virtual void CancelPress(Vector3 relative)
    {
        // Any drag move cancels a pending tooltip press.
        _BePressed = false;
    }

    protected virtual void ShowTooltip(object arg)
    {
        if (arg != null && ((_BagItem)arg).item != null)
        {
            // The short cooldown blocks another tooltip or unlock click until Update clears it.
            _ClickDelay = 0.2f;
            ((_BagItem)arg).item.tooltip();
        }
    }

    protected virtual void AddNewPage()
    {
        GameObject objUI = null;
        // _TotalPage and _Bag grow only inside this callback. The page object stores its page
        // index for ChangePage, and each slot button stores its overall slot index.
        GUISystem.Open(_BagClass, delegate(GameObject objBag)
        {
            objUI = (GameObject)objBag;
            objUI.SetActive(true);

            objUI.transform.parent = m_BagContainer.transform;
            objUI.transform.localPosition = new Vector3(_TotalPage * _NewPageOffset, 0, 0);
            objUI.transform.localScale = Vector3.one;
            objUI.transform.localRotation = Quaternion.identity;
            objUI.GetComponent<ExtendData>().intData[0] = _TotalPage;

            for (int i = 0; i < PageSize; ++i)
            {
                _BagItem thisItem = new _BagItem(objUI.transform.FindChild("GUIBag_" + i.ToString()), this);
                ChangeButtonStatus(thisItem, true);

                thisItem.button.GetComponent<ExtendData>().intData[0] = i + _TotalPage * PageSize;

                _Bag.Add(thisItem);
            }

            ++_TotalPage;
        });
    }

    protected virtual void AddPagePoint()
    {
        GameObject point = (GameObject)Instantiate(_PagPointModel);
        point.SetActive(true);

        point.transform.parent = m_PagePointContainer.transform;
        point.transform.localPosition = new Vector3(_TotalPoint * 20, 0, 0);
        point.transform.GetComponent<UISprite>().MakePixelPerfect();
        _PagePoints.Add(point.GetComponent<UISprite>());

        ++_TotalPoint;

        // Dots are 20 apart, and the container shifts left 8.5 per dot.
        m_PagePointContainer.transform.localPosition = new Vector3(-_TotalPoint * 8.5f, -127.0f + _PagePointOffsetY, -16);
    }

    protected virtual void BePressed(object arg, bool isPress)
    {
        if (isPress)
        {
            ++_ButtonDown;
        }
        else if (_ButtonDown > 0)
        {
            --_ButtonDown;
        }

        // Only a press that starts with no other slot held arms the tooltip.
        if (_ButtonDown == 1 && isPress)
        {
            _BePressed = true;
        }

        if (_ButtonDown <= 0 && !isPress)
        {
            // The tooltip shows on the last release only if no cooldown is running, the slot holds
            // an item, and no drag cancelled the press.
            if (_ClickDelay == 0 && arg != null && !((_BagItem)arg).IsNull && _BePressed)
            {
                ShowTooltip(arg);
            }
            _BePressed = false;
        }
    }

    protected virtual void ChangePage()
    {
        if (_TotalPoint == 0) return;

        NGUITools.PlaySound(m_AudioChangePage, GameData.Config.getUIVolume());

        // Resets the old page's dot before the current page changes.
        _PagePoints[_CurrentPage].spriteName = "UI_ICONS_tishi01";

        GameObject centerObject = m_CenterBag.centeredObject;
        if (centerObject != null)
        {
            _CurrentPage = centerObject.GetComponent<ExtendData>().intData[0];
            // Reaching the last created page while more pages are open calls the AddPage hook for
            // the next one.
            if (_CurrentPage == _TotalPage - 1 && _TotalPage < _OpenPage)
            {
                AddPage(_TotalPage);
            }
        }

        _PagePoints[_CurrentPage].spriteName = "UI_ICONS_tishi02";
    }
    
	/// <summary>
	/// Does the same as ChangePage() but takes the page index directly. RestoreCenter uses it after
	/// a spring jump, when there may be no centred object.
	/// </summary>
	void ChangePage(int page)
	{
	    if (_TotalPoint == 0) return;

	    NGUITools.PlaySound(m_AudioChangePage, GameData.Config.getUIVolume());

	    _PagePoints[_CurrentPage].spriteName = "UI_ICONS_tishi01";

	    _CurrentPage = page;
	    if (_CurrentPage == _TotalPage - 1 && _TotalPage < _OpenPage)
	    {
	    	AddPage(_TotalPage);
	    }
		
	    _PagePoints[_CurrentPage].spriteName = "UI_ICONS_tishi02";
	}
	
    protected virtual void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_BAG_UPDATENUM":
                ResetBagNum();
                break;
            case "GUI_USERINFO_REFRESH":
                RefreshBagSlot();
                ResetBagNum();
                break;
            case "GUI_BAG_REFRESH":
                BagRefresh();
                break;
        }
    }

    protected virtual void Update()
    {
        if (_ClickDelay != 0)
        {
            // A negative value is snapped to 0 one frame later, so any check that tests for
            // exactly 0 passes.
            if (_ClickDelay < 0)
            {
                _ClickDelay = 0;
                return;
            }
            _ClickDelay -= Time.deltaTime;
        }
    }

    protected virtual void OpenBag(object arg)
    {
        if (_ClickDelay != 0) return;
        // The cooldown starts before the held-button check, so a rejected click also blocks clicks
        // for 2 seconds.
        _ClickDelay = 2.0f;

        if (_ButtonDown != 0) return;

        if (_BagLimitData == null)
        {
            Logger.LogFatalError("Lost Bag Limit Data!");
            return;
        }

        // A player level below the table's level for row _OpenTime shows message 9 and stops.
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_level) < _BagLimitData.findValue("level", "sn", _OpenTime.ToString()).intVal())
        {
            GameData.Message.OpenMessage(9);
            return;
        }

        string money = _BagLimitData.findValue("money", "sn", _OpenTime.ToString()).strVal();
        string gold = _BagLimitData.findValue("gold", "sn", _OpenTime.ToString()).strVal();
        string jade = _BagLimitData.findValue("jade", "sn", _OpenTime.ToString()).strVal();

        // Costs are compared as strings. When all three are "0", the unlock goes ahead without a
        // confirmation message. Otherwise message 10 shows the costs, with confirm and cancel
        // callbacks.
        if (money == "0" && gold == "0" && jade == "0")
        {
            ConfirmOpenBag();
        }
        else
        {
            ArrayList ar = new ArrayList();

            ar.Add(money);
            ar.Add(gold);
            ar.Add(jade);

            GameData.Message.OpenMessage(10, ar, ConfirmOpenBag, Cancel);
        }

    }

    protected void Cancel()
    {

    }

    protected void ConfirmOpenBag()
    {
        _OpenBagOperation = true;
        GameData.UserInfo.RequestBagLimitRelease(_OpenBagOP);
    }

    protected virtual void ChangeButtonStatus(_BagItem item, bool status)
    {
        // Open slots use press events for tooltips. Locked slots use click events, which start the
        // unlock flow.
        if (status)
        {
            item.button.onClick = null;
            item.button.onPress = BePressed;
            item.button.onPressArg = item;
        }
        else
        {
            item.button.onClick = OpenBag;
            item.button.onPress = null;
        }
    }

    private void RefreshBagSlot()
    {
        // Returns when no unlock is pending, when the count index is the IDX_nItemTemp one, or
        // when the open count has not changed.
        if (!_OpenBagOperation || _OpenNumOP == GDUserInfo.IDX_nItemTemp || _OpenBag == GameData.UserInfo.getInt(_OpenNumOP)) return;

        _OpenBag = GameData.UserInfo.getInt(_OpenNumOP);

        // If the new count reaches past the created slots but stays under the maximum, a new page
        // is added, its slots are locked and the dots are rebuilt.
        if (_OpenBag >= _Bag.Count && _OpenBag < _MaxPage * PageSize )
        {
            AddNewPage();

            for (int i = _Bag.Count - PageSize; i < _Bag.Count; ++i)
            {
                ChangeButtonStatus(_Bag[i], false);
            }

            RefreshPagePoint();
        }

        // Opens and clears the five newly unlocked slots. For example, going from 15 to 20 opens
        // slots 15 to 19.
        for (int i = _OpenBag - 5; i < _OpenBag; ++i)
        {
            ChangeButtonStatus(_Bag[i], true);
            _Bag[i].reset(null);
        }

        _OpenTime = (_OpenBag - 15) / 5 + 1;

        _OpenBagOperation = false;

        BagRefresh();
    }

    protected void RollPage(Vector3 direction)
    {
        // Dragging past the first page by more than two thirds of a page springs to the last page.
        // The branch below does the reverse and springs to the first page.
        if (direction.x < -_NewPageOffset * 2.0f / 3.0f)
        {
            SpringPanel spring = m_DragBag.GetComponent<SpringPanel>();
            Vector3 oldPosition = _Bag[0].obj.transform.parent.parent.localPosition;

            _JumpLeft = true;
            spring.target = new Vector3(-_NewPageOffset * (_TotalPoint - 1), oldPosition.y, oldPosition.z);

            m_CenterBag.enabled = false;
            // Dragging and centring stay off until the spring finishes and RestoreCenter turns
            // them back on.
            m_DragBag.enabled = false;
            spring.enabled = true;
            spring.onFinished = RestoreCenter;
        }
        else if (direction.x > _NewPageOffset * 2.0f / 3.0f)
        {
            SpringPanel spring = m_DragBag.GetComponent<SpringPanel>();
            Vector3 oldPosition = _Bag[0].obj.transform.parent.parent.localPosition;

            _JumpLeft = false;
			
            spring.target = new Vector3(0, oldPosition.y, oldPosition.z);

            m_CenterBag.enabled = false;
            m_DragBag.enabled = false;
            spring.enabled = true;
            spring.onFinished = RestoreCenter;
        }
    }

    private void RestoreCenter()
    {
        m_DragBag.enabled = true;
        m_CenterBag.enabled = true;
        // Clears the callback so that later spring moves do not run it again.
        m_DragBag.GetComponent<SpringPanel>().onFinished = null;

        if (_JumpLeft)
        {
            ChangePage(_TotalPoint - 1);
        }
        else
        {
            ChangePage(0);
        }
    }

    protected virtual void Initialize()
    {

    }

    protected virtual void AddPage(int page)
    {

    }

    protected virtual void ResetEx(_BagItem item)
    {

    }

    protected virtual void ResetBagNum()
    {

    }

    public int GetCurrentPage()
    {
        return _CurrentPage;
    }

    public Transform GetCurrentPageItemTrans(int page, int index)
    {
        // Returns null when that page has not been created yet.
        if (_Bag.Count < (page + 1) * PageSize)
            return null;
        return _Bag[PageSize * page + index].obj.transform;
    }
	public class _BagItem
    {
        /// <summary>
        /// True while the slot shows no item.
        /// </summary>
        public bool IsNull = true;

        public Item item;
        public UISprite icon;
        public UISprite iconBackground;
        public UISprite iconBorder;
        public UISprite background;
        public UILabel name;
        public UILabel subfix;
        public UIButton button;
        public GameObject obj;
        private GUIBagBase bag;

        public _BagItem(Transform trans, GUIBagBase mybag)
        {
            obj = trans.gameObject;

            Transform t = trans.FindChild("GUIBag_Icon");
            if (t) icon = t.GetComponent<UISprite>();

            t = trans.FindChild("GUIBag_Icon_Background");
            if (t) iconBackground = t.GetComponent<UISprite>();

            t = trans.FindChild("GUIBag_Icon_Border");
            if (t) iconBorder = t.GetComponent<UISprite>();

            t = trans.FindChild("GUIBag_Background");
            if (t) background = t.GetComponent<UISprite>();

            t = trans.FindChild("GUIBag_Name");
            if (t) name = t.GetComponent<UILabel>();

            t = trans.FindChild("GUIBag_Suffix");
            if (t) subfix = t.GetComponent<UILabel>();

            button = trans.GetComponent<UIButton>();

            bag = mybag;
            // The icon child is required here, because it is set to the lock sprite without a
            // check.
            icon.spriteNameEx = "UI_suo";
        }

        public virtual void reset(Item item)
        {
            this.item = item;
            if (item == null)
            {
                // A null item hides every part. The border, icon, name and suffix are shown only
                // when an item is set.
                if (iconBorder) iconBorder.gameObject.SetActive(false);
                if (icon) icon.gameObject.SetActive(false);
                if (iconBackground) iconBackground.gameObject.SetActive(false);
                if (name) name.gameObject.SetActive(false);
                if (subfix) subfix.gameObject.SetActive(false);
                IsNull = true;
            }
            else
            {
                if (iconBorder) iconBorder.gameObject.SetActive(true);

                if (icon)
                {
                    icon.gameObject.SetActive(true);
                    icon.spriteNameEx = item.getIcon();
                    icon.transform.localScale = new Vector3(56f, 56f, 1f);
                }

                if (name)
                {
                    // The name is wrapped in the item quality's colour prefix, and [-] closes the
                    // colour.
                    name.text = GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]";
                    name.gameObject.SetActive(true);
                }

                if (iconBackground)
                {
                    iconBackground.spriteNameEx = GameData.QualityIcon[item.getQuality()];
                    iconBackground.gameObject.SetActive(true);
                }

                if (subfix)
                {
                    subfix.gameObject.SetActive(true);
                }
                if (bag)
                {
                    // Lets the owning bag add any extra display for the item.
                    bag.ResetEx(this);
                }

                IsNull = false;
            }
        }
    }

}
