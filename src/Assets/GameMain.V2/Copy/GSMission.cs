/*
 * Holds the state of one attack mission spread over up to three scenes: per-scene mission data, a
 * countdown, the win flag, gains, population counters, what the attacker threw in or lost and what
 * the defender lost, plus a clamped anger meter. Subclasses drive the flow through the abstract
 * start, stop and score hooks, and clearMission resets everything between missions. onMissionStart
 * maps a loaded formation onto grid cells of the current scene's data. The Initialize*Impact
 * methods collect buff ids, which onGeneratorAtkAI then applies to each attacker unit as it
 * spawns.
 */
using System.Collections;
using UnityEngine;

//战斗任务基类：场景、倒计时、胜负、双方损失、怒气
public abstract class GSMission
{
    /// <summary>
    /// Sizes _missionData and bounds getCurrentMissionData, so valid scene indices are 0 to 2.
    /// </summary>
    public const int MaxMissionScene = 3;
    public const float MaxAngryValue = 1000f;

    //按场景数的战斗时间(秒)
    public static float[] MissionTime = new float[] { 180, 360, 540 };

    /// <summary>
    /// One destroyed defender trap, stamped with the scene it was lost in.
    /// </summary>
    public class trapInfo
    {
        public int SenceID;
        public int cellID;
        public int TrapID;
    }

    /// <summary>
    /// One slot per scene, filled by createMission and emptied by clearMission.
    /// </summary>
    protected MissionData[] _missionData = new MissionData[MaxMissionScene];
    protected int _currentScene;
    protected int _CurrentSceneCount;
    protected float _missionCoolTime;
    protected bool _missionWin = true;
    protected int _Cityid;
    /// <summary>
    /// getGain hands out this array itself rather than a copy.
    /// </summary>
    protected int[] _GainList = new int[4];

    //人口：全部、击杀、投放
    protected int _AllPopu;
    protected int _KillPopu;
    protected int _ThrowPopu;
    protected int _DestroyBuild;

    //进攻方投放的英雄(HeroInfo)、死亡英雄(serverID)、消耗的兵种/道具(id->数量)
    protected ArrayList _Atk_HeroThrow = new ArrayList();
    /// <summary>
    /// Holds serverIDs, with duplicates filtered out by KillAtk.
    /// </summary>
    protected ArrayList _Atk_HeroDead = new ArrayList();
    /// <summary>
    /// These tables map a unit id to an int count, maintained by AddLose.
    /// </summary>
    protected Hashtable _Atk_ArmLose = new Hashtable();
    protected Hashtable _Atk_ItemLose = new Hashtable();

    //防守方损失的英雄(HeroInfo)、兵种(id->数量)、陷阱(trapInfo)
    protected ArrayList _Def_HeroLose = new ArrayList();
    protected Hashtable _Def_ArmLose = new Hashtable();
    /// <summary>
    /// Holds trapInfo entries added by LoseTrap.
    /// </summary>
    protected ArrayList _Def_ItemLose = new ArrayList();

    //进攻方单位的阵法加成
    ArrayList _AtkImpact = new ArrayList();

    /// <summary>
    /// Kept within 0 to MaxAngryValue by AngryIncrease.
    /// </summary>
    float _AngryValue;

    CharacterContainer _AtkContainer;
    CharacterContainer _DefContainer;
    CharacterContainer _FriContainer;

    public abstract void StartMission();
    public abstract void StartLevel(int scene);
    public abstract void StopLevel();
    public abstract void LoseMission();
    public abstract void onMissionEnd();
    public abstract void onGeneratorDefAI(AIObject ai);
    public abstract void SendScoreEvent();
    public abstract void ResScoreEvent(NetEvent evt);
    public abstract bool HasNext();
    public abstract bool PlayNextMission();

    public virtual void clearMission()
    {
        for (int i = 0; i < MaxMissionScene; i++)
        {
            _missionData[i] = null;
        }
        _currentScene = 0;
        _CurrentSceneCount = 0;
        _missionCoolTime = 0;
        _missionWin = true;
        _Cityid = 0;
        for (int i = 0; i < _GainList.Length; i++)
        {
            _GainList[i] = 0;
        }
        _AllPopu = 0;
        _KillPopu = 0;
        _ThrowPopu = 0;
        _DestroyBuild = 0;
        _Atk_HeroThrow.Clear();
        _Atk_HeroDead.Clear();
        _Atk_ArmLose.Clear();
        _Atk_ItemLose.Clear();
        _Def_HeroLose.Clear();
        _Def_ArmLose.Clear();
        _Def_ItemLose.Clear();
        _AtkImpact.Clear();
        _AngryValue = 0;
    }

    /// <summary>
    /// The scene must be 0 to MaxMissionScene-1, or the array index throws.
    /// </summary>
    protected void createMission(int scene)
    {
        _missionData[scene] = new MissionData();
    }

    public MissionData getCurrentMissionData()
    {
        // Out-of-range scenes give null instead of throwing; an in-range slot is also null until
        // createMission fills it.
        if (_currentScene < 0 || _currentScene >= MaxMissionScene)
            return null;
        return _missionData[_currentScene];
    }

    public int getSceneID()
    {
        return _currentScene;
    }

    //阵形加载完成：按阵位相对城市的位置排出寻路格子(格子行沿z，列沿x)
    public virtual void onMissionStart(MatrixContainer container)
    {
        MissionData data = getCurrentMissionData();
        if (data == null || container == null)
            return;

        MatrixObject city = container.getMatrixCity();
        // Offsets are measured from the city object, or from the container when there is none.
        Vector3 origin = city != null ? city.transform.position : container.transform.position;
        int size = container.getMatrixSize();
        int[,] cells = new int[size, 2];
        for (int i = 0; i < size; i++)
        {
            Vector3 offset = container.getMatrixObject(i).transform.position - origin;
            // Row comes from the z offset in cells added to the city's row, clamped to the grid;
            // e.g. CityConfig[0]=10 and offset.z of 2.6 cell widths rounds to 3, giving row 13.
            cells[i, 0] = System.Math.Max(0, System.Math.Min(MissionData.MaxHorizontal - 1, data.CityConfig[0] + Mathf.RoundToInt(offset.z / MissionData.CellWidth)));
            // Column is derived the same way from the x offset, clamped to MaxVertical-1.
            cells[i, 1] = System.Math.Max(0, System.Math.Min(MissionData.MaxVertical - 1, data.CityConfig[1] + Mathf.RoundToInt(offset.x / MissionData.CellWidth)));
        }
        data.setMapCell(cells);
        data.setContainer(container);
    }

    public void setAIContainer(CharacterContainer atk, CharacterContainer def, CharacterContainer fri = null)
    {
        _AtkContainer = atk;
        _DefContainer = def;
        _FriContainer = fri;
    }

    #region time and result
    public float getCoolTime()
    {
        return _missionCoolTime;
    }

    /// <summary>
    /// No lower bound is applied here, so the countdown can go negative.
    /// </summary>
    public virtual void TickCoolTime(float dealtTime)
    {
        _missionCoolTime -= dealtTime;
    }

    public bool getWin()
    {
        return _missionWin;
    }

    public void SetWin(bool win)
    {
        _missionWin = win;
    }

    public void FinishMission()
    {
        StopLevel();
    }

    public int[] getGain()
    {
        return _GainList;
    }
    #endregion

    #region losses
    /// <summary>
    /// The first sighting of an id stores 1 and each later one adds 1, so three throws of arm 5
    /// leave 5 -&gt; 3.
    /// </summary>
    static void AddLose(Hashtable lose, int id)
    {
        if (lose.Contains(id))
            lose[id] = (int)lose[id] + 1;
        else
            lose[id] = 1;
    }

    //英雄每场只能投放一次
    public bool canInvade(HeroInfo hero)
    {
        foreach (HeroInfo h in _Atk_HeroThrow)
        {
            // A hero matches by reference or by the same id and serverID pair.
            if (h == hero || (h.id == hero.id && h.serverID == hero.serverID))
                return false;
        }
        return true;
    }

    //进攻方投放单位
    public void Throw(BaseInfo info)
    {
        // Population is counted for every type thrown, before the switch.
        _ThrowPopu += info.GetPopulation();
        switch (info.getTag())
        {
        case BaseInfo.TYPE_HERO:
            // Heroes are kept as objects, while arms and items are only counted by id.
            _Atk_HeroThrow.Add(info);
            break;
        case BaseInfo.TYPE_ARM:
            AddLose(_Atk_ArmLose, info.id);
            break;
        default:
            AddLose(_Atk_ItemLose, info.id);
            break;
        }
    }

    public virtual void KillDef(AIObject ai)
    {
        if (ai == null || ai.info == null)
            return;
        // Population is added for any tag, including cities and tags the switch ignores.
        _KillPopu += ai.info.GetPopulation();
        switch (ai.info.getTag())
        {
        case BaseInfo.TYPE_HERO:
            _Def_HeroLose.Add(ai.info);
            break;
        case BaseInfo.TYPE_ARM:
            AddLose(_Def_ArmLose, ai.info.id);
            break;
        case BaseInfo.TYPE_CITY:
            _DestroyBuild++;
            break;
        }
    }

    public virtual void KillAtk(AIObject ai)
    {
        if (ai == null || ai.info == null)
            return;
        HeroInfo hero = ai.info as HeroInfo;
        // Only hero deaths are recorded, each serverID once; other attacker deaths change nothing.
        if (hero != null && !_Atk_HeroDead.Contains(hero.serverID))
            _Atk_HeroDead.Add(hero.serverID);
    }

    public void LoseTrap(int cellID, int trapID)
    {
        trapInfo trap = new trapInfo();
        trap.SenceID = _currentScene;
        trap.cellID = cellID;
        trap.TrapID = trapID;
        _Def_ItemLose.Add(trap);
    }

    public int getKillPopu()
    {
        return _KillPopu;
    }

    public int getThrowPopu()
    {
        return _ThrowPopu;
    }

    //摧毁度(百分比)
    public int getDestroyRate()
    {
        // Guards the division; e.g. 45 killed of 120 gives 4500/120 = 37 by integer division,
        // capped at 100.
        if (_AllPopu <= 0)
            return 0;
        return Mathf.Min(100, _KillPopu * 100 / _AllPopu);
    }
    #endregion

    #region impact
    protected void InitializeAtkImpact()
    {
        // Clearing first stops repeated calls from stacking buffs; InitializeAtkHeroImpact does
        // not clear, so calling it before this method would have its buffs wiped.
        _AtkImpact.Clear();
        MissionData data = getCurrentMissionData();
        // a formation with no tactic of the Tactic table (code 0: the defence's, TacticInfo.refreshDefend) gives no buff
        if (data == null || data._TacticInfo == null || data._TacticInfo.code == 0)
            return;
        int buff = data._TacticInfo.getBuffID();
        // Non-positive buff ids are skipped.
        if (buff > 0)
            _AtkImpact.Add(buff);
    }

    protected void InitializeAtkHeroImpact()
    {
        MissionData data = getCurrentMissionData();
        if (data == null || data._TacticInfo == null)
            return;
        TacticInfo tactic = data._TacticInfo;
        // Slot 0 and empty slots add no buff.
        for (int i = 1; i < TacticInfo.MaxTacticHero; i++)
        {
            if (tactic.units[i] == null)
                continue;
            HeroInfo hero = tactic.units[i].info as HeroInfo;
            // A hero whose level for this tactic is 0 adds nothing; otherwise its level selects
            // the buff.
            if (hero == null || hero.tacticLevel[tactic.tacitcID] == 0)
                continue;
            int buff = tactic.getBuffID(hero.tacticLevel[tactic.tacitcID]);
            if (buff > 0)
                _AtkImpact.Add(buff);
        }
    }

    public virtual void onGeneratorAtkAI(AIObject ai)
    {
        foreach (int buff in _AtkImpact)
        {
            // Every collected buff is applied with the spawned unit as both source and target.
            ImpactObject.NewImpact(ai, ai, buff, -1);
        }
    }
    #endregion

    #region angry
    public float GetAngryValue()
    {
        return _AngryValue;
    }

    public void AngryIncrease(float value)
    {
        // Clamped both ways: 950 plus 100 gives 1000, and 20 minus 50 gives 0.
        _AngryValue = System.Math.Max(0f, System.Math.Min(MaxAngryValue, _AngryValue + value));
    }

    public void ClearAngry()
    {
        _AngryValue = 0;
    }
    #endregion
}
