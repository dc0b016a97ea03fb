/*
 * Sends a hero's training requests on CW_TRAIN and applies the replies to the player's own
 * HeroInfo, looked up by id through GameData.Unit.GetSelfHeroInfoByID. Each request writes an
 * 8-bit opcode (0 info, 1 train, 2 reset) and the hero's 32-bit serverID; a train request adds an
 * 8-bit trainID. Train and reset replies begin with a 1-bit success flag, but the info reply does
 * not. Successful train and reset replies push GUI_HERO_REFRESHTRAIN with an empty list.
 */
using System.Collections;

/// <summary>
/// 培养系统GD
/// </summary>
public class GDTrain : GDBase
{
    public const int OP_INFO = 0;
    public const int OP_TRAIN = 1;
    public const int OP_RESET = 2;

    public GDTrain()
    {
    }

    public override void Initialize()
    {
    }

    #region NetWork

    /// <summary>
    /// 向服务器要信息请求
    /// </summary>
    public void RequestInfo(HeroInfo info, int trainID)
    {
        NetEvent evt = new NetEvent(Protocol.CW_TRAIN);
        evt.putInt(GDTrain.OP_INFO, 8);
        evt.putInt(info.serverID, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// 向服务器请求训练
    /// </summary>
    public void RequestTrain(HeroInfo info, int trainID)
    {
        NetEvent evt = new NetEvent(Protocol.CW_TRAIN);
        evt.putInt(GDTrain.OP_TRAIN, 8);
        evt.putInt(info.serverID, 32);
        // The field is 8 bits wide, so only trainID values 0 to 255 fit.
        evt.putInt(trainID, 8);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// 向服务器请求重置
    /// </summary>
    public void RequestReset(HeroInfo info)
    {
        NetEvent evt = new NetEvent(Protocol.CW_TRAIN);
        evt.putInt(GDTrain.OP_RESET, 8);
        evt.putInt(info.serverID, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 响应服务器请求信息
    /// </summary>
    public void ResInfo(NetEvent evt)
    {
        // The rest of the payload is parsed by unpackTrain only when the hero is found. Otherwise
        // it stays unread and only a log line is written.
        int heroID = evt.getInt(32);
        HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoByID(heroID);
        if (heroInfo != null)
        {
            heroInfo.unpackTrain(evt);
        }
        else
        {
            Logger.LogInfo("GDTrain Res Info Fail!");
        }
    }
    /// <summary>
    /// 响应服务器请求训练
    /// </summary>
    public void ResTrain(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            int heroID = evt.getInt(32);
            HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoByID(heroID);
            if (heroInfo != null)
            {
                // The read order is fixed: a 7-bit slot index, a 4-bit value, then a 9-bit
                // remaining count. The value replaces the slot rather than adding to it; for
                // example, index 3 and value 5 set train[3] = 5.
                int id = evt.getInt(7);
                int incValue = evt.getInt(4);
                int remainTrain = evt.getInt(9);
                heroInfo.train[id] = incValue;
                heroInfo.remainTrain = remainTrain;
                ArrayList arg = new ArrayList();
                EventSystem.PushEvent("GUI_HERO_REFRESHTRAIN", arg);
            }
            else
            {
                Logger.LogInfo("GDTrain Res Train Fail!");
            }
        }
        else
        {
            Logger.LogInfo("GDTrain Res Train Fail!");
        }
    }
    /// <summary>
    /// 响应服务器请求重置
    /// </summary>
    public void ResReset(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            int heroID = evt.getInt(32);
            HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoByID(heroID);
            if (heroInfo != null)
            {
                // A successful reset reply carries the full training data, parsed the same way as
                // the info reply.
                heroInfo.unpackTrain(evt);
                ArrayList arg = new ArrayList();
                EventSystem.PushEvent("GUI_HERO_REFRESHTRAIN", arg);
            }
            else
            {
                Logger.LogInfo("GDTrain Res Info Fail!");
            }
        }
        else
        {
            Logger.LogInfo("GDTrain Res Train Reset Fail!");
        }
    }
    #endregion
}
