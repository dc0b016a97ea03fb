/*
 * Runs the invade level. onCreate resets the combat subsystems and loads the scene's city. After
 * loading, a camera track plays and its end starts the game. Each tick advances a real-time event
 * timer and the subsystems. GameTick counts down the mission cool time and loses when it runs out,
 * or when dispatch has stopped and no attackers remain. Throws follow cell placement rules, and
 * final skills trigger a slowed close-up that a timer undoes. A destroyed building leads to the
 * next mission or a score event, whose reply opens the battle report.
 */
using UnityEngine;
using System.Collections;
using System;
using ZNet;

public class GameLevel_Invade : GameLevel {
	public override string GetUIName() {
        return "GUIInvadeInLevel";
    }
    public override void OnLoadUIFinish(ArrayList arg){
        GameObject obj = null;
        // The HUD container is the first loaded widget, and both AI containers share it with the
        // level camera.
        obj = (GameObject)arg[0];
        GUIHudContainer hc = obj.GetComponent<GUIHudContainer>();
        hc.m_MainCamera = m_Camera;
        m_AtkContainer.SetHudContainer(hc);
        m_DefContainer.SetHudContainer(hc);
    }

    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public AudioClip  m_NextMission;
    public AudioClip m_EndMission;
    public CharacterContainer m_BulletContainer;

    public override void onCreate() {
        endDispatch(false);
        m_SceneID = GameData.Invade.GetSceneID();

        MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = false;

        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);
        GameData.Mission.InvadeMission.setAIContainer(m_AtkContainer, m_DefContainer);
        // The city name is built from the scene id, so scene 3 loads "City_3".
        ChangeCity("City_" + m_SceneID.ToString());
    }

    public override void onStartGame() {
    }

    private Unit _GenUnit = null;
    private bool isCameraTrack = false;
    public AudioClip m_GenerateATKAISound;

    /// <summary>
    /// Camera distance saved by OnUseFinalSkill and restored by timer event 1.
    /// </summary>
    float CameraDistance;
    /// <summary>
    /// A value of -1 means no timer is pending. The delay is measured in realtimeSinceStartup
    /// seconds, independent of Time.timeScale.
    /// </summary>
    private float _EventTime = -1.0f;
    private float _BeginTime = -1.0f;
    Vector3 CameraReturnPos = Vector3.zero;
    int TimerEvent = -1;

    public override void onTick() {
        if (_EventTime != -1.0f) {
            if(Time.realtimeSinceStartup - _BeginTime >= _EventTime) {
                _EventTime = -1.0f;
                _BeginTime = -1.0f;
                onTimeOver();
            }
        }
        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();
        GameTick();
        AngryTick();
        TickDump();
    }

    private void GameTick() {
        if (!IsGameRunning()) {
            return;
        }
        // These checks run before the countdown, so the tick that drops the cool time to zero or
        // below is lost on the following tick.
        if (GameData.Mission.InvadeMission.getCoolTime() <= 0) {
            GameLose();
        }
        if (_StopDispatch && m_AtkContainer != null) {
            if (m_AtkContainer.GetCount() == 0) {
                GameLose();
            }
        }
        // Time.deltaTime is scaled, so the countdown slows down during slow-motion phases.
        GameData.Mission.InvadeMission.TickCoolTime(Time.deltaTime);
    }

    public override void onStopGame() {
    }

    public override void onDestroy() {
        // Drops the mission's container references as the level is torn down.
        GameData.Invade.onDestroyLevel();
        GameData.Mission.InvadeMission.setAIContainer(null, null);
    }

    public override void onMouseDown() {
        TrackEnd();
    }

    public override void onMouseStationary() {
        ThrowAI();
    }

    public override void onMouseUp() {
        ThrowAI();
    }

    public override void onMouseDrag(Vector2 delta) {
        m_Camera.GetComponent<CameraMain>().move(delta);
    }

    public override void onMouseDragEnd() {

    }

    public override void onScaleCamera(float delta) {
        m_Camera.GetComponent<CameraMain>().scale(delta);
    }

    public override void onPitchCamera(float delta) {
        m_Camera.GetComponent<CameraMain>().pitch(delta);
    }

    public override void onDirectionCamera(float delta) {
        m_Camera.GetComponent<CameraMain>().direction(delta);
    }

    public MatrixObject hitMatrixObject(out RaycastHit hit) {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(mousePosition);
        
        LayerMask mask = 0x800;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100,
            mask.value)) {
            GameObject obj = hit.collider.gameObject;
            return obj.GetComponent<MatrixObject>();
        }
        return null;
    }

    public override void refreshMatrixObject(int slot) {
        m_MatrixContainer.RefreshMatrixObject(slot);
    }

    public override MatrixObject getMatrixObject(int index){
        return m_MatrixContainer.getMatrixObject(index);
    }

    public override void setGenUnit(Unit u) {
        _GenUnit = u;
    }

    public override void onChangeCity(City city) {
        LoadEnvironmentByScene(m_SceneID);
    }

    private void ThrowAI() {
        // Besides a selected unit with num above zero, a throw needs the game running and
        // CanGenArm set.
        if (!IsGameRunning()) { 
            return;
        }
        if (_GenUnit == null) {
            return;
        }
        if (_GenUnit.num <= 0) {
            return;
        }
        if (!CanGenArm) { 
            return;
        }
        RaycastHit hit;
        MatrixObject obj = hitMatrixObject(out hit);
        if (obj == null) {
            return;
        }
        TacticCell cell = obj.getTacticCell();
        // Tag 0 units and ATK arms are refused with message 2004 below cell ID 25. On eCellFrist
        // cells they spawn only if the first AI found is a tag-1 eDeftroop arm. Tanks spawn
        // anywhere, and other cases fall through to the final spawn.
        if (_GenUnit.info.getTag() == 0) {
            if (obj.ID < 25) {
                GameData.Message.OpenMessage(2004);
                return;
            }
            if (cell.state == (int)CellState.eCellFrist) {
                for (int i = 0; i < obj.getAICount(); i++) {
                    AIObject ai = obj.getAI(i);
                    if (ai != null) {
                        if (ai.info.getTag() == 1) {
                            ArmInfo arm = (ArmInfo)ai.info;
                            if (arm.getArmType() == (int)ArmType.eDeftroop) {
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

        if (_GenUnit.info.getTag() == 1) {
            ArmInfo info = (ArmInfo)_GenUnit.info;
            if(info.getArmType() == (int)ArmType.eArmTank) {
                GenUnit(hit, _GenUnit.info);
                return;
            }
            if (info.getArmType() == (int)ArmType.eArmATK) {
                if (obj.ID < 25) {
                    GameData.Message.OpenMessage(2004);
                    return;
                }
                if (cell.state == (int)CellState.eCellFrist) {
                    for (int i = 0; i < obj.getAICount(); i++) {
                        AIObject ai = obj.getAI(i);
                        if (ai != null) {
                            if (ai.info.getTag() == 1) {
                                ArmInfo arm = (ArmInfo)ai.info;
                                if (arm.getArmType() == (int)ArmType.eDeftroop) {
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
        GenUnit(hit, _GenUnit.info);
    }

    /// <summary>
    /// The throw is recorded and the sound plays right after the base spawn call returns, not from
    /// a spawn callback.
    /// </summary>
    public override void GenUnit(RaycastHit hit, BaseInfo info) {
        base.GenUnit(hit, info);
        GameData.Mission.InvadeMission.Throw(info);
        NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());
    }

    public override void onLoadFinish() {
        // The flag ties the track started here to onTrackEnd, so that track starts the game
        // exactly once.
        TrackCamera(0);
        isCameraTrack = true;
    }

    public override void onTrackEnd() {
        if (isCameraTrack == false) {
            return;
        }
        StartGame();
        isCameraTrack = false;
    }

    public override void GameLose() {
        // Speed is restored first. Without a current mission nothing else happens. Otherwise the
        // mission is marked lost and stopped, and its score event is sent, with the reply arriving
        // in onResScoreEvent.
        ResetGameSpeed();
        if (GameData.Mission.Now == null) {
            return;
        }
        GameData.Mission.Now.LoseMission();
        GameData.Mission.Now.StopLevel();
        GameData.Mission.Now.SendScoreEvent();
    }

    /// <summary>
    /// Zooms to 25 on the destroyed building and slows time to 0.25. It stops the level and
    /// schedules event 0 for 3 real seconds later. The sound depends on whether the current mission
    /// has a next part.
    /// </summary>
    public override void onBuildDestroy(GameObject build) {
        
        CameraMain camm = m_Camera.GetComponent<CameraMain>();
        camm.setDistance(25);
        camm.moveToTarget(build);
        MainProcedure.SetTimeSpeed(0.25f);
        SetTimeEevent(3f, 0);
        GameData.Mission.Now.StopLevel();
        if (GameData.Mission.Now.HasNext()) {
            NGUITools.PlaySound(m_NextMission, GameData.Config.getUIVolume(), 1);
        }
        else {
            NGUITools.PlaySound(m_EndMission, GameData.Config.getUIVolume(), 1);
        }
    }

    public override void onResScoreEvent(bool isWin) {
        // Reached after a score event is answered. It ends the mission and opens the battle report
        // whether or not the player won.
        GameData.Mission.Now.onMissionEnd();
        GUISystem.Open("GUIBattleReport");
    }

    public void onTimeOver() {
        if (TimerEvent == -1) {
            return;
        }
        switch (TimerEvent) { 
            case 0:
                // Event 0 restores speed, then moves to the next mission or sends the score event
                // if none is left.
                ResetGameSpeed();
                if (GameData.Mission.Now.HasNext()) {
                    GameData.Mission.Now.PlayNextMission();
                }
                else { 
                    GameData.Mission.Now.SendScoreEvent();
                }
                break;
            case 1:
                // Event 1 undoes the final-skill close-up, but only if the game is still running,
                // so it does not override the end-of-level camera.
                if (IsGameRunning()) { 
                    ReturnGameSpeed();
                    CameraMain camm = m_Camera.GetComponent<CameraMain>();
                    camm.setDistance(CameraDistance);
                }
                break;
        }
    }

    void SetTimeEevent(float eventtime, int eventindex) {
        // A timer that is still pending fires now rather than being dropped by the new one.
        if (_EventTime != -1.0f) {
            onTimeOver();
        }
        _BeginTime = Time.realtimeSinceStartup;
        _EventTime = eventtime;
        TimerEvent = eventindex;
    }

    public override AIObject GetFinalTarget() {
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }

    /// <summary>
    /// Schedules event 1 for 3 real seconds later and saves the current camera distance. It then
    /// zooms to 15 on the AI casting the skill and slows time to 0.3.
    /// </summary>
    public override void OnUseFinalSkill(AIObject ai) {
        SetTimeEevent(3f, 1);
        CameraMain camm = m_Camera.GetComponent<CameraMain>();
        CameraReturnPos = m_Camera.transform.position;
        CameraDistance = camm.m_Distance;
        camm.setDistance(15);
        camm.moveToTargetPos(ai.transform.position);
        MainProcedure.SetTimeSpeed(0.3f);
		CameraReturnPos = camm.m_LookAt;
    }
}
