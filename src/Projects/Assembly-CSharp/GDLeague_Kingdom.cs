/*
 * Handles the kingdom and town conquest traffic on CW_LEAGUE: kingdom lists and details, town
 * strikes and their scoring, garrison assignment, and the transport feature. ResTownInfo records
 * the strike target (_StrikeID, _StrikeTownID) and strikeMoney, and RequestStrike,
 * RequestStrikeScore and the town-name and resource getters reuse these. Town info must therefore
 * arrive before a strike is sent. RequestSetDefencer takes its town from setDefencerTownID, which
 * a caller must set first, and ResSetDefencer needs kingdomInfo from a prior ResKingdomInfo. The
 * transport replies divide several UInt values by 1000 before passing them on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GDLeague_Kingdom
{
    /// <summary>
    /// Written first in each request. They share CW_LEAGUE with the GDLeague_Battle codes 43–56.
    /// </summary>
    public const int OP_KINGDOM_LIST = 30; // 国家势力列表
    public const int OP_KINGDOM_INFO = 31; // 国家详细信息
    public const int OP_TOWN_LIST = 32; // 罗马国王查看城池列表
    public const int OP_TOWN_INFO = 33; // 王国联盟战术
    public const int OP_TOWN_STRIKE = 34; // 征伐城市
    public const int OP_TOWN_STRIKE_SCORE = 35; // 征伐城市结算
    public const int OP_SET_GARRISON = 36; // 设置派防人数
    public const int OP_CAPTIAL_INFO = 37; // 盟主领土
    public const int OP_CAPTIAL_SET = 38; // 盟主设置领土
    public const int OP_TRANSPORT_INFO = 57; // 征伐运输信息
    public const int OP_TRANSPORT_OPEN = 58; // 开启征伐运输
    public const int OP_TRANSPORT = 59; // 征伐运输
    public const int OP_MYKINGDOM_INFO = 60; // 我的国家信息

    public KingdomInfo kingdomInfo;
    /// <summary>
    /// Seven slots; ResKingdomList creates any missing entry and then unpacks into it.
    /// </summary>
    public KingdomInfoList[] kingdomList = new KingdomInfoList[7];
    public List<KingdomInfo> myKingdomList = new List<KingdomInfo>();
    public int jumpToInterface = -1; // 国家战引导跳转到哪个界面

    /// <summary>
    /// Must be set before RequestSetDefencer, which sends it as the town id.
    /// </summary>
    public int setDefencerTownID;
    public int strikeMoney; // 争夺城池消耗金钱
    /// <summary>
    /// Strike target from the last ResTownInfo; both are 0 until that reply arrives.
    /// </summary>
    private int _StrikeID;
    private int _StrikeTownID;

    public int transportMyCD;
    public int transportAccCD;
    public int transportAccTime;

    public void Initialize()
    {

    }

    // 请求王国势力列表
    public void RequestKingdomList()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_KINGDOM_LIST, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求国家详细信息
    public void RequestKingdomInfo(int id)
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_KINGDOM_INFO, NetEvent.Byte);
        // Every town request here sends the kingdom at NetEvent.Kingdom width and the town at
        // width 7.
        e.putInt(id, NetEvent.Kingdom);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求城市信息
    public void RequestTownInfo(int id, int townID)
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TOWN_INFO, NetEvent.Byte);
        e.putInt(id, NetEvent.Kingdom);
        e.putInt(townID, 7);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求攻下城池
    public void RequestStrike()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TOWN_STRIKE, NetEvent.Byte);
        e.putInt(_StrikeID, NetEvent.Kingdom);
        e.putInt(_StrikeTownID, 7);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求指派防守名单
    public void RequestSetDefencer(int id, int uid)
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_SET_GARRISON, NetEvent.Byte);
        e.putInt(id, NetEvent.Kingdom);
        e.putInt(setDefencerTownID, 7);
        e.putInt(uid, NetEvent.RoleID);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求联盟战斗结算
    public void RequestStrikeScore(Hashtable atkHash, int rate)
    {
        // Layout: op code, kingdom, town, pair count, then a hero id (width 14) and soldier loss
        // (width 16) for each pair, then rate (width 7). Keys and values must be boxed ints or the
        // casts throw, and Hashtable iteration order is not defined.
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TOWN_STRIKE_SCORE, NetEvent.Byte);
        e.putInt(_StrikeID, NetEvent.Kingdom);
        e.putInt(_StrikeTownID, 7);

        int count = atkHash.Count;
        e.putInt(count, NetEvent.Byte);
        foreach (DictionaryEntry t in atkHash)
        {
            e.putInt((int)t.Key, 14); // 英雄ID
            e.putInt((int)t.Value, 16); // 损失士兵数
        }
        e.putInt(rate, 7);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求征伐运输信息
    public void RequestTransportInfo()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TRANSPORT_INFO, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求开启征伐运输
    public void RequestTransportOpen()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TRANSPORT_OPEN, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求征伐运输
    public void RequestTransport(int id, int townID)
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_TRANSPORT, NetEvent.Byte);
        e.putInt(id, NetEvent.Kingdom);
        e.putInt(townID, 7);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求我的国家详细信息
    public void RequestMyKingdomInfo()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE);
        e.putInt(OP_MYKINGDOM_INFO, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 我的国家详细信息返回
    public void ResMyKingdomInfo(NetEvent evt)
    {
        // The count is read at NetEvent.Kingdom width, and the list is rebuilt only on success.
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            myKingdomList.Clear();
            int ct = evt.getInt(NetEvent.Kingdom);
            for (int i = 0; i < ct; i++)
            {
                KingdomInfo ky = new KingdomInfo();
                ky.Unpack(evt);
                myKingdomList.Add(ky);
            }

            EventSystem.PushEvent("GUI_LEAGUE_MYKINGDOMINFO");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 征伐信息返回
    public void ResTransportInfo(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            int num = evt.getInt(NetEvent.Byte);
            // Integer division by 1000 drops the remainder; for example, 12345 becomes 12.
            int townID = evt.getInt(NetEvent.UInt)/1000;
            int baseOutput = evt.getInt(NetEvent.UInt) / 1000;
            EventSystem.PushEvent("GUI_LEAGUE_TRANSPORTINFO", new ArrayList() { num, townID, baseOutput });
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 开启征伐运输返回
    public void ResTransportOpen(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            int num = evt.getInt(NetEvent.Byte);
            int townID = evt.getInt(NetEvent.UInt) / 1000;

            EventSystem.PushEvent("GUI_LEAGUE_TRANSPORTINFO_ACC", new ArrayList() { num, townID });
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 征伐运输返回
    public void ResTransport(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            int resouce = evt.getInt(NetEvent.UInt);        
            int sumResouce = evt.getInt(NetEvent.UInt);

            int space = evt.getInt(NetEvent.UInt) / 1000;
            int tid = evt.getInt(7);
            int endResource = evt.getInt(NetEvent.UInt);

            // Sets endResource on the town whose record "tid" matches. The break ends only the
            // inner loop, so the search goes on through the remaining kingdoms.
            for (int i = 0; i < myKingdomList.Count; i++)
            {
                for (int j = 0; j < myKingdomList[i].towns.Length; j++)
                {
                    if (tid == myKingdomList[i].townRecords[j].get("tid").intVal())
                    {
                        myKingdomList[i].towns[j].resource = endResource;
                        break;
                    }
                }
            }

            EventSystem.PushEvent("GUI_LEAGUE_TRANSPORTINFO_MY", new ArrayList() { space});
            // The message takes sumResouce first and resouce second, both as strings.
            GameData.Message.OpenMessage(2132, new ArrayList() { sumResouce.ToString(), resouce.ToString() });
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 王国列表
    public void ResKingdomList(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // All seven slots are unpacked on every success, so the server must send seven entries
            // in order.
            for (int i = 0; i < kingdomList.Length; i++)
            {
                if (kingdomList[i] == null)
                    kingdomList[i] = new KingdomInfoList();

                kingdomList[i].Unpack(evt);
            }
            EventSystem.PushEvent("GUI_LEAGUE_KINGDOMLIST");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 王国详细信息
    public void ResKingdomInfo(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // Replaced with a new object on each success.
            kingdomInfo = new KingdomInfo();
            kingdomInfo.Unpack(evt);
            EventSystem.PushEvent("GUI_LEAGUE_KINGDOMINFO");
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 城市信息
    public void ResTownInfo(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // Stored here for RequestStrike, RequestStrikeScore and the getters below; the rest of
            // the event is read by GameData.Invade.
            _StrikeID = evt.getInt(NetEvent.Kingdom);
            _StrikeTownID = evt.getInt(7);
            strikeMoney = evt.getInt(NetEvent.UInt);
            GameData.Invade.ResLeagueStrikeMatch(evt);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 征伐城市
    public void ResStrike(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            GameData.Mission.LeagueStrike.StartMission();
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 征伐城市结算
    public void ResStrikeScore(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            GameData.Mission.LeagueStrike.ResScoreEvent(evt);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 派防返回
    public void ResSetDefencer(NetEvent evt)
    {
        if (evt.getInt(NetEvent.Bool) == 1)
        {
            // Reads kingdomInfo.id, so a ResKingdomInfo must have set kingdomInfo first or this
            // throws NullReferenceException.
            RequestKingdomInfo(kingdomInfo.id);

            GameData.League.Manager.RequestMemberList(GameData.UserInfo.getInt( GDLeague_Kingdom.OP_SET_GARRISON ),
                2, 0);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    public string GetStrikeTownName()
    {
        // Looks up _StrikeTownID in "League_Town" and translates its "dic_name" key through Dic,
        // so it depends on ResTownInfo having run.
        return Dic.get(DBCManager.getDBC("League_Town").getRecord(_StrikeTownID).get("dic_name").strVal());
    }

    public int GetStrikeTownResType()
    {
        return DBCManager.getDBC("League_Town").getRecord(_StrikeTownID).get("res_type").intVal();
    }
}
