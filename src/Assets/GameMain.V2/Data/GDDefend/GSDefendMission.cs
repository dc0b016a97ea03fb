/*
 * Runs a one-scene defence mission. clearMission resets the timer to 0, creates mission data for
 * scene 0 and empties both reward lists. StartMission then enters level 1000, and onMissionStart
 * passes the fixed map cells, the city cell and the container into scene 0's data. TickCoolTime
 * counts the timer up. On a win, SendScoreEvent sends the floored time and 15 army counts in a
 * CW_ACT_TOWER event. ResScoreEvent either shows a message or collects Bonus items and looks up
 * score, exp and friend rewards in the TowerReward table by level; GetScore, GetExp and GetFriend
 * read those rewards back by position. KillDef and KillAtk forward unit deaths to GameData.Defend.
 */
using System.Collections;
using UnityEngine;

public class GSDefendMission : GSMission
{
    /// <summary>
    /// The (x, y) pairs cover columns 1 to 7 and rows 1 to 9. Row 5 has no (4,5), which is the cell
    /// held in m_CityCell.
    /// </summary>
    public int[,] m_MapCell = { 
                                   { 1, 1 }, { 2, 1 }, { 3, 1 }, { 4, 1 }, { 5, 1 }, { 6, 1 }, { 7, 1 }, 
                                   { 1, 2 }, { 2, 2 }, { 3, 2 }, { 4, 2 }, { 5, 2 }, { 6, 2 }, { 7, 2 }, 
                                   { 1, 3 }, { 2, 3 }, { 3, 3 }, { 4, 3 }, { 5, 3 }, { 6, 3 }, { 7, 3 }, 
                                   { 1, 4 }, { 2, 4 }, { 3, 4 }, { 4, 4 }, { 5, 4 }, { 6, 4 }, { 7, 4 }, 
                                   { 1, 5 }, { 2, 5 }, { 3, 5 }, { 5, 5 }, { 6, 5 }, { 7, 5 }, 
                                   { 1, 6 }, { 2, 6 }, { 3, 6 }, { 4, 6 }, { 5, 6 }, { 6, 6 }, { 7, 6 }, 
                                   { 1, 7 }, { 2, 7 }, { 3, 7 }, { 4, 7 }, { 5, 7 }, { 6, 7 }, { 7, 7 }, 
                                   { 1, 8 }, { 2, 8 }, { 3, 8 }, { 4, 8 }, { 5, 8 }, { 6, 8 }, { 7, 8 }, 
                                   { 1, 9 }, { 2, 9 }, { 3, 9 }, { 4, 9 }, { 5, 9 }, { 6, 9 }, { 7, 9 }, 
                                   { 4, 0 }, { 0, 5 }, { 8, 5 }, { 4, 10 }, { 9, 11 }, { 9, 11 }, { 9, 11 },
                                   { 9, 11 }, { 9, 11 }, { 9, 11 }, { 9, 11 }, { 9, 11 }, { 9, 11 }, { 9, 11 }, 
                               };

    public int[] m_CityCell = { 4, 5 };

    //--missile，items
    ArrayList m_GainList = new ArrayList();

    //--Item
    ArrayList m_GainItemList = new ArrayList();

    public GSDefendMission()
    {
    }

    public override void clearMission()
    {
        base.clearMission();

        // Starts at 0 because TickCoolTime adds elapsed time, so the value is time spent rather
        // than time left.
        _missionCoolTime = 0;
        createMission(0);

        m_GainList.Clear();
        m_GainItemList.Clear();

        ClearAngry();
    }

    public override void StartMission()
    {
        GameData.Mission.Now = this;
        clearMission();

        if (_missionData[0] != null)
        {
            StartLevel(0);
            return;
        }
        Logger.LogError("GameMission Start Mission Fail By None Mission!");
    }

    public void ContinueMission()
    {
        GameData.Mission.Now = this;
        // Resets and selects scene 0 but enters no level, unlike StartMission.
        clearMission();
        _currentScene = 0;
    }

    public override void StartLevel(int scene)
    {
        _currentScene = scene;
        MainProcedure.EnterLevel(1000);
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
        _currentScene = 0;
    }

    public override void onMissionStart(MatrixContainer container)
    {
        // Depends on clearMission having created scene 0's data. The cell tables must be set
        // before the impacts are initialized.
        _missionData[0].setCityCell(m_CityCell);
        _missionData[0].setMapCell(m_MapCell);
        _missionData[0].setContainer(container);

        InitializeAtkImpact();
        InitializeAtkHeroImpact();
    }

    //清除比赛数据
    public override void onMissionEnd()
    {
        GameData.Mission.Now = null;
    }

    public override void onGeneratorDefAI(AIObject ai)
    {
    }

    //Result - Send
    public override void SendScoreEvent()
    {
        NetEvent evt = new NetEvent(Protocol.CW_ACT_TOWER);
        evt.putInt(4, 8);

        if (_missionWin)
        {
            evt.putInt(1, 1);    //胜负结果
            // Elapsed time floored to whole seconds. For example, 95.7 sends 95.
            evt.putInt(Mathf.FloorToInt(getCoolTime()), 32);

            // Always writes 15 slots of 32 bits. Slots at or past DEFEND_ARMTYPE_SIZE are sent as
            // 0.
            for (int iPos = 0; iPos < 15; iPos++)
            {
                if (iPos < GDDefend.DEFEND_ARMTYPE_SIZE)
                    evt.putInt(GameData.Defend.GetArmList().GetUnit(iPos).num, 32);
                else
                    evt.putInt(0, 32);  //只情况数量等于0，不需要发装备id
            }

        }
        else
        {
            evt.putInt(0, 1);
        }
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    public override void ResScoreEvent(NetEvent evt)
    {
        bool bWin = false;

        //--MissionComplete
        if (!evt.getBoolean())
        {
            GameData.Message.OpenMessage(evt.getInt(10));
        }
        else
        {
            int nLevel = evt.getInt(8);
            bWin = evt.getBoolean();
            //--取得奖励
            int nGonggai = evt.getInt(32);
            // A 32-bit count of Bonus entries follows, each unpacked from the event's data.
            for (int i = 0; i < nGonggai; i++)
            {
                Bonus stItem = new Bonus();
                stItem.unpack(evt.getData());
                m_GainItemList.Add(stItem);
            }

            // Score, exp and friend are added in that order. GetScore, GetExp and GetFriend read
            // indexes 0, 1 and 2, so they need a successful result first; on an ArrayList, a
            // missing index throws.
            DBCItem db = DBCManager.getDBC("TowerReward");

            //--點券
            int award = db.findValue("score", "level", nLevel.ToString()).intVal();
            m_GainList.Add(award);

            //--FinalBattleExp
            award = db.findValue("exp", "level", nLevel.ToString()).intVal();
            m_GainList.Add(award);

            //--FinalBattleFriend
            award = db.findValue("friend", "level", nLevel.ToString()).intVal();
            m_GainList.Add(award);

        }
        // Defend data and the level both get bWin, which is false on the failure path.
        GameData.Defend.OnResScoreEvent(bWin);

        GameLevel level = MainProcedure.GetGameLevel();
        if (level != null)
        {
            level.onResScoreEvent(bWin);
        }
    }

    public override bool HasNext()
    {
        return false;
    }

    public override bool PlayNextMission()
    {
        return false;
    }

    public override void TickCoolTime(float dealtTime)
    {
        _missionCoolTime += dealtTime;
    }

    public override void KillDef(AIObject ai)
    {
        //--防守方死亡，更新数据
        if (ai != null)
        {
            // Only units tagged 1 update the cells and the army.
            if (ai.info.getTag() != 1)
                return;

            int post = ai.GetCellID();
            // Cell ids outside 0 to 76 are ignored.
            if (post < 0 || post > 76)
            {
                return;
            }

            // One unit leaves its tactic cell, then the army template with the same id records one
            // death.
            TacticCell cell = _missionData[0]._TacticInfo.cells[post];
            cell.RemoveUnit(ai.info, 1);

            DefendArmTemp arm = GameData.Defend.GetArmList().GetArmTempByUid(ai.info.id);
            arm.OnArmDead(1);
        }
    }

    public override void KillAtk(AIObject ai)
    {
        GameData.Defend.OnAtkDead();
    }

    public int GetScore()
    {
        return (int)m_GainList[0];
    }

    public int GetExp()
    {
        return (int)m_GainList[1];
    }

    public int GetFriend()
    {
        return (int)m_GainList[2];
    }

    public ArrayList GetItemList()
    {
        return m_GainItemList;
    }
}
