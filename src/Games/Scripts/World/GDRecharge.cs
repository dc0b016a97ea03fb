/*
 * Sends recharge requests to the world server on CW_RECHARGE and handles the server's replies.
 * Each request starts with an 8-bit operation code, followed by any payload. A returned order id
 * goes to the device payment flow. The open check either opens the pay screen or shows a message,
 * and a failed first-recharge prize claim shows the message id the server sends.
 */
using UnityEngine;

public class GDRecharge : GDBase
{
    public const int OP_COMMIT_ORDER = 0;
    public const int OP_ADD_MONEY = 1;
    public const int OP_ORDER_RESULT = 2;
    public const int OP_IS_OPEN = 3;
    public const int OP_GET_FIRST_RECHARGE_PRIZE = 4;

    public bool Checked = false;

    public override void Initialize()
    {
    }

    public void RequestEnterPay()
    {
        NetEvent evt = new NetEvent(Protocol.CW_RECHARGE);
        evt.putInt(OP_IS_OPEN, 8);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    public void RequestRecharge(int index)
    {
        NetEvent evt = new NetEvent(Protocol.CW_RECHARGE);
        evt.putInt(OP_COMMIT_ORDER, 8);
        // The shop index follows the 8-bit operation code as a 32-bit field.
        evt.putInt(index, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    public void RequestGetFirstPay()
    {
        NetEvent evt = new NetEvent(Protocol.CW_RECHARGE);
        evt.putInt(OP_GET_FIRST_RECHARGE_PRIZE, 8);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    public void ResRechargeOrder(NetEvent evt)
    {
        string orderId = evt.getString();

        Logger.LogInfo("Res Recharge Order [" + orderId + "]");

        Device.StartPay(orderId);
    }

    public void ResEnterPay(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            // Checked is true only while GUISystem.Open runs, so code reached during the open can
            // tell the pay screen came from a successful open check.
            Checked = true;
            GUISystem.Open("GUIPay");
            Checked = false;
        }
        else
        {
            GameData.Message.OpenMessage(13);
        }
    }

    public void ResGetFirstPay(NetEvent evt)
    {
        if (evt.getBoolean())
        {
        }
        else
        {
            // On failure, a 10-bit message id follows the flag.
            int msgID = evt.getInt(10);
            GameData.Message.OpenMessage(msgID);
        }
    }
}
