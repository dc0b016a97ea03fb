/*
 * Runs a copy-mission battle level. On create it resets the skill, bullet, impact and AI systems,
 * registers the attack, defend and friend containers with the copy mission, and switches to the
 * mission's city. When loading finishes, a camera track plays, and the end of that track starts
 * either a story or the game. Each tick advances one real-time event timer, the three systems, the
 * cooldown and lose checks, and the inherited angry and dump ticks. Mouse input places the
 * selected unit on the matrix cell under the cursor, following placement rules. Losing, destroying
 * the building and using a final skill each schedule a numbered event that onTimeOver carries out
 * later, and only one event can be pending at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameLevel_Copy : GameLevel
{
    private GUIStory m_Story;

    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;

    public AudioClip m_NextMission;
    public AudioClip m_EndMission;

    public override string GetUIName()
    {
        return "GUICopyInLevel";
    }



    public override void OnLoadUIFinish(ArrayList arg)
    {
        GameObject obj = null;

        // arg[0] must hold the story object and arg[1] the HUD object. The HUD gets the level
        // camera and is shared by all three AI containers.
        obj = arg[0] as GameObject;
        m_Story = obj.GetComponent<GUIStory>();

        obj = arg[1] as GameObject;
        GUIHudContainer head = obj.GetComponent<GUIHudContainer>();
        head.m_MainCamera = m_Camera;

        m_AtkContainer.SetHudContainer(head);
        m_DefContainer.SetHudContainer(head);
        m_FriContainer.SetHudContainer(head);
    }

    public override void onCreate()
    {
        endDispatch(false);

        m_SceneID = GameData.Mission.CopyMission.getSceneID();
        MatrixObject.s_MatrixContainer = m_DefContainer;

        // 逻辑设置
        AI_Trap.s_ShowTrapAwake = false;
        // 逻辑设置

        Attribute.reset("Att_Level");
        // Each system is reset with its level-scoped key before the AI containers are reset and
        // handed to the copy mission.
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer, m_FriContainer);

        GameData.Mission.CopyMission.setAIContainer(m_AtkContainer, m_DefContainer, m_FriContainer);
        string curCity = GameData.Copy.GetCityScene(m_SceneID);
        // onChangeCity below loads the environment for the same m_SceneID that is read here.
        ChangeCity(curCity);    
    }

    public override void onStartGame()
    {

    }

    public override void onTick()
    {
        // realtimeSinceStartup is not scaled by Time.timeScale. For example, an event set with 3
        // at time 10.0 fires on the first tick at or after 13.0.
        if (_EventTime != -1 && Time.realtimeSinceStartup - _BeginTime >= _EventTime)
        {
            // The timer is cleared before onTimeOver runs, so a handler that schedules a follow-up
            // event, as case 0 does with event 2, keeps it.
            _EventTime = -1;
            _BeginTime = -1;
            onTimeOver();
        }

        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();

        GameTick();
        AngryTick();
        TickDump();
    }

    private void GameTick()
    {
        if (!IsGameRunning())
        {
            return;
        }

        // A cooldown at or below zero loses the game. Both lose checks can call GameLose in the
        // same tick.
        if (GameData.Mission.CopyMission.getCoolTime() <= 0)
        {
            GameLose();
        }

        //玩家没兵了，下一波也没兵的话,player输
        if (_StopDispatch && m_AtkContainer != null && m_AtkContainer.GetCount() == 0 && m_FriContainer != null && m_FriContainer.GetCount() == 0)
        {
            GameLose();
        }

        // The cooldown is ticked with scaled deltaTime, so it runs down more slowly while the game
        // speed is reduced.
        GameData.Mission.CopyMission.TickCoolTime(Time.deltaTime);
    }

    public override void onStopGame()
    {

    }

    public override void onDestroy()
    {
        GameData.Invade.onDestroyLevel();
        // Clears the containers that onCreate registered.
        GameData.Mission.CopyMission.setAIContainer(null, null);
    }

    // 射线
    public override void onMouseDown()
    {
        // A press ends any running camera track, and onTrackEnd may then start the story or the
        // game.
        TrackEnd();
    }

    public override void onMouseStationary()
    {
        // Holding still and releasing both call ThrowAI, so one touch can place more than one unit
        // while the unit count allows it.
        ThrowAI();
    }

    public override void onMouseUp()
    {
        ThrowAI();
    }

    public override void onMouseDrag(Vector2 delta)
    {
        m_Camera.GetComponent<CameraMain>().move(delta);
    }

    public override void onMouseDragEnd()
    {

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

    // DEFEND

    public MatrixObject hitMatrixObject(out RaycastHit hit)
    {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(mousePosition);
        // Only layer 11 is tested, up to 100 units from the camera.
        LayerMask mask = 1 << 11;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, mask.value))
        {
            GameObject obj = hit.collider.gameObject;
            // Returns null when the collider that was hit has no MatrixObject.
            return obj.GetComponent<MatrixObject>();
        }

        return null;
    }


    public override void refreshMatrixObject(int slot)
    {
        m_MatrixContainer.RefreshMatrixObject(slot);
    }

    public override void onChangeCity(City city)
    {
        int envi = GameData.Copy.GetCityEnvironment(m_SceneID);
        LoadEnvironmentByID(envi);
    }

    public override void onLoadFinish()
    {
        TrackCamera(0);
        // onTrackEnd acts only while this flag is set, so only the track started here leads to the
        // story or to StartGame.
        isCameraTrack = true;
    }

    public override void onTrackEnd()
    {
        if (!isCameraTrack)
        {
            return;
        }
        if (m_Story.isStoryExsit())
        {
            m_Story.BeginStory();
        }
        else
        {
            StartGame();
        }
        // The flag is cleared so that later track ends return early.
        isCameraTrack = false;
    }

    public override void GameLose()
    {
        // Speed is restored before the null check, so it is restored even when there is no current
        // mission.
        ResetGameSpeed();
        if (GameData.Mission.Now == null)
        {
            return;
        }

        // Event 1 sends the score event three seconds later.
        SetTimeEevent(3, 1);

        GameData.Mission.Now.LoseMission();
        GameData.Mission.Now.StopLevel();
        EventSystem.PushEvent("GUI_ONBATTLE_PLAYLOSEEFFECT");
    }

    public override void onBuildDestroy(GameObject build)
    {
        // Event 0 runs three seconds later. Meanwhile the camera is zoomed to 25 on the building
        // at quarter speed. Event 0 restores the speed but not the camera distance.
        SetTimeEevent(3, 0);

        CameraMain cameraMain = m_Camera.GetComponent<CameraMain>();
        cameraMain.setDistance(25.0f);
        cameraMain.moveToTarget(build);

        MainProcedure.SetTimeSpeed(0.25f);

        GameData.Mission.Now.StopLevel();
        if(GameData.Mission.Now.HasNext())
        {
            NGUITools.PlaySound(m_NextMission, GameData.Config.getUIVolume());
        }
        else
        {
            NGUITools.PlaySound(m_EndMission, GameData.Config.getUIVolume());
        }
    }

    public override void onStoryEnd()
    {
        GameData.Mission.Now.SendScoreEvent();
    }

    public override void onResScoreEvent(bool isWin)
    {       
        // On a loss the GUI returns; on a win the score display is triggered.
        GameData.Mission.Now.onMissionEnd();

        if (!isWin)
        {
            GUISystem.Return();
        }
        else
        {
            EventSystem.PushEvent("GUI_ONBATTLE_PLAYSCORE");
        }
    }

    //---------------------------------时间处理----------------------------------
    private bool isCameraTrack;

    private float CameraDistance;
    private Vector3 CameraReturnPos = Vector3.zero;

    private float _EventTime = -1;
    private float _BeginTime = -1;
    private int TimerEvent = -1;
    public void onTimeOver()
    {
        if (TimerEvent == -1)
        {
            return;
        }
        // Case 0 restores speed, then either plays the win effect and schedules event 2 in three
        // seconds, or starts the story, or sends the score. Case 1 sends the score. Case 2 plays
        // the next mission. Case 3 restores speed and camera distance only while the game is
        // running.
        switch (TimerEvent)
        {
            case 0:
                ResetGameSpeed();
                if (GameData.Mission.CopyMission.HasNext())
                {
                    EventSystem.PushEvent("GUI_ONBATTLE_PLAYWINEFFECT");
                    SetTimeEevent(3.0f, 2);
                }
                else
                {
                    if (m_Story.isStoryExsit())
                    {
                        m_Story.BeginStory();
                    }
                    else
                    {
                        GameData.Mission.Now.SendScoreEvent();
                    }
                }
                break;
            case 1:
                GameData.Mission.CopyMission.SendScoreEvent();
                break;
            case 2:
                GameData.Mission.CopyMission.PlayNextMission();
                break;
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

    private void SetTimeEevent(float eventtime, int eventindex)
    {
        // A pending event fires at once instead of being dropped. For example, a final skill
        // (event 3) followed by a building destroy runs event 3 first, restoring speed and
        // distance, before event 0 is set.
        if (_EventTime != -1)
        {
            _EventTime = -1;
            _BeginTime = -1;
            onTimeOver();
        }
        _BeginTime = Time.realtimeSinceStartup;
        _EventTime = eventtime;
        TimerEvent = eventindex;
    }
    //---------------------------------时间处理----------------------------------

    public override void OnUseFinalSkill(AIObject ai)
    {

        // Event 3 restores the saved distance after three seconds. Until then the camera sits at
        // distance 15 on the unit at 0.3 speed.
        SetTimeEevent(3, 3);

        CameraMain cameraMain = m_Camera.GetComponent<CameraMain>();
        CameraReturnPos = m_Camera.transform.position;

        CameraDistance = cameraMain.m_Distance;
        cameraMain.setDistance(15);
        cameraMain.moveToTargetPos(ai.transform.position);
        MainProcedure.SetTimeSpeed(0.3f);
        
        // After the move, CameraReturnPos holds the camera's look-at point rather than its
        // position.
        CameraReturnPos = cameraMain.m_LookAt;
    }

    public override MatrixObject getMatrixObject(int index)
    {
        return m_MatrixContainer.getMatrixObject(index);
    }

    //----------------------------------发兵相关-----------------------------
    private Unit _GenUnit;

    public override void setGenUnit(Unit u)
    {
        _GenUnit = u;
    }


    public AudioClip m_GenerateATKAISound;

    /// <summary>
    /// Placement needs a running game, a selected unit with num above zero, CanGenArm and a cell
    /// under the cursor. TYPE_ARM_0 units and TYPE_ARM_1 units of arm type TYPE_0 are refused on
    /// cells with ID below 25 and show message 2004. On enemy cells the occupying AI decides
    /// whether they are placed.
    /// </summary>
    private void ThrowAI()
    {
        if (!IsGameRunning())
        {
            return;
        }

        if (_GenUnit == null)
        {
            return;
        }

        if (_GenUnit.num <= 0)
        {
            return;
        }

        if (!CanGenArm)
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

        // 人类士兵
        if (_GenUnit.info.getTag() == (int)enUnitTag.TYPE_ARM_0)
        {
            if (m.ID < 25)
            {
                GameData.Message.OpenMessage(2004);
                return;
            }

            if (tacCell.state == (int)enMatrixObjectState.ENEMY)
            {
                // Every path in the first iteration either returns or dereferences the AI, so only
                // the AI at index 0 decides.
                for (int i = 0; i < m.getAICount(); i++)
                {
                    AIObject firstAI = m.getAI(i);
                    if (firstAI.getDeath())
                    {
                        GenUnit(hit, _GenUnit.info);
                        return;
                    }
                    if (firstAI != null)
                    {
                        if (firstAI.info.getTag() == (int)enUnitTag.TYPE_ARM_1)
                        {
                            ArmInfo firstArmInfo = (ArmInfo)firstAI.info;
                            if (firstArmInfo.getArmType() != (int)enUnitArmType.TYPE_1 && firstArmInfo.getArmType() != (int)enUnitArmType.TYPE_2)
                            {
                                GenUnit(hit, _GenUnit.info);
                                return;
                            }
                        }
                        GameData.Message.OpenMessage(2004);
                        return;
                    }
                }
            }
        }
        // 匹诺曹和路德
        if (_GenUnit.info.getTag() == (int)enUnitTag.TYPE_ARM_1)
        {
            ArmInfo armInfo = _GenUnit.info as ArmInfo;
            // TYPE_4 units are placed on any cell without further checks.
            if (armInfo.getArmType() == (int)enUnitArmType.TYPE_4)
            {
                GenUnit(hit, _GenUnit.info);
                return;
            }
            else if (armInfo.getArmType() == (int)enUnitArmType.TYPE_0)
            {
                if (m.ID < 25)
                {
                    GameData.Message.OpenMessage(2004);
                    return;
                }

                if (tacCell.state == (int)enMatrixObjectState.ENEMY)
                {
                    // Null entries are skipped here, so the first AI that is not null decides. A
                    // dead one allows placement, and so does an ARM_1 whose type is neither TYPE_1
                    // nor TYPE_2. Anything else is refused.
                    for (int i = 0; i < m.getAICount(); i++)
                    {
                        AIObject firstAI = m.getAI(i);
                        if (firstAI != null)
                        {
                            if (firstAI.getDeath())
                            {
                                GenUnit(hit, _GenUnit.info);
                                return;
                            }
                            else if (firstAI.info.getTag() == (int)enUnitTag.TYPE_ARM_1)
                            {
                                ArmInfo firstArmInfo = (ArmInfo)firstAI.info;
                                if (firstArmInfo.getArmType() != (int)enUnitArmType.TYPE_1 && firstArmInfo.getArmType() != (int)enUnitArmType.TYPE_2)
                                {
                                    GenUnit(hit, _GenUnit.info);
                                    return;
                                }
                            }
                            GameData.Message.OpenMessage(2004);
                            return;
                        }
                    }
                }
            }
        }

        // Placement happens here for other tags, other arm types, cells that are not enemy cells,
        // and enemy cells with no AI.
        GenUnit(hit, _GenUnit.info);
    }

    public override void GenUnit(RaycastHit hit, BaseInfo info)
    {
        // The base class places the unit, then the copy mission records the throw and the spawn
        // sound plays.
        base.GenUnit(hit, info);
        GameData.Mission.CopyMission.Throw(info);
        NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());
    }
    //----------------------------------发兵相关-----------------------------

    public override AIObject GetFinalTarget()
    {
        // The final target is the AI at index 0 of the matrix city.
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }
}
