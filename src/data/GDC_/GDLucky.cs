/*
 * Builds reward and card-flip requests for the world connection and handles the replies. Mail
 * reward queries and mail card flips go out on the report protocol, and battle card flips go out
 * on the PvP protocol. Each request is an 8-bit opcode, followed by a card index when one card is
 * flipped. ResLuckyItem unpacks the server's item records into _ItemList, and GetCardItem later
 * reads them by card index, so that reply must be handled before any card lookup. Flip replies
 * either raise a GUI event or show the message id the server sent.
 */
using System.Collections;

/// <summary>
/// 幸运系统数据
/// </summary>
public class GDLucky : GDBase {
    /// <summary>
    /// Holds one int[5] per unpacked record, with the type in slot 0 and type-specific fields after
    /// it. It is cleared by Initialize and at the start of every item reply.
    /// </summary>
    private ArrayList _ItemList = new ArrayList();        // 随机到的物品列表

    public GDLucky()
	{
	}

    public override void Initialize()
    {
        _ItemList.Clear();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="id">资源对应ID</param>
    public void RequestMailLucky(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_REPORT);
        evt.putInt(GDMail.OP_BOX_QUERY, Global.NUM_NORMAL8_BITS);
        evt.putInt(id, Global.NUM_UNUM32_BITS); //资源对应ID
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 获得领取的物品
    /// </summary>
    /// <param name="evt"></param>
    public void ResLuckyItem(NetEvent evt)
    {
        _ItemList.Clear();

        // Reads up to five records of five bytes (40 bits) each. The fields inside a record are
        // bit-packed, so they are taken out of the byte array instead of being read from the event
        // one by one.
        for (int i = 0; i < 5; ++i)
        {
            byte[] data = new byte[5];

            data[0] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[1] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[2] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[3] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[4] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);

            int type = getInt(data, 0, Global.NUM_ITEM_TYPE_BITS);
            int[] item = new int[5];
            switch (type)
            {
                // A type of -1 stops reading at once, and the records already added stay in the
                // list.
                case -1:
                    return;
                case 0:
                    item[0] = 0;
                    item[1] = getInt(data, 3, 5);
                    item[2] = getInt(data, 8, Global.NUM_ITEM_ID_BITS);
                    break;
                case 1:
                    item[0] = 1;
                    item[1] = getInt(data, 3, 20);
                    item[2] = getInt(data, 23, 10);
                    break;
                case 2:
                    item[0] = 2;
                    // The stored value is the raw field times 10000, so a raw 3 becomes 30000.
                    item[1] = getInt(data, 3, 11) * 10000;
                    item[2] = getInt(data, 14, Global.NUM_EQUIP_STARS_BITS);
                    item[3] = getInt(data, 17, Global.NUM_ITEM_RACE_BITS);
                    item[4] = getInt(data, 24, Global.NUM_EQUIP_LEVEL_BITS);
                    break;
                case 3: //钱、玉璧、将魂
                    item[0] = 3;
                    item[1] = getInt(data, 3, 14);
                    item[2] = getInt(data, 17, Global.NUM_EQUIP_LEVEL_BITS);
                    break;
            }
            // A type that matches no case still adds an all-zero array, so list positions follow
            // record order.
            _ItemList.Add(item);
        }
    }

    public int getInt(byte[] data, int offset, int valbits)
    {
        return (int)get(data, offset, valbits);
    }
    
    /// <summary>
    /// Reads valbits bits starting at bit offset, least significant bit first within each byte, and
    /// puts field bit i at result bit i. A field that runs past the array is cut off at its end.
    /// For example, with data[0] = 6 (binary 110), offset 1 and valbits 2, the code reads bits 1
    /// and 2 and returns 3.
    /// </summary>
    public long get(byte[] data, int offset, int valbits)
    {
        if (offset + valbits >= data.Length * 8)
        {
            valbits = data.Length * 8 - offset;
        }
        long val = 0;
        for (int i = 0; i < valbits; i++)
        {
            int c = offset + i;
            // Bit c is in byte c/8, at position c%8 inside that byte.
            int masked = data[c >> 3] & (1 << (c & 7));
            if (masked != 0)
            {
                val |= (1 << (i & 31));
            }
        }
        return val;
    }

    /// <summary>
    /// 请求翻开指定的战役牌
    /// </summary>
    /// <param name="index"></param>
    public void RequestOpenBattleCard(int index)
    {
        NetEvent evt = new NetEvent(Protocol.CW_PVP);
        // Opcode 19 is followed by the card index, and the request that flips all cards sends 20
        // alone.
        evt.putInt(19, Global.NUM_NORMAL8_BITS);
        evt.putInt(index, Global.NUM_UNUM3_BITS); //第几张牌
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 翻开牌反馈
    /// </summary>
    /// <param name="evt"></param>
    public void ResOpenCard(NetEvent evt)
    {
        // The success flag comes first, and either the card index or the message id follows it, so
        // the reads must stay in this order.
        if (evt.getBoolean())
        {
            ArrayList list = new ArrayList();
            list.Add(evt.getInt(Global.NUM_UNUM3_BITS));
            // The GUI gets the flipped card index as the only element of the list.
            EventSystem.PushEvent("GUI_BATTELUCKY_OPENBOX", list);
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_MESSAGE_ID_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 请求翻开所有的牌
    /// </summary>
    public void RequestOpenAllBattleCard()
    {
        NetEvent evt = new NetEvent(Protocol.CW_PVP);
        evt.putInt(20, Global.NUM_NORMAL8_BITS);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 翻开所有牌反馈
    /// </summary>
    public void ResOpenAllCard(NetEvent evt)
    {
        if (evt.getBoolean())
        {
            EventSystem.PushEvent("GUI_BATTELUCKY_OPENBOX_ALL");
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_MESSAGE_ID_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 请求翻开指定的邮件牌
    /// </summary>
    /// <param name="index"></param>
    public void RequestOpenMailCard(int index)
    {
        NetEvent evt = new NetEvent(Protocol.CW_REPORT);
        evt.putInt(GDMail.OP_BOX_GET_ONE, Global.NUM_NORMAL8_BITS);
        evt.putInt(index, Global.NUM_UNUM3_BITS); //第几张牌
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 请求翻开所有的邮件牌
    /// </summary>
    public void RequestOpenAllMailCard()
    {
        NetEvent evt = new NetEvent(Protocol.CW_REPORT);
        evt.putInt(GDMail.OP_BOX_GET_ALL, Global.NUM_NORMAL8_BITS);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 获得指定的翻牌物体信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int[] GetCardItem(int index)
    {
        // Throws if index is past the records stored by the last ResLuckyItem call.
        return (int[])_ItemList[index];
    }
}
