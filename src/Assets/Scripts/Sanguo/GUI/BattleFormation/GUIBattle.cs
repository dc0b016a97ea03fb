/*
 * Drives the pre-battle formation screen: it lists up to nine of the player's heroes and lets a
 * tap put each hero in or out of the invading force through a server request. It totals the chosen
 * heroes' leadership cost against the player's leadership, and fills a growing grid of soldier
 * units. OnEnable requests army data, redraws the screen and subscribes to events whose handlers
 * redraw heroes, soldiers, stamina and cost; OnDisable removes the same subscriptions. The battle
 * and search buttons both call GoBattle, which checks leadership, that something is chosen and,
 * for most modes, energy, then branches on GameData.Invade.battleMode to start the matching
 * request.
 */
using System.Collections;
using UnityEngine;

public class GUIBattle : GUIArmyBase
{
    public UIButton m_ShowBuyLeaderShip;
    public UIButton m_ShowBlackList;
    public UIButton m_ToArmy;
    public UIButton m_BattleAction;
    public UIButton m_SearchAction;

    /// <summary>
    /// Nine hero row objects, used as indexes 0 to 8 by Awake; their shared parent carries the drag
    /// and spring panel components that RefreshHeroList toggles.
    /// </summary>
    public GameObject[] m_HeroList;
    public UILabel m_CurrentCost;
    public UILabel m_TotalCost;
    public UILabel m_SearchCost;
    public UILabel m_Stamina;
    public UIButton m_BuyStamina;

    /// <summary>
    /// Sum of CostValue over displayed heroes marked as invading; ResetCost rebuilds it from zero
    /// each time.
    /// </summary>
    private int _InvadeCost = 0;
    /// <summary>
    /// Set only by ResetCost: true when _InvadeCost is at most the player's leadership. GoBattle
    /// and ToSuppress refuse to start while it is false.
    /// </summary>
    private bool _IsLeaderShipEnough = false;

    public GameObject m_CampUnit;

    /// <summary>
    /// Cached child widgets of one hero row, found by child name once so that each refresh only
    /// rewrites text and sprites.
    /// </summary>
    private class _HeroInfo
    {
        public HeroInfo info;

        public GameObject obj;

        public UISprite icon;
        public UISprite iconbk;
        public UISprite background;
        public UILabel name;
        public UILabel level;
        public UILabel Cost;
        public UILabel Combat;
        public UILabel rebuildLevel;

        public GameObject BackEffect;

        public UIButton HeroButton;

        /// <summary>
        /// Leadership cost copied from the hero at reset, so ResetCost can sum it without asking
        /// the hero again.
        /// </summary>
        public int CostValue;

        /// <summary>
        /// Every named child must exist under trans, or the FindChild and GetComponent chain throws
        /// when Awake builds the rows.
        /// </summary>
        public _HeroInfo(Transform trans)
        {
            obj = trans.gameObject;
            info = null;

            HeroButton = trans.GetComponent<UIButton>();

            icon = trans.FindChild("GUIHeroList_Icon").GetComponent<UISprite>();
            iconbk = trans.FindChild("GUIHeroList_IconBackground").GetComponent<UISprite>();
            background = trans.FindChild("GUIHeroList_Background").GetComponent<UISprite>();
            name = trans.FindChild("GUIHeroList_Name").GetComponent<UILabel>();
            level = trans.FindChild("GUIHeroList_Level").GetComponent<UILabel>();
            Cost = trans.FindChild("CostValue").GetComponent<UILabel>();
            BackEffect = trans.FindChild("BackEffect").gameObject;
            Combat = trans.FindChild("GUIHeroList_Combat").GetComponent<UILabel>();
            rebuildLevel = trans.FindChild("GUIHeroList_RebuildLevel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Binds a hero to the row and fills its widgets, or hides the whole row when hero is null.
        /// The back effect is shown only for heroes already marked as invading. The plus label
        /// shows only for a nonzero rebuild level, e.g. rebuildLevel 3 shows "+3".
        /// </summary>
        public void reset(HeroInfo hero)
        {
            info = hero;
            if (hero != null)
            {
                icon.spriteNameEx = hero.GetIcon();
                // QualityIcon and ItemQuality are indexed by the hero's quality; the trailing
                // "[-]" closes the color that the ItemQuality prefix opens.
                iconbk.spriteNameEx = GameData.QualityIcon[info.quality];
                name.text = GameData.ItemQuality[info.quality] + hero.GetName() + "[-]";
                level.text = "Lv." + hero.level;
                Cost.text = info.getLeaderShip().ToString();
                CostValue = info.getLeaderShip();
                Combat.text = Dic.get("heroatt_power") + info.getCombat().ToString();
                if (hero.isInvade())
                {
                    BackEffect.SetActive(true);
                }
                else
                {
                    BackEffect.SetActive(false);
                    BackEffect.GetComponent<UISpriteAnimation>().once = true;
                }
                if (info.rebuildLevel == 0)
                {
                    rebuildLevel.gameObject.SetActive(false);
                }
                else
                {
                    rebuildLevel.gameObject.SetActive(true);
                    rebuildLevel.text = "+" + info.rebuildLevel;
                }
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// One entry per row in m_HeroList; Awake needs m_HeroList to hold at least nine objects.
    /// </summary>
    private _HeroInfo[] _HeroInfos = new _HeroInfo[9];

    // Use this for initialization
    protected void Awake()
    {
        // m_SearchAction and m_BattleAction share GoBattle; RefreshButtons shows one or the other
        // depending on the mode.
        m_BuyStamina.onClick = new OnClick(BuyStamina);
        m_ShowBuyLeaderShip.onClick = new OnClick(ShowBuyLeaderShip);
        m_SearchAction.onClick = new OnClick(GoBattle);
        m_BattleAction.onClick = new OnClick(GoBattle);
        m_ToArmy.onClick = new OnClick(ToArmy);
        m_ShowBlackList.onClick = new OnClick(ShowBlacklist);

        // Each row button passes its own index as onClickArg, so HeroStateChanage knows which row
        // was tapped.
        for (int i = 0; i < 9; i++)
        {
            _HeroInfos[i] = new _HeroInfo(m_HeroList[i].transform);
            _HeroInfos[i].HeroButton.onClick = new OnClick(HeroStateChanage);
            _HeroInfos[i].HeroButton.onClickArg = i;
        }
    }

    /// <summary>
    /// The soldier grid is not drawn here; it is filled only when GUI_BATTLE_REFRESHARM arrives.
    /// </summary>
    void OnEnable()
    {
        GameData.Unit.RequestSelfArmInfo();

        RefreshHeroList();
        RefreshStamina();
        RefreshButtons();
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_REFRESHHERO", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_REFRESHARM", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_STARTCOPY", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_SHOWOPPONET", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTLE_TOSUPPRESS", OnEvent);
    }

    /// <summary>
    /// Removes the same six subscriptions made in OnEnable, so a hidden screen stops reacting to
    /// these events.
    /// </summary>
    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_REFRESHHERO", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_REFRESHARM", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_STARTCOPY", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_SHOWOPPONET", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTLE_TOSUPPRESS", OnEvent);
    }

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_BATTLE_REFRESHHERO":
                RefreshHeroList();
                break;
            case "GUI_BATTLE_REFRESHARM":
                RefreshCampList();
                break;
            case "GUI_USERINFO_REFRESH":
                RefreshStamina();
                ResetCost();
                break;
            case "GUI_BATTLE_STARTCOPY":
                ComfirmStartCopy();
                break;
            case "GUI_BATTLE_SHOWOPPONET":
                GUISystem.Open("GUIFindOpponet");
                break;
            case "GUI_BATTLE_TOSUPPRESS":
                // Expects args[0] to be an int uid and args[1] a string name; any other types make
                // the casts throw.
                int uid = (int)args[0];
                string name = (string)args[1];
                ToSuppress(uid, name);
                break;
        }
    }

    void RefreshStamina()
    {
        m_Stamina.text = GameData.UserInfo.getInt(GDUserInfo.IDX_energy) + "/"
                        + GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy);
    }

    /// <summary>
    /// Writes two labels: total leadership over the level's maximum from the UserLevel table, and
    /// the chosen heroes' summed cost over leadership. The second is red when the cost exceeds
    /// leadership and green otherwise. For example, heroes costing 30 and 25 against leadership 50
    /// give "55/50" in red and _IsLeaderShipEnough false. A cost equal to leadership counts as
    /// enough.
    /// </summary>
    void ResetCost()
    {
        m_TotalCost.text = GameData.UserInfo.getInt(GDUserInfo.IDX_leadership) + "/"
            + DBCManager.getDBC("UserLevel")
            .findValue("max_leadership", "level", GameData.UserInfo.getInt(GDUserInfo.IDX_level).ToString()).strVal();

        _InvadeCost = 0;
        for (int i = 0; i < 9; i++)
        {
            if (_HeroInfos[i].info != null && _HeroInfos[i].info.isInvade())
            {
                _InvadeCost += _HeroInfos[i].CostValue;
            }
        }
        if (_InvadeCost > GameData.UserInfo.getInt(GDUserInfo.IDX_leadership))
        {
            m_CurrentCost.text = "[ff0000]" + _InvadeCost + "/"
            + GameData.UserInfo.getInt(GDUserInfo.IDX_leadership);
            _IsLeaderShipEnough = false;
        }
        else
        {
            m_CurrentCost.text = "[48eb57]" + _InvadeCost + "/"
            + GameData.UserInfo.getInt(GDUserInfo.IDX_leadership);
            _IsLeaderShipEnough = true;
        }
    }

    /// <summary>
    /// Packs heroes from slots 0 to 8 into the first rows in order, skipping empty slots, so a row
    /// index can differ from its slot index; e.g. heroes in slots 1 and 4 fill rows 0 and 1.
    /// Dragging is enabled only for five or more rows; with fewer, the panel springs back to its
    /// origin. Rows past the count are hidden.
    /// </summary>
    private void RefreshHeroList()
    {
        int count = 0;
        for (int i = 0; i < 9; i++)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info != null)
            {
                _HeroInfo _info = _HeroInfos[count++];
                _info.reset(info);
            }
        }
        // Runs after the rows are bound, because ResetCost reads each row's info and CostValue.
        ResetCost();

        if (count >= 5)
        {
            m_HeroList[0].transform.parent.GetComponent<UIDraggablePanel>().enabled = true;
        }
        else
        {
            m_HeroList[0].transform.parent.GetComponent<UIDraggablePanel>().enabled = false;
            SpringPanel _spring = m_HeroList[0].transform.parent.GetComponent<SpringPanel>();
            if (_spring)
            {
                _spring.target = Vector3.zero;
                _spring.enabled = true;
            }
        }

        for (int i = count; i < 9; i++)
        {
            _HeroInfos[i].obj.SetActive(false);
        }
    }

    //士兵列表
    private void RefreshCampList()
    {
        // Packs units that still have soldiers and can invade into the grid, creating a new cell
        // through AddCampList whenever the existing cells run out. Cells are never destroyed;
        // leftover ones are reset with null. With eight or fewer units, dragging is off, the list
        // is locked and the container springs to Vector3.one.
        int count = 0;
        for (int i = 0; i < GameData.Tactic.TacticArm.GetCount(); ++i)
        {
            Unit info = GameData.Tactic.TacticArm.GetUnitByIndex(i);
            if (info != null && info.num > 0 && info.info.CanInvade())
            {
                // count reaches the cell count only when every existing cell is in use, so exactly
                // one cell is added per extra unit.
                if (count == _CampInfos.Count)
                {
                    AddCampList();
                }
                _CampInfos[count++].reset(info);
            }
        }
        if (count <= 8)
        {
            m_CampDrager.enabled = false;
            _LockCampList = true;
            SpringPanel _spring = m_CampContainer.GetComponent<SpringPanel>();
            if (_spring != null)
            {
                _spring.target = Vector3.one;
                _spring.enabled = true;
            }
        }
        else
        {
            _LockCampList = false;
            m_CampDrager.enabled = true;
        }
        for (int i = count; i < _CampInfos.Count; i++)
        {
            _CampInfos[i].reset((Unit)null);
        }
    }

    //增加一个图标
    private void AddCampList()
    {
        // Places cells in a grid of four columns, 82 apart horizontally and 104 apart vertically,
        // starting from (-126, 70). For example, the sixth cell (Count 5) lands in column 1, row
        // 1, at (-44, -34, -100).
        GameObject target = (GameObject)Instantiate(m_CampUnit);
        target.SetActive(true);
        target.transform.parent = m_CampContainer;
        target.transform.localScale = Vector3.one;
        // Reads Count before the Add below, so the new cell takes the next free grid position.
        target.transform.localPosition = new Vector3(-126 + _CampInfos.Count % 4 * 82, 70 - _CampInfos.Count / 4 * 104, -100);

        _SoldierInfo info = new _SoldierInfo(target.transform);
        _CampInfos.Add(info);
    }

    #region UI响应

    /// <summary>
    /// A tap asks the server to add the hero to the invasion (+1) or remove it (-1). The rows are
    /// only redrawn through later events such as GUI_BATTLE_REFRESHHERO.
    /// </summary>
    private void HeroStateChanage(object arg)
    {
        Logger.LogInfo("HeroStateChanage");
        _HeroInfo hero = _HeroInfos[(int)arg];
        if (_HeroInfos[(int)arg].info.isInvade())
        {
            GameData.Invade.RequestInvadeUnitIncrease(hero.info, -1);
        }
        else
        {
            GameData.Invade.RequestInvadeUnitIncrease(hero.info, 1);
        }
    }

    public void ShowBuyLeaderShip(object arg)
    {
        GUISystem.Open("GUIBuyLeaderShip");
    }

    private void ShowBlacklist(object arg)
    {
        GUISystem.Open("GUIBlackList");
    }

    private void ToArmy(object arg)
    {
        GUISystem.Open("GUIArmy");
    }

    #endregion

    /// <summary>
    /// Returns the flag from the last ResetCost rather than checking again.
    /// </summary>
    public bool IsCostEoungh()
    {
        return _IsLeaderShipEnough;
    }

    /// <summary>
    /// Reads the hero slots directly rather than the displayed rows. Returns true when any hero in
    /// slots 0 to 8 is invading, or when the invasion army's unit count is nonzero.
    /// </summary>
    public bool CheckCanGoBattle()
    {
        for (int i = 0; i < 9; i++)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info != null && info.isInvade())
            {
                return true;
            }
        }

        if (GameData.Invade.InvadeArm.GetArmNum() != 0)
        {
            return true;
        }
        return false;
    }

    //开始远征
    private void ComfirmStartCopy()
    {
        GameData.Copy.RequestCopyPlay();
    }

    private void ConfirmStartMatch()
    {
        GameData.Invade.RequestMatchLootInvade();
    }

    private void ConfirmStartRevenge()
    {
        GDInvade invade = GameData.Invade;
        GameData.Invade.RequestMatchRevengeInvade(invade.targetUID,
                                                  invade.battleType,
                                                  invade.idEx,
                                                  invade.reportID);
    }

    /// <summary>
    /// While the safe-system buff has time left, match and revenge starts wait behind message 40
    /// and run only from its confirm callback; otherwise they start at once. Other modes do nothing
    /// here.
    /// </summary>
    private void CheckSafe()
    {
        if (GameData.UserInfo.GetBuffRemainTime(GDUserInfo.IDX_buffsafesys) > 0)
        {
            if (GameData.Invade.battleMode == GDInvade.modeMatch)
            {
                GameData.Message.OpenMessage(40, null, ConfirmStartMatch);
            }
            else if (GameData.Invade.battleMode == GDInvade.modeRevenge)
            {
                GameData.Message.OpenMessage(40, null, ConfirmStartRevenge);
            }
        }
        else
        {
            if (GameData.Invade.battleMode == GDInvade.modeMatch)
            {
                ConfirmStartMatch();
            }
            else if (GameData.Invade.battleMode == GDInvade.modeRevenge)
            {
                ConfirmStartRevenge();
            }
        }
    }

    /// <summary>
    /// The checks run in order: leadership, then a chosen hero or unit (otherwise message 16), then
    /// at least 4 energy except in copy and siege modes (otherwise message 923 and the stamina
    /// shop). Only after all three pass does battleMode pick the request; a mode outside the listed
    /// cases does nothing.
    /// </summary>
    private void GoBattle(object arg)
    {
        if (!_IsLeaderShipEnough)
        {
            ShowBuyLeaderShip(0);
            return;
        }
        if (!CheckCanGoBattle())
        {
            GameData.Message.OpenMessage(16);
            return;
        }

        GDInvade invade = GameData.Invade;
        if (invade.battleMode != GDInvade.modeCopy && invade.battleMode != GDInvade.modeSiege
            && GameData.UserInfo.getInt(GDUserInfo.IDX_energy) < 4)
        {
            GameData.Message.OpenMessage(923);
            GUISystem.Open("GUIBuyStamina");
            return;
        }

        switch (GameData.Invade.battleMode)
        {
            case GDInvade.modeCopy:
                // With the friend UI switch on, starting the copy is handed to the
                // GUI_FRIENDSUPPORT_GET event instead of being requested here.
                if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Friend))
                {
                    EventSystem.PushEvent("GUI_FRIENDSUPPORT_GET");
                }
                else
                {
                    ComfirmStartCopy();
                }
                break;
            case GDInvade.modeMatch:
                CheckSafe();
                break;
            case GDInvade.modeRevenge:
                CheckSafe();
                break;
            case GDInvade.modeSuppress:
                GameData.Invade.RequestMatchSuppressInvade(invade.targetUID, invade.suppressName, 
                    invade.battleType,
                    invade.idEx);
                break;
            case GDInvade.modeRevolt:
                GameData.Invade.RequestMatchRevoltInvade(invade.targetUID, invade.battleType, invade.idEx,
                               invade.cityID);
                break;
            case GDInvade.modeStrike:
                GUISystem.Open("GUIFindOpponet");
                break;
            case GDInvade.modeSiege:
                GameData.League.Battle.RequestSiege();
                break;
        }
    }

    /// <summary>
    /// Match mode alone shows the search button and blacklist and hides the battle button, with
    /// m_SearchCost showing current energy. Each other listed mode shows the battle button with its
    /// own label.
    /// </summary>
    private void RefreshButtons()
    {
        switch (GameData.Invade.battleMode)
        {

            case GDInvade.modeCopy:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_pve");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
            case GDInvade.modeMatch:
                m_SearchCost.text = GameData.UserInfo.getInt(GDUserInfo.IDX_energy).ToString();
                m_BattleAction.gameObject.SetActive(false);
                m_SearchAction.gameObject.SetActive(true);
                m_ShowBlackList.gameObject.SetActive(true);
                break;
            case GDInvade.modeRevenge:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_rev");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
            case GDInvade.modeSuppress:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_sup");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
            case GDInvade.modeRevolt:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_rlt");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
            case GDInvade.modeStrike:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_str");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
            case GDInvade.modeSiege:
                m_BattleAction.gameObject.SetActive(true);
                m_BattleAction.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("battle_sie");
                m_SearchAction.gameObject.SetActive(false);
                m_ShowBlackList.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Applies the same leadership and selection checks as GoBattle, without the energy check. It
    /// then stores the target in GameData.Invade, switching battleMode to suppress with a direct
    /// battle type and idEx -1, and sends the request from those stored values.
    /// </summary>
    private void ToSuppress(int uid, string name)
    {
        if (!IsCostEoungh())
        {
            ShowBuyLeaderShip(0);
            return;
        }
        if (!CheckCanGoBattle())
        {
            GameData.Message.OpenMessage(16);
            return;
        }

        GDInvade invade = GameData.Invade;
        invade.targetUID = uid;
        invade.suppressName = name;
        invade.idEx = -1;
        invade.battleMode = GDInvade.modeSuppress;
        invade.battleType = GDInvade.BattleType_Direct;

        GameData.Invade.RequestMatchSuppressInvade(invade.targetUID, invade.suppressName,
                                                   invade.battleType,
                                                   invade.idEx);
    }

    private void BuyStamina(object arg)
    {
        GUISystem.Open("GUIBuyStamina");
    }
}
