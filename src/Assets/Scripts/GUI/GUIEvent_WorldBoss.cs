/*
 * Runs the world boss screen: the active boss in one of three slots with its HP bar, a cooldown
 * countdown between attempts, the player's rank and damage, and start and reward buttons. Changes
 * arrive as events handled in OnEvent, which call RefreshBoss, CheckTime, CheckAccess, CheckCD and
 * the rank and damage refreshers. Boss display and the start button follow the server clock
 * windows 12:30 to 12:59 and 20:30 to 20:59. The buttons get their click handler and Background
 * sprite swapped to match the time, daily flags and access. onTick counts the cooldown down once
 * per real second.
 */
using UnityEngine;
using System.Collections;
using System;

public class GUIEvent_WorldBoss : GUIEvent_Base
{
    /// <summary>
    /// Event names handled by OnEvent; they are subscribed in onCreate and removed in onDestroy.
    /// </summary>
    public const string GUI_WORLDBOSS_REFRESHBOSS = "GUI_WORLDBOSS_REFRESHBOSS";
    public const string GUI_WORLDBOSS_REFRESHMYRANK = "GUI_WORLDBOSS_REFRESHMYRANK";
    public const string GUI_WORLDBOSS_REFRESHRANK = "GUI_WORLDBOSS_REFRESHRANK";
    public const string GUI_WORLDBOSS_GETREWARD = "GUI_WORLDBOSS_GETREWARD";
    public const string GUI_WORLDBOSS_START = "GUI_WORLDBOSS_START";

    [SerializeField]
    public UIButton m_StartGame;

    [SerializeField]
    public UIButton m_ShowManual;

    [SerializeField]
    public UIButton m_ShowRank;

    [SerializeField]
    public UIButton m_GetReward;

    [SerializeField]
    public UILabel m_MyRank;

    [SerializeField]
    public UILabel m_MyDamage;

    [SerializeField]
    public UILabel m_Cost;

    [SerializeField]
    public UISlider m_HPSlider;

    [SerializeField]
    public UILabel m_HP;

    [SerializeField]
    public Transform[] m_Bosses;

    [SerializeField]
    public GameObject m_InCD;

    [SerializeField]
    public GameObject m_OutCD;

    /// <summary>
    /// Binds one boss slot's child widgets and holds the table record and tid of the boss shown in
    /// it; a null record hides the slot.
    /// </summary>
    private class _BossInfo
    {
        public UISprite icon;
        public UISprite mask;
        public UILabel name;
        public UILabel power;
        public UILabel cd;

        public int tid;

        public GameObject obj;
        public DBCRecord record;

        public _BossInfo(Transform trans)
        {
            obj = trans.gameObject;
            icon = trans.FindChild("WorldBoss_Icon").GetComponent<UISprite>();
            mask = trans.FindChild("WorldBoss_Mask").GetComponent<UISprite>();
            name = trans.FindChild("WorldBoss_Name").GetComponent<UILabel>();
            power = trans.FindChild("WorldBoss_Power").GetComponent<UILabel>();
            cd = trans.FindChild("WorldBoss_CD").GetComponent<UILabel>();
        }

        public void Reset(DBCRecord record)
        {
            this.record = record;

            if (record != null)
            {
                tid = record.get("tid").intVal();
                obj.SetActive(true);
                icon.spriteNameEx = record.get("icon").strVal();
                name.text = Dic.get(record.get("dic_name").strVal());
                power.text = Dic.get("heroatt_power") + record.get("power").strVal();
            }
            else
            {
                obj.SetActive(false);
            }
        }

        public void ShowCD(bool show)
        {
            mask.gameObject.SetActive(show);
            cd.gameObject.SetActive(show);
        }
    };

    /// <summary>
    /// Fixed at three slots, so m_Bosses may hold at most three transforms; the boss type stored in
    /// _CurrentBoss indexes this array.
    /// </summary>
    private _BossInfo[] _Bosses = new _BossInfo[3];

    /// <summary>
    /// -1 means no boss type is known yet, and onTick and CheckCD do nothing until RefreshBoss sets
    /// it.
    /// </summary>
    private int _CurrentBoss = -1;

    private int _CurrentRank = 101;

    /// <summary>
    /// Seconds of cooldown left. _UpdateTimer collects real elapsed seconds between ticks, and
    /// _LastTimer is the realtimeSinceStartup reading from the previous tick.
    /// </summary>
    private float _TotalTime = 0;

    private float _UpdateTimer = 0;

    private float _LastTimer = 0;

    /// <summary>
    /// Set when the start event arrives so that the next RefreshBoss shows the boss regardless of
    /// the clock; RefreshBoss then clears it.
    /// </summary>
    private bool _ForceShow = false;

    /// <summary>
    /// True when the last world boss timestamp is under seven hours old, as computed by
    /// CheckAccess.
    /// </summary>
    private bool _IsAccess = false;

    protected override void onCreate()
    {
        m_StartGame.onClick = StartGame;
        m_ShowManual.onClick = ShowManual;
        m_ShowRank.onClick = ShowRank;
        m_GetReward.onClick = GetReward;

        for (int i = 0; i < m_Bosses.Length; i++)
        {
            _Bosses[i] = new _BossInfo(m_Bosses[i]);
        }

        // A rank of -1 means none has been fetched, so one is requested on creation.
        if (GameData.Event.WorldBoss.myRank == -1)
        {
            GameData.Event.WorldBoss.RequestRank();
        }

        if (GameData.Mission.WorldBossMission.CanGetReward)
        {
			// The flag is cleared before the award window opens, so the reward is offered once.
			// Slots reward0 and reward1 come from the current boss record, and the third stays
			// empty.
			GameData.Mission.WorldBossMission.CanGetReward = false;
            DBCRecord bossRecord = GameData.Event.WorldBoss.currentBoss;
            String[] rewardString = new String[3];
            for (int j = 0; j < 2; j++)
            {
                rewardString[j] = bossRecord.get("reward"+j.ToString()).strVal();
            }
			rewardString[2] = "";
            GameData.Event.OpenAward(rewardString);
        }

        // These subscriptions last as long as the object; GUI_USERINFO_DAILY is added in OnEnable
        // and removed in OnDisable, so it is handled only while the screen is enabled.
        EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHBOSS, OnEvent);
        EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHMYRANK, OnEvent);
        EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHRANK, OnEvent);
        EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_GETREWARD, OnEvent);
        EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_START, OnEvent);
        EventSystem.NotifyEvent("EVENT_WORLDBOSS_EXIT", OnEvent);
    }

    private void OnEvent(String evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHBOSS:
                {
                    // args[0] and args[1] must be boxed ints holding the current and maximum HP.
                    RefreshBoss((int)args[0], (int)args[1]);
                    CheckTime();
                    break;
                }
            case GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHMYRANK:
                {
                    CheckAccess();
                    RefreshMyRank();
                    RefreshMyDamage();
                    break;
                }
            case "GUI_USERINFO_DAILY":
                {
                    CheckAccess();
                    CheckTime();
                    CheckCD();
                    RefreshMyRank();
                    RefreshMyDamage();
                    break;
                }
            case GUIEvent_WorldBoss.GUI_WORLDBOSS_START:
                {
                    GameData.Event.WorldBoss.RequestBossID();
                    Begin();
                    // Set after Begin so that the next RefreshBoss shows the boss even outside the
                    // clock window.
                    _ForceShow = true;
                    break;
                }
            case GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHRANK:
                {
                    // When rankShowed is already set, the rank window is not opened again.
                    if (GameData.Event.WorldBoss.rankShowed == false)
                    {
                        GUISystem.Open("GUIEvent_WorldBoss_Rank");
                    }
                    break;
                }
            case GUIEvent_WorldBoss.GUI_WORLDBOSS_GETREWARD:
                {
                    ShowReward((int)args[0]);
                    break;
                }
            case "EVENT_WORLDBOSS_EXIT":
                {
                    End();
                    break;
                }
        }
    }

    protected override void onDestroy()
    {
        EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHBOSS, OnEvent);
        EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHMYRANK, OnEvent);
        EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHRANK, OnEvent);
        EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_GETREWARD, OnEvent);
        EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_START, OnEvent);
        EventSystem.RemoveEvent("EVENT_WORLDBOSS_EXIT", OnEvent);
    }
    protected override void onOpen()
    {

    }
    protected override void onClose()
    {

    }

    void OnEnable()
    {
        CheckAccess();
        CheckCD();
        RefreshMyRank();
        RefreshMyDamage();
        GameData.Event.WorldBoss.RequestBossID();
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
    }


    /// <summary>
    /// Uses realtimeSinceStartup, so the countdown follows real time regardless of Time.timeScale.
    /// Each full accumulated second subtracts one from _TotalTime: for example 2.5 s left goes to
    /// 1.5, then 0.5, then -0.5, which is clamped to 0 and switches the view to the out-of-cooldown
    /// state.
    /// </summary>
    protected override void onTick()
    {
        if (_CurrentBoss == -1 || _TotalTime <= 0)
        {
            return;
        }
        // Only one second is consumed per call, so a long frame is caught up over several later
        // ticks, one second at a time.
        if (_UpdateTimer >= 1.0f)
        {
            //deal with CDTime
            _UpdateTimer -= 1.0f;
            _TotalTime -= 1.0f;
            if (_TotalTime <= 0f)
            {
                _TotalTime = 0;
                _Bosses[_CurrentBoss].ShowCD(false);
                m_InCD.SetActive(false);
                m_OutCD.SetActive(true);
            }
            RefreshTime();
        }

        _UpdateTimer += Time.realtimeSinceStartup - _LastTimer;
        _LastTimer = Time.realtimeSinceStartup;
    }

    void CheckCD()
    {
        if (_CurrentBoss < 0 || _CurrentBoss >= m_Bosses.Length)
        {
            return;
        }
        if (_Bosses[_CurrentBoss].record == null)
        {
            return;
        }
        // The last attempt time from user info plus the boss's cd value gives the end of the
        // cooldown in seconds. That value times 1000 goes to ConvertTime, and the server time is
        // subtracted. For example, last time T, cd 300 and server time T+120 leave 180 seconds.
        long lService = GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_WBOSSTIME) + _Bosses[_CurrentBoss].record.get("cd").intVal();
        TimeSpan time = MainProcedure.ConvertTime(lService * 1000) - MainProcedure.getServerTime();
        _TotalTime = (float)time.TotalSeconds;
        if (_TotalTime > 0)
        {
            _Bosses[_CurrentBoss].ShowCD(true);
            RefreshTime();
            // Resetting the reference point here keeps the first onTick delta from including time
            // that passed before the cooldown started.
            _LastTimer = Time.realtimeSinceStartup;
            m_InCD.SetActive(true);
            m_OutCD.SetActive(false);
        }
        else
        {
            _Bosses[_CurrentBoss].ShowCD(false);
            m_InCD.SetActive(false);
            m_OutCD.SetActive(true);
        }
    }

    void RefreshTime()
    {
        // Minutes are floored and seconds rounded up: for example 125.4 s gives 2 minutes and 126
        // % 60 = 6 seconds, shown as 02:06.
        int minute = Mathf.FloorToInt(_TotalTime / 60);
        int second = Mathf.CeilToInt(_TotalTime) % 60;
        _Bosses[_CurrentBoss].cd.text = Dic.get("boss_cd")+"\n"+(minute < 10 ? "0" + minute : "" + minute) + ":" + (second < 10 ? "0" + second : "" + second);
    }

    void RefreshBoss(int curHP, int maxHP)
    {
        DateTime serverTime = MainProcedure.getServerTime();
        // The boss record's type is used as the slot index, so it must be 0 to 2.
        _CurrentBoss = GameData.Event.WorldBoss.currentBoss.get("type").intVal();
        if (_ForceShow || (serverTime.Hour == 12 && serverTime.Minute >= 30) || (serverTime.Hour == 20 && serverTime.Minute >= 30))
        {
            for (int i = 0; i < _Bosses.Length; i++)
            {
                if (i == _CurrentBoss)
                {
                    m_HPSlider.gameObject.SetActive(true);
                    // The HP percent is rounded up, so 1 of 3 HP shows 34%.
                    float hpCurVal = (float)curHP / (float)maxHP;
                    m_HP.text = "HP:" + Mathf.CeilToInt(hpCurVal * 100).ToString() + "%";
                    m_HPSlider.sliderValue = hpCurVal;
                    _Bosses[i].Reset(GameData.Event.WorldBoss.currentBoss);
                }
                else
                {
                    _Bosses[i].Reset(null);
                }
            }
            // The cost label reads from the slot just reset, and CheckCD then recomputes the
            // countdown for this boss.
            m_Cost.text = _Bosses[_CurrentBoss].record.get("cost").strVal();
            CheckCD();
            _ForceShow = false;
        }
        else
        {
            for (int i = 0; i < _Bosses.Length; i++)
            {
                _Bosses[i].Reset(null);
            }
            m_HPSlider.gameObject.SetActive(false);
        }
    }

    void RefreshMyRank()
    {
        _CurrentRank = GameData.Event.WorldBoss.myRank;
        if (_CurrentRank == -1)
        {
            return;
        }

        // Rank and damage are shown only when access is on and the daily reward flag is set;
        // otherwise the boss_notaccess text is shown.
        if (_IsAccess && GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_WBOSSREWARD))
        {
            // myRank is zero-based and is shown plus one; the value 100 shows the boss_after100
            // text instead of a number.
            m_MyRank.text = _CurrentRank == 100 ? Dic.get("boss_after100") : (_CurrentRank + 1).ToString();
        }
        else
        {
            m_MyRank.text = Dic.get("boss_notaccess");
        }
    }

    void RefreshMyDamage()
    {
        if (_CurrentRank == -1)
        {
            return;
        }

        if (_IsAccess && GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_WBOSSREWARD))
        {
            m_MyDamage.text = GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_WBOSSBLOOD).ToString();
        }
        else
        {
            m_MyDamage.text = Dic.get("boss_notaccess");
        }
    }

    void CheckAccess()
    {
        // Hours between now and the last world boss timestamp, converted the same way as in
        // CheckCD; under 7 hours counts as access.
        double lTime = (MainProcedure.getServerTime() - MainProcedure.ConvertTime(GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_WBOSSTIME) * 1000L)).TotalHours;

        if (lTime < 7)
        {
            _IsAccess = true;
        }
        else
        {
            _IsAccess = false;
        }
    }

    void StartGame(object arg)
    {
        // An active m_InCD marks an unfinished cooldown, so starting then first asks for
        // confirmation with the boss's cost.
        if (m_InCD.activeSelf)
        {
            ArrayList args = new ArrayList();
            args.Add(_Bosses[_CurrentBoss].record.get("cost").intVal());
            GameData.Message.OpenMessage(35, args, ConfirmStartGame, CancelStartGame);
        }
        else
        {
            ConfirmStartGame();
        }
    }

    void ConfirmStartGame()
    {
        // Opens the hero selector with the current boss tid and the previously selected heroes.
        GameData.Event.OpenHeroSelector(1, _Bosses[_CurrentBoss].tid, 5, GameData.Event.WorldBoss.selectedHeros);
    }

    void CancelStartGame()
    {

    }

    void ShowManual(object arg)
    {
        GUISystem.Open("GUIEvent_WorldBoss_Manual");
    }

    void ShowRank(object arg)
    {
        GameData.Event.WorldBoss.RequestRankList(0, 10);
    }

    void GetReward(object arg)
    {
        GameData.Event.WorldBoss.RequestReward();
    }

    void ShowReward(int rank)
    {
        String[] rewards = new String[3];
        for (int i = 0; i < 3; i++)
        {
            // rank is used as the record index into the WorldBoss table, and its bonus0 to bonus2
            // fields form the award list.
            rewards[i] = DBCManager.getDBC("WorldBoss").getRecord(rank).get("bonus" + i.ToString()).strVal();
        }

        GameData.Event.OpenAward(rewards);
    }

    void CheckTime()
    {
        DateTime serverTime = MainProcedure.getServerTime();
        // Inside a window, Begin sets the start button. Outside a window, it switches to the _hui
        // sprite and only shows the not-in-time message. The reward button gets GetReward and the
        // _lv sprite only when the daily reward flag is set.
        if ((serverTime.Hour == 12 && serverTime.Minute >= 30) || (serverTime.Hour == 20 && serverTime.Minute >= 30))
        {
            Begin();
        }
        else
        {
            m_StartGame.onClick = MessageNotInTime;
            m_StartGame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }

        if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_WBOSSREWARD))
        {
            m_GetReward.onClick = GetReward;
            m_GetReward.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
        }
        else
        {
            m_GetReward.onClick = MessageCanNotGet;
            m_GetReward.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }
    }

    /// <summary>
    /// Chooses the start handler in priority order. A set reward flag without access shows a
    /// message and leaves the sprite as it was. An ended boss gives the killed message with the
    /// _hui sprite. Otherwise the button gets StartGame with the _lv sprite.
    /// </summary>
    void Begin()
    {
        if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_WBOSSREWARD) && _IsAccess == false)
        {
            m_StartGame.onClick = MessageNotGeted;
        }
        else if (GameData.Event.WorldBoss.IsEnd())
        {
            m_StartGame.onClick = BossKilled;
            m_StartGame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }
        else
        {
            m_StartGame.onClick = StartGame;
            m_StartGame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
        }
    }

    /// <summary>
    /// Inside a window the boss is treated as killed and HP is set to zero; outside it the button
    /// falls back to the not-in-time message. Both cases use the _hui sprite.
    /// </summary>
    void End()
    {
        DateTime serverTime = MainProcedure.getServerTime();
        if ((serverTime.Hour == 12 && serverTime.Minute >= 30) || (serverTime.Hour == 20 && serverTime.Minute >= 30))
        {
            m_StartGame.onClick = BossKilled;
            m_StartGame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";

            m_HP.text = "HP:0%";
            m_HPSlider.sliderValue = 0;
        }
        else
        {
            m_StartGame.onClick = MessageNotInTime;
            m_StartGame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
        }
    }

    void MessageNotInTime(object arg)
    {
        GameData.Message.OpenMessage(328);
    }

    void MessageNotGeted(object arg)
    {
        GameData.Message.OpenMessage(329);
    }

    void MessageCanNotGet(object arg)
    {
        GameData.Message.OpenMessage(317);
    }

    void BossKilled(object arg)
    {
        GameData.Message.OpenMessage(361);
    }
}
