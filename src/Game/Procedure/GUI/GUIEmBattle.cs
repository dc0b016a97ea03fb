/*
 * Lets the player put units into march formations and pick a tactic, with its Qian or Kun state,
 * for a tactic game level. Start wires the buttons and event handlers, builds tactic entries from
 * the heroes' tactic levels and restores the saved tactic and state. Event handlers mostly raise
 * flags, and Update handles each flag once, rebuilding the unit list or the arrange panel for the
 * chosen matrix object. A tap on a listed unit adds it to the selected matrix object and a tap in
 * the arrange panel removes it, unless the press ended a drag. Picking a tactic only previews it,
 * and commit sends it to the game level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIEmBattle : GUIUnitSelectBase
{

    /// <summary>
    /// UI for one tactic entry: its highlight background, its label, one code per hero who knows
    /// the tactic (the lead hero first) and the matching rows of the Tactic table.
    /// </summary>
    class _TacticsInfo
    {
        public UISprite                  background;
        public UILabel                   name;
        public UIButton                  button;
        public GameObject                obj;
        public List<int>                 codes;
        public DBCRecord[]               records;
        /// <summary>
        /// Indexed by tactic state, 0 for the first colour and 1 for the second; these are the same
        /// colours SelectQian, SelectKun and RefreshTacticsAttribute use.
        /// </summary>
        private Color32[]                color = new Color32[2]
        {
            new Color32(0,  148, 255, 255),//天界
            new Color32(224, 106,  26, 255)
        };
        /// <summary>
        /// Needs children with these exact names and a UIButton on the root; the highlight stays
        /// hidden until Select.
        /// </summary>
        public _TacticsInfo(Transform trans)
        {
            background = trans.FindChild("GUIEmbattle_Tactics_Background").GetComponent<UISprite>();
            background.gameObject.SetActive(false);
            name       = trans.FindChild("GUIEmbattle_Tactics_Name").GetComponent<UILabel>();
            obj        = trans.gameObject;
            button     = trans.GetComponent<UIButton>();
        }
        /// <summary>
        /// A null list, or a negative first code, hides the entry; otherwise the list must hold at
        /// least one code, because the label reads codes[0] and records[0].
        /// </summary>
        public void Reset(List<int> codes)
        {
            if (codes != null && codes[0] >= 0)
            {
                this.codes = codes;
                records    = new DBCRecord[codes.Count];
                for (int i = 0; i < codes.Count; ++i) records[i] = DBCManager.getDBC("Tactic").getRecord("id",codes[i].ToString());
                // The level is the code modulo 100, so a code of 1205 shows "Lv.5"; InitTactics
                // compares code / 100 (12 here) with the saved tactic id.
                name.text  = Dic.get(records[0].get("name").strVal()) + " Lv." + codes[0] % 100;
                obj        .SetActive(true);
            }
            else
            {
                obj        .SetActive(false);
            }
        }
        /// <summary>
        /// TacticsState must be 0 or 1, since it indexes the two-entry colour array.
        /// </summary>
        public void Select(int TacticsState)
        {
            background.gameObject.SetActive(true);
            background.color = color[TacticsState];
        }
        public void UnSelect()
        {
            background.gameObject.SetActive(false);
        }
    }
    public AudioClip      m_AudioPutWarrior;

    public Transform[]    m_ArrangeUnits;        //行军调换的部队
    public UIButton       m_ArrangeClose;        //行军调换界面关闭按钮
    public UILabel        m_ArrangeNum;
    public TweenPosition  m_SliderWindow;        //行军界面收缩滑动条
    public UIButton       m_ShowTactics;         //显示阵法列表
    public UIButton       m_Commit;              //确定阵法变化

    public UIButton       m_Qian;                //乾阵按钮
    public UIButton       m_Kun;                 //坤阵按钮

    public Transform[]    m_Tactics;             //阵法
    public TweenPosition  m_TweenTactics;        //阵法滑动窗口
    public UISprite       m_QianIcon;            //乾阵图片
    public UISprite       m_KunIcon;             //坤阵图片
    public UILabel        m_PopulationLabel;
    public UIButton       m_Return;

    public UIDraggablePanel m_TacticsDragger;
    public UILabel[]      m_TacticsAttribute;    //阵法属性
    public UILabel[]      m_TacticsName;         //阵法名称

    public UILabel[]      m_ArmNumCount;         //部队类型统计
    /// <summary>
    /// Four slots, one for each unit that RefreshMatrix reads from the selected matrix object.
    /// </summary>
    _UnitInfo[]           _ArrangeUnits = new _UnitInfo[4]; //用于行军调换
    bool                  _BePressed;
    bool                  _ArrangeOpen;
    int                   _OriginTactics;        //默认的阵法
    int                   _OriginTacticsState;   //默认的阵法状态，0为天界，1为地界
    int                   _CurrentTactics;       //当前选择的阵法
    int                   _CurrentTacticsState;  //当前选择的阵法状态
    Color32               _SelectColor;          //选择的阵法的颜色
    /// <summary>
    /// Set whenever the warrior panel moves, and cleared by the next release, so a drag that ends
    /// on a button neither adds nor removes a unit.
    /// </summary>
    bool                  _BeDrag;               //是否为拖拽
    MatrixObject          _SelectMat;
    _TacticsInfo[]        _TacticsInfos;
    GameLevel_Tactic      _GameLevel;
    /// <summary>
    /// Stays false until the level reports it has finished loading, which keeps unit refreshes
    /// during loading silent.
    /// </summary>
    bool                  _FinishLoad;

    /// <summary>
    /// These flags are set by events and cleared by Update, so repeated events within one frame
    /// lead to a single rebuild.
    /// </summary>
    bool                  _RefreshUnit_Open;     //打开刷新部队列表开启
    bool                  _RefreshMatrix_Open;   //打开刷新行军列表开启
    MatrixObject          _RefreshMatrix_Obj;    //刷新行军的对象

    void Start()
    {
        _GameLevel             = (GameLevel_Tactic)MainProcedure.GetGameLevel();
        _ArrangeOpen           = false;
        _TacticsInfos          = new _TacticsInfo[m_Tactics.Length];
        for (int i = 0; i < m_Tactics.Length; ++i)
        {
            // Only the first four tactic transforms get arrange slots, so m_Tactics needs at least
            // four entries.
            if (i < 4)
            {
                _ArrangeUnits[i]         = new _UnitInfo(m_ArrangeUnits[i]);
                _ArrangeUnits[i].button.onPress   += BePressedEX;
                _ArrangeUnits[i].button.onPressArg = _ArrangeUnits[i];
            }
            _TacticsInfos[i]         = new _TacticsInfo(m_Tactics   [i]);
            _TacticsInfos[i].button.onClick       += SelectTactics;
            _TacticsInfos[i].button.onClickArg     = i;
        }
        // Assignment replaces any existing handler on the return button; the other buttons add
        // their handlers with +=.
        m_Return                     .onClick      = ReturnMain;
        m_ArrangeClose               .onClick     += ArrangeClose;
        m_Commit                     .onClick     += TacticsCommit;
        m_ShowTactics                .onClick     += ShowTactics;
        m_Qian                       .onClick     += SelectQian;
        m_Kun                        .onClick     += SelectKun;
        m_WarriorContainer.GetComponent<UIDraggablePanel>().onMove += CancelPress;
        // InitTactics must run before the selection calls below, because SelectTactics reads the
        // records of entry 0 (the default _CurrentTactics) and then those of the saved tactic.
        InitTactics();
        if (_OriginTacticsState == 0)    SelectQian(null);
        else                             SelectKun (null);
        SelectTactics(_OriginTactics);

        EventSystem.NotifyEvent("GUI_EMBATTLE_REFRESHUNIT",                   OnEvent);
        EventSystem.NotifyEvent("GUI_WARRIORARRANGE_REFRESHMATRIX",           OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_FINISHLOAD",                       OnEvent);
        _RefreshMatrix_Open          = false;
        // Set after _GameLevel is assigned, so the first Update builds the unit list.
        _RefreshUnit_Open            = true;
    }
    /// <summary>
    /// A press only records the button; the release adds that unit to the selected matrix object,
    /// unless a drag happened in between.
    /// </summary>
    protected override void BePressed(object arg,bool isPress)
    {
        _CurrentButton = (_WarriorInfo)arg;
        _BePressed     = isPress;
        if (!isPress)
        {
            if (_BeDrag)
            {
                _BeDrag = false;
                return;
            }
            WarriorAdd();
        }
    }
    /// <summary>
    /// Same press handling for the four arrange slots, except that the release removes the unit.
    /// </summary>
    protected void BePressedEX(object arg, bool isPress)
    {
        _CurrentButton = (_WarriorInfo)arg;
        _BePressed     = isPress;
        if (!isPress)
        {
            if (_BeDrag)
            {
                _BeDrag = false;
                return;
            }
            WarriorRemove();
        }
    }
    void CancelPress(Vector3 relative)
    {
        _BeDrag         = true;
    }
    /// <summary>
    /// 刷新兵种类型数量表
    /// </summary>
    void RefrehNumCount(int tactics)
    {
        // Each label shows "placed/limit" for arm type i + 1, with the limit taken from the lead
        // hero's row, so label 0 pairs GetArmTypeCount(1) with column "Arm1".
        DBCRecord record = _TacticsInfos[tactics].records[0];
        for (int i = 0; i < m_ArmNumCount.Length; ++i)
        {
            m_ArmNumCount[i].text = _GameLevel.GetArmTypeCount(i + 1) + "/" + record.get("Arm" + (i + 1).ToString()).strVal();
        }
    }
    /// <summary>
    /// 刷新阵法属性
    /// </summary>
    void RefreshTacticsAttribute(int tactics,int state)
    {
        // One row per hero record, lead hero first; state 0 shows column v5 and state 1 shows
        // column v7, each in its state colour.
        for (int i = 0; i < _TacticsInfos[tactics].records.Length; ++i)
        {
            m_TacticsName[i].transform.parent.gameObject.SetActive(true);
            DBCRecord record = _TacticsInfos[tactics].records[i];
            if (state == 0)
            {
                m_TacticsName[i].color                 = new Color32(  0, 148, 255, 255);
                m_TacticsAttribute[i].color            = new Color32(  0, 148, 255, 255);
                m_TacticsAttribute[i].text             = Dic.get(record.get("v5").strVal());
            }
            else
            {
                m_TacticsName[i].color                 = new Color32(224, 106,  26, 255);
                m_TacticsAttribute[i].color            = new Color32(224, 106,  26, 255);
                m_TacticsAttribute[i].text             = Dic.get(record.get("v7").strVal());
            }
            // The main or sub prefix is wrapped in NGUI colour tags, so it stays white while the
            // rest of the label takes the state colour.
            m_TacticsName[i].text                      = "[FFFFFF]" + (i == 0 ? Dic.get("tactic_hero_main") : Dic.get("tactic_hero_sub")) + "[-]" + Dic.get(record.get("name").strVal()) + " Lv." + _TacticsInfos[tactics].codes[i] % 100;
            Vector3 pos                                = m_TacticsName[i].transform.localPosition;
            // Shifts the name left by 14 units for each unit of attribute width, so a relative
            // width of 3 puts it at x = 5.
            pos.x                                      = 47 - m_TacticsAttribute[i].relativeSize.x * 14;
            m_TacticsName[i].transform.localPosition  = pos;
        }
        // Rows for missing heroes are hidden, so a tactic with two heroes hides every row from
        // index 2 on.
        for (int i = _TacticsInfos[tactics].records.Length; i < m_TacticsName.Length; ++i)
        {
            m_TacticsName[i].transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Walks the eight tactic slots of the lead hero (units[0]), and each slot where that hero has
    /// a level above zero becomes the next entry, holding one code for every non-null unit with a
    /// level in that slot.
    /// </summary>
    void InitTactics()
    {
        int sceneID      = GameData.Tactic.GetSceneID();
        TacticInfo record = GameData.Tactic.GetTacticInfo(sceneID);
        // If there is no record, the entries keep their prefab state and the saved tactic stays at
        // entry 0 with state 0.
        if (record == null) return;
        if (record.units[0] != null)
        {
            HeroInfo hero = (HeroInfo)record.units[0].info;
            int index     = 0;
            // Any state other than 0 is treated as state 1.
            if (record.getTacticState() == 0) _OriginTacticsState = 0;
            else _OriginTacticsState = 1;
            for (int i = 0; i < 8; ++i)
            {
                int level = hero.tacticLevel[i];
                if (level > 0)
                {
                    List<int> codes = new List<int>();
                    for (int j = 0; j < record.units.Length; ++j)
                    {
                        if (record.units[j] == null) continue;
                        int lvl = ((HeroInfo)(record.units[j].info)).tacticLevel[i];
                        if (lvl > 0)
                        {
                            codes.Add(TacticInfo.GenTacticDBID(i, lvl));
                        }
                    }
                    _TacticsInfos[index].Reset(codes);
                    // The entry whose lead code divided by 100 equals the saved tactic id becomes
                    // the initial selection.
                    if (record.tacitcID == codes[0] / 100)
                    {
                        _OriginTactics = index;
                    }
                    index++;
                }
            }
            // Dragging the tactic list is switched on only when more than four entries are shown.
            if (index > 4) m_TacticsDragger.enabled = true;
            else m_TacticsDragger.enabled = false;
            for (int i = index; i < m_Tactics.Length; ++i)
            {
                _TacticsInfos[i].Reset(null);
            }
         }
    }
    /// <summary>
    /// 刷新部队列表
    /// </summary>
    void Update()
    {
        RefreshUnit();
        _RefreshMatrix();
    }
    /// <summary>
    /// Rebuilds the list from slot 0, using the level's arm units.
    /// </summary>
    void InitializeUints()
    {
        RefreshUints(0, _GameLevel.GetArmUnitList());
    }
    /// <summary>
    /// 屏蔽机关槽
    /// </summary>
    protected override void InitializeBomb()
    {
    }
    /// <summary>
    /// Fills bomb slots in order with arm-type-3 units that have a count above zero, then tells the
    /// panel how many slots were used.
    /// </summary>
    void InitializeTrap()
    {
        int index             = 0;
        UnitList unitList     = _GameLevel.GetTrapUnitList();
        for(int i = 0;i < unitList.GetCount();++i)
        {
            Unit     unit     = unitList.GetUnitByIndex(i);
            if (((ArmInfo)unit.info).getArmType() != 3) continue;
            if (unit     != null && unit.num > 0)
            {
                _BombInfos[index].Reset(unit);
                index          += 1;
            }
        }
        ResetBombPanel(index,true);
    }
    /// <summary>
    /// Lists up to three units from the level's temporary tactic record first, marked with true,
    /// then every unit in the list that has a count and can join a tactic; AddUnit grows the pool
    /// whenever index reaches its size.
    /// </summary>
    protected override void RefreshUints(int index, UnitList unitList)
    {
        int sceneID       = GameData.Tactic.GetSceneID();
        TacticInfo record = _GameLevel.GetTacticTemp();
        if (record == null) return;
        for (int i = 0; i < 3; ++i)
        {
            Unit unit      = record.units[i];
            if (unit != null && unit.num > 0)
            {
                if (index == _UnitInfos.Count) AddUnit();
                _UnitInfos[index].Reset(unit, true);
                index += 1;
            }
        }
        int count = unitList.GetCount();
        for (int i = 0; i < count; ++i)
        {
            Unit unit = unitList.GetUnitByIndex(i);
            if (unit != null && unit.num > 0 && unit.info.CanTactic())
            {
                if (index == _UnitInfos.Count) AddUnit();
                _UnitInfos  [index].Reset(unit,false);
                _UnitInfos  [index].ResetName();
                index += 1;
            }
        }
        // The base class receives the final count, and the arm-type totals are refreshed for the
        // previewed tactic.
        base.RefreshUints(index, unitList);
        RefrehNumCount(_CurrentTactics);
    }
    void RefreshUnit()
    {
        if (_RefreshUnit_Open)
        {
            InitializeUints();
            _RefreshUnit_Open = false;
        }
    }
    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_EMBATTLE_REFRESHUNIT",                   OnEvent);
        EventSystem.RemoveEvent("GUI_WARRIORARRANGE_REFRESHMATRIX",           OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_FINISHLOAD");
    }

    /// <summary>
    /// Sets flags for Update to handle; the unit refresh also reloads the trap slots at once and
    /// plays the placement sound only after loading has finished.
    /// </summary>
    void OnEvent(string evtStr,ArrayList args)
    {
        switch(evtStr)
        {
            case "GAMELEVEL_FINISHLOAD":
                _FinishLoad         = true;
                break;
            case "GUI_EMBATTLE_REFRESHUNIT":
                if (_FinishLoad)
                {
                    NGUITools.PlaySound(m_AudioPutWarrior, GameData.Config.getUIVolume());
                }
                _RefreshUnit_Open         = true;
                InitializeTrap();
                break;
            case "GUI_WARRIORARRANGE_REFRESHMATRIX":
                _RefreshMatrix_Open       = true;
                // args[0] must be a MatrixObject or null; null closes the arrange panel on the
                // next frame.
                _RefreshMatrix_Obj        = (MatrixObject)args[0];
                break;
        }
    }
    /// <summary>
    /// 刷新阵法界面属性
    /// </summary>
    /// <param name="obj">行军对象</param>
    void RefreshMatrix(MatrixObject obj)
    {
        // With no object or no tactic cell, the selection is cleared, so WarriorAdd and
        // WarriorRemove do nothing until a matrix object is chosen again.
        if (obj == null || obj.getTacticCell() == null)
        {
            _SelectMat = null;
            ShowArrange(false);
            return;
        }
        int place   = obj.getTacticCell().GetPlace();
        for (int i = 0; i < 4; ++i)
        {
            Unit unit = obj.GetUnit(i);
            if (unit != null)
            {
                // Units with tag 0 are reset with true; empty positions are reset with a null
                // unit.
                if (unit.info.getTag() == 0)
                {
                    _ArrangeUnits[i].Reset(unit,true);
                }
                else
                {
                    _ArrangeUnits[i].Reset(unit,false);
                }
            }
            else
            {
                _ArrangeUnits[i].Reset(unit, false);
            }
        }
        _SelectMat  = obj;
        ShowArrange(true);
        // A place above zero is shown out of 9, for example "3/9"; otherwise the label is hidden.
        if (place > 0)
        {
            m_PopulationLabel.gameObject.SetActive(true);
            m_PopulationLabel.text      = place + "/9";
        }
        else
        {
            m_PopulationLabel.gameObject.SetActive(false);
        }
    }
    void _RefreshMatrix()
    {
        if(_RefreshMatrix_Open)
        {
            RefreshMatrix(_RefreshMatrix_Obj);
            _RefreshMatrix_Open   = false;
            // The reference is dropped after use, so the next refresh needs a new event.
            _RefreshMatrix_Obj    = null;
        }
    }
    /// <summary>
    /// Only asks the tactic data to deselect; the panel is hidden only when a refresh with null or
    /// no cell reaches RefreshMatrix.
    /// </summary>
    void ArrangeClose(object arg)
    {
        GameData.Tactic.UnSelectMatrixObject();
    }
    void ShowArrange(bool show)
    {
        // Toggle flips the tween each time, so it is called only when the requested state differs
        // from _ArrangeOpen, which keeps the flag and the window in step.
        if (_ArrangeOpen != show)
        {
            m_SliderWindow.Toggle();
            _ArrangeOpen       = show;
        }
    }
    void WarriorAdd()
    {
        if (_SelectMat != null)
        {
            _GameLevel.AddUnit(_CurrentButton.unit, _SelectMat);
        }
    }
    void WarriorRemove()
    {
        if (_SelectMat != null)
        {
            _GameLevel.RemoveUnit(_CurrentButton.unit, _SelectMat);
        }
    }
    /// <summary>
    /// 阵法切换
    /// </summary>
    void SelectQian(object arg)
    {
        m_QianIcon                  .color       = new Color32(0, 148, 255, 255);
        m_KunIcon                   .color       = new Color32(64, 64, 64, 255);
        _CurrentTacticsState                     = 0;
        SelectTactics(_CurrentTactics);
    }
    void SelectKun(object arg)
    {
        m_KunIcon    .color                      = new Color32(224, 106, 26, 255);
        m_QianIcon                  .color       = new Color32(64, 64, 64, 255);
        _CurrentTacticsState                     = 1;
        SelectTactics(_CurrentTactics);
    }
    /// <summary>
    /// 切换下阵法操作
    /// </summary>
    void TacticsCommit(object arg)
    {
        SwitchTactic();
        m_TweenTactics      .Toggle();
    }
    /// <summary>
    /// Sends the lead hero's code and the state to the level, then makes them the origin that
    /// ShowTactics falls back to.
    /// </summary>
    void SwitchTactic()
    {
        _GameLevel           .ChangeTacitcis(_TacticsInfos[_CurrentTactics].codes[0],_CurrentTacticsState);
        _OriginTactics        = _CurrentTactics;
        _OriginTacticsState   = _CurrentTacticsState;
        RefreshTacticsAttribute(_OriginTactics, _OriginTacticsState);

        EventSystem.PushEvent("GUIDE_CHANGETACTIC");
    }
    /// <summary>
    /// 显示阵法选择界面
    /// </summary>
    void ShowTactics(object arg)
    {
        // The checks use exact tween ends, so a tap during the slide does nothing; at 1 the
        // preview goes back to the committed tactic and state before the window toggles.
        if (m_TweenTactics.tweenFactor == 0)
        {
            m_TweenTactics.Toggle();
        }
        else if (m_TweenTactics.tweenFactor == 1)
        {
            if (_OriginTacticsState == 0)    SelectQian(null);
            else                             SelectKun (null);
            SelectTactics(_OriginTactics);
            m_TweenTactics.Toggle();
        }
    }
    /// <summary>
    /// arg is a boxed entry index; the old entry is unselected before the index changes, so only
    /// one highlight is shown.
    /// </summary>
    void SelectTactics(object arg)
    {
        _TacticsInfos     [_CurrentTactics].UnSelect();
        _CurrentTactics                    = (int)arg;
        _TacticsInfos     [_CurrentTactics].Select(_CurrentTacticsState);
        RefreshTacticsAttribute(_CurrentTactics,_CurrentTacticsState);
        RefrehNumCount(_CurrentTactics);

        EventSystem.PushEvent("GUIDE_SELECTTACTIC");
    }
    void ReturnMain(object arg)
    {
        // Clearing the flag silences placement sounds until the next finish-load event.
        _FinishLoad = false;
        _GameLevel.SubmitChange();
    }
    /// <summary>
    /// 返回指定的部队位置
    /// </summary>
    public Transform GetUnitTransfrom(int index)
    {
        // Returns null when the list is empty or the slot is null; index must still be within the
        // list.
        if (_UnitInfos.Count == 0 || _UnitInfos[index] == null) return null;
        return _UnitInfos[index].obj.transform;
    }
    public int GetUnitTag(int index)
    {
        // Returns -1 when no unit slots exist.
        if (_UnitInfos.Count == 0) return -1;
        return _UnitInfos[index].unit.info.getTag();
    }

    public int GetTacticState()
    {
        // The previewed state, which can differ from the committed one until commit.
        return _CurrentTacticsState;
    }
}
