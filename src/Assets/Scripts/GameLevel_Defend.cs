/*
 * Runs a defend level in two modes: a tactic mode, where mouse input selects matrix cells, drags
 * their units between cells and adds or removes units, and a running mode entered through
 * onStartGame. onCreate resets the skill, bullet, impact and AI subsystems and builds the spawn
 * points. Each onTick fires any pending timed event, ticks the three systems, then lets GameTick
 * feed dispatch records from GameData.Defend to those spawn points. The level is won once
 * attackers, records and spawn points are all empty, and lost when a build is destroyed. Both
 * outcomes send the score event, and its response clears the spawn points and the record queue.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameLevel_Defend : GameLevel
{
    /// <summary>
    /// Sets the size of m_DisList and places the spawn points on the last four matrix slots.
    /// </summary>
    public const int MaxDispatchParent = 4;

    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;

    public GameObject _MatrixNote;

    public AudioClip m_EndMission;

    public override string GetUIName()
    {
        return "GUIDefendInLevel";
    }

    /// <summary>
    /// The first element of arg is taken as the loaded UI object; its HUD container gets this
    /// level's camera and is shared by the attack and defend containers.
    /// </summary>
    public override void OnLoadUIFinish(ArrayList arg)
    {
        GameObject obj = null;

        obj = arg[0] as GameObject;
        GUIHudContainer head = obj.GetComponent<GUIHudContainer>();
        head.m_MainCamera = m_Camera;

        m_AtkContainer.SetHudContainer(head);
        m_DefContainer.SetHudContainer(head);
    }

    public override void onCreate()
    {
        endDispatch(false);

        MatrixObject.s_MatrixContainer = m_DefContainer;

        // 逻辑设置
        AI_Trap.s_ShowTrapAwake = true;
        // 逻辑设置

        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);

        GameData.Mission.DefendMission.setAIContainer(m_AtkContainer, m_DefContainer);
        string curCity = GameData.Defend.GetScene();
        ChangeCity(curCity);

        // Spawn point i sits on slot size - 4 + i; with a matrix of 20 slots that is slots 16 to
        // 19.
        for (int i = 0; i < MaxDispatchParent; i++)
        {
            m_DisList[i] = new global::DispatchParent(
                m_MatrixContainer.getMatrixObject(m_MatrixContainer.getMatrixSize() - MaxDispatchParent + i)
                , m_AtkContainer);
        }

        // The selection marker starts hidden, and tactic mode starts on, so mouse input edits the
        // layout until onStartGame.
        _MatrixNote.SetActive(false);

        isTacticRunning = true;
    }

    public override void onStartGame()
    {
        // Leaving tactic mode hides the cells, gives the city its skills from saved tower levels
        // and clears any selection before the mission starts.
        isTacticRunning = false;

        m_MatrixContainer.HideAllMatrix();

        UpGradeCity();

        _MatrixNote.SetActive(false);
        _LockMatrix = null;

        GameData.Mission.DefendMission.onMissionStart(m_MatrixContainer);
    }

    //战术布置完成
    public void StartTactic()
    {
        // Re-entering tactic mode shows the cells, continues the mission, reloads matrix objects
        // and empties the attack container before the event is pushed.
        isTacticRunning = true;

        m_MatrixContainer.ShowAllMatrix();

        GameData.Mission.DefendMission.ContinueMission();

        LoadMatrixObject();

        m_AtkContainer.CleanContainer();
        EventSystem.PushEvent("GAMELEVEL_DEFEND_STARTTACTIC");
    }

    private void LoadMatrixObject()
    {
        // Resetting first leaves this MatrixLoader as the only queued job; onLoadFinish, empty
        // here, is set as the end callback.
        mLoader.reset();
        MatrixLoader craMap = new MatrixLoader(m_MatrixContainer, m_SceneID, 1f, null);
        mLoader.push(craMap);
        mLoader.endLoad = onLoadFinish;
        mLoader.action(mBackIndex);

    }

    private void UpGradeCity()
    {
        // The city is the first AI of the matrix city object, the same AI GetFinalTarget returns.
        AIObject city = m_MatrixContainer.getMatrixCity().getAI(0);

        // 添加技能
        for (int i = 0; i < 3; i++)
        {

            // Three consecutive tower levels map onto three consecutive skill types; for example i
            // = 2 reads TOWER_LEVEL_START + 2 and adds skill TYPE_ANTI_ARM + 2.
            int num = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL_START + i);
            city.addSkill((int)enSkillType.TYPE_ANTI_ARM + i, num);
        }

        int num4 = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_LEVEL);
        city.addSkill((int)enSkillType.TYPE_DEFEND, num4);
    }



    public override void onTick()
    {
        // The timer runs on real time, which Unity's time scale does not change. Set at 100 s with
        // a duration of 3, it fires on the first tick at or after 103 s. Both fields go back to -1
        // before the handler, so it fires once.
        if (_EventTime != -1 && Time.realtimeSinceStartup - _BeginTime >= _EventTime)
        {
            _EventTime = -1;
            _BeginTime = -1;
            onTimeOver();
        }


        // These systems tick even when the game is not running; only GameTick checks
        // IsGameRunning.
        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();

        GameTick();
    }

    private void GameTick()
    {
        if (!IsGameRunning())
        {
            return;
        }

        // GameWin does not return from this method, so the rest of this tick still runs.
        if (CheckWin())
        {
            GameWin();
        }

        GameData.Mission.DefendMission.TickCoolTime(Time.deltaTime);
        AngryTick();
        TickDump();

        for (int i = 0; i < MaxDispatchParent; i++)
        {
            m_DisList[i].OnTick();
        }

        // Only one record is held at a time. It is fetched on one tick and pushed on a later tick,
        // once the mission cool time is past its StartTime.
        if (m_CurrentRec != null)
        {
            if (m_CurrentRec.get("StartTime").floatVal() < GameData.Mission.DefendMission.getCoolTime())
            {
                int pushPos = 0;
                for (int i = 0; i < MaxDispatchParent; i++)
                {
                    // Fields Pos0 to Pos3 pick the spawn points; with Pos1 = 1 and Pos3 = 1, the
                    // same record goes to points 1 and 3, and any other value skips that point.
                    pushPos = m_CurrentRec.get("Pos" + i.ToString()).intVal();
                    if (pushPos == 1)
                    {
                        m_DisList[i].Push(m_CurrentRec);
                    }
                }
                // Clearing the held record lets the next tick fetch the following record.
                m_CurrentRec = null;
            }
        }
        else
        {
            // With the queue empty, m_CurrentRec stays null, which CheckWin needs before it can
            // report a win.
            if (GameData.Defend.isRecEmpty())
            {
                return;
            }
            m_CurrentRec = GameData.Defend.GetNextDispatchRec();
        }
    }

    /// <summary>
    /// True only when no attacker is alive, no record is held or queued and no spawn point still
    /// has units.
    /// </summary>
    public bool CheckWin()
    {
        if (m_AtkContainer.GetCount() > 0)
        {
            return false; // 本批AI还未死完
        }

        if (m_CurrentRec != null || !GameData.Defend.isRecEmpty())
        {
            return false; // 数据记录未吐完
        }

        for (int i = 0; i < MaxDispatchParent; i++)
        {
            if (m_DisList[i].GetUnitCount() > 0)
            {
                return false; // 发兵口字兵未吐完
            }
        }

        return true;
    }

    public override void onStopGame()
    {

    }

    public override void onDestroy()
    {

    }

    // DEFEND
    private bool isTacticRunning;

    /// <summary>
    /// The selected cell, set only through selectMatrixObject.
    /// </summary>
    private MatrixObject _LockMatrix;
    /// <summary>
    /// True only while units of the selected cell are being dragged.
    /// </summary>
    private bool _BeginDrag;

    // 射线
    public override void onMouseDown()
    {
        // A drag starts only on a second press over the already selected cell whose tactic cell
        // has GetPlace() above 0; any other drag moves the camera.
        if (isTacticRunning)
        {
            MatrixObject mat = hitMatrix();
            if (_LockMatrix != null && mat == _LockMatrix)
            {
                if (mat.getTacticCell().GetPlace() > 0)
                {
                    _BeginDrag = true;
                }
            }
        }

        // TrackEnd is called on every press, in either mode.
        TrackEnd();
    }

    public override void onMouseStationary()
    {
        ThrowAI();
    }

    public override void onMouseUp()
    {
        // Clicking the selected cell deselects it, a cell with ID 0 or more becomes the selection,
        // and a negative ID or a miss clears both selection and drag.
        if (isTacticRunning)
        {
            MatrixObject mat = hitMatrix();
            if (mat != null)
            {
                if (mat.ID >= 0)
                {
                    if (_LockMatrix == mat)
                    {
                        selectMatrixObject(null);
                        _BeginDrag = false;
                    }
                    else
                    {
                        selectMatrixObject(mat);
                    }
                }
                else
                {
                    selectMatrixObject(null);
                    _BeginDrag = false;
                }
            }
            else
            {
                selectMatrixObject(null);
                _BeginDrag = false;
            }
        }

        // While the game runs, a release also tries to spawn the chosen unit.
        if (IsGameRunning())
        {
            ThrowAI();
        }
    }

    public override void onMouseDrag(Vector2 delta)
    {
        // While dragging, the cell's AIs follow the terrain hit point on the x and z axes.
        if (_BeginDrag && _LockMatrix != null && _LockMatrix.getAICount() > 0)
        {
            RaycastHit hit = new RaycastHit();
            if (GetStaticPos(out hit, mTerrainMask))
            {
                _LockMatrix.changeAIsPosition(new Vector2(hit.point.x, hit.point.z));
            }
        }
        else
        {
            m_Camera.GetComponent<CameraMain>().move(delta);
        }
    }

    public override void onMouseDragEnd()
    {
        // The AIs go back to their cell positions first. A release over a cell with ID 0 or more
        // swaps the two cells and selects the target, and the drag ends in every case.
        if (_BeginDrag && _LockMatrix != null)
        {
            _LockMatrix.resetAIsPostion();

            MatrixObject mat = hitMatrix();
            if (mat != null && mat.ID >= 0)
            {
                if (SwapMatrix(_LockMatrix, mat))
                {
                   selectMatrixObject(mat);
                }
            }

            _BeginDrag = false;
        }
    }

    public override void onScaleCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().scale(delta);
    }

    public override void onPitchCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().pitch(delta);
    }

    public override void onDirectionCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().direction(delta);
    }

    /// <summary>
    /// Casts a ray from the mouse through the camera, up to 100 units on layer 11. It returns the
    /// MatrixObject on the collider that was hit, or null.
    /// </summary>
    private MatrixObject hitMatrix()
    {
        RaycastHit hit;
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(mousePosition);
        LayerMask mask = 1 << 11;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, mask.value))
        {
            GameObject obj = hit.collider.gameObject;
            return obj.GetComponent<MatrixObject>();
        }

        return null;
    }

    /// <summary>
    /// Checks both directions, so each cell's contents must be allowed in the other cell's place.
    /// </summary>
    public bool SwapMatrix(MatrixObject fromMat, MatrixObject toMat)
    {
        if (!CheckCanSwap(fromMat, toMat))
        {
            return false;
        }
        if (!CheckCanSwap(toMat, fromMat))
        {
            return false;
        }
        // The cells trade array positions, then each takes the slot number of its new index.
        int fromSlot = fromMat.getTacticCell().slot;
        int toSlot = toMat.getTacticCell().slot;
        int i;
        TacticInfo info = m_MatrixContainer.tacticInfo;
        TacticCell c_temp = info.cells[fromSlot];
        info.cells[fromSlot] = info.cells[toSlot];
        info.cells[toSlot] = c_temp;
        info.cells[fromSlot].slot = fromSlot;
        info.cells[toSlot].slot = toSlot;
        // The states are swapped back, so each state stays with its slot while the units move; if
        // slot 3 is ENEMY, whatever cell lands at slot 3 is ENEMY.
        i = info.cells[fromSlot].state;
        info.cells[fromSlot].state = info.cells[toSlot].state;
        info.cells[toSlot].state = i;
        info.cells[fromSlot].Change();
        info.cells[toSlot].Change();
        refreshMatrixObject(info.cells[fromSlot].slot);
        refreshMatrixObject(info.cells[toSlot].slot);
        return true;
    }

    /// <summary>
    /// Restricts only moves into an ENEMY cell, judged by the source's first unit. An empty first
    /// unit passes. Tag TYPE_ARM_0 or TYPE_ARM_2, or TYPE_ARM_1 with arm type TYPE_0, shows message
    /// 2003 and returns false; everything else returns true.
    /// </summary>
    private bool CheckCanSwap(MatrixObject fromMat, MatrixObject toMat)
    {
        TacticCell fromCell = fromMat.getTacticCell();
        TacticCell toCell = toMat.getTacticCell();
        if (toCell.state == (int)enMatrixObjectState.ENEMY)
        {
		    Unit toFist=fromCell.units[0];
            if (toFist == null)
            {
                return true;
            }
			if(toFist!=null)
            {
                if (toFist.info.getTag() == (int)enUnitTag.TYPE_ARM_0 || toFist.info.getTag() == (int)enUnitTag.TYPE_ARM_2)
                {
                    GameData.Message.OpenMessage(2003, null);			
                    return false;
                }                
            }
            if (toFist.info.getTag() == (int)enUnitTag.TYPE_ARM_1)
            {
                ArmInfo armInfo = toFist.info as ArmInfo;
                if (armInfo.getArmType() == (int)enUnitArmType.TYPE_0)
                {
                    GameData.Message.OpenMessage(2003, null);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The marker follows the selection: it moves to the cell's position, or hides when the
    /// selection is null.
    /// </summary>
    public override void selectMatrixObject(MatrixObject mat)
    {
        _LockMatrix = mat;
        m_MatrixContainer.selectMatrix(_LockMatrix);

        if(_LockMatrix == null)
        {
            _MatrixNote.SetActive(false);
        }
        else
        {
            _MatrixNote.SetActive(true);
            _MatrixNote.transform.position = _LockMatrix.transform.position;
        }
    }

    /// <summary>
    /// The checks run in this order. One of the four unit slots must be free or already hold the
    /// same info, or message 2002 is shown. Places must total at most 9, so a cell at 7 with a unit
    /// of 3 is refused with 2001. An ENEMY cell gets 2003.
    /// </summary>
    public void AddUnit(DefendArmTemp d, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();
        Unit u = d.GetArmUnit();

        bool flag = false;
        for (int i = 0; i < 4; i++)
        {
            if (cell.GetUnit(i) == null)
            {
                flag = true;
                break;
            }
            else if (u.info == cell.units[i].info)
            {
                flag = true;
                break;
            }
        }
        if (flag == false)
        {
            GameData.Message.OpenMessage(2002, null);
            return;
        }
        if (u.info.GetPlace() + cell.GetPlace() > 9)
        {
            GameData.Message.OpenMessage(2001, null);
            return;
        }
        int i2 = cell.state;
        if (i2 == (int)enMatrixObjectState.ENEMY)
        {
            GameData.Message.OpenMessage(2003, null);
            return;
        }

        // One unit leaves the template's count before it is added to the cell, and the slot is
        // redrawn.
        d.PutInTactic(1);
        cell.AddUnit(u.info, 1);
        refreshMatrixObject(cell.slot);
        EventSystem.PushEvent("GUI_DEFENDBATTLE_REFRESHUNIT");
    }

    /// <summary>
    /// Runs no checks; moves one unit from the cell back to the template.
    /// </summary>
    public void RemoveUnit(DefendArmTemp d, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();
        Unit u = d.GetArmUnit();

        cell.RemoveUnit(u.info, 1);
        d.RemoveFromTactic(1);
        refreshMatrixObject(cell.slot);
        EventSystem.PushEvent("GUI_DEFENDBATTLE_REFRESHUNIT");
    }

    /// <summary>
    /// Same checks as AddUnit, but the hero's own count drops by one instead of a template's.
    /// </summary>
    public void AddHeroUnit(Unit u, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();

        bool flag = false;
        for (int i = 0; i < 4; i++)
        {
            if (cell.GetUnit(i) == null)
            {
                flag = true;
                break;
            }
            else if (u.info == cell.units[i].info)
            {
                flag = true;
                break;
            }
        }
        if (flag == false)
        {
            GameData.Message.OpenMessage(2002, null);
            return;
        }
        if (u.info.GetPlace() + cell.GetPlace() > 9)
        {
            GameData.Message.OpenMessage(2001, null);
            return;
        }
        int i2 = cell.state;
        if (i2 == (int)enMatrixObjectState.ENEMY)
        {
            GameData.Message.OpenMessage(2003, null);
            return;
        }

        u.num--;
        cell.AddUnit(u.info, 1);
        refreshMatrixObject(cell.slot);
        EventSystem.PushEvent("GUI_DEFENDBATTLE_REFRESHUNIT");
    }

    /// <summary>
    /// The removed hero goes back to the hero list in GameData.Defend, not to u.num.
    /// </summary>
    public void RemoveHeroUnit(Unit u, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();
        cell.RemoveUnit(u.info, 1);
        UnitList ul = GameData.Defend.GetHeroList();
        ul.IncreaseUnit(u.info, 1);
        refreshMatrixObject(cell.slot);
        EventSystem.PushEvent("GUI_DEFENDBATTLE_REFRESHUNIT");
    }

    
    public override void refreshMatrixObject(int slot)
    {
        m_MatrixContainer.RefreshMatrixObject(slot);
    }

    /// <summary>
    /// Same raycast as hitMatrix, but the hit is also returned so its point can be used to place a
    /// spawn.
    /// </summary>
    public MatrixObject hitMatrixObject(out RaycastHit hit)
    {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(mousePosition);
        LayerMask mask = 1 << 11;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, mask.value))
        {
            GameObject obj = hit.collider.gameObject;
            return obj.GetComponent<MatrixObject>();
        }

        return null;
    }

    public override void onChangeCity(City city)
    {
        LoadEnvironmentByScene(m_SceneID);
    }

    public override MatrixObject getMatrixObject(int index)
    {
        return m_MatrixContainer.getMatrixObject(index);
    }

    //----------------------------------战术相关-----------------------------
    private Unit _GenUnit;

    /// <summary>
    /// The unit ThrowAI spawns.
    /// </summary>
    public override void setGenUnit(Unit u)
    {
        _GenUnit = u;
    }

    //----------------------------------发兵相关-----------------------------
    private void ClearDefAI()
    {
        // Cleans every matrix object; Return calls this before clearing the tactic data.
        for (int i = 0; i < m_MatrixContainer.matrixSize; i++)
        {
            m_MatrixContainer.getMatrixObject(i).Clean();
        }
    }

    public AudioClip m_GenerateATKAISound;

    private void ThrowAI()
    {
        // Needs a chosen unit with a count above 0, a running game and a cell under the mouse.
        if (_GenUnit == null || _GenUnit.num <= 0 || !IsGameRunning())
        {
            return;
        }

        RaycastHit hit;
        MatrixObject m = hitMatrixObject(out hit);
        if (m == null)
        {
           return;
        }

        TacticCell tacCell = m.getTacticCell();

        // 匹诺曹和路德
        if (_GenUnit.info.getTag() == (int)enUnitTag.TYPE_ARM_1)
        {
            ArmInfo armInfo = _GenUnit.info as ArmInfo;
            if (armInfo.getArmType() == (int)enUnitArmType.TYPE_4)
            {
                GenUnit(hit, _GenUnit.info);
                return;
            }
        }
    }

    public override void GenUnit(RaycastHit hit, BaseInfo info)
    {
        GameObject obj=null;

        // Spawns into the defend container at the hit's x and z. The callback pushes the refresh
        // event with the info and -1, then plays the spawn sound at UI volume.
        AIObject.GeneratorAI(m_DefContainer, info, new Vector2(hit.point.x, hit.point.z), delegate(GameObject obj1)
        {
            obj=obj1;
            AIObject ai = obj.GetComponent<AIObject>();

            ArrayList arg = new ArrayList();
            arg.Add(info);
            arg.Add(-1);
            EventSystem.PushEvent("GUI_DEFEND_REFRESHBOMB", arg);

            NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());
            return;
        });
    }

    /// <summary>
    /// Builds a TYPE_ARM_1 info from id and 1, then spawns it in the given container with an empty
    /// callback.
    /// </summary>
    public void GenUnit(int id, CharacterContainer container, Vector2 pos)
    {
        BaseInfo info=null;

        info= BaseInfo.Gen((int)enUnitTag.TYPE_ARM_1, id, 1);

        AIObject.GeneratorAI(container, info, pos, delegate(GameObject obj)
        {
            return;
        });
    }
    //----------------------------------发兵相关-----------------------------

    public override void onLoadFinish()
    {

    }

    public override void onTrackEnd()
    {

    }

    public UnitList GetUnitList()
    {
        return null;
    }

    public void SubmitChange()
    {

    }

    public TacticInfo GetTacticInfo()
    {
        return m_MatrixContainer.tacticInfo;
    }

    /// <summary>
    /// Speed is reset first; with no current mission, the method stops there without stopping the
    /// game.
    /// </summary>
    public override void GameLose()
    {
        ResetGameSpeed();
        if (GameData.Mission.Now == null)
        {
            return;
        }

        StopGame();

        GameData.Mission.DefendMission.LoseMission();
        GameData.Mission.DefendMission.SendScoreEvent();
    }

    /// <summary>
    /// Unlike GameLose, sends only the score event, with no separate mission result call.
    /// </summary>
    public void GameWin()
    {
        StopGame();
        GameData.Mission.DefendMission.SendScoreEvent();
    }

    /// <summary>
    /// The score response clears every spawn point, the record queue and the held record, then
    /// opens the score UI with isWin.
    /// </summary>
    public override void onResScoreEvent(bool isWin)
    {
        for (int i = 0; i < MaxDispatchParent; i++)
        {
            if (m_DisList[i] != null)
            {
                m_DisList[i].Clear();
            }
        }

        GameData.Defend.Clear();
        m_CurrentRec = null;

        ArrayList arg = new ArrayList();
        arg.Add(isWin);
        EventSystem.PushEvent("DEFEND_OPEN_SCORE", arg);
    }

    /// <summary>
    /// Destroying any build loses the level.
    /// </summary>
    public override void onBuildDestroy(GameObject build)
    {
        GameLose();
    }

    public void Return()
    {
        ClearDefAI();
        GameData.Defend.ClearTactic();
        GUISystem.Return();
    }

    //非技能炸弹发兵点1
    private DispatchParent[] m_DisList = new DispatchParent[MaxDispatchParent];
    /// <summary>
    /// The record fetched but not yet pushed; null between records.
    /// </summary>
    private DBCRecord m_CurrentRec;

    //---------------------------------时间处理----------------------------------

    private bool isCameraTrack;

    /// <summary>
    /// Zoom distance saved by OnUseFinalSkill and restored when timer event 3 fires.
    /// </summary>
    private float CameraDistance;
    private Vector3 CameraReturnPos = Vector3.zero;

    /// <summary>
    /// Only event 3 is handled. It restores game speed and camera distance, but only while the game
    /// runs.
    /// </summary>
    public void onTimeOver()
    {
        if (TimerEvent == -1)
        {
            return;
        }
        switch (TimerEvent)
        {
            case 3:
                if (IsGameRunning())
                {
                    ReturnGameSpeed();

                    CameraMain cameraMain = m_Camera.GetComponent<CameraMain>();
                    cameraMain.setDistance(CameraDistance);
                }
                break;
        }
    }

    /// <summary>
    /// A pending event fires at once before it is replaced, so its handler is not skipped.
    /// </summary>
    private void SetTimeEvent(float eventtime, int eventindex)
    {
        if (_EventTime != -1)
        {
            onTimeOver();
        }
        _BeginTime = Time.realtimeSinceStartup;
        _EventTime = eventtime;
        TimerEvent = eventindex;
    }

    /// <summary>
    /// -1 means no timer pending.
    /// </summary>
    private float _EventTime = -1;
    private float _BeginTime = -1;
    private int TimerEvent = -1;
    //---------------------------------时间处理----------------------------------


    public override AIObject GetFinalTarget()
    {
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }

    /// <summary>
    /// Starts a 3 second real-time timer for event 3, saves the distance, zooms to 15 on the AI and
    /// sets time speed to 0.3; onTimeOver later restores speed and distance.
    /// </summary>
    public override void OnUseFinalSkill(AIObject ai)
    {
        SetTimeEvent(3, 3);

        CameraMain cameraMain = m_Camera.GetComponent<CameraMain>();
        CameraReturnPos = m_Camera.transform.position;

        CameraDistance = cameraMain.m_Distance;
        cameraMain.setDistance(15);
        cameraMain.moveToTargetPos(ai.transform.position);
        MainProcedure.SetTimeSpeed(0.3f);

        CameraReturnPos = cameraMain.m_LookAt;
    }

    private static Generator.FinishGenerator ms;
}
