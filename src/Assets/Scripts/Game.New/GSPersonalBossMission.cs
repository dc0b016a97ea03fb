/*
 * Runs a single-stage personal boss mission. StartMission registers this object as the current
 * mission, resets it, and starts the first of three mission-data slots that is filled. If all
 * three are empty, it only logs an error. The outcome is kept in _missionWin, and SendScoreEvent
 * reports it. HasNext and PlayNextMission always return false, so nothing chains after this
 * mission.
 */
using UnityEngine;


public class GSPersonalBossMission : GSMission {
	
	public override void clearMission()
	{
		base.clearMission();
	}

	    public override void StartMission()
    {
        // Registered before clearMission and createMission run, and cleared again in onMissionEnd.
        GameData.Mission.Now = this;
        this.clearMission();
        this._CurrentSceneCount = 1;
        this._missionCoolTime = GameData.Copy.GetMissionTime();
        this.createMission(0);
        // Only the first non-null slot among indices 0 to 2 is started; the early return keeps
        // later slots from loading.
        for (int i = 0; i < 3; i++)
        {
            if (this._missionData[i] != null)
            {
                this.StartLevel(i);
                return;
            }
        }
        Logger.LogError("GameMission Start Copy Mission Fail By None Mission!");
    }
	
	public override void StartLevel (int scene)
	{
		this._currentScene = scene;
		Logger.LogInfo("Load Scene: " + scene);
		Logger.LogInfo("--------------------------------------");
		GameData.Loading.OpenLoading("Loading_EnterCopy");
		// Enters level 800 whatever scene index was passed; the index is only stored and logged.
		MainProcedure.EnterLevel(800);
		this.ClearAngry();
		Logger.LogInfo("--------------------------------------");
		Logger.LogInfo("End Load Scene: " + scene);
	}
	
	public override void StopLevel ()
	{
		if(MainProcedure.GetGameLevel() == null) return;
		
		MainProcedure.GetGameLevel().StopGame();
	}

	public override void LoseMission ()
	{
		_missionWin = false;
		// Losing also moves _currentScene to 2, overwriting the scene set by StartLevel.
		_currentScene = 2;
	}
	
	public override void onMissionStart (MatrixContainer container)
	{
		base.onMissionStart (container);
	}
	
	public override void onMissionEnd ()
	{
        // Clears the global current mission without calling the base onMissionEnd.
        GameData.Mission.Now = null;
	}

	public override void onGeneratorDefAI (AIObject ai)
	{
		
	}
	
	public override void SendScoreEvent ()
	{
		GameData.Event.PersonalBoss.RequestSendEvent(_missionWin);
	}
	
	public override bool HasNext ()
	{
		return false;
	}
	
	public override bool PlayNextMission ()
	{
		return false;
	}
	
	public override void ResScoreEvent (NetEvent evt)
	{
	}
}
