/*
 * Runs a personal boss battle level. onCreate resets the skill, bullet, impact and attribute
 * systems, hands both AI containers to the personal boss mission and loads the city scene.
 * onLoadFinish starts a camera close-up and makes the city's first AI invincible, and the game
 * starts when that close-up ends. Each tick fires a one-shot real-time timer, advances the three
 * systems and checks the loss conditions. Mouse hold or release places the selected unit on the
 * grid cell under the cursor. Win, loss and final-skill effects are chained through SetTimeEvent
 * and onTimeOver.
 */
using UnityEngine;
using System.Collections;

/*=============================================================================
 * 名称：GameLevel_PersonalBoss
 * 功能：关卡演示--个人boss
 *===========================================================================*/
public class GameLevel_PersonalBoss : GameLevel
{
    //-----------------
    //=外部相关       =
    //-----------------
    //技能系统
	public SkillSystem m_SkillSystem;
	public ImpactSystem m_ImpactSystem;
	public BulletSystem m_BulletSystem;
	public CharacterContainer m_BulletContainer;
	public AudioClip m_EndMission;
	/// <summary>
	/// Unit picked for placement through setGenUnit; ThrowAI does nothing while it is null or its
	/// num is 0 or less.
	/// </summary>
	private Unit _GenUnit = null;
	public AudioClip m_GenerateATKAISound;
	private bool isCameraTrack;
    /// <summary>
    /// -1 in both fields means no timer is pending. Otherwise the timer fires once
    /// realtimeSinceStartup minus _BeginTime reaches _EventTime seconds, and realtimeSinceStartup
    /// ignores Time.timeScale.
    /// </summary>
    private float _EventTime = -1f;
    private float _BeginTime = -1f;
	
	//-----------------
	//=事件相关       =
	//-----------------
	private int TimerEvent = -1;//timer回掉 -1 无回掉，  0失败，  1胜利
	
	
	//-----------------
	//=外部接口       =
	//-----------------
	public override string GetUIName()
	{
		return "GUIPersonalBossInLevel";
	}
	
	/// <summary>
	/// arg[0] must be a GameObject with a GUIHudContainer, because the cast and GetComponent are
	/// not checked. Both containers share this HUD, and the HUD uses the level camera.
	/// </summary>
	public override void OnLoadUIFinish (ArrayList arg)
    {
        GameObject go = null;
        go = (GameObject)arg[0];
        GUIHudContainer hud = go.GetComponent<GUIHudContainer>();
        hud.m_MainCamera = m_Camera;

        m_AtkContainer.SetHudContainer(hud);
        m_DefContainer.SetHudContainer(hud);
    }
	
	public override void onCreate()
	{
        endDispatch(false);
        
        
        //创建单元格的地方是默认场景的格子
        MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = false;

        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);
        // The mission keeps these containers until onDestroy sets them back to null.
        GameData.Mission.PersonalBossMission.setAIContainer(m_AtkContainer, m_DefContainer);
        string scene = GameData.Copy.GetCityScene(m_SceneID);

        ChangeCity(scene);
	}
	
	public override void onStartGame()
	{
		
	}
	
	public override void onTick()
	{
		// The fields are cleared before onTimeOver runs, because case 0 schedules the next event.
		// If they were cleared afterwards, that new event would be lost. Example: SetTimeEvent(3,
		// 1) at real time 100 fires on the first tick at or after 103.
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

        AngryTick();

        TickDump();
    }

    private void GameTick()
    {
        if (IsGameRunning() == false)
        {
            return;
        }

        // Loses when the mission cool time is used up. The cool time is ticked below with scaled
        // Time.deltaTime, unlike the real-time event timer.
        if (GameData.Mission.PersonalBossMission.getCoolTime() <= 0)
        {
            GameLose();
        }

        // Once dispatch has stopped, an empty attacker container also means a loss.
        if (true == _StopDispatch)
        {
            if (null != m_AtkContainer && 0 == m_AtkContainer.GetCount())
            {
                GameLose();
            }
        }

        GameData.Mission.PersonalBossMission.TickCoolTime(Time.deltaTime);
    }
	
	public override void onStopGame()
	{
	}
	
	public override void onDestroy()
	{
		GameData.Invade.onDestroyLevel();

		GameData.Mission.PersonalBossMission.setAIContainer(null, null);
	}

	//====================
	//=游戏操作处理相关   =
	//====================

	//---------
	//=鼠标相关=
	//---------
	
	//鼠标按下
	public override void onMouseDown()
	{
		//关闭镜头
        TrackEnd();
	}
	
	//鼠标停留
	public override void onMouseStationary()
	{
		// Both a stationary hold and a release try to place the selected unit at the cursor.
		ThrowAI();
	}
	
	//鼠标抬起
	public override void onMouseUp()
	{
        ThrowAI();
	}
	
	//鼠标拖拽
	public override void onMouseDrag(Vector2 delta)
	{
        m_Camera.GetComponent<CameraMain>().move(delta);
	}
	
	//鼠标拖拽结束
	public override void onMouseDragEnd()
	{
        
	}
	
	//------------
	//=相机处理相关=
	//------------
	
	//缩放摄像头
	public override void onScaleCamera(float delta)
	{
        m_Camera.GetComponent<CameraMain>().scale(delta);
	}
	
	//拉伸摄像头
	public override void onPitchCamera(float delta)
	{
        m_Camera.GetComponent<CameraMain>().pitch(delta);
	}
	
	//设置方向
	public override void onDirectionCamera(float delta)
	{
        m_Camera.GetComponent<CameraMain>().direction(delta);
	}
	
	//---------
	//=工具函数=
	//---------
	public MatrixObject hitMatrixObject(out RaycastHit hit)
	{
		Vector3 input = Input.mousePosition;
		Ray ray = m_Camera.ScreenPointToRay(input);
		// The raycast hits only layer 11 within 100 units. It returns null on a miss or when the
		// collider has no MatrixObject.
		LayerMask layer = (1 << 11);
		if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, layer.value))
		{ 
			GameObject firedObject = hit.collider.gameObject;
			
			return firedObject.GetComponent<MatrixObject>();
		}

		return null;
	}

	public override void refreshMatrixObject(int slot)
	{
		m_MatrixContainer.RefreshMatrixObject(slot);
	}
	
	//改变城市时
	public override void onChangeCity(City city)
	{
        int envId = GameData.Copy.GetCityEnvironment(m_SceneID);
        LoadEnvironmentByID(envId);
	}

	//巡礼方格对象
	public override MatrixObject getMatrixObject(int index)
	{
		return m_MatrixContainer.getMatrixObject(index);
	}
	//--------
	//=扔兵器=
	//--------
	
	public override void setGenUnit(Unit u)
	{
		_GenUnit = u;
	}
	
	private void ThrowAI()
	{
		if(_GenUnit == null || _GenUnit.num <= 0 || !CanGenArm)
		{
			return;
		}

        RaycastHit hit;
		MatrixObject obj = hitMatrixObject(out hit);

		if(obj == null)
		{
			return;
		}

		TacticCell mytc = obj.getTacticCell();
		// Tag 0 units are refused on cells with ID below 25. On a state 1 cell, only the first
		// non-null AI is checked, because both branches return: arm type 3 allows placement, and
		// anything else shows 2004. A state 1 cell with no AI falls through and is placed at the
		// end.
		if (_GenUnit.info.getTag() == 0)
		{
			if (obj.ID < 25)
			{
				//如果是英雄，不允许放到防守的方格中
				GameData.Message.OpenMessage(2004);
				return;
			}
			else if (mytc.state == 1)
			{
				for (int i = 0; i < obj.getAICount(); ++i)
				{
					AIObject block_ai = obj.getAI(i);
					if (block_ai != null)
					{
						if (block_ai.info.getTag() == 1)
						{
							ArmInfo block_ai_Info = (ArmInfo)block_ai.info;
							if (block_ai_Info.getArmType() == 3)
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
		if(_GenUnit.info.getTag() == 1)
        {
            ArmInfo genAI_Info = (ArmInfo)_GenUnit.info;
            // Arm type 4 skips every cell rule.
            if (genAI_Info.getArmType() == 4)
            {
                GenUnit(hit, _GenUnit.info);
                return;
            }
            // Arm type 0 follows the same cell rules as tag 0 units.
            if (genAI_Info.getArmType() == 0)
            {
				if (obj.ID < 25)
				{
					//如果是英雄，不允许放到防守的方格中
					GameData.Message.OpenMessage(2004);
					return;
				}
				else if (mytc.state == 1)
				{
					for (int i = 0; i < obj.getAICount(); ++i)
					{
						AIObject block_ai = obj.getAI(i);
						if (block_ai != null)
						{
							if (block_ai.info.getTag() == 1)
							{
								ArmInfo block_ai_Info = (ArmInfo)block_ai.info;
								if (block_ai_Info.getArmType() == 3)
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
		
		// Every unit that passed the rules above, or had no rule, is placed here.
		GenUnit(hit,_GenUnit.info);
	}

	public override void GenUnit(RaycastHit hit, BaseInfo info)
	{
		base.GenUnit(hit, info);
		NGUITools.PlaySound(m_GenerateATKAISound, GameData.Config.getUIVolume());
	}
	
	//-----------------
	//=相机特写相关函数=
	//-----------------
	
	public override void onLoadFinish()
	{
		//开始镜头特写
		TrackCamera(0);
        // Marks that the next onTrackEnd should start the game. Camera tracks that end later do
        // nothing.
        isCameraTrack = true;
        AIObject finalAI = m_MatrixContainer.getMatrixCity().getAI(0);
        if (null != finalAI)
        {
            // Invincible AIs are skipped by GetFinalTarget, so this city AI becomes the target
            // only when no defender is left.
            finalAI.isInvincible = true;
        }
	}
	
	public override void onTrackEnd()
	{
        if (false == isCameraTrack)
        {
            return;
        }
		StartGame();
        isCameraTrack = false;
	}
	
	//------------------
	//=胜负接口        =
	//------------------
	
	public override void GameLose()
	{
        ResetGameSpeed();
		// Speed is reset even when there is no current mission. After the loss effect, code 1
		// fires 3 real seconds later to end the mission and return the GUI.
		if (GameData.Mission.Now == null)
        {
            return;
        }
        GameData.Mission.PersonalBossMission.LoseMission();

        GameData.Mission.PersonalBossMission.SendScoreEvent();

		StopGame();
		EventSystem.PushEvent("GUI_ONBATTLE_PLAYLOSEEFFECT");
		SetTimeEvent(3, 1);
	}

    public override void onBuildDestroy(GameObject build)
    {
        // Building destroyed: the camera zooms to distance 25 on it and time runs at 0.25. Code 0
        // fires after 3 real seconds to play the win effect, and 3 seconds after that code 1 ends
        // the mission.
        CameraMain camera = m_Camera.GetComponent<CameraMain>();
        camera.setDistance(25.0f);
        camera.moveToTarget(build);
        MainProcedure.SetTimeSpeed(0.25f);
        SetTimeEvent(3f, 0);
        StopGame();

        NGUITools.PlaySound(m_EndMission, GameData.Config.getUIVolume(), 1f);
    }
	
	public void onTimeOver()
    {
        if (-1 == TimerEvent)
        {
            return;
        }
		switch (TimerEvent)
        {
            case 0:
                {
                    ResetGameSpeed();
                    GameData.Mission.Now.SendScoreEvent(); 
					EventSystem.PushEvent("GUI_ONBATTLE_PLAYWINEFFECT");
		            SetTimeEvent(3f, 1);
                    break;
                }
            case 1:
                {
                    GameData.Mission.PersonalBossMission.onMissionEnd();
                    GUISystem.Return();
                    break;
		        }
            case 3:
                {
                    // Speed and zoom are restored only while the game is still running.
                    if (true == IsGameRunning())
                    {
                        ReturnGameSpeed();
                        CameraMain m_CameraMainScript = m_Camera.GetComponent<CameraMain>();
                        m_CameraMainScript.setDistance(m_CameraDistance);
                    }
                    break;
                }
        }

    }
    
    public override AIObject GetFinalTarget()
    {
        // Searches defenders within 1000 of the origin and returns the first one that is not
        // invincible. Every listed node must carry an AIObject. If none qualifies, the invincible
        // city AI is returned.
        ArrayList list = m_DefContainer.findObject(Vector2.zero, 1000f);
        if (null != list)
        {
            foreach (GameObject node in list)
            {
                AIObject targetAI = node.GetComponent<AIObject>();
                if (false == targetAI.isInvincible)
                {
                    return targetAI; 
                }
            }    
        }

        return m_MatrixContainer.getMatrixCity().getAI(0);
    }


    private void SetTimeEvent(float eventtime, int eventindex)
    {
        // A pending event is fired at once instead of being dropped. Example: if a final-skill
        // code 3 is pending when GameLose schedules code 1, code 3 runs first.
        if (_EventTime != -1)
        {
            //event走起
            _EventTime = -1;
            _BeginTime = -1;
            onTimeOver();
        }
        _BeginTime = Time.realtimeSinceStartup;
        _EventTime = eventtime;
        TimerEvent = eventindex;
    }

    private Vector3 m_CameraReturnPos = Vector3.zero;
    /// <summary>
    /// The camera distance saved by OnUseFinalSkill, which onTimeOver case 3 restores.
    /// </summary>
    private float m_CameraDistance = 0f;
    public override void OnUseFinalSkill(AIObject ai)
    {
        // Scheduling comes first, so a pending code 3 restores the old distance before the current
        // one is saved below.
        SetTimeEvent(3f, 3);
        CameraMain m_CameraMainScript = m_Camera.GetComponent<CameraMain>();
        m_CameraReturnPos = m_Camera.transform.position;
        m_CameraDistance = m_CameraMainScript.m_Distance;
        m_CameraMainScript.setDistance(15f);
        m_CameraMainScript.moveToTargetPos(ai.transform.position);
        MainProcedure.SetTimeSpeed(0.3f);
        m_CameraReturnPos = m_CameraMainScript.m_LookAt;
    }
}
