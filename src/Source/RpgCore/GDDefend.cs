/*
 * Client side of the tower-defence mode: it sends each tower action to the world server and
 * applies the replies. Its reply handlers keep per-run state, which is the hero list, the stock of
 * each arm type, the tactic and the queue of wave records read from a per-stage config.
 * ResStartDefend builds the tactic and arm stock, and ResPlayDefend then loads the stage, counts
 * its attackers and takes snapshots. OnResScoreEvent either keeps the snapshots as the new state
 * after a win or restores them after a loss. DefendArmTemp and DefendArmList track how many units
 * of each arm type are owned and how many are placed in the tactic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One arm type's owned units (ArmUnit.num) paired with how many of them are currently placed in
/// the tactic (TacticNum).
/// </summary>
public class DefendArmTemp
{
    private int Sid;
    private Unit ArmUnit;
    private int TacticNum;

    public DefendArmTemp(Unit u,int id)
    {
        ArmUnit = u;
        Sid = id;
        TacticNum = 0;

    }

    public void SetArmNum(int num)
    {
        ArmUnit.num = num;
    }

    public Unit GetArmUnit()
    {
        return ArmUnit;
    }

    public void PutInTactic(int num)
    {
        TacticNum += num;
    }
    public void RemoveFromTactic(int num)
    {
        TacticNum -= num;
    }

    /// <summary>
    /// True while some owned units are unplaced. For example, num 10 and TacticNum 3 leave 7, so
    /// more can be placed.
    /// </summary>
    public bool CanPutInTactic()
    {
        return ArmUnit.num - TacticNum > 0;
    }

    /// <summary>
    /// Losses come out of both counts, so the units still left to place stay the same.
    /// </summary>
    public void OnArmDead(int num)
    {
        TacticNum -= num;
        ArmUnit.num -= num;
    }
    /// <summary>
    /// The unit is cloned as well, so a snapshot does not change when the live counts do.
    /// </summary>
    public DefendArmTemp Clone()
    {
        DefendArmTemp ret = new DefendArmTemp(ArmUnit.Clone(), Sid);
        ret.TacticNum = TacticNum;
        return ret;
    }
    public int GetLastNum()
    {
        return ArmUnit.num - TacticNum;
    }
}

/// <summary>
/// The stock of every arm type, one entry per TowerArm row, with the row index as the entry's
/// position.
/// </summary>
public class DefendArmList
{
    private List<DefendArmTemp> m_List = new List<DefendArmTemp>();
    /// <summary>
    /// Static and reset by every constructor, so GetUid and GetSid only work after at least one
    /// list has been built.
    /// </summary>
    private static DBCItem m_DBC = null;

    public DefendArmList()
    {
        m_DBC = DBCManager.getDBC("TowerArm");

        // DEFEND_ARMTYPE_SIZE is set in GDDefend.Initialize. Before that it is -1, and the loop
        // does not run, leaving the list empty.
        for (int i = 0; i < GDDefend.DEFEND_ARMTYPE_SIZE; ++i)
        {
            int uid = GetUid(i);
            BaseInfo info = BaseInfo.Gen(1,uid,1);
            
            Unit unit = new Unit();
            unit.info = info;
            unit.num = 0;

            DefendArmTemp temp = new DefendArmTemp(unit,i);
            m_List.Add(temp);

        }
    }

    /// <summary>
    /// The new list is built with fresh zero-count units, then emptied and refilled with deep
    /// copies, which keeps both the counts and the placed numbers.
    /// </summary>
    public DefendArmList Clone()
    {
        DefendArmList list = new DefendArmList();
        list.m_List.Clear();
        for (int i = 0; i < m_List.Count; i++)
        {
            list.m_List.Add(m_List[i].Clone());
        }
        return list;
    }

    /// <summary>
    /// Owned counts come from consecutive user-info slots starting at TOWER_ARM_START, one slot per
    /// arm type in row order.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < GDDefend.DEFEND_ARMTYPE_SIZE; ++i)
        {
            m_List[i].SetArmNum(GameData.UserInfo.getIntNum(GDUserInfo.TOWER_ARM_START + i));
        }
    }


    public DefendArmTemp GetArmTemp(int i)
    {
        return this.m_List[i];
    }

    /// <summary>
    /// Turns the arm id into its row index through GetSid, then returns the entry at that position.
    /// </summary>
    public DefendArmTemp GetArmTempByUid(int id)
    {
        int sid = GetSid(id);
        return this.m_List[sid];
    }

    public static int GetUid(int index)
    {
        // Reads the arm_id column of the row whose id equals index, so GetSid is its reverse
        // lookup.
        int uid = m_DBC.findValue("arm_id","id",index.ToString()).intVal();
        return uid;
    }

    public static int GetSid(int uid)
    {
        int sid = m_DBC.findValue("id","arm_id",uid.ToString()).intVal();
        return sid;
    }
    public Unit GetUnit(int index)
    {
        return m_List[index].GetArmUnit();
    }

    public bool CanPutInTactic(int index)
    {
        return m_List[index].CanPutInTactic();
    }
}

public class GDDefend:GDBase
{
    public const int OP_BEGIN = 0x00;
    public const int OP_START = 0x01;
    public const int OP_END = 0x02;
    public const int OP_PLAY = 0x03;
    public const int OP_SCORE = 0x04;
    public const int OP_FAST_PASS = 0x05;
    public const int OP_BUY = 0x06;
    public const int OP_SKILLUP = 0x07;
    public const int OP_LEVELUP = 0x08;
    public const int OP_RANKLIST = 0x09;
    
    public const int RankSize = 20;
    /// <summary>
    /// Both limits stay -1 until Initialize reads them from the record counts of the config tables.
    /// </summary>
    public static int DEFEND_ARMTYPE_SIZE = -1;
    public static int DEFEND_MAXFLOOR = -1;
    private TacticInfo m_DefendTactic;
    private TacticInfo m_DefendTacticClone;

    private UnitList m_HeroList;
    private DefendArmList m_ArmList;
    private DefendArmList m_ArmListClone;
    private int m_DefendId = -1;
    private int m_ArmNum;
    //user hero data
    private List<int> m_HeroSelectList = new List<int>();

    //record
    private ArrayList m_RecList = new ArrayList();
    private DBCItem m_DefendDBC;

    private DBCItem m_DefendRewardDBC;
    //Rank info
    public int RankStart = 0;
    public List<DefendRankInfo> m_RankList = new List<DefendRankInfo>();

    public override void Initialize()
    {
        DBCItem dbc = DBCManager.getDBC("TowerArm");
        DEFEND_ARMTYPE_SIZE = dbc.getRecordCount();
        dbc = DBCManager.getDBC("TowerReward");
        // The last floor is one less than the number of reward rows. For example, 31 rows give
        // floor 30.
        DEFEND_MAXFLOOR = dbc.getRecordCount() - 1;
    }

    public bool HasNext()
    {
        // The run can continue only while the stored current floor has not reached the last floor.
        return (GameData.UserInfo.getIntNum(GDUserInfo.TOWER_CURRENT_FLOOR) != DEFEND_MAXFLOOR);
    }
    public string GetScene()
    {
        return "City_3";
    }
    /// <summary>
    /// Drops the queued wave records and the loaded stage table. The reward table is kept.
    /// </summary>
    public void Clear()
    {
        m_RecList.Clear();
        m_DefendDBC = null;
    }
    public void ClearTactic()
    {
        m_DefendTactic = null;
        m_DefendTacticClone = null;
    }
    public TacticInfo GetDefendTactic()
    {
        return m_DefendTactic;
    }
    public TacticInfo GetTacticClone()
    {
        return m_DefendTacticClone;
    }

    public void RequestBeginDefend()
    {
        NetEvent beginEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        beginEvt.putInt(OP_BEGIN, 8);
        beginEvt.flip();
        NetWork.sendWorldEvent(beginEvt);
    }
    /// <summary>
    /// On success nothing is done here. On failure the error code that follows the flag is shown.
    /// </summary>
    public void ResBeginDefend(NetEvent evt)
    {
        if (evt.getBoolean() == true)
        {

        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(10));
        }
    }

    public void RequestStartDefend()
    {
        NetEvent startEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        startEvt.putInt(OP_START,8);
        startEvt.flip();
        NetWork.sendWorldEvent(startEvt);
    }

    public void ResStartDefend(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
            return;
        }
        // If a defend level is already showing with no GUI layer on top, only the level's tactic
        // is started. Otherwise the whole run state is rebuilt.
        if (GUISystem.getCurrentLayer() == null
            && MainProcedure.GetGameLevel().GetType() == typeof(GameLevel_Defend))
        {
            GameLevel_Defend defendLevel = (GameLevel_Defend)MainProcedure.GetGameLevel();
            if (defendLevel != null)
            {
                defendLevel.StartTactic();
            }
            else
                return;
        }
        else
        {
        // Builds a fresh tactic, a hero list from the selected hero slots and an arm list filled
        // from user info. ResPlayDefend and OnResScoreEvent later clone these.
        m_DefendTactic = new TacticInfo(1);
        m_DefendTactic.refreshDefend();
        m_HeroList = new UnitList();
        for (int i = 0; i < m_HeroSelectList.Count; i++)
        {
            m_HeroList.IncreaseUnit(GameData.Unit.GetSelfHeroInfoBySlot(m_HeroSelectList[i]), 1);
        }
        m_ArmList = new DefendArmList();
        m_ArmList.Refresh();
	    GameData.Mission.DefendMission.StartMission();
        }
    }

    public void RequestEndDefend()
    {
        NetEvent endEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        endEvt.putInt(OP_END, 8);
        endEvt.flip();
        NetWork.sendWorldEvent(endEvt);
    }
    public void ResEndDefend(NetEvent evt)
    {
        if (evt.getBoolean() == false)
            GameData.Message.OpenMessage(evt.getInt(10));
    }

    public void RequestPlayDefend()
    {
        NetEvent playEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        playEvt.putInt(OP_PLAY,8);
        playEvt.flip();
        NetWork.sendWorldEvent(playEvt);
    }
    /// <summary>
    /// This relies on ResStartDefend having set m_DefendTactic and m_ArmList, because both are
    /// cloned below.
    /// </summary>
    public void ResPlayDefend(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
            return;
        }

        Clear();
        // The stage id picks which DefendCopy config file is loaded.
        m_DefendId = evt.getInt(8);
        if (m_DefendRewardDBC == null)
        {
            m_DefendRewardDBC = DBCManager.getDBC("TowerReward");
        }
        loadDefendCopy(m_DefendId);
        // Every record of the stage table is queued in file order so that GetNextDispatchRec can
        // hand them out one at a time.
        for (int i = 0; i < m_DefendDBC.getRecordCount(); ++i)
        {
            m_RecList.Add(m_DefendDBC.getRecord(i));
        }
        int totalNum = 0;
        DBCRecord record = null;

        for (int j = 0; j < m_RecList.Count;j++ )
        {
            record = (DBCRecord)m_RecList[j];
            // The attackers in a record are the sum of the four position counts, times Wave, times
            // Num. For example, positions 2, 1, 0 and 1 give 4, and with Wave 3 and Num 2 that
            // makes 24.
            totalNum += (record.get("Pos0").intVal()
                + record.get("Pos1").intVal()
                + record.get("Pos2").intVal()
                + record.get("Pos3").intVal())
                * (record.get("Wave").intVal()) * record.get("Num").intVal();
        }
        
        SetArmNum(totalNum);

        // These snapshots are the state that OnResScoreEvent restores after a loss.
        m_DefendTacticClone = m_DefendTactic.Clone();
        m_ArmListClone = m_ArmList.Clone();

        EventSystem.PushEvent("DEFEND_BEGIN_FIGHT", null);
    }

    public void RequestBuyArm(int id,int size)
    {
        NetEvent armEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        armEvt.putInt(OP_BUY,8);
        armEvt.putInt(id, 8);
        armEvt.putInt(size,8);
        armEvt.flip();
        NetWork.sendWorldEvent(armEvt);
    }
    public void ResBuyArm(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
            return;
        }
        int index = evt.getInt(8);
        int num = evt.getInt(8);
        int dimond = evt.getInt(32);
        // The returned count replaces the stock of that arm type instead of being added to it, and
        // the index is used directly as the list position.
        m_ArmList.GetUnit(index).num = num;
        EventSystem.PushEvent("REFRESH_DEFEND_ARM");
    }


    public void RequestSkillUp(int index)
    {
        NetEvent upSkillEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        upSkillEvt.putInt(OP_SKILLUP, 8);
        upSkillEvt.putInt(index, 8);
        upSkillEvt.flip();
        NetWork.sendWorldEvent(upSkillEvt);
    }
    public void RequestLevelUp()
    {
        NetEvent upLevelEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        upLevelEvt.putInt(OP_LEVELUP, 8);
        upLevelEvt.flip();
        NetWork.sendWorldEvent(upLevelEvt);
    }

    public void ResSkillup(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
        }
    }


    
    public void RequestPass()
    {
        NetEvent passEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        passEvt.putInt(OP_FAST_PASS,8);
        passEvt.flip();
        NetWork.sendWorldEvent(passEvt);
    }
    public void ResPass(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
        }
    }

    
    /// <summary>
    /// The config text starts with a line of field names and a line of field types, followed by one
    /// record per line. Loading stops at the first line that is rejected, and the records added
    /// before it are kept.
    /// </summary>
    private void loadDefendCopy(int id)
    {
        TextAsset asset = ResourceManager.loadConfig("Config/DefendCopy/DefendCopy_" + id);
        System.IO.StringReader sr = new System.IO.StringReader(asset.text);
        m_DefendDBC = new DBCItem();

        string field = sr.ReadLine();
        string type = sr.ReadLine();
        if (field != null && type != null)
        {
            bool logonOK = m_DefendDBC.initFieldType(field, type);
            if (logonOK == false)
            {
                return;
            }
        }
        else
            return;
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            bool logonOK = m_DefendDBC.addRecord(line);
            if (logonOK == false)
            {
                return;
            }
        }
    }
    public void OnTick()
    {
    }
    public UnitList GetHeroList()
    {
        return m_HeroList;
    }
    public DefendArmList GetArmList()
    {
        return m_ArmList;
    }
    /// <summary>
    /// Removes and returns the oldest queued record, or returns null once the queue is empty.
    /// </summary>
    public DBCRecord GetNextDispatchRec()
    {
        if (m_RecList.Count == 0)
            return null;
        DBCRecord rec = (DBCRecord)m_RecList[0];
        m_RecList.RemoveAt(0);
        return rec;
    }
    public bool isRecEmpty()
    {
        return (m_RecList.Count == 0);
    }
    public int getDefendId()
    {
        return this.m_DefendId;
    }
    /// <summary>
    /// The count is stored in encoded form through Encryptor, so it has to be read and written only
    /// through these two methods.
    /// </summary>
    public int GetArmNum()
    {
        return Encryptor.decodeing(m_ArmNum);
    }
    private void SetArmNum(int i)
    {
        m_ArmNum = Encryptor.create(i);
    }

    public List<int> GetHeroSelectList()
    {
        return m_HeroSelectList;
    }

    /// <summary>
    /// Each dead attacker lowers the remaining count by one, and listeners are notified after the
    /// new value is stored.
    /// </summary>
    public void OnAtkDead()
    {
        int num = GetArmNum();
        num--;
        SetArmNum(num);
        EventSystem.PushEvent("DEFEND_ATK_DEAD");
    }

    /// <summary>
    /// A win stores the current state as the new snapshot. A loss restores from clones of the
    /// snapshot, so the snapshot stays reusable if the next attempt also fails.
    /// </summary>
    public void OnResScoreEvent(bool iswin)
    {
        if (iswin)
        {
            m_DefendTacticClone = m_DefendTactic.Clone();
            m_ArmListClone = m_ArmList.Clone();
        }
        else
        {
            m_DefendTactic = m_DefendTacticClone.Clone();
            m_ArmList = m_ArmListClone.Clone();
        }
    }

    public class DefendRankInfo
    {
        public int playerId;
        public string name = string.Empty;
        public int level;
        public int floor;
        public int time;
        public int rank;
        public int vipLevel;
        public string LeagueName = string.Empty;
    }
    public void RequestRankList(int start,int size)
    {
        NetEvent rankEvt = new NetEvent(Protocol.CW_ACT_TOWER);
        rankEvt.putInt(OP_RANKLIST,8);
        rankEvt.putInt(start,8);
        rankEvt.putInt(size,8);
        rankEvt.flip();
        NetWork.sendWorldEvent(rankEvt);
    }
    public void ResRankList(NetEvent evt)
    {
        if (evt.getBoolean() == false)
        {
            GameData.Message.OpenMessage(evt.getInt(10));
            return;
        }
        // The previous page is discarded. Each entry's rank is the page start plus its position,
        // so start 20 with entry 3 gives rank 23.
        m_RankList.Clear();
        RankStart = evt.getInt(8);
        int size = evt.getInt(8);
        for (int i = 0; i < size; i++)
        {
            DefendRankInfo rankInfo = new DefendRankInfo();
            rankInfo.rank = RankStart + i;
            // The fields are read in the fixed order the reply is written in, so reordering these
            // reads would misplace every later value.
            rankInfo.playerId = evt.getInt(32);
            rankInfo.name = evt.getString();
            rankInfo.level = evt.getInt(7);
            rankInfo.vipLevel = evt.getInt(4);
            rankInfo.LeagueName = evt.getString();
            rankInfo.floor = evt.getInt(32);
            rankInfo.time = evt.getInt(32);
            int rankAward = evt.getInt(32);
            m_RankList.Add(rankInfo);
        }
        EventSystem.PushEvent("GUI_DEFEND_RESRANK");
    }
}
