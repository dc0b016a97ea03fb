/*
 * Runs a world-boss battle level. onCreate resets the skill, bullet, impact and AI systems, links
 * the mission to both containers and requests the city scene. onLoadFinish finds the boss,
 * restores its HP from mission data and starts a camera track, and onTrackEnd starts the game when
 * that track ends. Each tick advances one real-time timer, the combat systems and the mission's
 * cool time. Taps place the selected unit through ThrowAI, and a loss, an exit event or a
 * destroyed building ends the level through timer events 0 and 1, which play the result effect and
 * then end the mission.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameLevel_WorldBoss : GameLevel
{
    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;

    public AudioClip m_EndMission;

    //---------------------------------------------------------------
    //---------------------------------------------------------------
    Unit _GenUnit = null;

    //---------------------------------------------------------------
    //---------------------------------------------------------------
    public AudioClip m_GenerateATKAISound;

    //---------------------------------------------------------------
    //---------------------------------------------------------------
    bool isCameraTrack = false;

    //---------------------------------------------------------------
    //---------------------------------------------------------------
    AIObject _WorldBoss = null;

    //---------------------------------------------------------------

    public override string GetUIName()
    {
        return "GUIWorldBossInLevel";
    }

    /// <summary>
    /// arg[0] is read as the loaded UI object. Its HUD container gets the level camera and is
    /// handed to both the attack and defence containers.
    /// </summary>
    public override void OnLoadUIFinish(ArrayList arg)
    {
        GameObject objUI = null;
        objUI = (GameObject)arg[0];
        GUIHudContainer hud = objUI.GetComponent<GUIHudContainer>();
        hud.m_MainCamera = m_Camera;
        m_AtkContainer.SetHudContainer(hud);
        m_DefContainer.SetHudContainer(hud);
    }

    public override void onCreate()
    {
        endDispatch(false);

        // Shared static state is set for this level before the city scene is requested. onDestroy
        // clears the mission's container link again.
        MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = false;
        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);
        GameData.Mission.WorldBossMission.setAIContainer(m_AtkContainer, m_DefContainer);

        string scene = GameData.Copy.GetCityScene(m_SceneID);
        ChangeCity(scene);
    }
    public override void onStartGame()
    {
        // If the mission already reports the boss dead, its remaining HP is zeroed, onBeHit runs
        // on it, and AddDamage receives the negated amount removed (e.g. 500 HP left gives
        // AddDamage(-500)). Otherwise the exit event is subscribed.
        if (GameData.Mission.WorldBossMission.isBossdead() && _WorldBoss != null)
        {
            int delt = _WorldBoss.attribute.HP;
            _WorldBoss.attribute.HP = 0;
            _WorldBoss.onBeHit(_WorldBoss);
            GameData.Mission.WorldBossMission.AddDamage(-delt);
        }
        else
            EventSystem.NotifyEvent("EVENT_WORLDBOSS_EXIT", OnEvent);
    }

    /// <summary>
    /// _EventTime is a delay in seconds, _BeginTime its real-time start and TimerEvent the id
    /// handled by onTimeOver. -1 in the first two means no timer is pending.
    /// </summary>
    float _EventTime = -1;
    float _BeginTime = -1;
    int TimerEvent = -1;
    
    public override void onTick()
    {
        // Real time ignores Time.timeScale, so the delay counts in wall-clock seconds. The timer
        // is cleared before onTimeOver so that a new timer set inside it, as case 0 does, is kept.
        if (_EventTime != -1 && Time.realtimeSinceStartup - _BeginTime >= _EventTime)
        {
            _EventTime = -1;
            _BeginTime = -1;
            onTimeOver();
        }

        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();

        GameTick();
        TickDump();
        AngryTick();
    }

    void GameTick()
    {
        if (!IsGameRunning())
            return;

        // A loss occurs when the mission cool time reaches zero, or when _StopDispatch is set and
        // the attack container holds no units. The countdown below uses scaled Time.deltaTime.
        if (GameData.Mission.WorldBossMission.getCoolTime() <= 0)
            GameLose();

        if (_StopDispatch && m_AtkContainer != null && m_AtkContainer.GetCount() == 0)
            GameLose();

        GameData.Mission.WorldBossMission.TickCoolTime(Time.deltaTime);
    }

    public override void onStopGame()
    {
        // Removed unconditionally, although onStartGame subscribes it only when the boss is not
        // already dead.
        EventSystem.RemoveEvent("EVENT_WORLDBOSS_EXIT", OnEvent);
    }

    public override void onDestroy()
    {
        GameData.Invade.onDestroyLevel();
	GameData.Mission.WorldBossMission.setAIContainer(null, null);
    }

    //-------------------------------------------------------
    public override void onMouseDown()
    {
        // A press ends any running camera track. A release or a stationary touch tries to place
        // the chosen unit.
        TrackEnd();
    }
    public override void onMouseStationary()
    {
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

    public MatrixObject hitMatrixObject(out RaycastHit hit)
    {
        Vector3 pos = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(pos);

        // Only colliders on layer 11 within 100 units are hit. The result is the hit object's
        // MatrixObject, or null when nothing is hit.
        LayerMask mask = 1 << 11;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, mask.value))
        {
            GameObject obj = hit.collider.gameObject;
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
        int envir = GameData.Copy.GetCityEnvironment(m_SceneID);
        LoadEnvironmentByID(envir);
    }

    public override MatrixObject getMatrixObject(int index)
    {
        return m_MatrixContainer.getMatrixObject(index);
    }

    public override void setGenUnit(Unit u)
    {
        _GenUnit = u;
    }

    /// <summary>
    /// A unit with tag 0, or an arm of type 0, is refused with message 2004 on matrices whose ID is
    /// below 25. It is also refused on a cell with state 1 unless that cell's first AI is an arm of
    /// type 3. Arms of type 4 and all other units are placed on any matrix hit, provided CanGenArm
    /// is true.
    /// </summary>
    void ThrowAI()
    {
        if (_GenUnit == null || _GenUnit.num <= 0 || !CanGenArm)
            return;

        RaycastHit hit;
        MatrixObject matrix = hitMatrixObject(out hit);
        if (matrix == null)
            return;

        TacticCell cell = matrix.getTacticCell();
        if(_GenUnit.info.getTag() == 0)
        {
            if(matrix.ID < 25)
            {
                GameData.Message.OpenMessage(2004);
                return;
            }
            if (cell.state == 1)
            {
                // Only the first non-null AI on the cell decides: an arm of type 3 allows
                // placement and anything else refuses it. A state-1 cell with no AI allows
                // placement.
                for (int i = 0; i < matrix.getAICount(); i ++)
                {
                    AIObject ai = matrix.getAI(i);
                    if (ai != null)
                    {
                        if (ai.info.getTag() == 1)
                        {
                            ArmInfo info = (ArmInfo)ai.info;
                            if (info.getArmType() == 3)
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
            GenUnit(hit, _GenUnit.info);
            return;
        }
        if(_GenUnit.info.getTag() == 1)
        {
            ArmInfo info = (ArmInfo)_GenUnit.info;
            if (info.getArmType() == 4)
            {
                GenUnit(hit, _GenUnit.info);
                return;
            }
            if (info.getArmType() == 0)
            {
                if (matrix.ID < 25)
                {
                    GameData.Message.OpenMessage(2004);
                    return;
                }
                if (cell.state == 1)
                {
                    for (int i = 0; i < matrix.getAICount(); i++)
                    {
                        AIObject ai = matrix.getAI(i);
                        if (ai != null)
                        {
                            if (ai.info.getTag() == 1)
                            {
                                ArmInfo iinfo = (ArmInfo)ai.info;
                                if (iinfo.getArmType() == 3)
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
            GenUnit(hit, _GenUnit.info);
            return;
        }
        GenUnit(hit, _GenUnit.info);
        return;
    }


    /// <summary>
    /// After the base class places the unit, the mission records the throw and the placement sound
    /// plays at UI volume.
    /// </summary>
    public override void GenUnit(RaycastHit hit, BaseInfo info)
    {
        base.GenUnit(hit, info);

        GameData.Mission.WorldBossMission.Throw(info);
        NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());
    }

    public override void onLoadFinish()
    {
        // The camera track started here finishes in onTrackEnd, which starts the game.
        TrackCamera(0);
        isCameraTrack = true;

        // set Boss invincible
        AIObject Boss = m_MatrixContainer.getMatrixCity().getAI(0);
        if (Boss != null)
            Boss.isInvincible = true;

        // find dynamic AI
        ArrayList aiResult = m_DefContainer.findObject(Vector2.zero, 1000);
        if (aiResult != null)
        {
            foreach (GameObject obj in aiResult)
            {
                Boss = obj.GetComponent<AIObject>();
                if (!Boss.isInvincible)
                    _WorldBoss = Boss;
            }
        }

        // set HP and MaxHP
        if (_WorldBoss != null)
        {
            int HP = GameData.Mission.WorldBossMission.GetWorldBossHp();
            int MaxHP = GameData.Mission.WorldBossMission.GetMaxWorldBossHp();
            // A value of -1 from either getter leaves the boss's current HP as it is. Otherwise
            // MaxHP is set before HP, onBeHit refreshes the boss, and the mission's damage count
            // restarts at 0.
            if (HP != -1 && MaxHP != -1)
            {
                _WorldBoss.attribute.MaxHP = MaxHP;
                _WorldBoss.attribute.HP = HP;
                _WorldBoss.onBeHit(_WorldBoss);
                GameData.Mission.WorldBossMission.SetDamage(0);
            }
        }
    }

    public override void onTrackEnd()
    {
        if (!isCameraTrack)
            return;

        StartGame();
        isCameraTrack = false;
    }

    /// <summary>
    /// The boss's current HP is stored in the mission, where onLoadFinish reads it back. Timer
    /// event 1 then ends the mission 3 real seconds later.
    /// </summary>
    public override void GameLose()
    {
        ResetGameSpeed();

        if (GameData.Mission.Now == null)
            return;

        if (_WorldBoss != null)
            GameData.Mission.WorldBossMission.SetWorldBossHp(_WorldBoss.attribute.HP);
        GameData.Mission.Now.LoseMission();

                    
        GameData.Mission.Now.StopLevel();
        GameData.Mission.Now.SendScoreEvent();
        EventSystem.PushEvent("GUI_ONBATTLE_PLAYLOSEEFFECT");

        SetTimeEevent(3, 1);
    }

    /// <summary>
    /// A destroyed building ends the level as a win. The camera zooms to it, time speed drops to
    /// 0.25 and the boss HP is stored as 0. Timer event 0 fires after 3 real seconds to play the
    /// win effect, and it then schedules event 1.
    /// </summary>
    public override void onBuildDestroy(GameObject build)
    {
        CameraMain cam = m_Camera.GetComponent<CameraMain>();
        cam.setDistance(25f);
        cam.moveToTarget(build);
        MainProcedure.SetTimeSpeed(0.25f);
        SetTimeEevent(3, 0);

        GameData.Mission.WorldBossMission.SetWorldBossHp(0);
        GameData.Mission.Now.StopLevel();
        NGUITools.PlaySound(m_EndMission, GameData.Config.getUIVolume(), 1.0f);
    }

    /// <summary>
    /// Event 0 restores game speed, sends the score, plays the win effect and chains event 1. Event
    /// 1 ends the mission and returns from the GUI.
    /// </summary>
    public void onTimeOver()
    {
        if (TimerEvent == -1)
            return;

        switch (TimerEvent)
        {
            case 0:
                ResetGameSpeed();
                GameData.Mission.Now.SendScoreEvent();
                EventSystem.PushEvent("GUI_ONBATTLE_PLAYWINEFFECT");
                SetTimeEevent(3, 1);
                break;
            case 1:
                GameData.Mission.Now.onMissionEnd();

                GUISystem.Return();
                break;
        }
    }

    /// <summary>
    /// A pending timer fires at once before it is replaced, so no scheduled event is dropped. For
    /// example, if event 0 is pending when GameLose sets event 1, event 0 runs first.
    /// </summary>
    private void SetTimeEevent(float eventtime, int eventindex)
    {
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

    public override AIObject GetFinalTarget()
    {
        if (_WorldBoss != null)
            return _WorldBoss;
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }

    /// <summary>
    /// The world-boss exit event is treated as a loss.
    /// </summary>
    public void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "EVENT_WORLDBOSS_EXIT":
                GameLose();
                break;
        }
    }
}
