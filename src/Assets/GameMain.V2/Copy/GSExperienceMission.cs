/*
 * Runs an experience mission with the same startup as the copy mission, but enters scenes with
 * MainProcedure.EnterLevel(700) and sends no score. StopLevel drives the sequence: after stopping
 * the game level, it either starts the next scene at once or clears GameData.Mission.Now and
 * pushes MISSION_END. LoseMission jumps to scene 2 and calls StopLevel, which normally ends the
 * mission.
 */
using UnityEngine;

public class GSExperienceMission : GSMission
{
    public GSExperienceMission()
    {
    }

    public override void clearMission()
    {
        base.clearMission();
    }

    public override void StartMission()
    {
        GameData.Mission.Now = this;
        clearMission();

        _CurrentSceneCount = GameData.Copy.GetCopySceneCount();
        _missionCoolTime = GameData.Copy.GetMissionTime();

        for (int i = 0; i < _CurrentSceneCount; i++)
        {
            _AllPopu += GameData.Copy.GetCopyInfo(i).GetFightPopu() + 5;
            createMission(i);
        }

        // Starts the first of slots 0 to 2 that has mission data. If none has data, an error is
        // logged and nothing starts.
        for (int i = 0; i < 3; i++)
        {
            if (_missionData[i] != null)
            {
                StartLevel(i);
                return;
            }
        }
        Logger.LogError("GameMission Start Copy Mission Fail By None Mission!");
    }

    public override void StartLevel(int scene)
    {
        _currentScene = scene;

        Logger.LogInfo("Load Scene: " + scene);
        Logger.LogInfo("--------------------------------------");
        GameData.Loading.OpenLoading("Loading_EnterCopy");  //开始加载关卡资源

        MainProcedure.EnterLevel(700);
        Logger.LogInfo("--------------------------------------");
        Logger.LogInfo("End Load Scene: " + scene);
    }

    public override void StopLevel()
    {
        if (MainProcedure.GetGameLevel() == null)
            return;

        MainProcedure.GetGameLevel().StopGame();

        // On the last scene the mission ends here. Otherwise the next scene is loaded right after
        // the current one stops.
        if (!HasNext())
        {
            GameData.Mission.Now = null;
            onMissionEnd();
        }
        else
        {
            PlayNextMission();
        }
    }

    public override void LoseMission()
    {
        _missionWin = false;
        // Scene 2 leaves no next scene when there are at most three scenes, so the StopLevel below
        // ends the mission.
        _currentScene = 2;

        StopLevel();
    }

    public override void onMissionStart(MatrixContainer container)
    {
        base.onMissionStart(container);
    }

    //清除比赛数据
    public override void onMissionEnd()
    {
        // The end is announced only through the MISSION_END event.
        EventSystem.PushEvent("MISSION_END");
    }

    public override void onGeneratorDefAI(AIObject ai)
    {
    }

    //Result - Send
    public override void SendScoreEvent()
    {
    }
    public override bool HasNext()
    {
        return _CurrentSceneCount - _currentScene > 1;
    }

    public override bool PlayNextMission()
    {
        // Scene indexes above 2 are refused, whatever the scene count is.
        int nScene = _currentScene + 1;
        if (nScene <= 2)
        {
            StartLevel(nScene);
            return true;
        }

        return false;
    }

    public override void ResScoreEvent(NetEvent evt)
    {
    }
}
