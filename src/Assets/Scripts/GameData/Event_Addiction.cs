/// <summary>
/// 防沉迷数据
/// </summary>
public class GDAddiction : GDBase
{
	public const int OP_QUERY		= 0; //防沉迷查询
	public const int OP_CHECK_AA	= 1; //aa平台的防沉迷查询

    private const int Hour = 3600;
    private const int Min30 = 1800;
    private const int Min15 = 900;

    /// <summary>
    /// Set only by ResAddictionInfo: true when result is 0, false otherwise.
    /// </summary>
    public bool isCheck;	//是否需要检测
    public int onlineSecond;	//在线阿时常

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the handlers below only set
    /// pushSysNotice flags and bump counters, and onTick runs the message actions later on its
    /// caller's thread.
    /// </summary>
    private System.Timers.Timer _PerHour;
    private System.Timers.Timer _Per30Min;
    private System.Timers.Timer _Per15Min;

    private int _PerHourCount;
    private int _Per30MinCount;
    private int _Per15MinCount;

    /// <summary>
    /// Slot 0 is the hourly timer, 1 the half-hour one, 2 the 15-minute one; Action uses the same
    /// indexes.
    /// </summary>
    public bool[] pushSysNotice = new bool[3];

    public GDAddiction()
    { 
    
    }

    public void ResAddictionQuery(NetEvent evt)
    {
        Device.AddictionQuery(evt.getString());
    }

    public void SendAddictionStatus(int status)
    {
        NetEvent evt = new NetEvent(Protocol.CW_ANTI_ADDICTION);
        evt.putInt(OP_CHECK_AA, 8);
        // The op code uses size argument 8 and the status 2.
        evt.putInt(status, 2);

        evt.flip();
        NetWork.sendWorldEvent(evt);
    }


    /// <summary>
    /// 查询结果
    /// </summary>
    /// <param name="evt"></param>
    public void ResAddictionInfo(NetEvent evt)
    {
        int result = evt.getInt(1);
        // Here 0 turns checking on, unlike the result checks elsewhere where 1 means success.
        if (result == 0)
        {
            isCheck = true;
            onlineSecond = evt.getInt(32);

            // Stops and drops any earlier timers and zeroes the counters before new ones are made,
            // so a repeated reply does not leave old timers running.
            Initialize();

            //设定一个小时的
            _PerHour = new System.Timers.Timer(Hour * 1000 - (onlineSecond % Hour) * 1000);
            _PerHour.Elapsed += new System.Timers.ElapsedEventHandler(PerHour);
            _PerHour.AutoReset = true;
            _PerHour.Start();

            //半个小时的
            _Per30Min = new System.Timers.Timer(Min30 * 1000 - (onlineSecond % Min30) * 1000);
            _Per30Min.Elapsed += new System.Timers.ElapsedEventHandler(Per30Min);
            _Per30Min.AutoReset = true;
            _Per30Min.Start();

            //15分钟的
            _Per15Min = new System.Timers.Timer(Min15 * 1000 - (onlineSecond % Min15) * 1000);
            _Per15Min.Elapsed += new System.Timers.ElapsedEventHandler(Per15Min);
            _Per15Min.AutoReset = true;
            _Per15Min.Start();

            // Counters start at the whole periods already played: 5000 s gives 1 hour, 2
            // half-hours and 5 quarter-hours.
            _PerHourCount = UnityEngine.Mathf.FloorToInt(onlineSecond / (float)Hour);
            _Per30MinCount = UnityEngine.Mathf.FloorToInt(onlineSecond / (float)Min30);
            _Per15MinCount = UnityEngine.Mathf.FloorToInt(onlineSecond / (float)Min15);
            
            EventSystem.PushEvent("GUI_BUFF_REFRESH");
        }
        else
        { 
            //清理连接
            Initialize();
            isCheck = false;
            EventSystem.PushEvent("GUI_BUFF_REFRESH");
        }
    }

    private void PerHour(object source, System.Timers.ElapsedEventArgs args)
    {
        pushSysNotice[0] = true;
        _PerHourCount++;

        // After the shortened first wait the timer goes back to a full hour; AutoReset keeps it
        // repeating.
        _PerHour.Interval = Hour * 1000;
    }

    private void Per30Min(object source, System.Timers.ElapsedEventArgs args)
    {
        pushSysNotice[1] = true;
        _Per30MinCount++;

        _Per30Min.Interval = Min30 * 1000;
    }

    private void Per15Min(object source, System.Timers.ElapsedEventArgs args)
    {
        pushSysNotice[2] = true;
        _Per15MinCount++;

        _Per15Min.Interval = Min15 * 1000;
    }

    /// <summary>
    /// 一个小时
    /// </summary>
    private void ActionPerHour()
    { 
        pushSysNotice[0] = false;

        // The case uses the count after PerHour's increment: from 0 s online, the first firing
        // gives 1 and message 2102, the next 2 and 2103, and a count of 3 or more stops and drops
        // the timer.
        switch (_PerHourCount)
        {
            case 0:
                GameData.SysNotice.Push(SysNoticeInfo.TYPE.Message, "UI_ICONS_fangchenmi", new System.Collections.ArrayList() { 2101 });
                GameData.Message.OpenMessage(2101);
                break;
            case 1:
                GameData.SysNotice.Push(SysNoticeInfo.TYPE.Message, "UI_ICONS_fangchenmi", new System.Collections.ArrayList() { 2102 });
                GameData.Message.OpenMessage(2102);
                break;
            case 2:
                GameData.SysNotice.Push(SysNoticeInfo.TYPE.Message, "UI_ICONS_fangchenmi", new System.Collections.ArrayList() { 2103 });
                GameData.Message.OpenMessage(2103);
                break;
            default:
                _PerHour.Stop();
                _PerHour = null;
                break;
        }
    }

    /// <summary>
    /// 半小时
    /// </summary>
    private void ActionPer30Min()
    { 
        pushSysNotice[1] = false;

        // Counts 7 to 9 (3.5 to 4.5 hours online) show 2104; at 10 the timer is stopped and
        // dropped.
        if (_Per30MinCount >= 7 && _Per30MinCount < 10)
        {
            GameData.SysNotice.Push(SysNoticeInfo.TYPE.Message, "UI_ICONS_fangchenmi", new System.Collections.ArrayList() { 2104 });
            GameData.Message.OpenMessage(2104);
        }
        else if(_Per30MinCount >= 10)
        { 
            _Per30Min.Stop();
            _Per30Min = null;
        }
    }

    /// <summary>
    /// 15分钟
    /// </summary>
    private void ActionPer15Min()
    {
        pushSysNotice[2] = false;

        // From count 20 (5 hours online) every firing shows 2105, and this timer is never stopped
        // here.
        if (_Per15MinCount >= 20)
        {
            GameData.SysNotice.Push(SysNoticeInfo.TYPE.Message, "UI_ICONS_fangchenmi", new System.Collections.ArrayList() { 2105 });
            GameData.Message.OpenMessage(2105);
        }
    }

    /// <summary>
    /// Indexes outside 0 to 2 do nothing.
    /// </summary>
    public void Action(int index)
    {
        switch (index)
        { 
            case 0:
                ActionPerHour();
                break;
            case 1:
                ActionPer30Min();
                break;
            case 2:
                ActionPer15Min();
                break;
        }
    }

    /// <summary>
    /// Leaves isCheck, onlineSecond and pushSysNotice as they are.
    /// </summary>
    public override void Initialize()
    {
        _PerHourCount = 0;
        _Per30MinCount = 0;
        _Per15MinCount = 0;

        if (_PerHour != null)
        {
            _PerHour.Stop();
            _PerHour = null;
        }

        if (_Per30Min != null)
        {
            _Per30Min.Stop();
            _Per30Min = null;
        }

        if (_Per15Min != null)
        {
            _Per15Min.Stop();
            _Per15Min = null;
        }
    }

    /// <summary>
    /// Meant to be called repeatedly; each action clears its own flag, so each timer firing gives
    /// at most one message.
    /// </summary>
    public void onTick()
    {
        for (int i = 0; i < pushSysNotice.Length; i++)
        {
            if (pushSysNotice[i])
            {
                Action(i);
            }
        }
    }
}
