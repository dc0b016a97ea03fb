/*
 * Keeps a client cache of five leaderboards, one page per type, and fetches pages from the world
 * server. RequestRankList either replays a refresh from the cached page, when it already starts at
 * the requested offset, or sends a rank request. ResRankList decodes the reply into the array for
 * that type and records its start, count and trailing value. It then pushes a GUI refresh event
 * for that type. Each RankInfo subclass reads one extra 32-bit value after the shared fields and
 * sets a _Type equal to the matching GDRank.Type_ constant. GUI code reads entries through the
 * page-relative getters.
 */
using UnityEngine;
using System.Collections;

public class RankHonour : RankInfo
{
    /// <summary>
    /// Score read from the 32 bits that follow the shared RankInfo fields in the stream.
    /// </summary>
    private int _Honour;
    /// <summary>
    /// Indexed by rank band in GetTitleIcon, so the order of this array is the order of the bands.
    /// </summary>
    private static string[] TitleIcons = new string[] {
        "UI_ICONS_chenghao_meishenzhuxian", 
        "UI_ICONS_chenghao_zhizunhuangzhe", 
        "UI_ICONS_chenghao_zhanshen", 
        "UI_ICONS_chenghao_bawang"};

    public int GetHonour()
    {
        return _Honour;
    }

    /// <summary>
    /// Maps _Rank to a band: 1 gives index 0, 2–3 give 1, 4–6 give 2, 7–10 give 3. For example,
    /// rank 5 gives TitleIcons[2]. Any rank outside 1..10, including 0, returns an empty string.
    /// </summary>
    public string GetTitleIcon()
    {
        string icon = string.Empty;
        if (_Rank == 1)
        {
            icon = TitleIcons[0];
        }
        else if (_Rank >= 2 && _Rank <= 3)
        {
            icon = TitleIcons[1];
        }
        else if (_Rank >= 4 && _Rank <= 6)
        {
            icon = TitleIcons[2];
        }
        else if (_Rank >= 7 && _Rank <= 10)
        {
            icon = TitleIcons[3];
        }

        return icon;
    }

    /// <summary>
    /// base.unpack runs first so the stream position sits after the shared fields before the honour
    /// value is read. _Type 0 equals GDRank.Type_Honour.
    /// </summary>
    public override void unpack(int rank, NetEvent evt)
    {
        base.unpack(rank, evt);
        _Honour = evt.getInt(32);
        _Type = 0;
    }
}

public class RankHeroPower : RankInfo
{
    private int _Power;

    public int GetPower()
    {
        return _Power;
    }

    /// <summary>
    /// Same order as the other subclasses: the shared fields, then one 32-bit power value. _Type 1
    /// equals Type_HeroPower.
    /// </summary>
    public override void unpack(int rank, NetEvent evt)
    {
        base.unpack(rank, evt);
        _Power = evt.getInt(32);
        _Type = 1;
    }
}

public class RankHeroKiller : RankInfo
{
    private int _HeroKiller;

    public int GetHeroKiller()
    {
        return _HeroKiller;
    }

    /// <summary>
    /// The shared fields, then one 32-bit value. _Type 2 equals Type_HeroKiller.
    /// </summary>
    public override void unpack(int rank, NetEvent evt)
    {
        base.unpack(rank, evt);
        _HeroKiller = evt.getInt(32);
        _Type = 2;
    }
}

public class RankWins : RankInfo
{
    private int _Wins;

    public int GetWins()
    {
        return _Wins;
    }

    /// <summary>
    /// The shared fields, then one 32-bit value. _Type 3 equals Type_Wins.
    /// </summary>
    public override void unpack(int rank, NetEvent evt)
    {
        base.unpack(rank, evt);
        _Wins = evt.getInt(32);
        _Type = 3;
    }
}

public class RankSuppress : RankInfo
{
    private int _SuppressCount;

    public int GetSuppressCount()
    {
        return _SuppressCount;
    }

    /// <summary>
    /// The shared fields, then one 32-bit value. _Type 4 equals Type_Suppress.
    /// </summary>
    public override void unpack(int rank, NetEvent evt)
    {
        base.unpack(rank, evt);
        _SuppressCount = evt.getInt(32);
        _Type = 4;
    }
}

public class GDRank : GDBase
{
    public const int RankMax = 1000;
    /// <summary>
    /// Capacity of each cached page array, so at most 20 entries are held per type.
    /// </summary>
    public const int RankSize = 20;

    /// <summary>
    /// Sizes the per-type arrays. The Type_ values 0..4 index them and match both the 3-bit type
    /// field on the wire and the _Type each RankInfo subclass sets.
    /// </summary>
    public const int RankType = 5;
    public const int Type_Honour = 0;
    public const int Type_HeroPower = 1;
    public const int Type_HeroKiller = 2;
    public const int Type_Wins = 3;
    public const int Type_Suppress = 4;
    public const int Type_Size = 5;

    public const int OP_LIST = 0;
    public const int OP_INFO = 1;

    /// <summary>
    /// Per type: the offset of the cached page, its entry count, and the 32-bit value read after
    /// the entries of the last non-empty reply.
    /// </summary>
    private int[] _RankStart = new int[RankType];
    private int[] _RankCount = new int[RankType];
    private int[] _RankToMe = new int[RankType];
    /// <summary>
    /// One cached page per type. Slot i holds the entry with absolute rank start+i+1.
    /// </summary>
    private RankHonour[] _RankHonour = new RankHonour[RankSize];
    private RankHeroPower[] _RankHeroPower = new RankHeroPower[RankSize];
    private RankHeroKiller[] _RankHeroKiller = new RankHeroKiller[RankSize];
    private RankWins[] _RankWins = new RankWins[RankSize];
    private RankSuppress[] _RankSuppress = new RankSuppress[RankSize];

    /// <summary>
    /// Holds the entry passed to OpenOp. It stays set after the GUIRank_OP window opens.
    /// </summary>
    public RankInfo opInfo;

    /// <summary>
    /// Clearing slot 0 of every page makes the cache check in RequestRankList fail, so the next
    /// request of any type goes to the server.
    /// </summary>
    public override void Initialize()
    {
        for (int i = 0; i < RankType; ++i)
        {
            _RankStart[i] = 0;
            _RankCount[i] = 0;
        }

        for (int i = 0; i < RankSize; ++i)
        {
            _RankHonour[i] = null;
            _RankHeroPower[i] = null;
            _RankHeroKiller[i] = null;
            _RankWins[i] = null;
            _RankSuppress[i] = null;
        }
    }

    // Request rank list
    public void RequestRankList(int type, int start, int num)
    {
        // A cache hit needs slot 0 filled and a cached start equal to start; num is not compared.
        // For example, with a page cached at start 0, (0, 0, 20) just pushes
        // GUI_RANK_REFRESHHONOUR, while (0, 20, 20) goes to the server. An unknown type also falls
        // through to a server request.
        switch (type)
        {
            case Type_Honour:
                if (_RankHonour[0] != null && _RankStart[type] == start)
                {
                    SendEvent(type, true);
                    return;
                }
                break;
            case Type_HeroPower:
                if (_RankHeroPower[0] != null && _RankStart[type] == start)
                {
                    SendEvent(type, true);
                    return;
                }
                break;
            case Type_HeroKiller:
                if (_RankHeroKiller[0] != null && _RankStart[type] == start)
                {
                    SendEvent(type, true);
                    return;
                }
                break;
            case Type_Wins:
                if (_RankWins[0] != null && _RankStart[type] == start)
                {
                    SendEvent(type, true);
                    return;
                }
                break;
            case Type_Suppress:
                if (_RankSuppress[0] != null && _RankStart[type] == start)
                {
                    SendEvent(type, true);
                    return;
                }
                break;
        }

        // Wire layout: type in 3 bits, start in 10, num in 10. ResRankList reads its header back
        // with the same widths.
        NetEvent evt = new NetEvent(Protocol.CW_RANK);
        evt.putInt(type, 3);
        evt.putInt(start, 10);
        evt.putInt(num, 10);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// The header is read in the order written by RequestRankList.
    /// </summary>
    public void ResRankList(NetEvent evt)
    {
        int type = evt.getInt(3);
        int start = evt.getInt(10);
        int num = evt.getInt(10);

        // An empty reply pushes refresh=false and leaves the cached page, start and count as they
        // were.
        if (num == 0)
        {
            SendEvent(type, false);
            return;
        }

        // New entries overwrite slots 0..num-1 only. Slots beyond num keep objects from a longer
        // earlier page, so GetRankCount bounds the valid indices.
        _RankStart[type] = start;
        _RankCount[type] = num;

        switch (type)
        {
            case Type_Honour:
                // Each entry gets its absolute rank. With start 20, slot 0 is rank 21.
                for (int i = 0; i < num; ++i)
                {
                    _RankHonour[i] = new RankHonour();
                    _RankHonour[i].unpack(start + i + 1, evt);
                }
                break;
            case Type_HeroPower:
                for (int i = 0; i < num; ++i)
                {
                    _RankHeroPower[i] = new RankHeroPower();
                    _RankHeroPower[i].unpack(start + i + 1, evt);
                }
                break;
            case Type_HeroKiller:
                for (int i = 0; i < num; ++i)
                {
                    _RankHeroKiller[i] = new RankHeroKiller();
                    _RankHeroKiller[i].unpack(start + i + 1, evt);
                }
                break;
            case Type_Wins:
                for (int i = 0; i < num; ++i)
                {
                    _RankWins[i] = new RankWins();
                    _RankWins[i].unpack(start + i + 1, evt);
                }
                break;
            case Type_Suppress:
                for (int i = 0; i < num; ++i)
                {
                    _RankSuppress[i] = new RankSuppress();
                    _RankSuppress[i].unpack(start + i + 1, evt);
                }
                break;
            // An unknown type logs, then returns without reading the trailing value or pushing any
            // event.
            default:
                Logger.LogError("Res Rank List error by Type!!!");
                return;
        }

        // Read only after every entry, since it follows them in the stream.
        _RankToMe[type] = evt.getInt(32);

        SendEvent(type, true);
    }

    /// <summary>
    /// The refresh flag is the single event argument: true when data is ready from the cache or a
    /// reply, false for an empty reply. Types outside 0..4 push nothing.
    /// </summary>
    private void SendEvent(int type, bool refresh)
    {
        ArrayList arg = new ArrayList() { refresh };

        switch (type)
        {
            case Type_Honour:
                EventSystem.PushEvent("GUI_RANK_REFRESHHONOUR", arg);
                break;
            case Type_HeroPower:
                EventSystem.PushEvent("GUI_RANK_REFRESHHEROPOWER", arg);
                break;
            case Type_HeroKiller:
                EventSystem.PushEvent("GUI_RANK_REFRESHHEROKILLER", arg);
                break;
            case Type_Wins:
                EventSystem.PushEvent("GUI_RANK_REFRESHWINS", arg);
                break;
            case Type_Suppress:
                EventSystem.PushEvent("GUI_RANK_REFRESHSUPPRESS", arg);
                break;
        }
    }

    // Get Rank Info
    public RankHonour GetHonourInfoByIndex(int index)
    {
        return _RankHonour[index];
    }

    public RankHeroPower GetHeroPowerInfoByIndex(int index)
    {
        return _RankHeroPower[index];
    }

    public RankHeroKiller GetHeroKillerInfoByIndex(int index)
    {
        return _RankHeroKiller[index];
    }

    public RankWins GetWinsInfoByIndex(int index)
    {
        return _RankWins[index];
    }

    public RankSuppress GetSuppressInfoByIndex(int index)
    {
        return _RankSuppress[index];
    }

    /// <summary>
    /// Like the other per-type getters, type must be 0..4 or the array index throws.
    /// </summary>
    public int GetRankCount(int type)
    {
        return _RankCount[type];
    }

    public int GetRankStart(int type)
    {
        return _RankStart[type];
    }

    /// <summary>
    /// Returns 0 until a non-empty reply for this type has arrived.
    /// </summary>
    public int GetRankToMe(int type)
    {
        return _RankToMe[type];
    }

    /// <summary>
    /// The entry is stored before the window opens, so it is already set when GUIRank_OP starts.
    /// </summary>
    public void OpenOp(RankInfo info)
    {
        opInfo = info;
        GUISystem.Open("GUIRank_OP");
    }
}
