/*
 * Runs the guided experience level. onCreate resets the combat subsystems and loads the city,
 * OnLoadUIFinish binds the UI widgets, and onLoadFinish preloads arm models before starting the
 * story. A tutorial steps through GuideIndex, moving the hand and selection markers and the help
 * text as units are selected, thrown, or the hero skill becomes ready. Taps raycast onto matrix
 * cells, ThrowAI applies placement rules and GenUnit spawns the attacker. A destroyed building, or
 * no attackers left after dispatch stops, leads to the next mission or the closing story.
 */
using UnityEngine;
using System.Collections;

public class GameLevel_Experience : GameLevel {
    public override string GetUIName() {
        return "GUIExperienceInLevel";
    }

    public override void OnLoadUIFinish(ArrayList arg) {
        GameObject obj = null;


        // The caller must pass the widgets in this fixed order: story, HUD container, text guide,
        // extra skill panel, unit selection panel.
        obj = (GameObject)arg[0];
        m_Story = obj.GetComponent<GUIStory>();
        
        obj = (GameObject)arg[1];
        GUIHudContainer hc = obj.GetComponent<GUIHudContainer>();
        // Both AI containers share one HUD, which projects through the level camera.
        hc.m_MainCamera = m_Camera;
        m_AtkContainer.SetHudContainer(hc);
        m_DefContainer.SetHudContainer(hc);

        
        obj = (GameObject)arg[2];
        m_TextGuide = obj;
        obj = (GameObject)arg[3];
        m_ExSkill = obj.GetComponent<GUIExSkill>();

        obj = (GameObject)arg[4];
        m_SelectBase = obj.GetComponent<GUIUnitSelectBase>();
    }


    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;
    public OnBattleInExperience m_OnBattle;
    public AudioClip  m_NextMission;
    public AudioClip m_EndMission;
    public AudioClip m_GenerateATKAISound;

    /// <summary>
    /// The unit type chosen for throwing, set by setGenUnit. Its num is the count still available,
    /// and a throw needs num above zero.
    /// </summary>
    private Unit _GenUnit = null;
    
    private GameObject _SelectGuide = null;
    private Transform m_HeroFinalActIcon = null;
    private GameObject m_HeroSkillGuide = null;
    /// <summary>
    /// Current tutorial step. PlayMissionOneNextGuide shows this step, then increments it. Once it
    /// passes 10, further calls do nothing.
    /// </summary>
    private int GuideIndex ;
    public GameObject m_HandGuide;
    private GameObject m_TextGuide;

    private GUIExSkill m_ExSkill;
    private GUIUnitSelectBase m_SelectBase;
    private GUIStory m_Story;

    private bool isCameraTrack = false;

    public override void onCreate() {
        m_SceneID = GameData.Mission.ExperienceMission.getSceneID();
        
        endDispatch(false);
        MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = false;

        // Each subsystem is reset with its level-specific key before any AI exists, so later
        // spawns read the level tables.
        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);

        GameData.Mission.ExperienceMission.setAIContainer(m_AtkContainer, m_DefContainer);

        string scene = GameData.Copy.GetCityScene(m_SceneID);
        ChangeCity(scene);

        m_HandGuide.SetActive(false);
    }

    public override void onStartGame() {
        // The selection marker hangs under the first arm slot. If that slot is missing, no marker
        // opens and the tutorial is not started from here.
        GameObject armselectpoint = m_SelectBase.getArmGameObject(0);
        GuideIndex = 0;
        

        if (armselectpoint != null) {
            Vector3 pos = new Vector3(0, 45, -15);
            GUISystem.Open("GUIGuide", delegate(GameObject objUI) {
                _SelectGuide = objUI;
                if (_SelectGuide != null) {
                    _SelectGuide.transform.parent = armselectpoint.transform;
                    _SelectGuide.transform.localPosition = pos;
                    _SelectGuide.transform.localScale = Vector3.one;
                    _SelectGuide.transform.localEulerAngles = Vector3.zero;
                    // The first guide step runs inside the open callback because it activates
                    // _SelectGuide, which only exists once the callback has assigned it.
                    if (m_SceneID == 0) {
                        PlayMissionOneNextGuide();
                    }
                }
            } );
        }
    }

    private void SetGuideText() {
        string text = string.Empty;
        // Clamps the index so the text key stays in range. In scene 0 the step stops at 10. Scene
        // 1 stops at 8 and shifts the key by 22, so step 3 reads "MSG_help_25" and the cap gives
        // "MSG_help_30".
        if (GuideIndex > 10 && m_SceneID == 0) {
            GuideIndex = 10;
        }
        if (m_SceneID == 1) {
            if (GuideIndex > 8) {
                GuideIndex = 8;
            }
            text = Dic.get("MSG_help_" + (GuideIndex + 22).ToString());
        }
        else {
            text = Dic.get("MSG_help_" + GuideIndex.ToString());
        }
        m_TextGuide.SetActive(true);
        // Turns the two-character sequence backslash-n from the dictionary into a real line break.
        text = text.Replace("\\n", "\n");
        UILabel label = m_TextGuide.transform.FindChild("Label").GetComponent<UILabel>();
        label.text = text;
    }

    /// <summary>
    /// A value of -1 means no timer is pending. Timing uses realtimeSinceStartup, so the delay
    /// counts wall-clock seconds whatever Time.timeScale is.
    /// </summary>
    private float _EventTime = -1.0f;
    private float _BeginTime = -1.0f;
    int TimerEvent = -1;

    public override void onTick() {
        if (_EventTime != -1.0f) {
            if (Time.realtimeSinceStartup - _BeginTime >= _EventTime) {
                // The timer is cleared before onTimeOver runs, so the event handler can schedule a
                // fresh timer.
                _EventTime = -1.0f;
                _BeginTime = -1.0f;
                onTimeOver();
            }
        }
        // Step 9 waits until the angry value passes 500 and the hero skill icon exists. The icon
        // is stored because step 9 attaches its marker under it.
        if (GuideIndex == 9) {
            if (GameData.Mission.ExperienceMission.GetAngryValue() > 500) {
                m_HeroFinalActIcon = m_ExSkill.getHeroSkillTrans(0);
                if (m_HeroFinalActIcon != null) {
                    PlayMissionOneNextGuide();
                }
            }
        }
        else if (GuideIndex == 10) {
            // Unity's overloaded null check turns true once the icon's object is destroyed, which
            // moves the tutorial past step 10.
            if (m_HeroFinalActIcon == null) {
                PlayMissionOneNextGuide();
            }
        }
        GameTick();
        AngryTick();
        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();
        TickDump();
    }

    private void GameTick() {
        if (!IsGameRunning()) {
            return;
        }

        // With dispatch stopped, an empty attacker container counts as a loss.
        if (_StopDispatch && m_AtkContainer != null) {
            if (m_AtkContainer.GetCount() == 0) {
                GameLose();
            }
        }
    }

    public override void onStopGame() {
        // Hides or removes every tutorial marker so none stays on screen after the game stops.
        if (_SelectGuide != null) {
            GameObject.Destroy(_SelectGuide);
        }
        if (m_HandGuide != null) {
            m_HandGuide.SetActive(false);
        }
        if (m_TextGuide != null) {
            m_TextGuide.SetActive(false);
        }
        if (m_HeroSkillGuide != null) {
            m_HeroSkillGuide.SetActive(false);
        }
    }

    public override void onDestroy() {
    }

    public override void onMouseDown() {
        TrackEnd();
    }

    public override void onMouseStationary() {        
        // Holding still or releasing both try a throw. ThrowAI's own checks stop it when nothing
        // is selected or none is left.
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

    public override void onTrackEnd() {
    }

    public MatrixObject hitMatrixObject(out RaycastHit hit) {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(mousePosition);

        // The ray reaches 100 units and hits only colliders on the masked layer. The result is the
        // hit object's MatrixObject, or null if it has none.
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

    public override void onChangeCity(City city) {
        LoadEnvironmentByID(1);
    }

    public override MatrixObject getMatrixObject(int index) {
        return m_MatrixContainer.getMatrixObject(index);
    }

    public override void setGenUnit(Unit u) {
        // The tutorial advances only when the previous selection was empty or used up, so changing
        // between available units does not skip steps.
        if (_GenUnit == null || _GenUnit.num == 0) {
            if (m_SceneID == 0) {
                PlayMissionOneNextGuide();
            }
        }
        _GenUnit = u;
    }

    /// <summary>
    /// Placement rules. Tag 0 units and ATK arms are refused with message 2004 on cells with ID
    /// below 25. On an eCellFrist cell they spawn only if the first AI found is a tag-1 eDeftroop
    /// arm. Tanks spawn on any hit cell, and every other case falls through to GenUnit.
    /// </summary>
    private void ThrowAI() {
        if (_GenUnit == null) {
            return;
        }
        if (_GenUnit.num <= 0) {
            return;
        }
        RaycastHit hit;
        MatrixObject obj = hitMatrixObject(out hit);
        if (obj == null) {
            return;
        }
        TacticCell cell = obj.getTacticCell();
        
        if (_GenUnit.info.getTag() == 0) {
            if (obj.ID < 25) {
                GameData.Message.OpenMessage(2004);
                return;
            }
            if (cell.state == (int)CellState.eCellFrist) {
                // Only the first non-null AI in the cell decides. An empty cell leaves the loop
                // and the throw continues to the later checks.
                for (int i = 0; i < obj.getAICount(); i++) {

                    AIObject ai = obj.getAI(i);
                    if (ai != null) {
                        if (ai.info.getTag() == 1) {

                            ArmInfo arm = (ArmInfo)ai.info;
                            if (arm.getArmType() == (int)ArmType.eDeftroop) {
                                    GenUnit(hit);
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
            if (info.getArmType() == (int)ArmType.eArmTank) {
                GenUnit(hit);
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
                                        GenUnit(hit);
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
        GenUnit(hit);
    }

    /// <summary>
    /// Spawns the selected info at the hit point's x/z. All follow-up runs in the spawn callback
    /// once the object exists: a unit-refresh GUI event, recording the throw on CopyMission, the
    /// sound and hero setup.
    /// </summary>
    public void GenUnit(RaycastHit hit) {
        BaseInfo info = _GenUnit.info;
        GameObject obi = null;
        AIObject.GeneratorAI(m_AtkContainer, info, new Vector2(hit.point.x, hit.point.z),
            (GameObject obj1) => {
                obi = obj1;

                ArrayList arg1 = new ArrayList();
                arg1.Add(info);
                // The refresh event carries the info followed by -1.
                arg1.Add(-1);

                EventSystem.PushEvent("GUI_ONBATTLE_REFRESHUNIT", arg1);

                GameData.Mission.CopyMission.Throw(info);
                
                NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());

                if (info.id > 20) {
                    AtkHeroCreate(obi.GetComponent<AIObject>());
                }
                // Once the selection is empty, the next tutorial step runs, mirroring the check in
                // setGenUnit.
                if (_GenUnit == null || _GenUnit.num == 0) {
                    if (m_SceneID == 0) {
                        PlayMissionOneNextGuide();
                    }
                }
            }
        );
    }

    /// <summary>
    /// Steps 0–7 alternate between the selection marker (even steps) and the hand marker (odd
    /// steps). Step 8 hides both. Step 9 opens a marker under the hero skill icon stored by onTick,
    /// and step 10 shows text only. Every call shows the text for the current index and then
    /// increments it.
    /// </summary>
    private void PlayMissionOneNextGuide() {
        if (GuideIndex > 10) {
            return;
        }
        switch (GuideIndex) {
            case 0:
                m_HandGuide.SetActive(false);
                _SelectGuide.SetActive(true);
                break;
            case 1:                
                m_HandGuide.SetActive(true);
                _SelectGuide.SetActive(false);
                break;
            case 2:
                
                m_HandGuide.SetActive(false);
                _SelectGuide.SetActive(true);
                break;
            case 3:
                
                m_HandGuide.SetActive(true);
                _SelectGuide.SetActive(false);
                break;
            case 4:
                
                m_HandGuide.SetActive(false);
                _SelectGuide.SetActive(true);
                break;
            case 5:
                
                m_HandGuide.SetActive(true);
                _SelectGuide.SetActive(false);
                break;
            case 6:
                
                m_HandGuide.SetActive(false);
                _SelectGuide.SetActive(true);
                break;
            case 7:
                
                m_HandGuide.SetActive(true);
                _SelectGuide.SetActive(false);
                break;
            case 8:
                
                m_HandGuide.SetActive(false);
                _SelectGuide.SetActive(false);
                break;
            case 9:
                GUISystem.Open("GUIGuide", delegate(GameObject objUI) {
                    m_HeroSkillGuide = objUI;
                    // Needs m_HeroFinalActIcon, which onTick sets before it calls step 9.
                    m_HeroSkillGuide.transform.parent = m_HeroFinalActIcon;
                    m_HeroSkillGuide.transform.localScale = Vector3.one;
                    m_HeroSkillGuide.transform.localPosition = new Vector3(0, 40, 0);
                    m_HeroSkillGuide.transform.localRotation = Quaternion.identity;
                    m_HeroSkillGuide.SetActive(true);
                }
                );
                break;
            case 10:
                break;
        }
        // The text is chosen before the increment, so it matches the step just shown.
        SetGuideText();
        GuideIndex ++;
    }

    public override void onLoadFinish() {
        // Arm models are preloaded before the story begins.
        ExperienceLoad();
        m_Story.BeginStory();       
    }

    /// <summary>
    /// Zooms to 25 on the destroyed building and slows time to 0.25. It stops play and schedules
    /// event 0 for 3 real seconds later, and the sound depends on whether the current mission has a
    /// next part.
    /// </summary>
    public override void onBuildDestroy(GameObject build) {
        CameraMain camm = m_Camera.GetComponent<CameraMain>();
        camm.setDistance(25);
        camm.moveToTarget(build);
        MainProcedure.SetTimeSpeed(0.25f);
        SetTimeEevent(3f, 0);
        StopGame();
        if (GameData.Mission.Now.HasNext()) {
            NGUITools.PlaySound(m_NextMission, GameData.Config.getUIVolume(), 1);
        }
        else {
            NGUITools.PlaySound(m_EndMission, GameData.Config.getUIVolume(), 1);
        }
    }

    /// <summary>
    /// If a timer is still pending, its event fires now instead of being lost when the new one
    /// replaces it.
    /// </summary>
    void SetTimeEevent(float eventtime, int eventindex) {
        if (_EventTime != -1.0f) {
            onTimeOver();
        }
        _BeginTime = Time.realtimeSinceStartup;
        _EventTime = eventtime;
        TimerEvent = eventindex;
    }

    public void onTimeOver() {
        // Event 0 restores normal speed, then plays the next mission or, if none is left, the
        // closing story.
        if (TimerEvent == -1) {
            return;
        }
        switch (TimerEvent) {
            case 0:
                ResetGameSpeed();
                if (GameData.Mission.ExperienceMission.HasNext() == true) {
                    GameData.Mission.ExperienceMission.PlayNextMission();
                }
                else {
                    m_Story.BeginStory();
                }
                break;
        }
    }

    /// <summary>
    /// Same outcome as timer event 0, but without resetting game speed.
    /// </summary>
    public override void GameLose() {
        if (GameData.Mission.ExperienceMission.HasNext() == true) {
            GameData.Mission.ExperienceMission.PlayNextMission();
        }
        else {
            m_Story.BeginStory();
        }    
    }

    public override AIObject GetFinalTarget() {
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }

    private void ExperienceLoad() {
        // Scene 0 preloads ids 4 to 8 (i + 4 for i from 0 to 4). Every other scene preloads ids
        // 22, 23, 33 and 20.
        if (m_SceneID == 0) {
            for (int i = 0; i < 5;i ++ ) {
                LoadArm(i + 4);
            }
        }
        else {
            LoadArm(22);
            LoadArm(23);
            LoadArm(33);
            LoadArm(20);
        }
    }

    /// <summary>
    /// Builds the arm's model at the origin and destroys the instance as soon as the generator
    /// hands it back.
    /// </summary>
    private void LoadArm(int id) {
        ArmInfo info = null;
        Generator.ModelInfo mi = new Generator.ModelInfo();
        GameObject obj = null;        
        info = (ArmInfo)BaseInfo.Gen(1, id, 1);
        mi.mModelID = info.GetModelID();
        mi.mParent = null;
        mi.mPosition = Vector3.zero;
        mi.mLayer = 0;
        Generator.Generate(mi,
            (GameObject obj1) => {
                obj = obj1;
                Destroy(obj);
            }
        );
    }
}
