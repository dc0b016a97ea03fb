/// <summary>
/// 商城数据类
/// </summary>
public class GDMall : GDBase 
{
    /// <summary>
    /// These operation codes are written as the first 8-bit field of each CW_MALL request, which
    /// tells the purchase kinds apart.
    /// </summary>
    public const int OP_MALL_BUY = 0x00;
    public const int OP_HUFU_BUY = 0x01;
    public const int OP_STAMINA_BUY = 0x02;    //购买体力

    public GDMall()
	{
	}
	
	public override void Initialize()
    {
        
    }

    /// <summary>
    /// 请求购买
    /// </summary>
    /// <param name="id">商城表中的ID</param>
    /// <param name="num">数量</param>
    public void RequestBuy(int id ,int num)
    {
        // Writes the opcode, then the item id, then the quantity, each in an 8-bit field and in
        // that order.
        NetEvent evt = new NetEvent(Protocol.CW_MALL);
        evt.putInt(GDMall.OP_MALL_BUY, Global.NUM_NORMAL8_BITS);
        evt.putInt(id, Global.NUM_NORMAL8_BITS); //出售物品ID
        evt.putInt(num, Global.NUM_NORMAL8_BITS); //出售物品数量
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 请求扶购买
    /// </summary>
    public void RequestHuFuBuy()
    {
    }

    /// <summary>
    /// 请求体力购买
    /// </summary>
    public void RequestStaminaBuy()
    {
        // Sends only the opcode, with no amount or item id.
        NetEvent evt = new NetEvent(Protocol.CW_MALL);
        evt.putInt(GDMall.OP_STAMINA_BUY, Global.NUM_NORMAL8_BITS); //购买体力
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 购买反馈
    /// </summary>
    /// <param name="evt"></param>
    public void ResBuy(NetEvent evt)
    {
        // Each reply starts with a 1-bit success flag. The message id field is read only when the
        // flag is not 1, so it follows the flag only in failure replies.
        int success = evt.getInt(Global.NUM_UNUM1_BITS);
        if (success == 1)
        {
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_MESSAGE_ID_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 购买扶反馈
    /// </summary>
    /// <param name="evt"></param>
    public void ResHufuBuy(NetEvent evt)
    {
        int success = evt.getInt(Global.NUM_UNUM1_BITS);
        if (success == 1)
        {
            // On success this shows the fixed message 804 instead of reading an id from the
            // packet.
            GameData.Message.OpenMessage(804);
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_MESSAGE_ID_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 购买体力反馈
    /// </summary>
    /// <param name="evt"></param>
    public void ResStaminaBuy(NetEvent evt)
    {
        int success = evt.getInt(Global.NUM_UNUM1_BITS);
        if (success == 1)
        {
            GameData.Message.OpenMessage(804);
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_MESSAGE_ID_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }
}
