/*
 * Runs the strike battle: it sets up the shared skill, bullet, impact and AI systems for the
 * scene, lets the player drop the selected unit onto a clicked matrix, and ends the round on
 * timeout or when no attackers remain. onLoadFinish starts a camera track, and the game only
 * starts when that track ends. Destroying a building or using the final skill slows the game and
 * zooms the camera. A single pending timer, driven from onTick, later runs onTimeOver to move on
 * or to restore speed and zoom.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameLevel_LeagueStrike : GameLevel
{
	public SkillSystem m_SkillSystem;
	public ImpactSystem m_ImpactSystem;
	public BulletSystem m_BulletSystem;
	public AudioClip m_NextMission;
	public AudioClip m_EndMission;
	public CharacterContainer m_BulletContainer;

	private Unit _GenUnit = null;

	public AudioClip m_GenerateATKAISound;

	/// <summary>
	/// _EventTime is a delay in seconds and _BeginTime is when it was set; -1 means no timer is
	/// pending.
	/// </summary>
	float _EventTime = -1f;
	float _BeginTime = -1f;
	/// <summary>
	/// Index of the action onTimeOver runs: 0 moves to the next mission or the score, 1 restores
	/// speed and camera distance.
	/// </summary>
	int TimerEvent = -1;
	Vector3 CameraReturnPos = Vector3.zero;
	private bool isCameraTrack = false;
	/// <summary>
	/// Camera distance saved by OnUseFinalSkill so that timer event 1 can zoom back out to it.
	/// </summary>
	private float CameraDistance;

	public override string GetUIName()
	{
		return "GUILeagueStrikeInLevel";
	}

	public override void OnLoadUIFinish (ArrayList arg)
	{
		GameObject obj = null;
		obj = (GameObject)arg[0];
		GUIHudContainer ui = obj.GetComponent <GUIHudContainer>();
		ui.m_MainCamera = this.m_Camera;
		m_AtkContainer.SetHudContainer(ui);
		m_DefContainer.SetHudContainer(ui);

	}

	public override void onCreate()
	{
		endDispatch(false);
		m_SceneID = GameData.Invade.GetSceneID();
		MatrixObject.s_MatrixContainer = m_DefContainer;

		//小战有这个
		AI_Trap.s_ShowTrapAwake = false;

		Attribute.reset("Att_Level");
		Skill.reset(m_SkillSystem, "Skill_Level");
		Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");

		ImpactObject.reset(m_ImpactSystem, "Impact_Level");

		AIObject.reset( m_AtkContainer , m_DefContainer );
		GameData.Mission.LeagueStrike.setAIContainer( m_AtkContainer , m_DefContainer );

		this.ChangeCity("City_" + this.m_SceneID.ToString());

	}

	public override void onStartGame()
	{
	}

	public override void onTick()
	{
		// The delay is measured with Time.realtimeSinceStartup, not by summing deltaTime. The
		// fields are cleared before onTimeOver runs, so the event fires only once.
		if (_EventTime != -1f && (Time.realtimeSinceStartup - _BeginTime) >= _EventTime)
		{
			_EventTime = -1f;
			_BeginTime = -1f;
			onTimeOver();
		}
		m_SkillSystem.onTick();
		m_BulletSystem.onTick();
		m_ImpactSystem.onTick();
		GameTick();
		AngryTick();
		TickDump();
	}

	private void GameTick(){
		if (!IsGameRunning()){
			return;
		}
		// The round is lost when the cool-time budget runs out. It is also lost when dispatch has
		// stopped and every attacker is gone. The budget is only decremented after both checks.
		if (GameData.Mission.LeagueStrike.getCoolTime() <= 0f){
			GameLose();
		}
		if (_StopDispatch){
			if (m_AtkContainer != null  && m_AtkContainer.GetCount() == 0)
			{
				GameLose();
			}
		}
		GameData.Mission.LeagueStrike.TickCoolTime(Time.deltaTime);
	}

	public override void onStopGame()
	{
	}

	public override void onDestroy()
	{
		GameData.Invade.onDestroyLevel();
		GameData.Mission.LeagueStrike.setAIContainer(null , null );
	}

	public override void onMouseDown()
	{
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
		Vector3 position = Input.mousePosition;
		Ray r = m_Camera.ScreenPointToRay(position);
		// 2^11 = 2048, so the ray only hits colliders on layer 11, up to 100 units away.
		LayerMask layer = (LayerMask)(int)Mathf.Pow(2f, 11f);
		if (Physics.Raycast(r.origin, r.direction, out hit, 100f, layer.value))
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

	public override MatrixObject getMatrixObject(int index)
	{
		return m_MatrixContainer.getMatrixObject(index);
	}

	public override void setGenUnit(Unit u)
	{
		_GenUnit = u;
	}

	public override void onChangeCity( City city )
	{
		LoadEnvironmentByScene( m_SceneID );
	}

	private void ThrowAI(){
		if (!IsGameRunning()){
			return;
		}

		// Nothing is placed unless a unit is selected and it has a count left.
		if (_GenUnit == null || _GenUnit.num <= 0){
			return;
		}

		if ( CanGenArm == false ) {
			return;
		}

		RaycastHit hit;
		MatrixObject mobj = this.hitMatrixObject(out hit);
		if( mobj == null ) {
			return;
		}

		TacticCell tc = mobj.getTacticCell();

		// Tag-0 units need a matrix ID of 25 or more. On a cell with state 1, only the first
		// non-null AI decides: an arm of type 3 allows placement, and anything else shows message
		// 2004. An empty cell, or any other state, falls through to the GenUnit call at the end.
		if( _GenUnit.info.getTag() == 0 ) {
			if (mobj.ID < 25){
				GameData.Message.OpenMessage(2004);
				return;
			}
			//加农炮可以放
			if ( tc.state == 1 ) {
				for( int i = 0; i < mobj.getAICount(); i++ ) {
					AIObject ai = mobj.getAI(i);
					if( ai != null ) {
						if( ai.info.getTag() == 1 ) {
							ArmInfo info = (ArmInfo) ai.info; 
							if( info.getArmType() == 3 ) {
								this.GenUnit(hit , _GenUnit.info);
								return;
							}
						}
						//加农炮不能放英雄或者士兵
						GameData.Message.OpenMessage(2004);
						return;
					}
				}
			}
		}

		if( _GenUnit.info.getTag() == 1 ) {
			ArmInfo ga = (ArmInfo) _GenUnit.info;
			//航母可以放
			if( ga.getArmType() == 4 ) {
				this.GenUnit(hit , _GenUnit.info);
				return;
			}

			//坦克
			if( ga.getArmType() == 0 ) {
				if (mobj.ID < 25){
					GameData.Message.OpenMessage(2004);
					return;
				}
				if ( tc.state == 1 ) {
					for( int i = 0; i < mobj.getAICount(); i++ ) {
						AIObject ai = mobj.getAI(i);
						if( ai != null ) {
							if( ai.info.getTag() == 1 ) {
								ArmInfo info = (ArmInfo) ai.info; 
								if( info.getArmType() == 3 ) {
									this.GenUnit(hit , _GenUnit.info);
									return;
								}
							}
							//坦克不能放英雄或者士兵
							GameData.Message.OpenMessage(2004);
							return;
						}
					}
				}
			}
		}


		GenUnit(hit , _GenUnit.info);
	}

	public override void GenUnit(RaycastHit hit, BaseInfo info)
	{
		// After the base placement, the throw is reported to the mission data and the spawn sound
		// plays.
		base.GenUnit(hit, info);
		GameData.Mission.LeagueStrike.Throw(info);
		NGUITools.PlaySound(m_GenerateATKAISound,GameData.Config.getUIVolume());
	}

	public override void onLoadFinish()
	{
		TrackCamera(0);
		isCameraTrack = true;
	}

	/// <summary>
	/// isCameraTrack makes sure only the intro track started in onLoadFinish starts the game. Later
	/// tracks end without effect.
	/// </summary>
	public override void onTrackEnd()
	{
		if (!isCameraTrack)
		{
			return;
		}
		StartGame();
		isCameraTrack = false;
	}

	public override void GameLose()
	{
		// Game speed is reset before the null check, so it is restored even when no mission is
		// active.
		ResetGameSpeed();
		if (GameData.Mission.Now == null){
			return;
		}
		GameData.Mission.Now.LoseMission();
		GameData.Mission.Now.StopLevel();
		GameData.Mission.Now.SendScoreEvent();
	}

	public override void onBuildDestroy(GameObject build)
	{
		// Zooms to 25 on the destroyed building at quarter speed, then schedules event 0 three
		// seconds later. The sound tells whether a next mission follows.
		CameraMain cm = m_Camera.GetComponent<CameraMain>();
		cm.setDistance(25f);
		cm.moveToTarget(build);
		MainProcedure.SetTimeSpeed(0.25f);
		SetTimeEevent( 3 , 0 );
		GameData.Mission.Now.StopLevel();
		if (GameData.Mission.Now.HasNext()){
			NGUITools.PlaySound(m_NextMission,GameData.Config.getUIVolume(),1f);
		}else{
			NGUITools.PlaySound(m_EndMission,GameData.Config.getUIVolume(),1f);
		}
		
	}

	public override void onResScoreEvent(bool isWin)
	{
		GameData.Mission.Now.onMissionEnd();
		EventSystem.PushEvent("GUI_OPEN_SCORE");
	}

	public void onTimeOver()
	{
		if (TimerEvent == -1)
		{
			return;
		}
		
		// Event 1 restores speed and zoom only if the game is still running.
		switch (TimerEvent)
		{
		case 0:
			ResetGameSpeed();
			if (GameData.Mission.Now.HasNext()){
				GameData.Mission.Now.PlayNextMission();
			}else{
				GameData.Mission.Now.SendScoreEvent();
			}
			break;
		case 1:
			if (IsGameRunning()){
				ReturnGameSpeed();
				CameraMain cm = m_Camera.GetComponent<CameraMain>();
				cm.setDistance(CameraDistance);
			}
			break;
		default:
			break;
		}
	}

	private void SetTimeEevent(float eventtime, int eventindex)
	{
		// Only one timer can be pending. An earlier event fires at once before the new one
		// replaces it.
		if (_EventTime != -1f)
		{
			onTimeOver();
		}
		_BeginTime = Time.realtimeSinceStartup;
		_EventTime = eventtime;
		TimerEvent = eventindex;
	}

	public override AIObject GetFinalTarget()
	{
		return m_MatrixContainer.getMatrixCity().getAI(0);
	}

	public override void OnUseFinalSkill(AIObject ai)
	{
		// The distance is saved before setDistance(15f) changes it. Event 1 restores it after 3
		// seconds at 0.3 speed.
		SetTimeEevent( 3 , 1 );  
		CameraMain cm = m_Camera.GetComponent<CameraMain>();
		CameraReturnPos = m_Camera.transform.position;
		CameraDistance = cm.m_Distance;
		cm.setDistance(15f);
		cm.moveToTargetPos(ai.transform.position);
		MainProcedure.SetTimeSpeed(0.3f);
		CameraReturnPos = cm.m_LookAt;
	}
}
