/*
 * Sends the league benefit requests over Protocol.CW_LEAGUE_BENEFIT and handles their replies.
 * Each request writes an op code byte; the exchange request also writes an id and a count. Each
 * reply begins with a success flag, and on failure a short message code is read and that message
 * is opened. Only ResGold reads a payload on success, and it forwards that payload to the GUI.
 */
using System;
using System.Collections;

public class GDLeague_Event
{
    public const int OP_DAILY_REWARD = 0; // 每日礼包领取
    public const int OP_WEEKDAY_REWARD = 1; // 每周礼包领取
    public const int OP_BUY = 2; // 兑换
    public const int OP_GOLD = 3; // 联盟英雄

    public void Initialize()
    {
    }

    // 请求每日礼包领取
    public void RequestDailyReward()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE_BENEFIT);
        e.putInt(OP_DAILY_REWARD, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求每周礼包领取
    public void RequestWeekReward()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE_BENEFIT);
        e.putInt(OP_WEEKDAY_REWARD, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求兑换
    public void RequestBuy(int id, int num)
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE_BENEFIT);
        e.putInt(OP_BUY, NetEvent.Byte);
        // id and num are written at the same NetEvent.Byte width as the op code.
        e.putInt(id, NetEvent.Byte);
        e.putInt(num, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 请求联盟英雄
    public void RequestGold()
    {
        NetEvent e = new NetEvent(Protocol.CW_LEAGUE_BENEFIT);
        e.putInt(OP_GOLD, NetEvent.Byte);
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    // 每日礼包返回
    public void ResDailyReward(NetEvent evt)
    {
        if (evt.getBoolean())
        {
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 每周礼包返回
    public void ResWeekReward(NetEvent evt)
    {
        if (evt.getBoolean())
        {
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 兑换返回
    public void ResBuy(NetEvent evt)
    {
        if (evt.getBoolean())
        {
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }

    // 联盟英雄返回
    public void ResGold(NetEvent evt)
    {
        if (evt.getBoolean())
        {
            // Three ints, read in order: contribute, ic and goldNum.
            int contribute = evt.getInt();
            int ic = evt.getInt();
            int goldNum = evt.getInt();

            ArrayList args = new ArrayList();
            args.Add(true);
            args.Add(contribute);
            args.Add(ic);
            args.Add(goldNum);
            EventSystem.PushEvent("GUI_LEAGUE_GOLD", args);
        }
        else
        {
            // The GUI event fires on failure too, with only false in it, so listeners can tell the
            // two cases apart by the first argument. It is pushed before the message is opened.
            ArrayList args = new ArrayList();
            args.Add(false);
            EventSystem.PushEvent("GUI_LEAGUE_GOLD", args);
            GameData.Message.OpenMessage(evt.getInt(NetEvent.Short));
        }
    }
}
