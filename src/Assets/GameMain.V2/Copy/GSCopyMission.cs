/*
 * Runs a copy mission made of several scenes on top of GSMission. StartMission registers this
 * object as GameData.Mission.Now, resets it, adds up fight population and creates mission data for
 * each scene, then starts the first of scenes 0 to 2 that has data. Each scene is entered with
 * MainProcedure.EnterLevel(400), and _currentScene records which scene is running. SendScoreEvent
 * packs the outcome and the losses into a CW_COPY event. ResScoreEvent reads the server's reply
 * into gains and reward items, then notifies the level. HasNext and PlayNextMission move through
 * the scenes one at a time and stop after index 2.
 */
using System;
using System.Collections;
using UnityEngine;

public class GSCopyMission : GSMission
{
    public int fightTime;   //战斗时长 秒
    public int CrossGain = 0;
    public HeroInfo supportHero;

    public string copyVolation = string.Empty;
    /// <summary>
    /// Four reward item slots, zeroed by clearMission and filled by ResScoreEvent.
    /// </summary>
    public int[] itemList = new int[4];

    public GSCopyMission()
    {
    }

    public override void clearMission()
    {
        base.clearMission();
        fightTime = 0;
        for (int i = 0; i < 4; i++)
            itemList[i] = 0;
    }


    public override void StartMission()
    {
        GameData.Mission.Now = this;
        // Runs after Now is set, so the reset also clears fightTime and the four item slots before
        // any scene is created.
        clearMission();

        _CurrentSceneCount = GameData.Copy.GetCopySceneCount();
        _missionCoolTime = GameData.Copy.GetMissionTime();

        for (int i = 0; i < _CurrentSceneCount; i++)
        {
            // Each scene adds its fight population plus 5, so two scenes with 10 and 20 add 15 +
            // 25 = 40 to _AllPopu.
            _AllPopu += GameData.Copy.GetCopyInfo(i).GetFightPopu() + 5;
            createMission(i);
        }

        // Only slots 0 to 2 are checked, and the first slot with data starts. If none has data,
        // only an error is logged.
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
        ClearAngry();

        Logger.LogInfo("Load Scene: " + scene);
        Logger.LogInfo("--------------------------------------");
        GameData.Loading.OpenLoading("Loading_EnterCopy");  //开始加载关卡资源

		MainProcedure.EnterLevel(400);
        Logger.LogInfo("--------------------------------------");
		Logger.LogInfo("End Load Scene: " + scene);
    }

    public override void StopLevel()
    {
        if (MainProcedure.GetGameLevel() == null)
            return;
        MainProcedure.GetGameLevel().StopGame();
    }

    public override void LoseMission()
    {
        _missionWin = false;
        // Setting scene 2 makes PlayNextMission compute 3, which fails its <= 2 check, so no later
        // scene is played.
        _currentScene = 2;
    }

    public override void onMissionStart(MatrixContainer container)
    {
        base.onMissionStart(container);
    }

    //清除比赛数据
    public override void onMissionEnd()
    {
        GameData.Mission.Now = null;
    }

    public override void onGeneratorDefAI(AIObject ai)
    {
    }

    //Support Hero
    public void RefreshSuppprtHero(NetEvent evt)
    {
        // The first bit says whether a hero follows. When it is 0, supportHero keeps its previous
        // value.
        if (evt.getInt(1) == 1)
        {
            int serverID = evt.getInt(32);
            int tID = evt.getInt(11);
            int heroID = evt.getInt(27);
            int weaponId = evt.getInt(16);

            // The order of the reads must match the server's bit layout: flag, then serverID, tID,
            // heroID and weapon, then the packed remainder read by unpack.
            supportHero = (HeroInfo)BaseInfo.Gen(0, heroID, 1);
            supportHero.serverID = serverID;
            supportHero.tID = tID;
            supportHero.id = heroID;
            supportHero.weaponID = weaponId;

            //pack 的东西可以原封不动的传过来
            supportHero.unpack(evt);
            supportHero.isSupportHero = true;
        }
    }

    //Result - Send
    public override void SendScoreEvent()
    {
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(6, 8);
        evt.putInt(GameData.Copy.GetCopyID(), 32);  //当前关卡ID
        if (_missionWin)
            evt.putInt(1, 1);    //胜负结果
        else
            evt.putInt(0, 1);
        // Elapsed seconds are GetMissionTime minus _missionCoolTime, floored. For example, 300 -
        // 120.4 = 179.6 sends 179.
        evt.putInt(Mathf.FloorToInt(GameData.Copy.GetMissionTime() - _missionCoolTime), 32); //战斗时间（秒）


        evt.putInt(_AllPopu, 32);   //战斗人口
        evt.putInt(_KillPopu, 32);  //击杀人口
        evt.putInt(_ThrowPopu, 32); //英雄传送，被传送人口
        // The count is 8 bits. Each hero is written as a 32-bit serverID followed by a 1-bit flag
        // set when that serverID is in _Atk_HeroDead.
        evt.putInt(_Atk_HeroThrow.Count, 8);    //传送的英雄个数
        foreach(HeroInfo hero in _Atk_HeroThrow)
        {
            evt.putInt(hero.serverID, 32);
            if (_Atk_HeroDead.Contains(hero.serverID))
                evt.putInt(1, 1);
            else
                evt.putInt(0, 1);
        }

        // Own equipment and item losses share one 8-bit count and the same layout: a 14-bit subid,
        // then a 16-bit amount.
        evt.putInt(_Atk_ArmLose.Count + _Atk_ItemLose.Count, 8);   //我方损失物品数量
        foreach (DictionaryEntry item in _Atk_ArmLose)
        {
            evt.putInt((int)item.Key, 14);  //装备Subid
            evt.putInt((int)item.Value, 16);//装备数量
        }
        foreach (DictionaryEntry item in _Atk_ItemLose)
        {
            evt.putInt((int)item.Key, 14);  //装备Subid
            evt.putInt((int)item.Value, 16);//装备数量
        }

        evt.putInt(_Def_ArmLose.Count, 8);   //敌方损失物品数量
        foreach (DictionaryEntry item in _Def_ArmLose)
        {
            evt.putInt((int)item.Key, 14);  //装备Subid
            evt.putInt((int)item.Value, 16);//装备数量
        }
        // flip must come after the last put so the buffer is ready to send.
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    public override void ResScoreEvent(NetEvent evt)
    {
        // The support hero is dropped on every result, win or lose.
        GameData.Mission.CopyMission.supportHero = null;
        _Cityid = evt.getInt(32);

        int opRes = evt.getInt(1);
        fightTime = evt.getInt(32);
        copyVolation = evt.getString();


        // On success the four gains arrive in the order 2, 3, 0, 1. On failure all four are zeroed
        // and nothing is read for them.
        if (opRes > 0)
        {
            _GainList[2] = evt.getInt(32);
            _GainList[3] = evt.getInt(32);
            _GainList[0] = evt.getInt(32);
            _GainList[1] = evt.getInt(32);
        }
        else
        {
            _GainList[0] = 0;
            _GainList[1] = 0;
            _GainList[2] = 0;
            _GainList[3] = 0;
        }
        // The item count is 3 bits, so 0 to 7 entries follow, each 32 bits.
        int itemCount = evt.getInt(3);
        for (int i = 0; i < itemCount; i++)
        {
            itemList[i] = evt.getInt(32);
        }
        GameLevel level = MainProcedure.GetGameLevel();
        if (level != null)
        {
            level.onResScoreEvent(opRes > 0);
        }
    }

    public override bool HasNext()
    {
        // True while a scene exists after the current one. With 3 scenes, current 1 gives 2 > 1
        // (true) and current 2 gives 1 (false).
        return _CurrentSceneCount - _currentScene > 1;
    }

    public override bool PlayNextMission()
    {
        int nScene = _currentScene + 1;
        if (nScene <= 2)
        {
            StartLevel(nScene);
            return true;
        }
        return false;
    }
}
