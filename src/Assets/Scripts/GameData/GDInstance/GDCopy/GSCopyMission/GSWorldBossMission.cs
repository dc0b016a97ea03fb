/*
 * Runs a single-stage world boss fight as a mission. StartMission makes it the current mission,
 * resets its state, hooks OnEvent to EVENT_WORLDBOSS_EXIT and starts the first filled scene slot.
 * During the fight, callers feed in damage and boss hp through the setters. SendScoreEvent reports
 * them to GameData.Event.WorldBoss and sets the hp values back to -1, and onMissionEnd unhooks the
 * event and clears the current mission.
 */
using System.Collections;
using UnityEngine;

public class GSWorldBossMission : GSMission
{
    /// <summary>
    /// -1 means not yet known; SendScoreEvent restores this value after each report.
    /// </summary>
    private int WorldBossHp = -1;
    private int MaxWorldBossHp = -1;
    private int Damage;
    private bool isBossDead;
    public bool CanGetReward;
    public override void clearMission()
    {
        base.clearMission();
        Damage = 0;
        isBossDead = false;
    }
 
    public override void StartMission()
    {
        GameData.Mission.Now = this;
        clearMission();
        _CurrentSceneCount = 1;
        _missionCoolTime = GameData.Copy.GetMissionTime();
        createMission(0);
        EventSystem.NotifyEvent("EVENT_WORLDBOSS_EXIT", new EventDelegate(OnEvent));
        // Starts the first non-null slot among the first three and returns; the log line is
        // reached only when all three are empty.
        for (int i = 0; i < 3; ++i)
        {
            if (_missionData[i] != null)
            {
                StartLevel(i);
                return;
            }
        }

        Logger.LogError("GameMission Start Copy Mission Fail By None Mission!");
    }

    /// <summary>
    /// Records the scene index but always enters level 900, whatever scene is passed in.
    /// </summary>
    public override void StartLevel(int scene)
    {
        _currentScene = scene;

        Logger.LogInfo("Load Scene: " + scene);
        Logger.LogInfo("--------------------------------------");
        GameData.Loading.OpenLoading("Loading_EnterCopy");
        MainProcedure.EnterLevel(900);
        Logger.LogInfo("--------------------------------------");
        Logger.LogInfo("End Load Scene: " + scene);
    }
    public override void StopLevel()
    {
        if (MainProcedure.GetGameLevel() == null)
        {
            return;
        }

        MainProcedure.GetGameLevel().StopGame();
    }

    public override void LoseMission()
    {
        _missionWin = false;
        _currentScene = 2;
    }

    /// <summary>
    /// The exit event sets the flag that isBossdead returns.
    /// </summary>
    public void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "EVENT_WORLDBOSS_EXIT":
                {
                    isBossDead = true;
                }
                break;
        }
    }

    public override void onMissionStart(MatrixContainer container)
    {
        base.onMissionStart(container);
    }

    public override void onMissionEnd()
    {
        // A new delegate built from the same method on the same object compares equal, so this
        // removes the handler added in StartMission.
        EventSystem.RemoveEvent("EVENT_WORLDBOSS_EXIT", new EventDelegate(OnEvent));
        GameData.Mission.Now = null;
    }

    public override void onGeneratorDefAI(AIObject ai)
    {
       
    }
    public override void SendScoreEvent()
    {
        CanGetReward = true;
        GameData.Event.WorldBoss.RequestSendEvent(Damage, WorldBossHp);

        WorldBossHp = -1;
        MaxWorldBossHp = -1;
    }
    /// <summary>
    /// There is no follow-up stage, so the mission ends after one level.
    /// </summary>
    public override bool HasNext()
    {
        return false;
    }
    public override bool PlayNextMission()
    {
        return false;
    }
    public override void ResScoreEvent(NetEvent evt)
    {

    }

    public void SetDamage(int damage)
    {
        Damage = 0;
        Damage = damage;
    }


    /// <summary>
    /// Accumulates, e.g. 1200 then 800 gives 2000; clearMission resets it to 0, but SendScoreEvent
    /// does not.
    /// </summary>
    public void AddDamage(int damage)
    {
        int oldDamage = Damage;
        Damage = 0;
        Damage = damage + oldDamage;
    }

    public void SetWorldBossHp(int hp)
    {
        WorldBossHp = hp;
    }
    public int GetWorldBossHp()
    {
        return WorldBossHp;
    }
    public void SetMaxWorldBossHp(int hp)
    {
        MaxWorldBossHp = hp;
    }

    public int GetMaxWorldBossHp()
    {
        return MaxWorldBossHp;
    }

    public bool isBossdead()
    {
        return isBossDead;
    }
}
