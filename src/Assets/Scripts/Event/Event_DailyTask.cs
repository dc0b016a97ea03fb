/// <summary>
/// Sends the player's daily-task actions and handles their replies. Each request writes an op code
/// (accept 0, abandon 1, submit 2) and then the task id, both with size argument 8, into a
/// CW_ACT_DAILYTASK event, so the op value alone tells the three requests apart. The three reply
/// handlers have the same shape: a result of 1 ends quietly, and any other result reads a message
/// ID and shows that message. The class holds no state, so requests and replies can be called in
/// any order.
/// </summary>
public class Event_DailyTask
{
	public const int OP_ACCEPT	= 0;	//接受
	public const int OP_ABANDON	= 1;	//放弃
	public const int OP_SUBMIT	= 2;	//提交任务

    /// <summary>
    /// 请求接受
    /// </summary>
    /// <param name="id"></param>
    public void RequestAccept(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYTASK);
        // Op code before id; swapping these two writes changes the request's meaning.
        evt.putInt(OP_ACCEPT, 8);
        evt.putInt(id, 8);

        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 请求放弃
    /// </summary>
    /// <param name="id"></param>
    public void RequestAbandon(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYTASK);
        evt.putInt(OP_ABANDON, 8);
        evt.putInt(id, 8);

        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// 请求提交
    /// </summary>
    /// <param name="id"></param>
    public void RequestSubmit(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYTASK);
        evt.putInt(OP_SUBMIT, 8);
        evt.putInt(id, 8);

        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// 返回接受
    /// </summary>
    /// <param name="evt"></param>
    public void ResAccept(NetEvent evt)
    {
        int result = evt.getInt(1);
        // Success returns before the message field is read; it is read only on failure.
        if (result == 1) { return; }

        //提示
        int msgID = evt.getInt(10);
        GameData.Message.OpenMessage(msgID);
    }

    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="evt"></param>
    public void ResAbandon(NetEvent evt)
    {
        int result = evt.getInt(1);
        if (result == 1) { return; }

        //提示
        int msgID = evt.getInt(10);
        GameData.Message.OpenMessage(msgID);
    }
    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="evt"></param>
    public void ResSubmit(NetEvent evt)
    {
        int result = evt.getInt(1);
        if (result == 1) { return; }

        //提示
        int msgID = evt.getInt(10);
        GameData.Message.OpenMessage(msgID);
    }
}
