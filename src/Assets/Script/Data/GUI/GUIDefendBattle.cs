/*
 * Runs the defend-battle screen. In the tactic phase it lists heroes and tactic-capable arms, and
 * releasing a press puts a unit on the selected matrix or takes one off one of four arrange slots.
 * In the fight phase a press picks the unit to generate, and bombs are shown. EventSystem
 * callbacks only set flags or store a matrix object, and Update does the rebuild on the next
 * frame, so several events in one frame cause one rebuild. A drag on the warrior panel sets a flag
 * that swallows the next release, so scrolling neither places nor removes a unit.
 */
using UnityEngine;
using System.Collections;

public class GUIDefendBattle : GUIUnitSelectBase {

    public AudioClip m_AudioPutWarrior;

    public Transform[] m_ArrangeUnits;
    public UIButton m_ArrangeClose;
    public UILabel m_ArrangeNum;
    public TweenPosition m_SliderWindow;
    public UILabel m_PopulationLabel;

    public UIButton m_Return;
    public UIButton m_BeginFight;
    public UIButton m_Shop;

    public TweenAlpha _TacticTween;
    public TweenAlpha _FightTween;
    public TweenAlpha _BombTween;
    public TweenAlpha _ExSkillTween;
    public TweenAlpha _WarriorTwwen;

    bool _BePressed = false;
    bool _ArrangeOpen = false;
    int _OriginTactics = 0;
    int _OriginTacticsState = 0;
    int _CurrentTactics = 0;
    int _CurrentTacticsState = 0;
    Color32 _SelectColor;

    bool _BeDrag = false;

    /// <summary>
    /// One entry per arrange slot. Start reads m_ArrangeUnits[0..3], so the inspector array needs
    /// at least four transforms.
    /// </summary>
    _UnitInfo[] _ArrangeUnits = new _UnitInfo[4];

    MatrixObject _SelectMat;
    bool _RefreshUnit_Open = false;
    bool _RefreshMatrix_Open = false;
    /// <summary>
    /// Matrix object from the latest GUI_WARRIORARRANGE_REFRESHMATRIX event; a later event in the
    /// same frame overwrites it, and _RefreshMatrix consumes and clears it.
    /// </summary>
    MatrixObject _RefreshMatrix_Obj =  null;

    GameLevel_Defend _GameLevel;

    /// <summary>
    /// Until GAMELEVEL_FINISHLOAD arrives, refresh-unit events rebuild the list silently, so
    /// filling the list during loading plays no put-warrior sound.
    /// </summary>
    bool _FinishLoad = false;

    public UILabel _ArmNum;
    public UILabel _DefendValue;
    public UILabel _DefendLevel;

    public UIButton m_ChangeSpeed;
    public UISprite m_SpeedIcon;

    public GameObject _ShopForm;

	// Use this for initialization
	void Start () {
        _GameLevel = (GameLevel_Defend)MainProcedure.GetGameLevel();
        _ArrangeOpen = false;
        
        for (int i = 0; i < 4; ++i) {
            _ArrangeUnits[i] = new _UnitInfo(m_ArrangeUnits[i]);
            // Arrange slots use BePressedEX, so a release there removes a unit instead of adding
            // one. The slot itself is the press argument, which BePressedEX casts to _WarriorInfo.
            _ArrangeUnits[i].button.onPress += BePressedEX;
            _ArrangeUnits[i].button.onPressArg = _ArrangeUnits[i];
        }

        m_BeginFight.onClick = BeginFight;
        m_Return.onClick = Return;
        m_Shop.onClick = OpenShop;
        m_ChangeSpeed.onClick = SetGameSpeed;
        // Any movement of the warrior panel marks a drag, which the next release handler consumes
        // and then ignores.
        m_WarriorContainer.GetComponent<UIDraggablePanel>().onMove += CancelPress;

        EventSystem.NotifyEvent("GUI_DEFENDBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.NotifyEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_FINISHLOAD", OnEvent);
        EventSystem.NotifyEvent("DEFEND_BEGIN_FIGHT", OnEvent);
        EventSystem.NotifyEvent("DEFEND_ATK_DEAD", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
        EventSystem.NotifyEvent("REFRESH_DEFEND_ARM", OnEvent);
        EventSystem.NotifyEvent("GUI_DEFEND_REFRESHBOMB", OnEvent);

        _RefreshMatrix_Open = false;

        // Builds the list at once rather than waiting for the next frame.
        InitializeUints();
	}

    void OnEnable() {
    }

    void OnDisable() {
    }

    void OnDestroy() {
        EventSystem.RemoveEvent("GUI_DEFENDBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.RemoveEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_FINISHLOAD", OnEvent);
        EventSystem.RemoveEvent("DEFEND_BEGIN_FIGHT", OnEvent);
        EventSystem.RemoveEvent("DEFEND_ATK_DEAD", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
        EventSystem.RemoveEvent("REFRESH_DEFEND_ARM", OnEvent);
        EventSystem.RemoveEvent("GUI_DEFEND_REFRESHBOMB", OnEvent);
    }

	// Update is called once per frame
	void Update () {
        // The unit list is rebuilt before the arrange panel, and each step runs only if its flag
        // was set since the last frame.
        RefreshUnit();
        _RefreshMatrix();
	}

    void OnEvent(string evtStr, ArrayList args) {
        switch (evtStr) {
            case "GUI_DEFEND_REFRESHBOMB":
                // Expects args[0] as a BaseInfo and args[1] as a boxed int; other types throw
                // InvalidCastException at the cast.
                BaseInfo baseInfo = (BaseInfo)args[0];
                int num = (int)args[1];
                RefreshBomb(baseInfo, num);
                break;
            case "GAMELEVEL_FINISHLOAD":
                _FinishLoad = true;
                break;
            case "GUI_DEFENDBATTLE_REFRESHUNIT":
                if (_FinishLoad)
                    NGUITools.PlaySound(m_AudioPutWarrior, GameData.Config.getUIVolume());

                _RefreshUnit_Open = true;
                break;
            case "GUI_WARRIORARRANGE_REFRESHMATRIX":
                _RefreshMatrix_Open = true;
                // args[0] may be null, which RefreshMatrix treats as closing the arrange panel.
                _RefreshMatrix_Obj = (MatrixObject)args[0];
                break;
            case "GAMELEVEL_DEFEND_STARTTACTIC":
                // The argument is ignored by BeginTactic. ResetSpeed then returns the game speed
                // and its icon to level 1.
                BeginTactic(0);
                ResetSpeed();
                break;
            case "DEFEND_BEGIN_FIGHT":
                // Clears the guard set by BeginFight, so a later BeginFight can send a new
                // request.
                isRequestBegin = false;
                RefreshArmNum();
                RefreshDefendScore();
                OnBeginFight();
                break;
            case "DEFEND_ATK_DEAD":
                RefreshArmNum();
                break;
            case "GUI_USERINFO_DAILY":
                RefreshDefendScore();
                break;
            case "REFRESH_DEFEND_ARM":
                _RefreshUnit_Open = true;
                break;
        }
    }

    void InitializeUints() {
        RefreshUints(0, null);
    }

    /// <summary>
    /// Fills bomb slots in arm-type order with arms whose type is 4, whose count is positive and
    /// which CanInvade allows. The number filled is passed to ResetBombPanel. Example: if only
    /// types 3 and 7 qualify, slots 0 and 1 are filled and 2 is passed.
    /// </summary>
    protected override void InitializeBomb() {
        int index = 0;
        DefendArmList armlist = GameData.Defend.GetArmList();

        for (int i = 0; i < GDDefend.DEFEND_ARMTYPE_SIZE; ++i) {
            Unit armUnit = armlist.GetUnit(i);
            if (armUnit != null &&
                ((ArmInfo)armUnit.info).getArmType() == 4 &&
                armUnit.num > 0 &&
                armUnit.info.CanInvade())
            {
                _BombInfos[index].Reset(armUnit);
                ++index;
            } 
        }

        ResetBombPanel(index, true);
    }

    /// <summary>
    /// Unselects the previous button and selects the new one. An empty slot returns before
    /// setGenUnit, so the level keeps generating the unit chosen earlier.
    /// </summary>
    protected override void Select(object arg) {
        GameLevel level = MainProcedure.GetGameLevel();
        if (_CurrentButton != null) 
            _CurrentButton.UnSelect();

        _CurrentButton = (_WarriorInfo)arg;
        _CurrentButton.Select();

        if (_CurrentButton.unit == null)
            return;

        level.setGenUnit(_CurrentButton.unit);
    }

    /// <summary>
    /// Fills slots from index: first every hero in hero indices 0–4 with a positive count, then
    /// every arm that CanPutInTactic and CanTactic allow. AddUnit grows the list when index reaches
    /// its count. Arm slots show GetLastNum from the arm's temp, not unit.num. Example: two heroes
    /// and three arms fill slots 0–4, and 5 goes to the base call.
    /// </summary>
    protected override void RefreshUints(int index, UnitList unitList) {
        UnitList heroList = GameData.Defend.GetHeroList();

        for (int i = 0; i < 5; ++i) {
            Unit heroUnit = heroList.GetUnitByIndex(i);
            if (heroUnit != null && heroUnit.num > 0) {
                if (index == _UnitInfos.Count)
                    AddUnit();

                _UnitInfos[index].Reset(heroUnit, true);
                ++index;
            }
        }

        DefendArmList armlist = GameData.Defend.GetArmList();

        for (int i = 0; i < GDDefend.DEFEND_ARMTYPE_SIZE; ++i) {
            Unit armUnit = armlist.GetUnit(i);
            if (armUnit != null && armlist.CanPutInTactic(i) && armUnit.info.CanTactic()) {
                if (index == _UnitInfos.Count)
                    AddUnit();

                _UnitInfos[index].Reset(armUnit, false);
                _UnitInfos[index].SetNum(armlist.GetArmTemp(i).GetLastNum());
                ++index;
            }
        }

        base.RefreshUints(index, unitList);
    }

    void RefreshArmNum() {
        _ArmNum.text = GameData.Defend.GetArmNum().ToString();
    }

    void RefreshDefendScore() {
        _DefendValue.text = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_SCORE).ToString();
    }

    void RefreshUnit() {
        if (_RefreshUnit_Open) {
            InitializeUints();
            _RefreshUnit_Open = false;
        }
    }

    void RefreshMatrix(MatrixObject obj) {
        // No object or no tactic cell clears the selection and slides the arrange panel closed.
        if (obj == null || obj.getTacticCell() == null) {
            _SelectMat = null;
            ShowArrange(false);
            return;
        }

        int population = obj.getTacticCell().GetPlace();
        for (int i = 0; i < 4; ++i) {
            Unit unit = obj.GetUnit(i);
            if (unit != null) {
                // Tag 0 marks a hero, and heroes get true in Reset, as in RefreshUints. Empty
                // positions are reset with null.
                if (unit.info.getTag() == 0)
                    _ArrangeUnits[i].Reset(unit, true);
                else
                    _ArrangeUnits[i].Reset(unit, false);
            }
            else
                _ArrangeUnits[i].Reset(unit, false);
        }
        _SelectMat = obj;
        ShowArrange(true);

        // Shows the cell's place count over 9, e.g. GetPlace() of 4 gives "4/9"; zero or less
        // hides the label.
        if (population > 0) {
            m_PopulationLabel.gameObject.SetActive(true);
            m_PopulationLabel.text = population + "/9";
        }
        else
            m_PopulationLabel.gameObject.SetActive(false);
    }

    void _RefreshMatrix() {
        if (_RefreshMatrix_Open) {
            RefreshMatrix(_RefreshMatrix_Obj);
            _RefreshMatrix_Open = false;
            _RefreshMatrix_Obj = null;
        }
    }

    void ArrangeClose(object arg) {
        GameData.Tactic.UnSelectMatrixObject();
    }

    void ShowArrange(bool show) {
        // Toggle flips the tween direction, so the stored state stops a repeated call with the
        // same value from closing an open panel.
        if (_ArrangeOpen != show) {
            m_SliderWindow.Toggle();
            _ArrangeOpen = show;
        }
    }

    /// <summary>
    /// Does nothing without a selected matrix. A hero (tag 0) is added as itself; an arm is mapped
    /// from its info id to a sid, and that arm temp is added. _CurrentButton must hold a _UnitInfo
    /// for the cast to succeed.
    /// </summary>
    void WarriorAdd() {
        if (_SelectMat != null) {

            Unit info = ((_UnitInfo)_CurrentButton).unit;

            if (info.info.getTag() == 0) {
                _GameLevel.AddHeroUnit(((_UnitInfo)_CurrentButton).unit, _SelectMat);
            } else {
                int sid = DefendArmList.GetSid(info.info.id);
                DefendArmTemp temp = GameData.Defend.GetArmList().GetArmTemp(sid);
                _GameLevel.AddUnit(temp, _SelectMat);
            }
        }
    }

    void WarriorRemove() {
        if (_SelectMat != null) {
            Unit info = ((_UnitInfo)_CurrentButton).unit;

            if (info.info.getTag() == 0) {
                _GameLevel.RemoveHeroUnit(((_UnitInfo)_CurrentButton).unit, _SelectMat);
            } else {
                int sid = DefendArmList.GetSid(info.info.id);
                DefendArmTemp temp = GameData.Defend.GetArmList().GetArmTemp(sid);
                _GameLevel.RemoveUnit(temp, _SelectMat);   
            }
        }
    }

    /// <summary>
    /// While the game runs, only a press acts, by selecting the spawn unit. Otherwise the release
    /// places the unit on the matrix unless a drag happened during the press.
    /// </summary>
    protected override void BePressed(object arg, bool isPress) {
        _BePressed = isPress;
        if (MainProcedure.GetGameLevel().IsGameRunning()) {
            if (isPress)
                Select(arg);
            return;
        }
        _CurrentButton = (_WarriorInfo)arg;

        if (!isPress) {
            if (_BeDrag) {
                _BeDrag = false;
                return;
            }
            WarriorAdd();
        }
    }

    /// <summary>
    /// Same drag rule as BePressed but removes the unit from the matrix. It has no running-game
    /// check.
    /// </summary>
    protected void BePressedEX(object arg, bool isPress) {
        _CurrentButton = (_WarriorInfo)arg;
        _BePressed = isPress;

        if (!isPress) {
            if (_BeDrag) {
                _BeDrag = false;
                return;
            }
            WarriorRemove();
        }
    }

    void CancelPress(Vector3 relative) {
        _BeDrag = true;
    }

    /// <summary>
    /// Blocks repeat requests until DEFEND_BEGIN_FIGHT clears it.
    /// </summary>
    bool isRequestBegin = false;
    void BeginFight(object arg) {
        if (MainProcedure.GetGameLevel().IsGameRunning() || isRequestBegin)
            return;
        // The fight is not started here; OnBeginFight runs only when DEFEND_BEGIN_FIGHT arrives.
        GameData.Defend.RequestPlayDefend();
        isRequestBegin = true;
    }

    void Return(object arg) {
        GameLevel_Defend level = (GameLevel_Defend)MainProcedure.GetGameLevel();
        if (level != null)
            level.Return();
    }

    void OpenShop(object arg) {
        _ShopForm.SetActive(true);
    }

    void OnBeginFight() {
        _DefendLevel.text = GameData.Defend.getDefendId().ToString();

        // Bombs are rebuilt from the arm list each time a fight begins.
        InitializeBomb();

        SetTacticUI(false);
        SetFightUI(true);

        // A null object makes the next _RefreshMatrix close the arrange panel, so it is not left
        // open during the fight.
        _RefreshMatrix_Open = true;
        _RefreshMatrix_Obj = null;

        _GameLevel.StartGame();
    }

    void BeginTactic(object arg) {
        SetFightUI(false);
        SetTacticUI(true);
    }

    void SetTacticUI(bool b){
        _TacticTween.Play(b);
        _WarriorTwwen.Play(b);
    }

    void SetFightUI(bool b){
        _FightTween.Play(b);
        _BombTween.Play(b);
        _ExSkillTween.Play(b);
    }

    public Transform GetUnitTransfrom(int index) {
        // Returns null when the list is empty or the slot is null.
        if (_UnitInfos.Count == 0 || _UnitInfos[index] == null)
            return null;

        return _UnitInfos[index].obj.transform;
    }

    public int GetUnitTag(int index) {
        // Returns -1 when there are no slots; otherwise it gives the tag of that slot's unit info,
        // where 0 means hero.
        if (_UnitInfos.Count == 0)
            return -1;

        return _UnitInfos[index].unit.info.getTag();
    }

    public int GetTacticState() {
        return _CurrentTacticsState;
    }

    void SetGameSpeed(object arg) {
        int level = MainProcedure.GetGameLevel().ChangeGameSpeed();
        // The icon name ends in the speed level, e.g. level 2 gives "UI_ICON_jiasu02".
        m_SpeedIcon.spriteName = "UI_ICON_jiasu0" + level.ToString();
    }

    void ResetSpeed() {
        MainProcedure.GetGameLevel().ResetGameSpeed();
        // Matches the level-1 speed that ResetGameSpeed restores.
        m_SpeedIcon.spriteName = "UI_ICON_jiasu01";
    }
}
