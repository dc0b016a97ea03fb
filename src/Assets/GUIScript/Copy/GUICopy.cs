/*
 * Runs the campaign map screen, where cities on a draggable map each show a resource bar that
 * fills over time while held (cityState 2) or a ransom countdown while lost (cityState 3). Awake
 * wires the buttons, builds one _CityInfo per child of m_CityList and subscribes to the rush
 * event; OnEnable and OnDisable add and remove the other event listeners. Releasing on a city
 * opens the description bar through ShowBar, and the stage buttons then go through SelectStage,
 * which picks the action buttons and fills the description. Collect and ransom requests set
 * _OPType before sending, so the later GUI_COPY_REFRESHCITY event knows which animation or refresh
 * to run. The battle, rush, ransom, attack and wanted handlers index _CityInfos with _CurrentCity,
 * so it has to hold a valid city index when they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICopy : GUIBase
{
    public AudioClip m_AudioGetResource;
    public Effect_New m_EventCity;

    public UIButton m_MapDragger;
    public Transform m_Map;
    public UIButton m_GetResourceOneKey;
    public Transform m_GoldIconTrans;
    public Transform m_JadeIconTrans;
    public GUIResourceBar m_ResourceBar;
    public UILabel m_Stamina;
    public UIButton m_ToLeagueWorld;
    public UIButton m_BuyStamina;

    public Transform m_CityList;

    public GameObject m_PlayerInfo;
    public GameObject[] m_InfomationBar;
    public UILabel m_InfoName;
    public UILabel m_InfoName1;
    public UILabel m_StaminaCost;
    public UISprite[] m_StageBackground;
    public UISpriteAnimation[] m_StageSelect;
    public UIButton[] m_Stage;

    public UIButton m_AtkAttack;
    public UIButton m_AtkWanted;
    public UIButton m_Ransom;
    public UIButton m_StartBattle;
    public UIButton m_Rush;

    public GameObject m_DescriptionBar;
    public UISprite m_DescIcon;
    public UILabel m_DescName;
    public UILabel[] m_DescBoss;
    public UILabel m_DescDesc;
    public UILabel m_DescGoldGet;
    public UILabel m_DescJadeGet;
    public UIButton[] m_DescItems;
    public UISprite[] m_DescItemBKs;
    public UILabel[] m_DescItemNames;
    public UISprite[] m_DescItemIcons;
    public UILabel m_DescResourceGain;
    public UISprite m_DescResourceIcon;

    public GameObject m_FlyTemplate;
    public UILabel m_GetCount;
    public UILabel m_LostCount;

    // DBCID Datas;
    private DBCItem _CityData;
    private DBCItem _CopyData;

    //Status
    private int _OPType = -1;

    /// <summary>
    /// Index of the selected city, or -1 when none is selected. ShowBar sets it, HideBar resets it
    /// to -1, and GetResource also sets it so the refresh event knows which city to animate.
    /// </summary>
    private int _CurrentCity = -1;
    /// <summary>
    /// Stage index chosen by SelectStage. It indexes m_StageSelect and is passed to the city's
    /// per-stage getters for cost, rewards, bosses and items.
    /// </summary>
    private int _CurrentStage;

    private string[] _Difficulty = new string[] { "normal", "hard", "hardest" };

    //Reference
    private List<_CityInfo> _CityInfos = new List<_CityInfo>();
    /// <summary>
    /// Set by the drag handler so that the release ending a drag is not taken as a click. The next
    /// release handler that sees it clears it and returns without acting.
    /// </summary>
    private bool _CancelClick;

    // Use this for initialization.
    void Awake()
    {
        m_BuyStamina.onClick = BuyStamina;
        m_ToLeagueWorld.onClick = ToLeagueWorld;

        m_GetResourceOneKey.onClick = GetResourceOneKey;
        // Dragging empty map space pans the map, and releasing on it closes the description bar
        // through HideBar.
        m_MapDragger.onDrag = MoveMap;
        m_MapDragger.onPress = HideBar;

        m_ResourceBar.delayUpdate = true;

        // Children are looked up as GUICopy_City_0 up to count-1, and i serves as both the list
        // position and the press/drag argument. So _CityInfos[i], the button argument i and
        // GameData.City.getByIndex(i) all refer to the same city.
        for (int i = 0; i < m_CityList.GetChildCount(); i++)
        {
            _CityInfo info = new _CityInfo(m_CityList.FindChild("GUICopy_City_" + i), i);
            _CityInfos.Add(info);
            info.button.onPress = ShowBar;
            info.button.onPressArg = i;
            info.button.onDrag = MoveMap;
            info.button.onDragArg = i;
            // The city's resource bar is its own button, so a release on it collects that city's
            // resource instead of opening the description bar.
            info.resourceBar.GetComponent<UIButton>().onPress = GetResource;
            info.resourceBar.GetComponent<UIButton>().onPressArg = i;
        }

        _CityData = DBCManager.getDBC("City");
        _CopyData = DBCManager.getDBC("Copy");

        for (int i = 0; i < m_Stage.Length; ++i)
        {
            // Each stage button passes its own index to SelectStage as the stage number.
            m_Stage[i].onClick = SelectStage;
            m_Stage[i].onClickArg = i;
        }
        m_AtkAttack.onClick = ToAttack;
        m_AtkWanted.onClick = ToWanted;
        m_StartBattle.onClick = ToCopy;
        m_Ransom.onClick = Ransom;
        m_Rush.onClick = ToRush;

        // Unlike the listeners added in OnEnable, this one is removed only in OnDestroy, so it
        // stays registered while the screen is disabled.
        EventSystem.NotifyEvent("GUI_RUSH_SHOW", OnEvent);
        // When the copy mission's win flag is still false, the flag is set, message 43 is shown
        // with ShowAdvice as its callback, and the support hero is cleared. Otherwise the support
        // hero's player is looked up.
        if (!GameData.Mission.CopyMission.getWin())
        {
            GameData.Mission.CopyMission.SetWin(true);
            GameData.Message.OpenMessage(43, null, ShowAdvice);
            GameData.Friend.supportHero = null;
        }
        else
            ShowFriendWindow();


        RefreshCount();

        // Sets the starting map offset through the one-argument overload, which applies the same
        // clamp but leaves _CancelClick untouched.
        MoveMap(new Vector2(-148, -32));
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_RUSH_SHOW", OnEvent);
    }

    void OnEnable()
    {
        // Runs on every enable, so stamina and city states changed while the screen was hidden are
        // shown again.
        RefreshStamina();
        RefreshCities();

        // The event-city effect shows only while its new-event flag is set; Reset restarts it from
        // the beginning.
        if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventCity))
        {
            m_EventCity.Reset();
            m_EventCity.gameObject.SetActive(true);
        }
        else
            m_EventCity.gameObject.SetActive(false);

        EventSystem.NotifyEvent("GUI_COPY_REFRESHCITY", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);

        EventSystem.NotifyEvent("GUI_SKIP_ENTERINTERFACE", OnEvent);

        EventSystem.NotifyEvent("GUI_LEAGUE_KINGDOMLIST", OnEvent);

        // A pending jump to this screen carries [cityIndex, stageIndex] in an ArrayList. ShowBar
        // is called with isPress false to act like a release and must run before SelectStage,
        // which reads _CurrentCity. Clearing the skip afterwards makes the jump happen once.
        if (GameData.SceneSkip.skipName == "GUICopy" && GameData.SceneSkip.SkipParam != null)
        {
            ArrayList paramlist = (ArrayList)GameData.SceneSkip.SkipParam;

            int index = (int)paramlist[0];
            int count = (int)paramlist[1];

            ShowBar(index, false);
            SelectStage(count);

            GameData.SceneSkip.clear();

        }
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_COPY_REFRESHCITY", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_SKIP_ENTERINTERFACE", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_KINGDOMLIST", OnEvent);
    }

    /// <summary>
    /// Handles the same jump as OnEnable when GUI_SKIP_ENTERINTERFACE arrives while the screen is
    /// already enabled.
    /// </summary>
    void checkSkip()
    {
        if (GameData.SceneSkip.skipName == "GUICopy" && GameData.SceneSkip.SkipParam != null)
        {
            ArrayList paramlist = (ArrayList)GameData.SceneSkip.SkipParam;

            int index = (int)paramlist[0];
            int count = (int)paramlist[1];

            ShowBar(index, false);
            SelectStage(count);

            GameData.SceneSkip.clear();

        }
    }

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_COPY_REFRESHCITY":
                // _OPType 0 flies one icon from the city stored by GetResource, 1 flies icons from
                // every city marked notEmpty and closes the event-city flag, and 3 rebuilds the
                // bar after a ransom. The animations run before RefreshCities, and _OPType goes
                // back to -1 so a later refresh does not replay them.
                if (_OPType == 0)
                {
                    _OPType = -1;
                    CreateFly(_CityInfos[_CurrentCity]);
                    NGUITools.PlaySound(m_AudioGetResource, GameData.Config.getUIVolume());
                }
                else if (_OPType == 1)
                {
                    _OPType = -1;
                    for (int i = 0; i < _CityInfos.Count; i++)
                    {
                        if (_CityInfos[i].notEmpty)
                            CreateFly(_CityInfos[i]);
                    }
                    m_EventCity.gameObject.SetActive(false);
                    GameData.NewEvent.CloseNewEvent(GDNewEvent.eventCity);
                    NGUITools.PlaySound(m_AudioGetResource, GameData.Config.getUIVolume());
                }
                else if (_OPType == 3)
                {
                    _OPType = -1;
                    ShowBar(_CurrentCity, false);
                }

                RefreshCities();
                break;

            case "GUI_USERINFO_REFRESH":
                RefreshStamina();
                RefreshCities();
                break;

            case "GUI_SKIP_ENTERINTERFACE":
                checkSkip();
                break;

            case "GUI_RUSH_SHOW":
                // The rush reply carries a DateTime in args[0]. It is stored with the selected
                // CopyCity object and stage before GUIRush opens.
                GameData.Copy.setRushData(_CityInfos[_CurrentCity].city, _CurrentStage, (DateTime)args[0]);
                GUISystem.Open("GUIRush");
                break;

            case "GUI_LEAGUE_KINGDOMLIST":
                GUISystem.Open("GUILeagueKingdom_World");
                break;
        }
    }

    /// <summary>
    /// Picks the target by resource gain type: 1 flies to the gold icon, 2 to the jade icon; only
    /// these two types have a target. The flying copy starts at the city icon, and on arrival
    /// IconShake pulses the target icon.
    /// </summary>
    void CreateFly(_CityInfo info)
    {
        Transform trans = null;
        string spriteName = null;
        if (info.city.GetResourceGainType() == 1)
        {
            trans = m_GoldIconTrans;
            spriteName = "GoldIcon";
        }
        else if (info.city.GetResourceGainType() == 2)
        {
            trans = m_JadeIconTrans;
            spriteName = "JadeIcon";
        }
        GUIFlyObj flyObj = new GUIFlyObj(m_FlyTemplate, info.icon.transform.position + new Vector3(0, 0, -3000), trans.position + new Vector3(0, 0, -3000));
        flyObj.onFinish = IconShake;
        flyObj.onFinishArg = trans;
        info.PlayEffect();
    }

    /// <summary>
    /// Called once per finished fly. It refreshes the resource bar, rewinds the tween, and aims it
    /// at 1.5 times the starting x and y scale with z kept at 1. Example: from (1,1,1) gives to
    /// (1.5,1.5,1).
    /// </summary>
    void IconShake(object arg)
    {
        m_ResourceBar.JumpRefresh();
        TweenScale tween = ((Transform)arg).GetComponent<TweenScale>();
        tween.ToInit();
        tween.to = new Vector3(1.5f * tween.from.x, 1.5f * tween.from.y, 1);
        tween.onFinished = ShakeAgain;
        tween.Toggle();
    }

    /// <summary>
    /// At the end of a forward play (factor 1) the tween plays back. Once back at 0, another pulse
    /// starts while tweenTimeCount is under 6. Passing a Transform selects the overload below,
    /// which skips JumpRefresh and ToInit, so the bar refreshes only once per fly.
    /// </summary>
    void ShakeAgain(UITweener tween)
    {
        if (tween.tweenFactor == 1)
            tween.Toggle();

        if (tween.tweenFactor == 0 && tween.tweenTimeCount < 6)
            IconShake(tween.transform);
    }

    void IconShake(Transform trans)
    {
        TweenScale tween = trans.GetComponent<TweenScale>();
        tween.to = new Vector3(1.5f * tween.from.x, 1.5f * tween.from.y, 1);
        tween.onFinished = ShakeAgain;
        tween.Toggle();
    }

    void ShowAdvice()
    {
        GameData.Mission.CopyMission.SetWin(true);
        GUISystem.Open("GUIAdvice");
    }

    /// <summary>
    /// Drag handler: it adds the drag delta and clamps x to [-212, 212] and y to [-219, 219].
    /// Example: x 200 dragged by +30 becomes 212. It also sets _CancelClick so the release after
    /// the drag is ignored.
    /// </summary>
    void MoveMap(object arg, Vector2 moved)
    {
        Vector3 pos = m_Map.localPosition;
        pos.x += moved.x;
        pos.y += moved.y;
        if (pos.x > 212)
            pos.x = 212;
        else if (pos.x < -212)
            pos.x = -212;
        if (pos.y > 219)
            pos.y = 219;
        else if (pos.y < -219)
            pos.y = -219;
        m_Map.localPosition = pos;
        _CancelClick = true;
    }
    void MoveMap(Vector2 moved)
    {
        Vector3 pos = m_Map.localPosition;
        pos.x += moved.x;
        pos.y += moved.y;
        if (pos.x > 212)
            pos.x = 212;
        else if (pos.x < -212)
            pos.x = -212;
        if (pos.y > 219)
            pos.y = 219;
        else if (pos.y < -219)
            pos.y = -219;
        m_Map.localPosition = pos;
    }

    /// <summary>
    /// Every city advances its own timer each frame. Only the selected city's true return, meaning
    /// a new minute was reached, refreshes the description bar's resource figure.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < _CityInfos.Count; i++)
        {
            if (i == _CurrentCity)
            {
                if (_CityInfos[i].Update(this))
                    RefreshDescBar();
            }
            else
                _CityInfos[i].Update(this);
        }
    }

    /// <summary>
    /// Reset returns early on null, so a city with no data at that index keeps its previous state.
    /// </summary>
    void RefreshCities()
    {
        for (int i = 0; i < _CityInfos.Count; i++)
            _CityInfos[i].Reset(GameData.City.getByIndex(i));
    }

    private void GetResourceOneKey(object arg)
    {
        // Set before the request so the following GUI_COPY_REFRESHCITY event plays the collect-all
        // animation.
        _OPType = 1;
        GameData.City.RequestGetResourceOneKey();
    }

    /// <summary>
    /// Acts only on release, and not when the release ends a drag. _CurrentCity is set here without
    /// calling Select, only so the refresh event can find the icon to fly from.
    /// </summary>
    void GetResource(object arg, bool isPress)
    {
        if (isPress)
            return;
        if (_CancelClick)
        {
            _CancelClick = false;
            return;
        }
        _OPType = 0;
        _CurrentCity = (int)arg;

        GameData.City.RequestGetResource((int)arg);
    }

    /// <summary>
    /// Moves the highlight from the previous city to this one and swaps the map buttons for the
    /// description bar. Held or neutral cities get stage 0 and tinted stage backgrounds; lost
    /// cities (state 3) get the attacker panel instead.
    /// </summary>
    void ShowBar(object arg, bool isPress)
    {
        if (isPress)
            return;
        if (_CancelClick)
        {
            _CancelClick = false;
            return;
        }
        if (_CurrentCity != -1)
            _CityInfos[_CurrentCity].UnSelect();
        _CurrentCity = (int)arg;
        _CityInfos[_CurrentCity].Select();
        m_DescriptionBar.gameObject.SetActive(true);
        m_GetResourceOneKey.gameObject.SetActive(false);
        m_ToLeagueWorld.gameObject.SetActive(false);

        if (_CityInfos[_CurrentCity].city.cityState != 3)
        {
            SelectStage(0);
            m_InfoName.text = Dic.get("city_city") + _CityInfos[_CurrentCity].city.GetName();
            m_InfomationBar[0].SetActive(true);
            m_InfomationBar[1].SetActive(false);

            // Backgrounds from index 1 up are white up to cityStep and gray beyond it; index 0
            // follows CanBattle. Example: cityStep 1 with three backgrounds leaves [1] white and
            // [2] gray.
            for (int i = 1; i < m_StageBackground.Length; ++i)
            {
                if (i <= _CityInfos[_CurrentCity].city.cityStep)
                    m_StageBackground[i].color = Color.white;
                else
                    m_StageBackground[i].color = Color.gray;
            }

            if (_CityInfos[_CurrentCity].city.CanBattle())
                m_StageBackground[0].color = Color.white;
            else
                m_StageBackground[0].color = Color.gray;
        }
        else
        {
            // SelectStage is not called on this path, so the description uses whatever
            // _CurrentStage was last set to.
            RefreshDescBar();
            m_InfoName1.text = Dic.get("copy_atker") + _CityInfos[_CurrentCity].city.cityAtkerName;
            m_InfomationBar[0].SetActive(false);
            m_InfomationBar[1].SetActive(true);
            SwitchTweenState(3);
        }
        m_PlayerInfo.SetActive(false);
        m_GetCount.transform.parent.gameObject.SetActive(false);

        EventSystem.PushEvent("GUIDE_ONSELECTCITY");
    }

    /// <summary>
    /// Release on empty map restores the overview by undoing ShowBar's visibility changes. Clearing
    /// the selection is skipped when none exists.
    /// </summary>
    void HideBar(object arg, bool isPress)
    {
        if (isPress)
            return;
        if (_CancelClick)
        {
            _CancelClick = false;
            return;
        }

        m_GetCount.transform.parent.gameObject.SetActive(true);

        m_PlayerInfo.SetActive(true);
        m_InfomationBar[0].SetActive(false);
        m_InfomationBar[1].SetActive(false);
        m_DescriptionBar.SetActive(false);
        m_GetResourceOneKey.gameObject.SetActive(true);
        m_ToLeagueWorld.gameObject.SetActive(true);
        SwitchTweenState(0);

        if (_CurrentCity == -1)
            return;
        _CityInfos[_CurrentCity].UnSelect();
        _CurrentCity = -1;
    }

    void RefreshDescBar()
    {
        m_DescIcon.spriteName = _CityInfos[_CurrentCity].city.GetCityImage();
        m_DescName.text = _CityInfos[_CurrentCity].city.GetName();
        m_DescDesc.text = _CityInfos[_CurrentCity].city.GetDesc();
        m_DescGoldGet.text = _CityInfos[_CurrentCity].city.GetGoldGet(_CurrentStage).ToString();
        m_DescJadeGet.text = _CityInfos[_CurrentCity].city.GetJadeGet(_CurrentStage).ToString();

        int j = 0;
        int c = 0;
        // c counts the non-empty boss names, and labels with an empty name are hidden.
        for (; j < m_DescBoss.Length; ++j)
        {
            string name = _CityInfos[_CurrentCity].city.GetBossName(_CurrentStage, j);
            if (name != string.Empty)
            {
                c++;
                m_DescBoss[j].gameObject.SetActive(true);
                m_DescBoss[j].text = Dic.get("copy_boss") + name;
            }
            else
                m_DescBoss[j].gameObject.SetActive(false);

        }

        // Stacks the first c labels 20 units apart, centred on y 0. Example: c=3 gives y 20, 0,
        // -20; c=2 gives 10, -10.
        for (j = 0; j < c; ++j)
            m_DescBoss[j].transform.localPosition = new Vector3(-16, 10 * (c - 1) - 20 * j, -8);

        if (_CityInfos[_CurrentCity].city.GetResourceGainType() == 1)
            m_DescResourceIcon.spriteName = "UI_shangcheng_jinqian";
        else if (_CityInfos[_CurrentCity].city.GetResourceGainType() == 2)
            m_DescResourceIcon.spriteName = "UI_juwai_yu";

        // Shows the stored amount only for a held city (state 2), otherwise "0", followed by the
        // max and the hourly rate in an NGUI green colour tag. Example: 30 stored, max 120, speed
        // 40 gives "30/120 ([00FF00]+40/" plus the hour word and "[-])".
        m_DescResourceGain.text = (_CityInfos[_CurrentCity].city.cityState == 2 ? _CityInfos[_CurrentCity].resource.text : "0") + "/" + _CityInfos[_CurrentCity].city.GetResourceGainMax().ToString() + " ([00FF00]+" + _CityInfos[_CurrentCity].city.GetResourceGainSpeed().ToString() + "/" + Dic.get("hour") + "[-])";

        int[] itemsID = _CityInfos[_CurrentCity].city.GetItemsID(_CurrentStage);
        j = 0;
        // Item ids are read until a -1 or the end of the array. Each id becomes a tooltip item on
        // its slot, and the second loop hides the unused slots.
        for (; j < itemsID.Length; j++)
        {
            if (itemsID[j] == -1)
                break;
            Item item = Item.Gen(0, itemsID[j], 1);
            m_DescItems[j].onClick = ShowTooltip;
            m_DescItems[j].onClickArg = item;
            m_DescItemBKs[j].spriteNameEx = GameData.QualityIcon[item.getQuality()];
            m_DescItemIcons[j].spriteNameEx = item.getIcon();
            m_DescItemNames[j].text = GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]";
            m_DescItemBKs[j].gameObject.SetActive(true);
            m_DescItems[j].gameObject.SetActive(true);
            m_DescItemNames[j].gameObject.SetActive(true);
        }
        for (; j < m_DescItems.Length; j++)
        {
            m_DescItems[j].gameObject.SetActive(false);
            m_DescItemBKs[j].gameObject.SetActive(false);
            m_DescItemNames[j].gameObject.SetActive(false);
        }
    }

    void RefreshStamina()
    {
        // Shows current and max energy as "current/max".
        m_Stamina.text = GameData.UserInfo.getInt(GDUserInfo.IDX_energy).ToString() + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy).ToString();
    }

    void RefreshCount()
    {
        m_GetCount.text = Dic.get("city_geted") + GameData.City.getCaptureCityCount().ToString() + "/" + GameData.City.getCitySize();
        m_LostCount.text = Dic.get("city_lost") + GameData.City.getLostCityCount().ToString() + "/" + GameData.City.getCitySize();
    }

    /// <summary>
    /// The stage highlight currently shown, so it can be hidden when another stage is picked.
    /// </summary>
    private UISpriteAnimation _LastStage;

    void SelectStage(object arg)
    {
        if (_LastStage != null)
            _LastStage.gameObject.SetActive(false);
        _CurrentStage = (int)arg;
        _LastStage = m_StageSelect[_CurrentStage];
        _LastStage.gameObject.SetActive(true);
        m_StaminaCost.text = _CityInfos[_CurrentCity].city.GetStaminaCost(_CurrentStage).ToString();
        // Battle buttons appear only when the city can battle and the stage is unlocked (stage <=
        // cityStep). Held cities get battle plus rush, lost cities get none, and all others get
        // battle only. Example: cityStep 1 with stage 2 chosen hides both buttons.
        if (_CityInfos[_CurrentCity].city.CanBattle() && _CurrentStage <= _CityInfos[_CurrentCity].city.cityStep)
        {
            if (_CityInfos[_CurrentCity].city.cityState == 2)
                SwitchTweenState(2);
            else if (_CityInfos[_CurrentCity].city.cityState == 3)
                SwitchTweenState(3);
            else
                SwitchTweenState(1);
        }
        else
            SwitchTweenState(0);

        RefreshDescBar();
    }

    /// <summary>
    /// States 0 and 3 both hide the two buttons. State 1 shows battle at the origin, and state 2
    /// adds rush 60 units above it.
    /// </summary>
    void SwitchTweenState(int state)
    {
        switch (state)
        {
            case 0:
                m_StartBattle.gameObject.SetActive(false);
                m_Rush.gameObject.SetActive(false);
                break;
            case 1:
                m_StartBattle.gameObject.SetActive(true);
                m_Rush.gameObject.SetActive(false);

                m_StartBattle.transform.localPosition = new Vector3(0, 0, 0);
                break;
            case 2:
                m_StartBattle.gameObject.SetActive(true);
                m_Rush.gameObject.SetActive(true);

                m_StartBattle.transform.localPosition = new Vector3(0, 0, 0);
                m_Rush.transform.localPosition = new Vector3(0, 60, 0);
                break;
            case 3:
                m_StartBattle.gameObject.SetActive(false);
                m_Rush.gameObject.SetActive(false);
                break;
        }
    }

    void ToCopy(object arg)
    {
        // If energy is below this stage's cost, message 923 is shown and the stamina shop opens
        // instead of starting the battle. GoCopy receives the city index, not the CopyCity object.
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_energy) < _CityInfos[_CurrentCity].city.GetStaminaCost(_CurrentStage))
        {
            GameData.Message.OpenMessage(923);
            GUISystem.Open("GUIBuyStamina");
            return;
        }
        GameData.Copy.GoCopy(_CurrentCity, _CurrentStage);
    }

    void ToAttack(object arg)
    {
        // Targets the lost city's attacker in revolt mode before opening the battle screen.
        GameData.Invade.targetUID = _CityInfos[_CurrentCity].city.cityAtkerUID;
        GameData.Invade.cityID = _CityInfos[_CurrentCity].city.cityID;
        GameData.Invade.battleMode = GDInvade.modeRevolt;
        GUISystem.Open("GUIBattle");
    }

    void ToWanted(object arg)
    {
        GUIWanted_SelectLevel wanted;
        GameObject obj = null;
        // SetInfo runs inside the open callback, because the component exists only once the UI
        // object has been created.
        GUISystem.Open("GUIWanted_SelectLevel", objUI =>
        {
            obj = objUI;
            wanted = obj.GetComponent<GUIWanted_SelectLevel>();
            wanted.SetInfo(_CityInfos[_CurrentCity].city.cityAtkerUID, 2, _CityInfos[_CurrentCity].city.cityID,0);
        });
    }

    void ToRush(object arg)
    {
        // When the rush switch is on, only the cooldown is requested, and the rush screen opens
        // later from OnEvent on GUI_RUSH_SHOW. Otherwise message 38 shows the required level.
        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Rush))
        {
            GameData.Copy.RequestRushCD();
        }
        else
        {
            GameData.Message.OpenMessage(38,
                new System.Collections.ArrayList { GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Rush).ToString() } );
        }
    }

    void Ransom(object arg)
    {
        // Set before the request so the refresh event reopens the bar for _CurrentCity with its
        // new state.
        _OPType = 3;
        GameData.Copy.RequestRansom(_CityInfos[_CurrentCity].city.cityID);
    }

    void ShowTooltip(object arg)
    {
        ((Item)arg).tooltip(3);
    }

    void ShowFriendWindow()
    {
        // Does nothing without a support hero; otherwise it searches for that hero's player by
        // username.
        var info = GameData.Friend.supportHero;
        if (info == null)
            return;
        GameData.Friend.RequestSearchPlayer(info.username, 7);
    }
    void ToLeagueWorld(object arg)
    {
        // A league ID of 0 shows message 726. Otherwise the kingdom list is requested, and OnEvent
        // opens the world screen on GUI_LEAGUE_KINGDOMLIST.
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) == 0)
        {
            GameData.Message.OpenMessage(726);
        }
        else
        {
            GameData.League.Kingdom.RequestKingdomList();
        }
    }

    void BuyStamina(object arg)
    {
        GUISystem.Open("GUIBuyStamina");
    }

    //Info
    class _CityInfo
    {
        /// <summary>
        /// Holds the widgets of one city node on the map, its CopyCity data, and the local timers
        /// that drive its resource bar and countdown.
        /// </summary>
        public UIButton button;
        public UISprite icon;

        public UISprite selected;
        public UILabel name;
        public UISlider resourceBar;
        public UILabel resource;
        public UISprite barImage;
        public UISpriteAnimation effect;
        public UISpriteAnimation flag;

        public GameObject obj;
        /// <summary>
        /// Assigned only by Reset, and only when Reset receives a non-null city.
        /// </summary>
        public CopyCity city;

        /// <summary>
        /// Finds the node's child widgets by fixed names. The effect hides itself when its single
        /// play ends.
        /// </summary>
        public _CityInfo(Transform trans, int id)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUICopy_City_Icon").GetComponent<UISprite>();
            selected = trans.FindChild("GUICopy_City_BeSelected").GetComponent<UISprite>();
            resourceBar = trans.FindChild("GUICopy_City_ResourceBar").GetComponent<UISlider>();
            barImage = resourceBar.transform.FindChild("GUICopy_City_BarImage").GetComponent<UISprite>();
            resource = resourceBar.transform.FindChild("GUICopy_City_Resource").GetComponent<UILabel>();
            name = trans.FindChild("GUICopy_City_Name").GetComponent<UILabel>();
            effect = trans.FindChild("GUICopy_City_Effect").GetComponent<UISpriteAnimation>();
            flag = trans.FindChild("GUICopy_City_Flag").GetComponent<UISpriteAnimation>();
            effect.onEndPlayOnce = EndPlayEffect;
        }

        /// <summary>
        /// Seconds counted toward the held city's resource, seeded from getElsapedTime in Reset and
        /// advanced by real time in Update.
        /// </summary>
        float _ResourceTimer;
        /// <summary>
        /// realtimeSinceStartup at the previous Update, used to measure the elapsed real time
        /// between frames.
        /// </summary>
        float _UpdateTimer;
        /// <summary>
        /// Whole-minute mark that _ResourceTimer must pass before the bar is recomputed.
        /// </summary>
        float _MinCount;
        /// <summary>
        /// Set once a computed amount is non-zero; the collect-all animation reads it to choose
        /// which cities fly an icon.
        /// </summary>
        public bool notEmpty;
        /// <summary>
        /// Keeps the ransom time-up request to one per 10 seconds while the countdown sits at zero.
        /// </summary>
        bool bSendLostTimeUp = false;
        public void Reset(CopyCity city)
        {
            if (city == null)
                return;
            this.city = city;
            icon.spriteName = city.GetIcon();
            selected.spriteName = city.GetIconSelected();
            name.text = city.GetName() + "\n" + city.GetRecommendatoryLevel();
            switch (city.GetResourceGainType())
            {
                case 1:
                    barImage.color = new Color32(255, 192, 0, 255);
                    break;
                case 2:
                    barImage.color = new Color32(0, 224, 0, 255);
                    break;
            }
            if (city.cityState == 2)
            {
                name.color = Color.white;
                resourceBar.gameObject.SetActive(true);
                flag.gameObject.SetActive(true);
                // Example: 125 s elapsed gives _MinCount ceil(2.08) = 3, so the next recompute
                // happens once the timer passes 180 s.
                _ResourceTimer = city.getElsapedTime();
                _UpdateTimer = Time.realtimeSinceStartup;
                _MinCount = Mathf.Ceil(_ResourceTimer / 60);
                RefreshResourceBar();
            }
            else if (city.cityState == 3)
            {
                name.color = Color.red;
                resourceBar.gameObject.SetActive(true);
                flag.gameObject.SetActive(false);
            }
            else
            {
                name.color = Color.white;
                resourceBar.gameObject.SetActive(false);
                flag.gameObject.SetActive(false);
            }
        }

        void RefreshResourceBar()
        {
            int hour = Mathf.FloorToInt(_ResourceTimer / 3600);
            // The gain speed is per hour and counts whole minutes only. Example: 125 s at speed 40
            // gives floor(2 * 40 / 60) = 1. The result is capped at the max before the slider is
            // set to res/max.
            int res = Mathf.FloorToInt(Mathf.Floor(_ResourceTimer / 60) * city.GetResourceGainSpeed() / 60);
            if (res != 0)
                notEmpty = true;
            if (res > city.GetResourceGainMax())
                res = city.GetResourceGainMax();
            resource.text = res.ToString();
            resourceBar.sliderValue = (float)res / (float)city.GetResourceGainMax();
        }

        public void PlayEffect()
        {
            effect.gameObject.SetActive(true);
            // Plays one cycle, after which EndPlayEffect hides the effect again.
            effect.once = true;
        }

        void EndPlayEffect(object arg)
        {
            effect.gameObject.SetActive(false);
        }

        public void Select()
        {
            selected.gameObject.SetActive(true);
        }

        public void UnSelect()
        {
            selected.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns true only when a held city passes a new whole minute, which tells the owner to
        /// refresh the description. A lost city shows its remaining ransom time instead.
        /// </summary>
        public bool Update(MonoBehaviour behaviour)
        {
            if (city.cityState == 2)
            {
                _ResourceTimer += Time.realtimeSinceStartup - _UpdateTimer;
                _UpdateTimer = Time.realtimeSinceStartup;
                if (_ResourceTimer / 60 > _MinCount)
                {
                    _MinCount++;
                    RefreshResourceBar();
                    return true;
                }
                return false;
            }
            else if (city.cityState == 3)
            {
                int time = city.getRemainLostTime();
                if (time > 0)
                {
                    resourceBar.sliderValue = 0;
                    // Each part is zero-padded to two digits. Example: 3725 s gives "01:02:05",
                    // while 100 or more hours keep all their digits.
                    string hour = string.Empty + time / 3600;
                    if (hour.Length == 1)
                        hour = "0" + hour;
                    string minute = string.Empty + time / 60 % 60;
                    if (minute.Length == 1)
                        minute = "0" + minute;
                    string second = string.Empty + time % 60;
                    if (second.Length == 1)
                        second = "0" + second;

                    resource.text = "[ff9c00]" + hour + ":" + minute + ":" + second + "[-]";
                }
                else
                {
                    resource.text = "00:00:00";
                    resourceBar.sliderValue = 0;
                    // At zero, the time-up request is sent once and the flag is cleared 10 s
                    // later. The coroutine runs on the owning MonoBehaviour because this class
                    // cannot start one itself.
                    if (!bSendLostTimeUp)
                    {
                        bSendLostTimeUp = true;
                        GameData.Copy.RequestRansomTimeUp(city.cityID);
                        behaviour.StartCoroutine(ResetRonsomTimeUp());
                    }
                }
            }
            return false;
        }

        IEnumerator ResetRonsomTimeUp()
        {
            yield return new WaitForSeconds(10);
            bSendLostTimeUp = false;
        }
    }
}
