/*
 * Runs a lottery wheel screen with two wheel types, each with its own prize art and costs. Awake
 * reads the free and total daily spin limits (base config value plus the VIP-level bonus), fills
 * the prize panels and starts on type 0. Button clicks only send requests through GameData.Gacha;
 * the results come back as events, and their bonuses are queued in _BonusList. PopNext pops one
 * bonus at a time and spins the wheel to its slot. When the spin finishes, PopReward shows the
 * prize and adds a log line, which is also pushed into the Gacha buffer so the log is rebuilt when
 * the screen reopens.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 转盘
/// </summary>
public class GUITurnTable : MonoBehaviour
{

    public Transform[] m_TurnPanels;
    public TweenAngle m_TweenAngle;

    public UILabel m_LeftChance;
    public UILabel m_CostOnce;
    public UISprite m_CostOnceIcon;
    public UILabel m_CostOnceFree;
    public UILabel m_CostTen;
    public UIButton m_TurnOnce;
    public UIButton m_TurnTen;
    public UIButton m_ToType0;
    public UIButton m_ToType1;
    public UIButton m_ToPay;
    public UIButton m_Close;

    public UILabel m_Message;
    public SpringPanel m_MessageSP;
    public UIDraggablePanel m_MessageDP;
    public GUIEventAward m_Reward;

    public BoxCollider m_TurningMask;

    /// <summary>
    /// Caches the Background, Icon and Name child widgets of one wheel slot so Reset can restyle
    /// them from a table record whose column names end in the wheel type, e.g. "icon_1".
    /// </summary>
    private class _TurnPanel
    {
        public UISprite background;
        public UISprite icon;
        public UILabel name;
        public DBCRecord record;

        public _TurnPanel(Transform trans)
        {
            background = trans.FindChild("Background").GetComponent<UISprite>();
            icon = trans.FindChild("Icon").GetComponent<UISprite>();
            name = trans.FindChild("Name").GetComponent<UILabel>();
        }
        public void Reset(DBCRecord record,int type)
        {
            this.record = record;
            name.text = Dic.get(record.get("dic_name_" + type.ToString()).strVal());
            background.spriteName = record.get("background_" + type.ToString()).strVal();
            icon.spriteName = record.get("icon_" + type.ToString()).strVal();
        }
    }
    private _TurnPanel[] _TurnPanels;

    /// <summary>
    /// Starts at -1 so the ToType0 call in Awake gets past its "already on this type" guard and
    /// draws the panels for the first time.
    /// </summary>
    private int _CurrentType = -1;
    private DBCItem _Conf;
    private int _MaxTime;
    private int _FreeTime;
    /// <summary>
    /// 最近一次的转动数据
    /// </summary>
    private Bonus _LastBonus;

    private List<TurnTableBonusInfo> _BonusList = new List<TurnTableBonusInfo>();
    /// <summary>
    /// Full-turn angle added before the slot offset: 720 (two turns) for a single spin, 360 for
    /// each spin in a ten-spin batch, which also makes batch spins shorter.
    /// </summary>
    private float _BaseTurnAngle;
    void Awake()
    {
        _Conf = DBCManager.getDBC("Conf");
        m_Reward.SetData(0, null);
        m_Reward.SetData(2, null);
        // Free spins and total spins are each the base value from the Conf table plus the column
        // of the VIP table whose vip_lv matches the player's current VIP level.
        _FreeTime = _Conf.findValue("value", "name", "num_turntable_free").intVal() + DBCManager.getDBC("VIP").findValue("turntable_free", "vip_lv", GameData.UserInfo.getInt(GDUserInfo.IDX_vip).ToString()).intVal();
        _MaxTime = _Conf.getRecord("name", "num_turntable_total").get("value").intVal() + DBCManager.getDBC("VIP").findValue("turntable_total", "vip_lv", GameData.UserInfo.getInt(GDUserInfo.IDX_vip).ToString()).intVal();


        _TurnPanels = new _TurnPanel[m_TurnPanels.Length];
        for (int i = 0; i < _TurnPanels.Length; i++)
        {
            _TurnPanels[i] = new _TurnPanel(m_TurnPanels[i]);
        }

        m_TurnOnce.onClick = TurnOnce;
        m_TurnTen.onClick = TurnTen;
        m_ToType0.onClick = ToType0;
        m_ToType1.onClick = ToType1;
        m_ToPay.onClick = ToPay;
        m_Close.onClick += Close;

        m_TweenAngle.onFinished = PopReward;

        //初始化免费
        ToType0(0);
        RefreshTime();

        //初始化锁定型
        GameData.Gacha.LockTurnTable(false);

        //初始化附加信息
        if (GameData.Gacha.buff.Count != 0)
        {
            m_Message.text = string.Empty;
            for (int i = 0; i < GameData.Gacha.buff.Count; i++)
            {
                m_Message.text += GameData.Gacha.buff[i];
                m_Message.text += '\n';
            }
        }
        ResetMessageList();

        EventSystem.NotifyEvent("GUI_TURNTABLE_ONCE", OnEvent);
        EventSystem.NotifyEvent("GUI_TURNTABLE_TEN", OnEvent);
        EventSystem.NotifyEvent("GUI_EVENTSHAKE_WORLDMESSAGE", OnEvent);
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_TURNTABLE_ONCE", OnEvent);
        EventSystem.RemoveEvent("GUI_TURNTABLE_TEN", OnEvent);
        EventSystem.RemoveEvent("GUI_EVENTSHAKE_WORLDMESSAGE", OnEvent);
    }

    void OnEvent(string evtStr, System.Collections.ArrayList args)
    {

        switch (evtStr)
        {
            case "GUI_TURNTABLE_ONCE":
                {
                    // The args are used as wheel type, free spins used and total spins used, then
                    // the bonus payload at index 3.
                    RefreshTime((int)args[0], (int)args[1], (int)args[2]);


                    _BonusList.Add((TurnTableBonusInfo)args[3]);

                    //刷新数据
                    _BaseTurnAngle = 720.0f;
                    PopNext();

                }
                break;
            case "GUI_TURNTABLE_TEN":
                {
                    RefreshTime((int)args[0], (int)args[1], (int)args[2]);


                    // The ten-spin result is a list, and all of its bonuses are queued so PopNext
                    // can play them one after another.
                    _BonusList.AddRange((List<TurnTableBonusInfo>)args[3]);
                    _BaseTurnAngle = 360.0f;
                    PopNext();
                }
                break;
            case "GUI_EVENTSHAKE_WORLDMESSAGE":
                {
                    InsertMessage((string)args[0]);
                }
                break;
        }
    }

    //刷新奖品面板
    void RefreshTurnPanels(int type)
    {
        DBCItem dbc = DBCManager.getDBC("TurnTable");
        for (int i = 0; i < _TurnPanels.Length; i++)
        {
            // Slot i shows record i of the TurnTable table, so the order of the table rows decides
            // which wheel position shows which prize.
            _TurnPanels[i].Reset(dbc.getRecord(i), type);
        }
    }

    /// <summary>
    /// 转一次
    /// </summary>
    /// <param name="arg"></param>
    void TurnOnce(object arg)
    {
        //发送请求
        GameData.Gacha.RequestTurnOnce(_CurrentType);
    }
    /// <summary>
    /// 转十次
    /// </summary>
    /// <param name="arg"></param>
    void TurnTen(object arg)
    {
        //发送请求
        GameData.Gacha.RequestTurnTen(_CurrentType);
    }

    void ToType0(object arg)
    {
        if (_CurrentType == 0)
            return;

        _CurrentType = 0;
        RefreshTurnPanels(0);
        // The daily free-spin counter decides whether the single spin is shown as free.
        RefreshCost(0, GameData.UserInfo.getByteNum(GDUserInfo.DAILY_TURNTABLE_FREE));
    }

    void ToType1(object arg)
    {
        if (_CurrentType == 1)
            return;

        _CurrentType = 1;
        RefreshTurnPanels(1);
        // Type 1 never offers free spins, so 0 is passed and RefreshCost ignores it for this type.
        RefreshCost(1, 0);
    }

    void RefreshCost(int type, int free)
    {
        switch (type)
        {
            case 0://目前只针对type0可免费转动
                {
                    // free is the number of free spins already used today: while it is below
                    // _FreeTime the price widgets are hidden and the "free" label is shown
                    // instead.
                    if (free < _FreeTime)
                    {
                        m_CostOnceIcon.gameObject.SetActive(false);
                        m_CostOnce.gameObject.SetActive(false);
                        m_CostOnceFree.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_CostOnceIcon.gameObject.SetActive(true);
                        m_CostOnce.gameObject.SetActive(true);
                        m_CostOnceFree.gameObject.SetActive(false);
                        m_CostOnce.text = _Conf.findValue("value", "name", "num_costonce_type0").strVal();
                    }
                    m_CostTen.text = _Conf.findValue("value", "name", "num_costten_type0").strVal();
                }
                break;
            case 1:
                {
                    m_CostOnceIcon.gameObject.SetActive(true);
                    m_CostOnce.gameObject.SetActive(true);
                    m_CostOnceFree.gameObject.SetActive(false);
                    m_CostOnce.text = _Conf.findValue("value", "name", "num_costonce_type1").strVal();
                    m_CostTen.text = _Conf.findValue("value", "name", "num_costten_type1").strVal();
                }
                break;
        }

    }

    void RefreshTime()
    {
        m_LeftChance.text = Dic.get("turntable_left") + (_MaxTime - GameData.UserInfo.getByteNum(GDUserInfo.DAILY_TURNTABLE_TOTAL)).ToString();
    }
    void RefreshTime(int type,int free, int total)
    {
        // Uses the server-reported total rather than the local daily counter, then refreshes the
        // cost display for the reported type.
        m_LeftChance.text = Dic.get("turntable_left") + (_MaxTime - total).ToString();
        RefreshCost(type, free);
    }
    void ToPay(object arg)
    {
        //跳转充值
        GUISystem.Open("GUIPay");
    }

    //关闭转盘界面
    void Close(object arg)
    {
        // Destroying the object runs OnDestroy, which unsubscribes the three event handlers.
        Destroy(gameObject);
    }

    void PopNext()
    {
        // Does nothing while the reward window's scale tween is fully played, so the next spin
        // waits until that window is no longer fully shown.
        if (m_Reward.m_ScaleWindow.tweenFactor == 1)
            return;

        if (_BonusList.Count != 0)
        {

            m_TurningMask.enabled = true;

            TurnTableBonusInfo bonusInfo = _BonusList[0];
            _BonusList.RemoveAt(0);

            m_TweenAngle.Reset();
            // The wheel restarts from where the last tween stopped, reduced to 0..359. Integer
            // division by 45 turns that angle into a slot index, treating the wheel as 8 slots of
            // 45 degrees.
            int initEularZ = Mathf.Abs(((int)m_TweenAngle.to.z) % 360);
            m_TweenAngle.from = new Vector3(0, 0, -initEularZ);
            // The slot distance wraps forward. For example, if the last to.z was -1000, initEularZ
            // is 280 (slot 6); for gp 2 the difference is -4, so end = 360 - 180 = 180.
            int end = (bonusInfo.gp - initEularZ / 45) >= 0 ? (bonusInfo.gp - initEularZ / 45) * 45 : 360 + (bonusInfo.gp - initEularZ / 45) * 45;
            // Continuing the example with a single spin: to.z = -280 - 720 - 180 = -1180. Negative
            // z turns the wheel the same way every time.
            m_TweenAngle.to = new Vector3(0, 0, m_TweenAngle.from.z - _BaseTurnAngle - end);
            // Takes 0.75 s per full turn, so the example lasts 0.75*2 + 0.75*0.5 = 1.875 s.
            m_TweenAngle.duration = 0.75f * _BaseTurnAngle / 360.0f + 0.75f * end / 360.0f;
            m_TweenAngle.Play(true);
            m_Reward.SetData(1, bonusInfo.bonus.getData());
            _LastBonus = bonusInfo.bonus;
        }
        else
        {
            // With the queue empty, the input mask is lifted and the wheel is unlocked in
            // GameData.Gacha, which allows new requests.
            m_TurningMask.enabled = false;
            GameData.Gacha.LockTurnTable(false);
        }
    }

    void PopReward(UITweener tweener)
    {
        m_Reward.gameObject.SetActive(true);
        string message = Dic.get("turntable_reward");
        // Builds "reward text + name x count" for the four bonus kinds: resource, item, hero and
        // creep. Item and hero names get a quality prefix from GameData.ItemQuality and end with
        // NGUI's "[-]" tag.
        switch (_LastBonus.type())
        {
            case 0:
                {
                    message = message + Dic.get("res_" + _LastBonus.resType());
                    message = message + "x" + _LastBonus.resVal();
                }
                break;
            case 1:
                {
                    Item item = Item.Gen(0, _LastBonus.itemCode(), _LastBonus.itemNum());
                    message = message + GameData.ItemQuality[item.getQuality()] + item.getDicName();
                    message = message + "x" + item.tile + "[-]";
                }
                break;
            case 2:
                {
                    BaseInfo item = BaseInfo.Gen(0, _LastBonus.heroTid(), _LastBonus.heroLevel());
                    message = message + GameData.ItemQuality[_LastBonus.heroQuality()] + item.GetName();
                    message = message + "x" + _LastBonus.heroNum().ToString() + "[-]";
                }
                break;
            case 3:
                {
                    BaseInfo item = BaseInfo.Gen(1, _LastBonus.creepId(), 1);
                    message = message + item.GetName();
                    message = message + "x" + _LastBonus.creepNum().ToString();
                }
                break;
        }
        InsertMessage(message);
    }


    void InsertMessage(string msg)
    {
        // The line is stored in the Gacha buffer as well as on the label, so Awake can rebuild the
        // log from that buffer.
        GameData.Gacha.PushInBuff(msg);
        m_Message.text = m_Message.text + msg + '\n';
        ResetMessageList();
    }

    void ResetMessageList()
    {
        // Once the label's relative height passes 22, the spring panel scrolls up 14 units per
        // unit above that; for example, 30 gives a target y of 112. Dragging is turned on at the
        // same time.
        if (m_Message.relativeSize.y > 22)
        {
            m_MessageSP.target.y = 14 * (m_Message.relativeSize.y - 22);
            m_MessageSP.enabled = true;
            m_MessageDP.enabled = true;
        }
    }


}
