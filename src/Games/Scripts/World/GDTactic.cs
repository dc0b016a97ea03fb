/*
 * Holds the player's three formations and the three of a viewed opponent as TacticInfo objects. It
 * sends formation edits as CW_TACTIC packets, and views of another player as CW_VIEW. Response
 * handlers decode replies into those arrays, correct the TacticArm unit pool and refresh matrix
 * slots of the loaded level. _SceneID, set by EnterScene, is the formation most edit requests
 * target. onEnterLevel and onDestroyLevel track the live level so refreshes are skipped when none
 * is loaded. Viewing another player runs ResOtherTacticList, which decodes player info, heroes,
 * formations, arms and cells in a fixed stream order and then enters level 301.
 */
using System.Collections;
using System.Collections.Generic;
using Games.Item;
using Games.GlobeDefine;

public class GDTactic : GDBase
{
    public const int Bit_Tag = 4;
    public const int Bit_TacticID = 4;

    public const int MaxTacticNum = 3;				// 阵形数目

    public const int OP_LIST = 0;
    public const int OP_UNIT = 1;
    public const int OP_REQUEST = 2;
    public const int OP_ADD = 3;
    public const int OP_REMOVE = 4;
    public const int OP_MOVE = 5;
    public const int OP_FORMATION = 6;
    public const int OP_SAVE_CHANGES = 9;

    private int _SceneID;        //当前场景ID
    private int _OtherSceneID;   //对手场景ID

    /// <summary>
    /// Null between levels. RefreshMatrixObject and ResSelfTacticCells check it before use.
    /// </summary>
    private GameLevel _CurrentLevel;

    private TacticInfo[] _SelfTactics = new TacticInfo[MaxTacticNum];
    private TacticInfo[] _OtherTactics = new TacticInfo[MaxTacticNum];

    private int OtherSceneCount;
    private string OtherPlayerName = string.Empty;
    private int OtherPlayerLevel;
    /// <summary>
    /// Arm unit pool whose counts ResTacticAdd and ResTacticRemove bring in line with the counts in
    /// server replies.
    /// </summary>
    public UnitList TacticArm = new UnitList();
    private int OtherPlayerIcon;
    private int OtherPlayerPower;
    private int OtherPlayerId;

    /// <summary>
    /// All six TacticInfo objects are created here. Response handlers index these arrays without
    /// creating entries, so this must run before any reply arrives.
    /// </summary>
    public override void Initialize()
    {
        for (int i = 0; i < MaxTacticNum; ++i)
        {
            _SelfTactics[i] = new TacticInfo(OP_LIST);
            _OtherTactics[i] = new TacticInfo(OP_UNIT);
        }
    }

    // Request Self Tactic List
    public void RequestSelfTacticList()
    {
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_LIST, 8);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request a Tactic Cells by scene
    public void RequestSelfTactic(int scene)
    {
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_REQUEST, 8);
        evt.putInt(scene, 3);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request add Tactic Unit
    public void RequestAddTacticUnit(Unit u, MatrixObject obj)
    {
        // Checks done before sending. The loop accepts at the first empty unit slot, or at the
        // first slot holding the same info. If all four slots hold other units, message 2002 is
        // shown.
        TacticCell c = obj.getTacticCell();
        bool bAdd = false;
        for (int i = 0; i < 4; i++)
        {
            if (c.GetUnit(i) == null)
            {
                bAdd = true;
                break;
            }

            if (u.info == c.units[i].info)
            {
                bAdd = true;
                break;
            }
        }

        if (!bAdd)
        {
            GameData.Message.OpenMessage(2002, null);			// 同一位置上只能上阵两个相同的星将
            return;
        }

        // For example, a cell at 7 plus a unit of 3 gives 10 and is refused with 2001, while 6 + 3
        // = 9 is allowed.
        if (u.info.GetPlace() + c.GetPlace() > 9)
        {
            GameData.Message.OpenMessage(2001, null);       // 上阵人数已达上限
            return;
        }

        // Cells in state 1 refuse heroes and arms whose getArmType is 0, with message 2003. Cells
        // in other states skip this check.
        int state = c.state;
        if (state == 1)
        {
            int tag = u.info.getTag();

            if (tag == BaseInfo.TYPE_HERO)
            {
                GameData.Message.OpenMessage(2003, null);		// 战场格子不能放置将和近战兵种
                return;
            }
            else if (tag == BaseInfo.TYPE_ARM)
            {
                if (((ArmInfo)u.info).getArmType() == 0)
                {
                    GameData.Message.OpenMessage(2003, null);		// 战场格子不能放置将和近战兵种
                    return;
                }
            }
        }

        // Layout: op 8 bits, scene 3, cell ID 7, then a 2-bit kind. Kind 0 is followed by a 32-bit
        // hero serverID, kind 1 by a 14-bit arm id. The runtime type name must equal one of the
        // two strings exactly; otherwise no unit fields are written.
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_ADD, 8);
        evt.putInt(_SceneID, 3);
        evt.putInt(obj.ID, 7);

        switch (u.info.GetType().ToString())
        {
            case "HeroInfo":
                evt.putInt(0, 2);
                HeroInfo heroInfo = (HeroInfo)u.info;
                evt.putInt(heroInfo.serverID, 32);
                break;
            case "ArmInfo":
                evt.putInt(1, 2);
                evt.putInt(u.info.id, 14);
                break;
        }

        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request remove Tactic Unit
    public void RequestRemoveTacticUnit(Unit u, MatrixObject obj)
    {
        // Same layout as the add request, with no client-side checks.
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_REMOVE, 8);
        evt.putInt(_SceneID, 3);
        evt.putInt(obj.ID, 7);

        switch (u.info.GetType().ToString())
        {
            case "HeroInfo":
                evt.putInt(0, 2);
                HeroInfo heroInfo = (HeroInfo)u.info;
                evt.putInt(heroInfo.serverID, 32);
                break;
            case "ArmInfo":
                evt.putInt(1, 2);
                evt.putInt(u.info.id, 14);
                break;
        }

        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request Move Tactic Unit
    public bool RequestMoveTactic(int idFrom, int idTo)
    {
        // Moves are allowed only between cells of equal state; otherwise false is returned and
        // nothing is sent. True means the request was sent, not that it succeeded. The scene is
        // _SceneID, so EnterScene must have chosen it.
        TacticInfo info = GameData.Tactic.GetTacticInfo(_SceneID);
        if (info.cells[idFrom].state != info.cells[idTo].state)
        {
            Logger.LogInfo("Move Tactic Fail By State!");
            return false;
        }

        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_MOVE, 8);
        evt.putInt(_SceneID, 3);
        evt.putInt(idFrom, 7);
        evt.putInt(idTo, 7);
        evt.flip();

        NetWork.sendWorldEvent(evt);

        return true;
    }

    // Request Switch Tactic
    public void RequestSwitchTactic(int scene, int tacticID, int state)
    {
        // Scene 3 bits, tacticID 4, state 1. Its reply, ResSwitchTactic, only logs a failure.
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_FORMATION, 8);
        evt.putInt(scene, 3);
        evt.putInt(tacticID, 4);
        evt.putInt(state, 1);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request a Other player Tactic
    public void RequestOtherTactic(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_VIEW);
        evt.putInt(ActionViewRes.OP_VIEW_TACTIC, 8);
        evt.putInt(id, 32);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    // Request for save changes
    public void RequestSubmitTactic(TacticInfo info)
    {
        // After the formation's own pack, two passes over the cells write the count of changed
        // cells (7 bits), then the index and data of each changed cell. The count must come before
        // the cells. For example, if cells 2 and 5 changed, it writes 2, then 2 and its cell, then
        // 5 and its cell.
        NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
        evt.putInt(OP_SAVE_CHANGES, 8);
        evt.putInt(info.scene, 3);
        info.pack(evt);

        int saveTacticChanged = 0;
        for (int i = 0; i < info.cells.Length; i++)
        {
            if (info.cells[i].IsChanged())
            {
                saveTacticChanged++;
            }
        }

        evt.putInt(saveTacticChanged, 7);
        for (int i = 0; i < info.cells.Length; i++)
        {
            if (info.cells[i].IsChanged())
            {
                evt.putInt(i, 7);
                info.cells[i].pack(evt);
            }
        }
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }

    //响应－自己的阵型数据
    public void ResSelfTacticCells(NetEvent evt)
    {
        // The 3-bit scene indexes _SelfTactics directly. atk, heroes, tactic and cells must be
        // read in this order.
        int scene = evt.getInt(3);
        TacticInfo info = _SelfTactics[scene];
        info.scene = scene;
        info.atk = evt.getInt(32);
        info.userlevel = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
        info.ResHeros(evt);
        info.ResTactic(evt);
        info.ResCells(evt);

        if (_CurrentLevel != null )
        {
            // When a level is loaded, all 76 matrix slots are refreshed after a full reload.
            for (int slot = 0; slot < 76; slot++)
            {
                _CurrentLevel.refreshMatrixObject(slot);
            }
        }

        // For each formation below the player's nTactic count whose first unit is empty, the
        // embattle event is opened once per such formation.
        for (int i = 0; i < GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic); i++)
        {
            if (_SelfTactics[i].units[0] == null)
            {
                GameData.NewEvent.OpenNewEvent(GDNewEvent.eventEmbattle);
            }
        }
    }

    // Tactic Add Result
    public void ResTacticAdd(NetEvent evt)
    {
        // Success bit, 3-bit scene, then a 2-bit tag that selects how the unit part is read.
        if (evt.getInt(1) == 1)
        {
            int scene = evt.getInt(3);
            TacticInfo info = _SelfTactics[scene];
            if (info == null)
            {
                Logger.LogError("Res Self Tactic Cells : TacticInfo not found!");
                return;
            }

            int tag = evt.getInt(2);
            switch (tag)
            {
                case BaseInfo.TYPE_HERO: // Hero
                    ResTacticHeroUnit(info, evt);
                    break;
                case BaseInfo.TYPE_ARM: // Arm 
                    // The 16-bit count is the server's total. Passing total minus the pool count
                    // to IncreaseUnit brings the pool to that total. For example, pool 5 and
                    // server 3 pass -2. Nothing changes when the unit is not in the pool.
                    int armID = evt.getInt(14);
                    int armCount = evt.getInt(16);

                    BaseInfo bi = GameData.Unit.GetSelfArmInfo(armID);
                    Unit u = TacticArm.GetUnitByBaseInfo(bi);
                    if (bi != null && u != null)
                    {
                        TacticArm.IncreaseUnit(bi, armCount - u.num);
                    }
                    break;
            }

            // The 7-bit slot and its cell data follow the unit part, and only that slot is
            // refreshed.
            int slot = evt.getInt(7);
            info.cells[slot].unpack(evt);
            RefreshMatrixObject(slot);
        }
        else
        {
            Logger.LogInfo("Tactic add op fail! ");
        }
    }

    // Tactic Remove Result
    public void ResTacticRemove(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            int scene = evt.getInt(3);
            TacticInfo info = _SelfTactics[scene];
            if (info == null)
            {
                Logger.LogError("Res Self Tactic Cells : TacticInfo not found!");
                return;
            }

            int tag = evt.getInt(2);
            switch (tag)
            {
                case BaseInfo.TYPE_HERO: // Hero
                    ResTacticHeroUnit(info, evt);
                    break;
                case BaseInfo.TYPE_ARM: // Arm
                    int armID = evt.getInt(14);
                    int armCount = evt.getInt(16);

                    BaseInfo bi = GameData.Unit.GetSelfArmInfo(armID);
                    Unit u = TacticArm.GetUnitByBaseInfo(bi);
                    // Unlike add, a unit missing from the pool is added with the full server
                    // count.
                    if (u != null)
                    {
                        TacticArm.IncreaseUnit(bi, armCount - u.num);
                    }
                    else
                    {
                        TacticArm.IncreaseUnit(bi, armCount);
                    }
                    break;
            }

            int slot;
            // A second 1-bit flag picks between unpacking new cell data and clearing the cell.
            // Either way the slot index is read.
            if (evt.getInt(1) == 1)
            {
                slot = evt.getInt(7);
                info.cells[slot].unpack(evt);
            }
            else
            {
                slot = evt.getInt(7);
                info.cells[slot].Clear();
            }
            RefreshMatrixObject(slot);
        }
        else
        {
            Logger.LogInfo("Tactic remove op fail! ");
        }
    }

    // Tactic Move Result
    public void ResTacticMove(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            int scene = evt.getInt(3);
            TacticInfo info = _SelfTactics[scene];
            if (info == null)
            {
                Logger.LogError("Res Self Tactic Cells : TacticInfo not found!");
                return;
            }

            // The reply carries only the two cell IDs, so all four unit slots are swapped locally
            // instead of reading cell data.
            int idFrom = evt.getInt(7);
            int idTo = evt.getInt(7);

            for (int i = 0; i < 4; ++i)
            {
                Unit u = info.cells[idFrom].units[i];
                info.cells[idFrom].units[i] = info.cells[idTo].units[i];
                info.cells[idTo].units[i] = u;
            }

            RefreshMatrixObject(idFrom);
            RefreshMatrixObject(idTo);
        }
        else
        {
            Logger.LogInfo("Tactic move op fail! ");
        }
    }

    // Tactic Switch Result
    public void ResSwitchTactic(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
        }
        else
        {
            Logger.LogInfo("Res Switch Tactic Fail!");
        }
    }

    // Tactic Response - Hero Unit
    public void ResTacticHeroUnit(TacticInfo info, NetEvent evt)
    {
        // Both fields are read before the slot lookup, so the stream stays aligned for the caller
        // even when the hero is not found.
        int serverID = evt.getInt(32);
        int heroHp = evt.getInt(16);

        int slot = info.getHeroSlot(serverID);
        HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(serverID);
        if (slot != -1)
        {
            info.updateHero(slot, hero, heroHp);
        }
        else
        {
            Logger.LogError("Res Tactic Hero Unit Fail!");
        }
    }

    // Response - Self Tactic
    public void ResSelfTactic(NetEvent evt)
    {
        // Read order: result 1 bit, scene 3, tacticID 2, flag 8, atk 32. Three hero slots follow,
        // each led by a presence bit.
        int result = evt.getInt(1);
        int scene = evt.getInt(3);
        int tacticID = evt.getInt(2);
        int flag = evt.getInt(8);
        int atk = evt.getInt(32);
        TacticInfo info = _SelfTactics[scene];
        if (info == null)
        {
            Logger.LogError("Res Self Tactic Cells : TacticInfo not found!");
            return;
        }

        info.atk = atk;
        info.flag = flag;

        for (int i = 0; i < 3; ++i)
        {
            if (evt.getInt(1) == 1)
            {
                int id = evt.getInt(32);
                HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(id);
                info.updateHero(i, hero, 0);
            }
            else
            {
                info.updateHero(i, null, 0);
            }
        }

        // The refresh is pushed with an empty argument list.
        ArrayList arg = new ArrayList();
        EventSystem.PushEvent("GUI_EMBATTLE_REFRESHSLOT", arg);
    }

    // Response - Self Tactic List
    public void ResSelfTacticList(NetEvent evt)
    {
        // The reply always holds exactly three formations, each with flag, atk and three hero
        // slots. It is the same layout as ResOtherTacticInfo, but looks heroes up in the player's
        // own list.
        for (int scene = 0; scene < MaxTacticNum; ++scene)
        {
            int flag = evt.getInt(8);
            int atk = evt.getInt(32);

            _SelfTactics[scene].atk = atk;
            _SelfTactics[scene].flag = flag;

            for (int i = 0; i < 3; ++i)
            {
                if (evt.getInt(1) == 1)
                {
                    int id = evt.getInt(32);
                    HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(id);
                    _SelfTactics[scene].updateHero(i, hero, 0);
                }
                else
                {
                    _SelfTactics[scene].updateHero(i, null, 0);
                }
            }
        }
    }

    // Response - Other Tactic List
    public void ResOtherTacticList(NetEvent evt)
    {
        // Each call consumes its own part of the stream, so this order must match the server's. On
        // failure a 10-bit message id follows instead.
        if (evt.getInt(1) == 1)
        {
            //玩家信息
            ResPlayerInfo(evt);

            //星将列
            GameData.Unit.ResOtherHeroInfoList(evt);

            //阵形信息
            ResOtherTacticInfo(evt);

            //兵种列表
            GameData.Unit.ResOtherArmInfo(evt);

            //阵型装备信息
            ResOtherTacticCell(evt);

            EnterOtherScene(0);
        }
        else
        {
            int msgID = evt.getInt(10);
            GameData.Message.OpenMessage(msgID);
        }
    }

    //响应－玩家信息
    public void ResPlayerInfo(NetEvent evt)
    {
        // title, rank, maxWinning and honor are read only to move past them; they are not kept.
        OtherPlayerId = evt.getInt(32);
        OtherPlayerName = evt.getString();
        OtherPlayerIcon = evt.getInt(4);
        string title = evt.getString();
        OtherPlayerLevel = evt.getInt(7);
        int rank = evt.getInt(32);
        int maxWinning = evt.getInt(32);
        int honor = evt.getInt(32);
        OtherPlayerPower = evt.getInt(32);
        OtherSceneCount = evt.getInt(3);
    }

    public int GetOtherPlayerId()
    {
        return OtherPlayerId;
    }

    public int GetOtherPlayLevel()
    {
        return OtherPlayerLevel;
    }

    public string GetOtherPlayerName()
    {
        return OtherPlayerName;
    }

    public int GetOtherPlayerIcon()
    {
        return OtherPlayerIcon;
    }

    public int GetOtherPlayerPower()
    {
        return OtherPlayerPower;
    }

    //响应－阵形信息
    public void ResOtherTacticInfo(NetEvent evt)
    {
        for (int scene = 0; scene < MaxTacticNum; ++scene)
        {
            int flag = evt.getInt(8);
            int atk = evt.getInt(32);

            _OtherTactics[scene].atk = atk;
            _OtherTactics[scene].flag = flag;

            for (int i = 0; i < 3; ++i)
            {
                if (evt.getInt(1) == 1)
                {
                    int id = evt.getInt(32);
                    // Looks up the opponent's heroes, so ResOtherHeroInfoList must run earlier, as
                    // it does in ResOtherTacticList.
                    HeroInfo hero = GameData.Unit.GetOtherHeroInfoByID(id);
                    _OtherTactics[scene].updateHero(i, hero, 0);
                }
                else
                {
                    _OtherTactics[scene].updateHero(i, null, 0);
                }
            }
        }
    }

    //响应－阵型格子
    public void ResOtherTacticCell(NetEvent evt)
    {
        for (int i = 0; i < MaxTacticNum; ++i)
        {
            TacticInfo info = _OtherTactics[i];
            info.scene = i;
            // The opponent's formations use a fixed userlevel of 10, not the player's level as own
            // formations do.
            info.userlevel = 10;
            info.ResHeros(evt);
            info.ResTactic(evt);
            info.ResCells(evt);
        }
    }

    // Response - Save result
    public void ResSubmitTactic(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            // Exit GUI
            GUISystem.Return();
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(10));
        }
    }

    public int GetOtherSceneCount()
    {
        return OtherSceneCount;
    }

    /////////////////////////////////////////////////////////////////////////////
    // Enter scene
    public void EnterScene(int id)
    {
        // Ids outside 0..3 are ignored. Otherwise _SceneID is set before the loading screen and
        // level 300 start.
        if (id < 0 || id > 3)
        {
            return;
        }

        _SceneID = id;

        Logger.LogInfo("Load Scene: " + _SceneID.ToString());
        Logger.LogInfo("--------------------------------------");

        GameData.Loading.OpenLoading("Loading_EnterTactic");
        MainProcedure.EnterLevel(300);

        Logger.LogInfo("--------------------------------------");
        Logger.LogInfo("End Load Scene: " + _SceneID.ToString());
    }

    /// <summary>
    /// Same check for the opponent's view, which loads level 301.
    /// </summary>
    public void EnterOtherScene(int id)
    {
        if (id < 0 || id > 3)
        {
            return;
        }

        _OtherSceneID = id;

        GameData.Loading.OpenLoading("Loading_EnterTactic");
        MainProcedure.EnterLevel(301);
    }

    public int GetSceneID()
    {
        return _SceneID;
    }

    public int GetOtherSceneID()
    {
        return _OtherSceneID;
    }

    // Begin level
    public void onEnterLevel(GameLevel level)
    {
        // Set on entry and cleared on destroy; refresh calls depend on this pair.
        _CurrentLevel = level;
    }

    // End level
    public void onDestroyLevel()
    {
        _CurrentLevel = null;
    }

    // 刷新阵型的一个格子
    public void RefreshMatrixObject(int slot)
    {
        if (_CurrentLevel != null)
        {
            _CurrentLevel.refreshMatrixObject(slot);
        }
    }

    /// <summary>
    /// Uses _CurrentLevel without a null check, so it may only be called while a level is loaded.
    /// </summary>
    public void UnSelectMatrixObject()
    {
        _CurrentLevel.selectMatrixObject(null);
    }

    /// <summary>
    /// Scenes outside 0..2 return null.
    /// </summary>
    public TacticInfo GetTacticInfo(int scene)
    {
        if (scene < 0 ||
            scene >= MaxTacticNum)
            return null;

        return _SelfTactics[scene];
    }

    public TacticInfo GetOtherTacticInfo(int scene)
    {
        if (scene < 0 ||
            scene >= MaxTacticNum)
            return null;

        return _OtherTactics[scene];
    }

    /// <summary>
    /// Returns the formation chosen by the last EnterScene call.
    /// </summary>
    public TacticInfo GetCurrentTacticInfo()
    {
        return _SelfTactics[_SceneID];
    }
}
