/*
 * Tracks gold and soul harvest timers and sends harvest requests on CW_MISSION with an 8-bit op
 * code. ResResourceInfo stores both elapsed values and updates the new-event countdown through
 * CheckUpEvent. It then fills ResourceArg and opens the GUIResource window. Harvest replies push a
 * GUI refresh with a zero-based index, and index 0 resets the matching timer. GetMaxTime derives
 * the cap from a Bonus_Daily table row and the player's level.
 */
using UnityEngine;
using System.Collections;

public class GDResource : GDBase
{
    public const int OP_HARVEST_INFO = 0;
    public const int OP_HARVEST_GOLD = 1;
    public const int OP_HARVEST_JADE = 2;

    /// <summary>
    /// Elapsed values from the server. CheckUpEvent subtracts them directly from GetMaxTime, so
    /// both share one unit.
    /// </summary>
    private int _GoldElapsed = 0;
    private int _SoulElapsed = 0;

    public System.Collections.ArrayList ResourceArg = new System.Collections.ArrayList();    // 查收界面消息参数

    public override void Initialize()
    {
        _GoldElapsed = 0;
        _SoulElapsed = 0;
    }

    public void RequestResourceInfo()
    {
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(OP_HARVEST_INFO, 8);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// The zero-based index is sent as index+1 in 3 bits, so only indices 0..6 fit.
    /// </summary>
    public void RequestGetGold(int index)
    {
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(OP_HARVEST_GOLD, 8);
        evt.putInt(index+1, 3);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    public void RequestGetSoul(int index)
    {
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(OP_HARVEST_JADE, 8);
        evt.putInt(index + 1, 3);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// Gold is read before soul, matching the server's order.
    /// </summary>
    public void ResResourceInfo(NetEvent evt)
    {
        _GoldElapsed = evt.getInt(32);
        _SoulElapsed = evt.getInt(32);

        CheckUpEvent();

        // Refilled as [gold, soul] before the window opens, so the window finds the new values.
        ResourceArg.Clear();
        ResourceArg.Add(_GoldElapsed);
        ResourceArg.Add(_SoulElapsed);

        GUISystem.Open("GUIResource");
    }

    public void ResGetGold(NetEvent evt)
    {
        // A 1-bit success flag comes first; on failure nothing changes. The 3-bit index minus 1
        // gives back the zero-based index sent by RequestGetGold.
        if (evt.getInt(1) == 1)
        {
            ArrayList arg = new ArrayList();
            arg.Add(evt.getInt(3)-1);
            EventSystem.PushEvent("GUI_RESOURCE_REFRESHGOLD", arg);

            // Only index 0 resets the gold timer and recomputes the countdown.
            if ((int)arg[0] == 0)
            {
                _GoldElapsed = 0;
                CheckUpEvent();
            }
        }
    }

    public void ResGetSoul(NetEvent evt)
    {
        // Same as ResGetGold, for soul.
        if (evt.getInt(1) == 1)
        {
            ArrayList arg = new ArrayList();
            arg.Add(evt.getInt(3) - 1);
            EventSystem.PushEvent("GUI_RESOURCE_REFRESHSOUL", arg);

            if ((int)arg[0] == 0)
            {
                _SoulElapsed = 0;
                CheckUpEvent();
            }
        }
    }

    /// <summary>
    /// Remaining time is the cap minus the larger elapsed value, clamped at 0 and rounded up. For
    /// example, cap 3600 with gold 1000 and soul 2500.4 gives 1099.6, rounded to 1100.
    /// </summary>
    private void CheckUpEvent()
    {
        float time = GetMaxTime() - Mathf.Max(_GoldElapsed, _SoulElapsed);
        GameData.NewEvent.SetResourceTime(Mathf.CeilToInt(time < 0 ? 0 : time));
    }

    // 可收集资源最多时间
    public float GetMaxTime()
    {
        // Cap = (val2 + val3 × level) × 60. For example, val2 60, val3 2 and level 10 give 80 × 60
        // = 4800.
        DBCRecord record = DBCManager.getDBC("Bonus_Daily").getRecord("id", "harvest_gold1");

        int level = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
        return (record.get("val2").floatVal() + record.get("val3").floatVal() * level) * 60f;
    }
}
