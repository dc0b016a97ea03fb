/*
 * Keeps the client-side state for the league siege war and carries its CW_LEAGUE network traffic.
 * Each request method writes one operation code, adds any payload, and sends the event. Each
 * matching Res handler reads the reply into fields here and then pushes a GUI event. Every reply
 * starts with a success flag; on failure the handler reads a short message code and opens that
 * message. Editing a tactic is order-dependent: EnterLeagueTactic stores the scene in _SceneID,
 * RequestSubmitLeagueTactic sends it, and ResSubmitTactic resets it to -1. Siege data moves from
 * ResSiegeView (target league and three view slots) to ResSiege (scene and tactic grid, then
 * mission start), and ResNotice formats battle reports into a capped buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GDLeague_Battle
{
    /// <summary>
    /// Written first in each request, at NetEvent.Byte width. They share Protocol.CW_LEAGUE with
    /// the GDLeague_Kingdom codes 30–38 and 57–60, so the values must not collide.
    /// </summary>
    public const int OP_TACTIC_LIST = 43; // 联盟战术列表
    public const int OP_TACTIC_INFO = 44; // 联盟战术详细
    public const int OP_TACTIC_MODIFY = 45; // 联盟战术修改
    public const int OP_WAR_REG_LIST = 46; // 联盟战术名单
    public const int OP_WAR_REGISTER = 47; // 联盟战术报名
    public const int OP_WAR_ATTACK_VIEW = 48; // 攻城界面查看
    public const int OP_WAR_ATTACK = 49; // 攻城
    public const int OP_WAR_ATTACK_SCORE = 50; // 攻城结算
    public const int OP_WAR_AID = 51; // 驰援
    public const int OP_WAR_DEF_INFO = 52; // 战斗防守方面板
    public const int OP_WAR_ATK_INFO = 53; // 战斗进攻方面板
    public const int OP_WAR_NOTICE = 54; // 战报
    public const int OP_WAR_STATE = 55; // 战争状态
    public const int OP_WAR_DEREGISTER = 56; // 取消报名

    /// <summary>
    /// Values stored in _SiegeWarState by ResWarState and returned by GetSiegeLeagueWarState.
    /// </summary>
    public const int STATE_IDLE = 0; // 空闲
    public const int STATE_PREPARE = 1; // 备战
    public const int STATE_WARING = 2; // 战斗
    public const int STATE_SCORE = 3; // 结算
    public const int STATE_FINISH = 4; // 结束（已占领）

    /// <summary>
    /// Registration flag: read from the server by ResApplyList, set to true by ResApply and to
    /// false by ResCancelApply.
    /// </summary>
    public bool applied = false;
    public List<LeagueListInfo> applyList = new List<LeagueListInfo>();
    public bool jumpToView = false;

    /// <summary>
    /// Refilled in place by ResDefInfo rather than replaced.
    /// </summary>
    public SiegeDefInfo siegeDefInfo = new SiegeDefInfo();
    /// <summary>
    /// Formatted report lines, oldest first, held to at most 30 entries by PushInBuff; Initialize
    /// empties it.
    /// </summary>
    public List<string> reportBuff = new List<string>();
    /// <summary>
    /// Attacker ranking rebuilt by each successful ResAtkInfo and kept in descending point order.
    /// </summary>
    public List<SiegeRankInfo> rankList = new List<SiegeRankInfo>();

    /// <summary>
    /// One tactic per scene, indexed 0–2. ResTacticList fills all three slots and ResSubmitTactic
    /// replaces one; a slot is null until a reply fills it.
    /// </summary>
    private TacticInfo[] _LeagueTactic = new TacticInfo[3];
    /// <summary>
    /// Scene currently being edited, or -1 when none; set by EnterLeagueTactic and reset after the
    /// submit reply.
    /// </summary>
    private int _SceneID = -1;

    private TacticInfo _InvadeLeagueTactic;
    private TacticInfo _KingdomLeagueTactic;

    /// <summary>
    /// Siege target league, filled by ResSiegeView; _SiegeWarState and _SiegeKingdom come from
    /// ResWarState instead.
    /// </summary>
    private string _SiegeLeagueName;
    private int _SiegeLeagueLevel;
    private int _SiegeLeagueID;
    private int _SiegeWarState = GDLeague_Battle.STATE_IDLE;
    private int _SiegeKingdom;

    /// <summary>
    /// Exactly three view slots, each recreated by ResSiegeView.
    /// </summary>
    private SiegeViewInfo[] _SiegeViewInfos = new SiegeViewInfo[3];
    /// <summary>
    /// Both are set by ResSiege; _SiegeSceneID stays -1 until the first successful siege reply.
    /// </summary>
    private TacticInfo _SiegeTactic;
    private int _SiegeSceneID = -1;

    public void Initialize()
    {
        reportBuff.Clear();
    }

    /// <summary>
    /// scene must be 0, 1 or 2, otherwise the array access throws IndexOutOfRangeException; the
    /// result is null until a tactic reply has filled that slot.
    /// </summary>
    public TacticInfo GetLeagueTactic(int scene )
    {
        return _LeagueTactic[scene];
    }

    // 获取入侵联盟时的战术
    public TacticInfo GetInvadeLeagueTactic()
    {
        return _InvadeLeagueTactic;
    }

    // 获取王国联盟的战术
    public TacticInfo GetKingdomLeagueTactic()
    {
        return _KingdomLeagueTactic;
    }

    // 请求战争状态
    public void RequestWarState()
    {
        // Payload-free requests all follow this shape: op code, flip after the last write, then
        // send. The reply arrives later in ResWarState.
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_STATE, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求申请名单
    public void RequestApplyList()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_REG_LIST, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求报名
    public void RequestApply()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_REGISTER, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求取消报名
    public void RequestCancelApply()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_DEREGISTER, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求攻城界面
    public void RequestSiegeView()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_ATTACK_VIEW, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求攻城
    public void RequestSiege()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_ATTACK, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求攻城结算
    public void RequestSiegeScore()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_ATTACK_SCORE, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求驰援
    public void RequestAID(int[] arms)
    {
        // After the op code, every entry of arms is written with width 16 and no count precedes
        // them, so the server has to know how many entries to expect.
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_AID, NetEvent.Byte);
        for (int i = 0; i < arms.Length; i++)
        {
            e.putInt(arms[i], 16);
        }
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求战斗防守方面板
    public void RequestDefInfo()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_DEF_INFO, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求战斗进攻方面板
    public void RequestAtkInfo()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_ATK_INFO, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求战报
    public void RequestNotice()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_WAR_NOTICE, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求战术
    public void RequestTacticList()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TACTIC_LIST, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求提交战术
    public void RequestSubmitLeagueTactic(TacticInfo t)
    {
        // Sends _SceneID, so EnterLeagueTactic must have run first; otherwise -1 goes out as the
        // scene.
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TACTIC_MODIFY, NetEvent.Byte);
        e.putInt(_SceneID, 2);
        List<int> indexes = new List<int>();
        int totalnum = 0;
        // Only non-empty cells are sent, and t.cells must hold at least 76 entries. Example: if
        // cells 3 and 10 hold units, the count written is 2, followed by index 3 with cell 3's
        // data and then index 10 with cell 10's data.
        for (int i = 0; i < 76; i++)
        {
            if (t.cells[i].GetUnitCount() > 0)
            {
                indexes.Add(i);
                totalnum++;
            }
        }
        e.putInt(totalnum, NetEvent.Byte); //队伍非空部分数量
        for (int i = 0; i < totalnum; i++)
        {
            int uInd = indexes[i];
            e.putInt(uInd, NetEvent.Tactic); //队伍位置
            t.cells[uInd].pack(e);
        }
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 战术列表
    public void ResTacticList(NetEvent evt)
    {
        // Reply layout per scene, repeated for scenes 0–2: cell count, then (index, cell) pairs,
        // then fight power and arm count.
        if (evt.getBoolean())
        {
            for (int i = 0; i < 3; ++i)
            {
                // A fresh tactic replaces the old slot each time. MaxArmNum and
                // refreshLeagueTactic are set up before unpacking, so cells the server does not
                // list keep their refreshed defaults.
                TacticInfo info = new TacticInfo(1);
                info.MaxArmNum = new int[] { 100, 5, 5, 5 };
                info.scene = i;
                info.refreshLeagueTactic();

                _LeagueTactic[i] = info;

                // 队伍信息
                int count = evt.getInt(NetEvent.Byte);
                for (int j = 0; j < count; ++j)
                {
                    int index = evt.getInt(NetEvent.Tactic);
                    info.cells[index].Leagueunpack( evt );
                }
                info.FightPower = evt.getInt();
                info.ArmNum = evt.getInt();
            }

            // Fired only after all three scenes have been parsed.
            EventSystem.PushEvent("GUI_LEAGUE_ENTERTACTIC");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 提交入侵战术返回
    public void ResSubmitTactic(NetEvent evt)
    {
        // The reply names its scene, so only that one slot of _LeagueTactic is replaced; hero data
        // comes before the cell data.
        if (evt.getBoolean())
        {
            int sceneID = evt.getInt(2);

            TacticInfo info = new TacticInfo(1);
            info.MaxArmNum = new int[] { 100, 5, 5, 5 };
            info.scene = sceneID;
            info.refreshLeagueTactic();
            // The slot is stored before the hero is parsed, so on a hero error it holds the fresh
            // tactic with no cells unpacked.
            _LeagueTactic[sceneID] = info;

            // 主将信息
            int heroNum = evt.getInt();
            // GeneratorHeroInfo consumes the hero's header fields, and heroInfo.unpack then reads
            // the rest of the hero record.
            HeroInfo heroInfo = GeneratorHeroInfo(sceneID, evt);
            if (heroInfo != null)
            {
                heroInfo.unpack(evt);
                GameData.League.Unit.SetHeroinfo(sceneID, heroInfo);
            }
            else
            {
                Logger.LogInfo("LeagueTactic HeroInfo Error : index , " + sceneID);
                // This early return skips the _SceneID reset and GUISystem.Return at the end of
                // the method.
                return;
            }

            // 队伍信息
            int count = evt.getInt(NetEvent.Byte);
            for (int i = 0; i < count; ++i)
            {
                int index = evt.getInt(NetEvent.Tactic);
                info.cells[index].Leagueunpack( evt );
            }

            info.FightPower = evt.getInt();
            info.ArmNum = evt.getInt();
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
        // Reached on server success and on server failure: editing ends and the tactic screen is
        // left.
        _SceneID = -1;
        GUISystem.Return();
    }

    // 申请名单
    public void ResApplyList(NetEvent evt)
    {
        // The list is cleared only on success, so a failed reply leaves the previous list in
        // place.
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            applied = evt.getBoolean();
            int count = evt.getInt(NetEvent.Byte);
            applyList.Clear();
            for (int i = 0; i < count; ++i)
            {
                LeagueListInfo listinfo = new LeagueListInfo();
                listinfo.Unpack(evt);
                applyList.Add(listinfo);
            }
            EventSystem.PushEvent("GUI_LEAGUE_SIEGEAPPLYLIST");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 请求报名
    public void ResApply(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            GameData.Message.OpenMessage(2125);
            // Set locally right away, then confirmed by the list request that follows.
            applied = true;
            RequestApplyList();
            EventSystem.PushEvent("GUI_LEAGUE_SIEGEAPPLY");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 请求取消报名
    public void ResCancelApply(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            GameData.Message.OpenMessage(2129);
            applied = false;
            RequestApplyList();
            EventSystem.PushEvent("GUI_LEAGUE_SIEGEAPPLY");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 战斗返回
    public void ResSiegeView(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // The league name read here is also used later by ResNotice in its defence reports.
            _SiegeLeagueID = evt.getInt(NetEvent.UInt);
            _SiegeLeagueName = evt.getString();
            _SiegeLeagueLevel = evt.getInt(7);

            // The reply always carries exactly three view entries, and each one replaces the
            // previous object.
            for (int i = 0; i < 3; ++i)
            {
                _SiegeViewInfos[i] = new SiegeViewInfo();
                _SiegeViewInfos[i].Unpack(evt);
            }
            EventSystem.PushEvent("GUI_LEAGUE_SIEGEVIEW");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    public TacticInfo GetSiegeTactic()
    {
        return _SiegeTactic;
    }

    public int GetSiegeScene()
    {
        return _SiegeSceneID;
    }

    // 攻城指令
    public void ResSiege(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // The read order must match the server: scene id, then the creep list and hero read by
            // League.Unit, then the tactic cells.
            _SiegeSceneID = evt.getInt(NetEvent.Offset);
            GameData.League.Unit.ResOtherCreepList(evt);
            GameData.League.Unit.ResOtherHero(evt);

            // Built the same way as the league tactics, but the cells are read with Siegeunpack.
            _SiegeTactic = new TacticInfo(1);
            _SiegeTactic.MaxArmNum = new int[] { 100, 5, 5, 5 };
            _SiegeTactic.scene = _SiegeSceneID;
            _SiegeTactic.refreshLeagueTactic();

            int num = evt.getInt(NetEvent.Byte);
            for (int i = 0; i < num; ++i)
            {
                int index = evt.getInt(NetEvent.Tactic);
                _SiegeTactic.cells[index].Siegeunpack( evt );
            }

            // Started only after the whole reply has been parsed.
            GameData.Mission.LeagueSiege.StartMission();
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 攻城杀怪结算
    public void ResSiegeScore(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // The remaining event data is handed to the siege mission to read.
            GameData.Mission.LeagueSiege.ResScoreEvent( evt );
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
            // On failure this also leaves the current screen, unlike most other handlers.
            GUISystem.Return();
        }
    }

    // 驰援返回
    public void ResAID(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            GameData.Message.OpenMessage(2130);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 战斗防守方面板返回
    public void ResDefInfo(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            siegeDefInfo.Unpack(evt);
            EventSystem.PushEvent("GUI_LEAGUE_REFRESHDEFINFO");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 战斗进攻方面板返回
    public void ResAtkInfo(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // Cleared only on success, then rebuilt and sorted with SortRank.
            rankList.Clear();
            int ct = evt.getInt(NetEvent.Byte);
            for (int i = 0; i < ct; i++)
            {
                SiegeRankInfo rank = new SiegeRankInfo();
                rank.Unpack(evt);
                rankList.Add(rank);
            }

            // 根据积分排序
            rankList.Sort(SortRank);

            EventSystem.PushEvent("GUI_LEAGUE_BATTLERANK");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    private int SortRank(SiegeRankInfo x, SiegeRankInfo y)
    {
        // Sorts in descending point order. Example: x.point 10 and y.point 30 give 20, which is
        // positive, so x is placed after y.
        return y.point - x.point;
    }

    // 战报
    public void ResNotice(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // 出击战报
            if (evt.getInt(NetEvent.Bool) == 0)
            {
                DateTime time = MainProcedure.ConvertTime(evt.getLong());
                string name = evt.getString();
                string league = evt.getString();
                int job = evt.getInt(7);
                int gainArm = evt.getInt();
                int gainHP = evt.getInt();
                int point = evt.getInt();

                int num = 0;
                // num picks the dictionary keys by suffix. Example: gainHP 0 gives the keys
                // "league_siegeatk_color0" and "league_siegeatk0", while any non-zero value gives
                // the "1" variants.
                if (gainHP != 0)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }

                string str = Dic.get("league_siegeatk_color" + num.ToString());
                str += GameData.GetHourString(time) + "-" + Dic.get("league_atkleague") + league + "\n";
                str += Dic.get("league_job_" + job.ToString()) + ": " + name + ", " + Dic.get("league_siegeatk" + num.ToString()) + "\n";
                // Losses are shown with a minus sign inside a red colour tag; "[-]" closes the
                // tag.
                str += Dic.get("league_siegearm") + "[FF0000]-" + gainArm + "[-]";
                str += ", " + Dic.get("league_siegehp") + "[FF0000]-" + gainHP + "[-]";
                str += ", " + Dic.get("league_gaincon") + point + "\n";

                PushInBuff(str);
                EventSystem.PushEvent("GUI_LEAGUE_SIEGEREPORT", new ArrayList() {str});
            }
            // 防守战报
            else
            {
                DateTime time = MainProcedure.ConvertTime(evt.getLong());
                string name = evt.getString();
                int job = evt.getInt(7);
                int gainArm = evt.getInt();
                int point = evt.getInt();

                int num = 0;
                // The threshold is strict: gainArm 801 gives num 1, while 800 gives 0.
                if (gainArm > 800)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }

                string str = Dic.get("league_siegedef_color" + num.ToString());
                // Uses the league name stored by the last ResSiegeView; it is null if no view
                // reply has arrived yet.
                str += GameData.GetHourString(time) + "-" + Dic.get("league_defleague") + GameData.League.Battle._SiegeLeagueName + "\n";
                str += Dic.get("league_job_" + job.ToString()) + ": " + name + ", " + Dic.get("league_siegedef" + num.ToString()) + "\n";
                str += Dic.get("league_siegearm") + "[00FF00]+" + gainArm + "[-]";
                str += ", " + Dic.get("league_gaincon") + point + "\n";

                // Each report is both buffered and pushed to the GUI as a single-element
                // ArrayList.
                PushInBuff(str);
                EventSystem.PushEvent("GUI_LEAGUE_SIEGEREPORT", new ArrayList() { str });
            }
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    private void PushInBuff(string str)
    {
        // Works as a FIFO: at 30 entries the oldest is dropped before the add, so the count never
        // goes above 30.
        if (reportBuff.Count >= 30)
        {
            reportBuff.RemoveAt(0);
        }
        reportBuff.Add(str);
    }

    // 战争状态
    public void ResWarState(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // Kingdom is read first, then the state byte holding one of the STATE_ values.
            _SiegeKingdom = evt.getInt(NetEvent.Kingdom);
            _SiegeWarState = evt.getInt(NetEvent.Byte);
            EventSystem.PushEvent("GUI_LEAGUE_BATTLEWARSATTE");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 生成联盟主将信息
    public HeroInfo GeneratorHeroInfo(int slot, NetEvent evt)
    {
        HeroInfo info = null;
        // The header fields are read in a fixed order: server id (UInt), tower id (width 11), hero
        // id (width 27) and weapon id (width 16). The static data is then looked up in the "AI"
        // table using the id as a string.
        int serverid = evt.getInt(NetEvent.UInt);
        int towerid = evt.getInt(11);
        int id = evt.getInt(27);
        int weaponid = evt.getInt(16); 
        info = (HeroInfo)BaseInfo.Gen(0, id, 1);
        info.serverID = serverid;
        info.tID = towerid;
        info.slot = slot;
        info.id = id;
        info.info = DBCManager.getDBC("AI").getRecord("id", id.ToString());
        info.weaponID = weaponid;
        return info;
    }

    public SiegeViewInfo GetSiegeViewInfo(int index)
    {
        // Indices outside 0–2 return null; in-range slots are also null until ResSiegeView fills
        // them.
        if (index < 0 || index > 2)
            return null;

        return _SiegeViewInfos[index];
    }

    public string GetSiegeLeagueName()
    {
        return _SiegeLeagueName;
    }

    public int GetSiegeLevel()
    {
        return _SiegeLeagueLevel;
    }

    public int GetSiegeLeagueID()
    {
        return _SiegeLeagueID;
    }

    public int GetSiegeLeagueWarState()
    {
        return _SiegeWarState;
    }

    public int GetSiegeKingdom()
    {
        return _SiegeKingdom;
    }

    public int GetSceneID()
    {
        return _SceneID;
    }

    // 请求盟战术
    public void RequestLeagueTactic()
    {
        // Asks for creeps and heroes before the tactic list; each reply is handled on its own when
        // it arrives.
        GameData.League.Unit.RequestCreepList();
        GameData.League.Unit.RequestHeroList();
        RequestTacticList();
    }

    // 进入战术设置
    public void EnterLeagueTactic(int scene)
    {
        // The scene must be stored before the level is entered so that the later submit sends it.
        // The "op_11" privilege chooses level 1200, and 1400 is used otherwise.
        _SceneID = scene;
        if (GameData.League.Manager.CheckPrivilege("op_11"))
        {
            MainProcedure.EnterLevel(1200);
        }
        else
        {
            MainProcedure.EnterLevel(1400);
        }
    }
}
