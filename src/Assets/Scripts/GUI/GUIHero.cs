/*
 * Runs the hero detail screen: a carousel of up to nine hero booth models that can be swiped, with
 * tabbed sub-panels for the selected hero. Heroes from the player's slots are packed into the
 * carousel when the screen is enabled. Centering or spring-jumping to a carousel entry selects
 * that hero, and RefreshHeroInfo pushes the hero to whichever sub-panel matches _CurrentInterface.
 * ToInterface switches tabs by fading the old panel tweens back, and DisalbeSelf deactivates a
 * panel once it is fully faded. Update keeps each idle model playing a looping action, and
 * external events refresh the info, tab visibility or a pending scene skip.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIHero : GUIBase
{
    public UIButton m_ToHeroList;

    public UIButton[] m_ToInterface;
    public TweenAlpha[] m_TweenInterface;
    public GameObject[] m_Interfaces;

    /// <summary>
    /// Area that is dragged to rotate the current model; pressing it also plays the m_TrunAlpha
    /// tweens.
    /// </summary>
    public UIButton m_Trun;
    public TweenAlpha[] m_TrunAlpha;


    public UIDraggablePanel m_HeroDrag;
    public UICenterOnChild m_HeroDragCenter;
    public UIPanel m_HeroListPanel;
    public Transform[] m_HeroList;

    public UILabel m_HeroName;
    public UILabel m_HeroLevel;
    public UISprite m_HeroQuality;
    public Effect_Power_Static m_HeroPower;

    public TweenAlpha m_TweenHeroInfo;
    public TweenPosition[] m_TweenSoulSlots;
    public UILabel m_RebuildLevel;

    public GUISkill m_GUISkill;
    public GUITrain m_GUITrain;
    public GUITactics m_GUITactics;
    public GUIWarriorSoul m_GUISoul;
    public GUIDevelop m_GUIDevelop;
    public GUIHeroAttribute m_GUIHeroAttribute;

    private HeroInfo _CurrentHero;
    private Transform _CurrentModel;
    /// <summary>
    /// Index of the open tab: 0 skill, 1 train, 2 develop, 3 soul, 4 tactics, 5 attribute; -1 until
    /// the first ToInterface call.
    /// </summary>
    private int _CurrentInterface = -1;
    /// <summary>
    /// Tab that was open before the current one, used so the attribute tab's button can send the
    /// user back.
    /// </summary>
    private int _LastInterface = -1;

    /// <summary>
    /// Fixed number of carousel entries; m_HeroList must supply at least this many transforms for
    /// Awake.
    /// </summary>
    private int _HeroNum = 9;
    private _HeroInfo[] _HeroInfos = new _HeroInfo[9];

    /// <summary>
    /// Number of leading carousel entries that hold a hero after InitializeHeroList packs them.
    /// </summary>
    private int _HeroCount = 0;
    /// <summary>
    /// Records which end RollHero sprang to, so RestoreCenter selects the first or the last hero.
    /// </summary>
    private bool _JumpLeft;

    /// <summary>
    /// Vertical slots 78 units apart for the visible tab buttons. CheckGUISwitch fills them in
    /// order, so hidden tabs leave no gaps.
    /// </summary>
    private static Vector3[] ButtonPosition = {
                                                  new Vector3(0, 0 * 78, 0), 
                                                  new Vector3(0, -1 * 78, 0), 
		                              		      new Vector3(0, -2 * 78, 0), 
                                                  new Vector3(0, -3 * 78, 0), 
		                              		      new Vector3(0, -4 * 78, 0)
	                                  		  };

    void Awake()
    {
        m_Trun.onDrag = TrunHero;
        m_Trun.onPress = TrunAlpha;
        m_HeroDrag.onRestrict = RollHero;
        m_ToHeroList.onClick = ToHeroList;
        for (int i = 0; i < m_ToInterface.Length; ++i)
        {
            m_ToInterface[i].onClick = ToInterface;
            // Each tab button passes its own index to ToInterface as the click argument.
            m_ToInterface[i].onClickArg = i;
        }

        m_HeroListPanel.GetComponent<UIDraggablePanel>().onMove = Switching;
        m_HeroDragCenter.onFinished = SelectHero;

        for (int i = 0; i < _HeroNum; ++i)
        {
            _HeroInfos[i] = new _HeroInfo(m_HeroList[i]);
        }

        for (int i = 0; i < m_TweenInterface.Length; ++i)
        {
            // Every panel tween shares one finish handler, which deactivates the panel only after
            // it has played back to fully hidden.
            m_TweenInterface[i].onFinished = DisalbeSelf;
        }

        RefreshButtons();
        CheckGUISwitch();

        EventSystem.NotifyEvent("GUI_HERO_UPDATEINFO", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_GUISWITCH_REFRESH", new EventDelegate(OnEvent));
    }

    void OnDisable()
    {
        GUISystem.getUICamera().GetComponent<Camera>().cullingMask = 266240 ;
        // The skip listener is added in OnEnable, so it is removed here and only reacts while the
        // screen is open.
        EventSystem.RemoveEvent("GUI_SKIP_ENTERINTERFACE", new EventDelegate(OnEvent));
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_HERO_UPDATEINFO", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_GUISWITCH_REFRESH", new EventDelegate(OnEvent));
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_HERO_UPDATEINFO":
                RefreshHeroInfo();
                break;
            case "GUI_GUISWITCH_REFRESH":
                CheckGUISwitch();
                break;
            case "GUI_SKIP_ENTERINTERFACE":
                checkSkip();
                break;
        }
    }

    void OnEnable()
    {
        GUISystem.getUICamera().GetComponent<Camera>().cullingMask = 4096;

        InitializeHeroList();
        for (int i = 0; i < _HeroNum; ++i)
        {
            _HeroInfos[i].resetAction();
        }
        // Carousel entries are 240 units apart, so the selected hero index is scaled to a scroll
        // offset. Index 2 gives x = 480.
        UIPanel.ScrollTo(m_HeroListPanel, new Vector3(240 * GameData.Unit.heroSelected, 0, 0));
        m_HeroDragCenter.Recenter();
        // A pending scene skip opens its own tab. Otherwise the last open tab is reopened, or tab
        // 0 the first time.
        if (!checkSkip())
            ToInterface((_CurrentInterface == -1) ? 0 : _CurrentInterface);

        EventSystem.NotifyEvent("GUI_SKIP_ENTERINTERFACE", new EventDelegate(OnEvent));
    }

    bool checkSkip()
    {
        // The skip parameter is an ArrayList whose element 1 is the tab index. The skip is cleared
        // after use so it applies only once.
        if (GameData.SceneSkip.skipName == "GUIHero" && GameData.SceneSkip.SkipParam != null)
        {
            ArrayList args = (ArrayList)GameData.SceneSkip.SkipParam;
            int Interface = (int)args[1];
            ToInterface(Interface);
            GameData.SceneSkip.clear();
            return true;
        }
        return false;
    }

    void Update()
    {
        // Each frame, every loaded model whose command queue is empty gets a new action, so the
        // models keep animating while the screen is open.
        for (int i = 0; i < _HeroNum; ++i)
        {
            if (_HeroInfos[i] == null)
            {
                continue;
            }
            _HeroInfos[i].UpdateAction();
        }
    }

    void RefreshButtons()
    {
        for (int i = 0; i < m_ToInterface.Length; ++i)
        {
            // Button 5 is the attribute toggle; it is left out so its background never switches
            // between the selected and unselected look.
            if (i == 5)
                continue;
            if (i == _CurrentInterface)
            {
                m_ToInterface[i].transform.FindChild("background").GetComponent<UISprite>().spriteName = "UI_CTRL_shuqian01";
            }
            else
            {
                m_ToInterface[i].transform.FindChild("background").GetComponent<UISprite>().spriteName = "UI_CTRL_shuqian02";
            }
        }
    }

    void ToInterface(object arg)
    {
        // Reopening the tab that is already open does nothing, which also skips RefreshHeroInfo.
        if (_CurrentInterface == (int)arg)
        {
            return;
        }

        // The soul slot tweens belong only to tab 3: they retract when leaving it and extend when
        // entering it.
        if (_CurrentInterface == 3)
        {
            for (int i = 0; i < m_TweenSoulSlots.Length; ++i)
            {
                m_TweenSoulSlots[i].Play(false);
            }
        }

        _LastInterface = _CurrentInterface;
        _CurrentInterface = (int)arg;

        if (_CurrentInterface == 3)
        {
            for (int i = 0; i < m_TweenSoulSlots.Length; ++i)
            {
                m_TweenSoulSlots[i].Play(true);
            }
        }

        for (int i = 0; i < m_TweenInterface.Length; ++i)
        {
            // Only panels that are at least partly shown are played back; DisalbeSelf then
            // deactivates them when they reach zero.
            if (m_TweenInterface[i].tweenFactor != 0)
            {
                m_TweenInterface[i].Play(false);
            }
        }
        // Restores button 5's argument to 5 on every switch; only case 5 below points it at the
        // previous tab, so a second press returns there.
        m_ToInterface[5].onClickArg = 5;

        switch (_CurrentInterface)
        {
            case 0:
                m_TweenInterface[0].gameObject.SetActive(true);
                m_TweenInterface[0].Play(true);
                break;
            case 1:
                m_TweenInterface[1].gameObject.SetActive(true);
                // Some tabs use more than one panel tween: tab 1 also shows panel 8, and tab 3
                // also shows panels 6 and 7.
                m_TweenInterface[8].gameObject.SetActive(true);
                m_TweenInterface[1].Play(true);
                m_TweenInterface[8].Play(true);
                break;
            case 2:
                m_TweenInterface[2].gameObject.SetActive(true);
                m_TweenInterface[2].Play(true);
                break;
            case 3:
                m_TweenInterface[3].gameObject.SetActive(true);
                m_TweenInterface[6].gameObject.SetActive(true);
                m_TweenInterface[7].gameObject.SetActive(true);
                m_TweenInterface[3].Play(true);
                m_TweenInterface[6].Play(true);
                m_TweenInterface[7].Play(true);
                break;
            case 4:
                m_TweenInterface[4].gameObject.SetActive(true);
                m_TweenInterface[4].Play(true);
                break;
            case 5:
                m_ToInterface[5].onClickArg = _LastInterface;
                m_TweenInterface[5].gameObject.SetActive(true);
                m_TweenInterface[5].Play(true);
                break;
        }
        RefreshHeroInfo();
    }

    void ToHeroList(object arg)
    {
        GUISystem.Open("GUIHeroList");
    }

    void DisalbeSelf(UITweener tweener)
    {
        // Forward plays also call this when they finish; the factor check keeps a panel active
        // unless its reverse play just ended at zero.
        if (tweener.tweenFactor == 0)
        {
            tweener.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called while the carousel is dragged: hides the hero info and retracts the soul slots, but
    /// only if they are fully extended.
    /// </summary>
    void Switching(Vector3 relative)
    {
        m_TweenHeroInfo.Play(false);
        if (m_TweenSoulSlots[0].tweenFactor == 1)
        {
            for (int i = 0; i < m_TweenSoulSlots.Length; ++i)
            {
                m_TweenSoulSlots[i].Play(false);
            }
        }
    }

    void SelectHero()
    {
        m_TweenHeroInfo.Play(true);
        if (_CurrentInterface == 3)
        {
            for (int i = 0; i < m_TweenSoulSlots.Length; ++i)
            {
                m_TweenSoulSlots[i].Play(true);
            }
        }
        // The centered entry stores its carousel index in ExtendData.intData[0]. The tweens above
        // replay even when the hero has not changed.
        int cur = m_HeroDragCenter.centeredObject.GetComponent<ExtendData>().intData[0];
        if (_HeroInfos[cur].info == _CurrentHero)
        {
            return;
        }
        _CurrentHero = _HeroInfos[cur].info;
        _CurrentModel = _HeroInfos[cur].modelSlot.GetChild(0);
        RefreshHeroInfo();
        // Only centering after a drag resets the rotation of every model; the index overload used
        // after a spring jump does not.
        ResetModels();
    }

    /// <summary>
    /// Selects by carousel index; RestoreCenter calls it after a spring jump, when no centering
    /// callback fires.
    /// </summary>
    void SelectHero(int cur)
    {
        m_TweenHeroInfo.Play(true);
        if (_CurrentInterface == 3)
        {
            for (int i = 0; i < m_TweenSoulSlots.Length; ++i)
            {
                m_TweenSoulSlots[i].Play(true);
            }
        }
        if (_HeroInfos[cur].info == _CurrentHero)
        {
            return;
        }
        _CurrentHero = _HeroInfos[cur].info;
        _CurrentModel = _HeroInfos[cur].modelSlot.GetChild(0);
        RefreshHeroInfo();
    }

    void RefreshHeroInfo()
    {
        // Nothing is shown until a hero has been selected by centering or by RestoreCenter.
        if (_CurrentHero == null)
        {
            return;
        }

        m_HeroName.text = _CurrentHero.GetName();
        m_HeroPower.SetNum(_CurrentHero.getCombat());

        // Quality sprites are numbered from 01, so quality 2 maps to the sprite name ending in
        // "03".
        m_HeroQuality.spriteName = "UI_ICONS_yingxiongpinji" + "0" + (1 + _CurrentHero.quality).ToString();
        m_HeroLevel.text = _CurrentHero.level.ToString();
        if (_CurrentHero.rebuildLevel == 0)
        {
            m_RebuildLevel.gameObject.SetActive(false);
        }
        else
        {
            m_RebuildLevel.gameObject.SetActive(true);
            m_RebuildLevel.text = Dic.get("rebuild") + _CurrentHero.rebuildLevel.ToString();
        }

        // Only the sub-panel of the open tab gets the hero; other panels are updated when their
        // tab is opened, because ToInterface calls this method.
        switch (_CurrentInterface)
        {
            case 0:
                m_GUISkill.SetHero(_CurrentHero);
                break;
            case 1:
                m_GUITrain.SetHero(_CurrentHero);
                break;
            case 2:
                m_GUIDevelop.SetHero(_CurrentHero);
                break;
            case 3:
                m_GUISoul.SetHero(_CurrentHero);
                break;
            case 4:
                m_GUITactics.SetHero(_CurrentHero);
                break;
            case 5:
                m_GUIHeroAttribute.setHeroInfo(_CurrentHero);
                break;
        }

        RefreshButtons();
    }

    /// <summary>
    /// Rebinds every carousel entry that shows the hero in the given slot to that slot's current
    /// data.
    /// </summary>
    void UpdateHero(int slot)
    {
        HeroInfo hero = GameData.Unit.GetSelfHeroInfoBySlot(slot);
        for (int i = 0; i < _HeroNum; ++i)
        {
            if (_HeroInfos[i] != null && _HeroInfos[i].info != null && _HeroInfos[i].info.slot == slot)
            {
                _HeroInfos[i].reset(hero);
            }
        }
    }

    /// <summary>
    /// One carousel entry: the HeroInfo it shows and the booth model loaded under its
    /// GUIHeroList_Slot child.
    /// </summary>
    public class _HeroInfo
    {
        public HeroInfo info;
        public GameObject obj;

        public GameObject hero;
        public Transform modelSlot;
        /// <summary>
        /// Booth model id currently loaded. It is set to -1 when the entry is emptied, so the next
        /// hero always loads a model.
        /// </summary>
        private int modelID;

        public _HeroInfo(Transform trans)
        {
            info = null;
            obj = trans.gameObject;
            modelSlot = trans.FindChild("GUIHeroList_Slot");
        }

        void DeleteHero()
        {
            int num = modelSlot.GetChildCount();
            for (int i = 0; i < num; i++)
            {
                Transform tran = modelSlot.GetChild(i);
                UnityEngine.Object.Destroy(tran.gameObject);
            }
        }

        public void reset(HeroInfo info)
        {
            this.info = info;
            if (info != null)
            {
                obj.SetActive(true);
                // The model is rebuilt only when the booth model id changes, so rebinding the same
                // hero or a hero with the same model keeps the current model.
                if (modelID != info.GetBoothModel())
                {
                    DeleteHero();
                    modelID = info.GetBoothModel();
                    // The model is created through a callback; hero is set only when it fires, so
                    // Update and resetAction skip this entry until then.
                    info.generatorBoothModel(modelSlot, (obj1) =>
                    {
                        hero = obj1;
                        ResetModel();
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

        public void UpdateAction()
        {
            if (hero == null)
            {
                return;
            }
            GameCommand command = hero.GetComponent<GameCommand>();
            if (command == null)
            {
                return;
            }
            // Waits until the current command finishes so an action is never queued on top of one
            // still running.
            if (command.getCurrentCommand() != null)
            {
                return;
            }

            ActionCommand actioncommand = new ActionCommand();
            // Derives the action id from the client id. For example, 1234 becomes 1735, is rounded
            // down to 1730 and ends as 1731.
            int id = info.getClientID() + 501;
            id = id / 10 * 10 + 1;
            actioncommand.actionID = id;
            actioncommand.gameObj = hero;
            actioncommand.PushCommand();
        }

        public void resetAction()
        {
            if (hero != null)
            {
                SkillAction command = hero.GetComponent<SkillAction>();
                if (command != null)
                {
                    command.stopAction();
                }
            }
        }

        /// <summary>
        /// Zeroes the rotation of the first model under the slot, undoing any turning done by
        /// TrunHero.
        /// </summary>
        public void ResetModel()
        {
            Transform tempTran = modelSlot.GetChild(0);
            if (tempTran != null)
            {
                tempTran.localEulerAngles = Vector3.zero;
            }
        }
    }

    void InitializeHeroList()
    {
        _HeroCount = 0;
        // Packs heroes from slots 0 to 8 into the first entries. With heroes only in slots 0, 2
        // and 5, entries 0 to 2 are filled and _HeroCount is 3.
        for (int i = 0; i < _HeroNum; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info != null)
            {
                _HeroInfos[_HeroCount].reset(info);
                ++_HeroCount;
            }
        }
        // Empties and hides the remaining entries so heroes from a previous visit are not shown.
        for (int i = _HeroCount; i < _HeroNum; ++i)
        {
            _HeroInfos[i].reset(null);
        }
    }

    void CheckGUISwitch()
    {
        // i is the button index, j is the switch id (one higher than i), and k is the next free
        // ButtonPosition slot.
        int i = 0;
        int j = 1;
        int k = 0;
        // Covers every button except the last. With switches 1 and 3 on and 2 off, button 0 sits
        // at y = 0, button 1 is hidden and button 2 sits at y = -78.
        while (i < m_ToInterface.Length - 1)
        {
            if (GameData.GUISwitch.CheckSwitch(j))
            {
                m_ToInterface[i].gameObject.SetActive(true);
                m_ToInterface[i].transform.localPosition = ButtonPosition[k++];
            }
            else
            {
                m_ToInterface[i].gameObject.SetActive(false);
            }
            ++i;
            ++j;
        }
    }

    void RollHero(Vector3 direction)
    {
        // Overscrolling more than 108 units one way springs the carousel to the last hero at x =
        // -240 * (count - 1), for example -720 with 4 heroes. Overscrolling the other way springs
        // it back to x = 0.
        if (direction.x < -108)
        {
            SpringPanel panel = m_HeroDrag.GetComponent<SpringPanel>();
            Vector3 pos = m_HeroDrag.transform.localPosition;
            _JumpLeft = true;
            panel.target = new Vector3(-240 * (_HeroCount - 1), pos.y, pos.z);
            // Dragging and centering are turned off so they do not fight the spring; RestoreCenter
            // turns them back on when it settles.
            m_HeroDragCenter.enabled = false;
            m_HeroDrag.enabled = false;
            panel.enabled = true;
            panel.onFinished = RestoreCenter;
        }
        else if (direction.x > 108)
        {
            SpringPanel panel = m_HeroDrag.GetComponent<SpringPanel>();
            Vector3 pos = m_HeroDrag.transform.localPosition;
            _JumpLeft = false;
            panel.target = new Vector3(0, pos.y, pos.z);
            m_HeroDragCenter.enabled = false;
            m_HeroDrag.enabled = false;
            panel.enabled = true;
            panel.onFinished = RestoreCenter;
        }
    }

    void RestoreCenter()
    {
        m_HeroDrag.enabled = true;
        m_HeroDragCenter.enabled = true;
        // The handler is cleared so later spring movements, such as centering, do not call this
        // again.
        m_HeroDrag.GetComponent<SpringPanel>().onFinished = null;
        if (_JumpLeft)
        {
            SelectHero(_HeroCount - 1);
        }
        else
        {
            SelectHero(0);
        }
    }

    void TrunHero(object arg, Vector2 direction)
    {
        // Horizontal drag turns the selected model about its y axis, opposite to the drag
        // direction.
        _CurrentModel.localEulerAngles = new Vector3(_CurrentModel.localEulerAngles.x, _CurrentModel.localEulerAngles.y - direction.x, _CurrentModel.localEulerAngles.z);
    }

    void TrunAlpha(object arg, bool isPress)
    {
        for (int i = 0; i < m_TrunAlpha.Length; ++i)
        {
            // Pressing plays these tweens forward and releasing plays them back.
            m_TrunAlpha[i].Play(isPress);
        }
    }

    public int GetCurrentInterface()
    {
        return _CurrentInterface;
    }

    void ResetModels()
    {
        // Only entries bound to a hero are reset, because empty entries may have no model under
        // their slot.
        for (int i = 0; i < _HeroInfos.Length; i++)
        {
            if (_HeroInfos[i].info != null)
            {
                _HeroInfos[i].ResetModel();
            }
        }
    }
}
