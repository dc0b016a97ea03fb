/*
 * Drives a resource-collection panel with two timed harvest slots, jade at _ResA[0] and gold at
 * _ResA[1], plus eight daily bonus slots in _ResB, where indices 0–3 are jade and 4–7 are gold.
 * Timers start from GameData.Resource, advance in Update once per real second, and fill toward
 * _MaxTime. RefreshTime redraws the bars every tick but redraws the labels only after 60 seconds
 * of progress. Clicks map to a single index, 0–4 for jade and 5–9 for gold, which GetResource
 * sends as a request. Refresh events coming back reset the timer, fly an icon to the top bar and
 * shake it.
 */
using System.Collections;
using UnityEngine;

public class GUIResource : GUIBase
{
    /// <summary>
    /// Timer value at the last label redraw; starting at -60 makes the first RefreshTime redraw at
    /// once.
    /// </summary>
    private float _GoldTimeStamp = -60f;
    private float _SoulTimeStamp = -60f;

    public Effect_New m_EventJade;

    public Effect_New m_EventGold;

    public AudioClip m_AudioGetResource;
    
    public Transform[] m_ResA;

    public Transform[] m_ResB;

    private _ResourceInfo_A[] _ResA;
    private _ResourceInfo_B[] _ResB;

    // 内部数据
    private float _MaxTime;
    /// <summary>
    /// Amount gained per full minute of harvest time, set in OnEnable.
    /// </summary>
    private float _goldFactor;
    private float _soulFactor;
    private bool _IsStart;

    private float _GoldTimer;
    private float _SoulTimer;
    private float _UpdateTimer;

    private int _ResourceIndex;

    public Transform m_GoldIconTrans;

    public Transform m_JadeIconTrans;

    public GUIResourceBar m_ResourceBar;

    public GameObject m_FlyTemplate;

    /// <summary>
    /// Confirmation cost for each daily slot within its tier, looked up by the slot's position 0–3.
    /// </summary>
    private int[] ResourceCost = new int[] { 5, 10, 20, 50 };

    void Awake()
    {
        // The resource bar waits for IconShake to call JumpRefresh, so totals change when the
        // flying icon lands.
        m_ResourceBar.delayUpdate = true;
        // Slot lookups below use fixed indices, so m_ResA needs at least 2 entries and m_ResB at
        // least 8.
        _ResA = new _ResourceInfo_A[m_ResA.Length];
        _ResB = new _ResourceInfo_B[m_ResB.Length];

        _ResA[0] = new _ResourceInfo_A(m_ResA[0]);
        _ResA[0].button.onClick = ClickResource;
        _ResA[0].button.onClickArg = 0;
        _ResA[0].isGold = false;

        _ResA[1] = new _ResourceInfo_A(m_ResA[1]);
        _ResA[1].button.onClick = ClickResource;
        _ResA[1].button.onClickArg = 5;
        _ResA[1].isGold = true;

        // Jade daily slots get click args 1–4 and gold slots get 6–9, leaving 0 and 5 for the
        // timed slots; checkDaily uses i, which is arg-1 for jade and arg-2 for gold.
        for(int i=0; i<8; i++) {
            _ResB[i] = new _ResourceInfo_B(m_ResB[i]);
            _ResB[i].button.onClick = ClickResource;
            if(i<4) {
                _ResB[i].isGold = false;
                _ResB[i].button.onClickArg = i + 1;
            }
            else {
                _ResB[i].isGold = true;
                _ResB[i].button.onClickArg = i + 2;
            }
        }

        // Registered in Awake and removed in OnDestroy, so events still reach a disabled panel.
        EventSystem.NotifyEvent("GUI_RESOURCE_REFRESHGOLD", OnEvent);
        EventSystem.NotifyEvent("GUI_RESOURCE_REFRESHSOUL", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    void OnEnable()
    {
        DBCRecord goldRecord = DBCManager.getDBC("Bonus_Daily").getRecord("id", "harvest_gold1");
        DBCRecord soulRecord = DBCManager.getDBC("Bonus_Daily").getRecord("id", "harvest_jade1");

        // Recomputed on every enable, so a level change is picked up the next time the panel
        // opens.
        int level     = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
        _MaxTime      = GameData.Resource.GetMaxTime();
        // val5 is a float, so level/val5 is not integer division: with val4 1, level 10 and val5
        // 20 the factor is 1.5.
        _goldFactor   = goldRecord.get("val4").floatVal() + level / goldRecord.get("val5").floatVal();
        _soulFactor   = soulRecord.get("val4").floatVal() + level / soulRecord.get("val5").floatVal();

        RefreshResourceInfo();
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_RESOURCE_REFRESHGOLD", OnEvent);
        EventSystem.RemoveEvent("GUI_RESOURCE_REFRESHSOUL", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    /// <summary>
    /// 刷新资源
    /// </summary>
    private void RefreshResourceInfo()
    {
        // ResourceArg holds the seconds already stored; the fraction is dropped by the int cast.
        _GoldTimer = (int)GameData.Resource.ResourceArg[0];
        _SoulTimer = (int)GameData.Resource.ResourceArg[1];
        // Resets the tick base so time spent elsewhere is not added on the first Update.
        _UpdateTimer = Time.realtimeSinceStartup;

        _IsStart = true;

        RefreshTime();
        RefreshStatus();
    }

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_RESOURCE_REFRESHGOLD":
                // Index 0 is the timed gold slot; 1–4 map to _ResB[4..7], so index 2 flies from
                // _ResB[5].
                int goldIndex = (int)args[0];
                EventSystem.PushEvent("GUIDE_GETGOLDRESOURCE");
                if (goldIndex == 0)
                {
                    RefreshGold();
                    CreateFly(_ResA[1]);
                }
                else
                {
                    // Daily gold slots do not reset the harvest timer.
                    CreateFly(_ResB[goldIndex + 3]);
                }
                NGUITools.PlaySound(m_AudioGetResource,GameData.Config.getUIVolume());
                break;
            case "GUI_RESOURCE_REFRESHSOUL":
                // Index 0 is the timed jade slot; 1–4 map to _ResB[0..3].
                int soulIndex = (int)args[0];
                EventSystem.PushEvent("GUIDE_GETSOULRESOURCE");
                if (soulIndex == 0)
                {
                    RefreshSoul();
                    CreateFly(_ResA[0]);
                }
                else
                {
                    CreateFly(_ResB[soulIndex - 1]);
                }
                NGUITools.PlaySound(m_AudioGetResource, GameData.Config.getUIVolume());
                break;
            case "GUI_USERINFO_DAILY":
                RefreshStatus();
                break;
        }
    }

    /// <summary>
    /// Flies a copy of m_FlyTemplate from the slot's effect to the matching top-bar icon, then
    /// plays the slot effect once.
    /// </summary>
    private void CreateFly(_ResourceInfo info)
    {
        Transform target = null;
        string prefabName = null;
        if (info.isGold)
        {
            target = m_GoldIconTrans;
            prefabName = "GoldIcon";
        }
        else
        {
            target = m_JadeIconTrans;
            prefabName = "JadeIcon";
        }
        Vector3 pos = info.effect.transform.position;
        // Sets z to -1000, which places the flying icon in front of the panel.
        pos.z = -1000;
        GUIFlyObj fly = new GUIFlyObj(m_FlyTemplate, pos, target.position);
        // IconShake(object) runs on landing and passes the icon Transform through onFinishArg.
        fly.onFinish = IconShake;
        fly.onFinishArg = target;

        info.PlayEffect();
    }
    /// <summary>
    /// First shake of a landing: refreshes the bar, resets the tween and scales the icon to 1.5×
    /// its start size.
    /// </summary>
    private void IconShake(object arg)
    {
        m_ResourceBar.JumpRefresh();
        TweenScale comp = ((Transform)arg).GetComponent<TweenScale>();
        comp.ToInit();
        comp.to = new Vector3(1.5f * comp.from.x, 1.5f * comp.from.y, 1);
        comp.onFinished = ShakeAgain;
        comp.Toggle();
    }
    /// <summary>
    /// Runs after each tween pass: at the top it plays back down, and at the bottom it scales up
    /// again while tweenTimeCount is under 6.
    /// </summary>
    private void ShakeAgain(UITweener tween)
    {
        if (tween.tweenFactor == 1)
            tween.Toggle();
        if (tween.tweenFactor == 0 && tween.tweenTimeCount < 6)
            IconShake(tween.transform);
    }
    private void IconShake(Transform trans)
    {
        TweenScale comp = trans.GetComponent<TweenScale>();
        comp.to = new Vector3(1.5f * comp.from.x, 1.5f * comp.from.y, 1);
        comp.onFinished = ShakeAgain;
        comp.Toggle();
    }

	// Update is called once per frame
	void Update () 
    {
        // Ticking stops while both timers are full; moving the base keeps the idle time from
        // counting later.
        if (!_IsStart || (_GoldTimer >= _MaxTime && _SoulTimer >= _MaxTime))
        {
            _UpdateTimer = Time.realtimeSinceStartup;
            return;
        }
        float timeDif = Time.realtimeSinceStartup - _UpdateTimer;
        // Adds the whole measured gap, not a fixed second, so no time is lost when frames run
        // late.
        if (timeDif >= 1)
        {
            _UpdateTimer = Time.realtimeSinceStartup;
            _GoldTimer += timeDif;
            _SoulTimer += timeDif;
            RefreshTime();
        }
	}
    /// <summary>
    /// 刷新桌上资源状态
    /// </summary>
    private void RefreshStatus()
    {
        // Daily slot i is shown as claimed (red "1/1" plus the got-mark) when checkDaily(i) is
        // true.
        for (int i = 0; i < 8; i++)
            if (GameData.UserInfo.checkDaily(i))
            {
                _ResB[i].num.color = Color.red;
                _ResB[i].num.text = Dic.get("resource_num") + "1/1";
                _ResB[i].geted.gameObject.SetActive(true);
            }
            else
            {
                _ResB[i].num.color = Color.white;
                _ResB[i].num.text = Dic.get("resource_num") + "0/1";
                _ResB[i].geted.gameObject.SetActive(false);
            }
    }

    private void RefreshGold()
    {
        _GoldTimer = 0;
        // Putting the stamp back to -60 makes the next RefreshTime redraw the labels for the empty
        // timer.
        _GoldTimeStamp = -60f;
    }

    private void RefreshSoul()
    {
        _SoulTimer = 0;
        _SoulTimeStamp = -60f;
    }
    private void RefreshTime()
    {
        // A full timer is clamped to _MaxTime and its ready effect is restarted on every tick.
        if (_GoldTimer >= _MaxTime)
        {
            m_EventGold.Reset() ;
            m_EventGold.gameObject.SetActive(true);
            _GoldTimer = _MaxTime;
        }
        else
        {
            m_EventGold.gameObject.SetActive(false);
        }

        if (_SoulTimer >= _MaxTime)
        {
            m_EventJade.Reset() ;
            m_EventJade.gameObject.SetActive(true);
            _SoulTimer = _MaxTime;
        }
        else
        {
            m_EventJade.gameObject.SetActive(false);
        }

        float per = _GoldTimer / _MaxTime;
        float sp = _SoulTimer / _MaxTime;

        _ResA[1].timerbar.sliderValue = per;
        _ResA[0].timerbar.sliderValue = sp;

        // Labels redraw only after 60 seconds of timer progress, since the amount only changes per
        // whole minute.
        if (_GoldTimer - _GoldTimeStamp >= 60f)
        {
            _ResA[1].timer.text = GetTimeString(Mathf.FloorToInt(_MaxTime - _GoldTimer));
            // Counts whole minutes times the factor: at 150 s and factor 2.5, floor(2.5)=2 minutes
            // gives 5.
            _ResA[1].amount.text = Mathf.FloorToInt(Mathf.Floor(_GoldTimer / 60) * _goldFactor).ToString();
            Vector3 localPos = _ResA[1].resource.transform.localPosition;
            // Shifts the icon left by 4 per digit: "5" gives x = -12 and "120" gives -20.
            localPos.x = -4 * (_ResA[1].amount.text.Length) - 8;
            _ResA[1].resource.transform.localPosition = localPos;
            _GoldTimeStamp = _GoldTimer;
        }

        if (_SoulTimer - _SoulTimeStamp >= 60f)
        {
            _ResA[0].timer.text = GetTimeString(Mathf.FloorToInt(_MaxTime - _SoulTimer));
            _ResA[0].amount.text = Mathf.FloorToInt(Mathf.Floor(_SoulTimer / 60) * _soulFactor).ToString();
            Vector3 localPos = _ResA[0].resource.transform.localPosition;
            localPos.x = -4 * (_ResA[0].amount.text.Length) - 8;
            _ResA[0].resource.transform.localPosition = localPos;
            _SoulTimeStamp = _SoulTimer;
        }
    }

    /// <summary>
    /// Formats the time left as zero-padded hours:minutes after the "resource_full" text: 3725 s
    /// gives 01:02, and hours over 99 show every digit.
    /// </summary>
    private string GetTimeString(int time)
    {
        int h = Mathf.FloorToInt(time / 3600f);
        int m = Mathf.FloorToInt(time / 60f) % 60;

        string timeString = Dic.get("resource_full") + (h > 9 ? h.ToString() : "0" + h) + ":" + (m > 9 ? m.ToString() : "0" + m);
        if (time == 0)
        {
            // At zero, NGUI color markup turns the text green.
            timeString = "[00FF00]" + timeString + "[-]";
        }
        return timeString;
    }

    private void ClickResource(object arg)
    {
        int index = (int)arg;
        // Timed slots collect with no prompt.
        if (index == 0 || index == 5)
        {
            _ResourceIndex = index;
            GetResource();
        }
        else
        {
            _ResourceIndex = index;
            int cost = 0;
            if (index < 5)
            {
                // If the daily slot is already flagged, the request is sent without the cost
                // prompt.
                if (GameData.UserInfo.checkDaily(index - 1))
                {
                    GetResource();
                    return;
                }
                else
                    cost = ResourceCost[index - 1];
            }
            else
            {
                if (GameData.UserInfo.checkDaily(index - 2))
                {
                    GetResource();
                    return;
                }
                else
                    cost = ResourceCost[index - 6];
            }
            ArrayList args = new ArrayList() { cost, 0, 0, 0, 0 };
            // Message 8 shows the cost and calls GetResource on confirm; Cancel does nothing.
            GameData.Message.OpenMessage(8, args, GetResource, Cancel);
        }        
    }

    private void Cancel()
    {
    }

    private void GetResource()
    {
        // _ResourceIndex 0–4 is a jade request with the same index; 5–9 is gold with index 0–4.
        if (_ResourceIndex < 5)
        {
            GameData.Resource.RequestGetSoul(_ResourceIndex);
        }
        else
        {
            GameData.Resource.RequestGetGold(_ResourceIndex - 5);
        }
    }

    /// <summary>
    /// Shared slot widgets found by child name; children that are missing leave their fields null.
    /// </summary>
    class _ResourceInfo
    {
        public UIButton button;
        public UISprite resource;
        public UISpriteAnimation effect;
        public bool isGold;

        public _ResourceInfo(Transform trans)
        {
            button = trans.GetComponent<UIButton>();
            Transform t = trans.FindChild("GUIResource_List_ValueIcon");
            if (t != null)
            {
                resource = t.GetComponent<UISprite>();
            }
            t = trans.FindChild("GUIResource_List_Effect");
            if (t != null)
            {
                effect = t.GetComponent<UISpriteAnimation>();
                // Hides the effect once its single play ends, so each claim shows it once.
                effect.onEndPlayOnce = EndPlayEffect;
            }
        }
        public void PlayEffect()
        {
            if (effect == null)
                return;
            this.effect.gameObject.SetActive(true);
            // once makes the animation play one time and then fire onEndPlayOnce.
            effect.once = true;
        }
        private void EndPlayEffect(object arg)
        {
            this.effect.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Timed slot: countdown label, minute-based amount label and fill bar.
    /// </summary>
    class _ResourceInfo_A : _ResourceInfo
    {
        public UILabel timer;
        public UILabel amount;
        public UISlider timerbar;

        public _ResourceInfo_A(Transform trans)
            : base(trans)
        {
            Transform t = trans.FindChild("GUIResource_List_Timer");
            if (t != null)
            {
                timer = t.GetComponent<UILabel>();
            }
            t = trans.FindChild("GUIResource_List_Value");
            if (t != null)
            {
                amount = t.GetComponent<UILabel>();
            }
            t = trans.FindChild("GUIResource_List_TimeBar");
            if (t != null)
            {
                timerbar = t.GetComponent<UISlider>();
            }
        }
    }
    /// <summary>
    /// Daily slot: claimed mark and the "n/1" count label.
    /// </summary>
    class _ResourceInfo_B : _ResourceInfo
    {
        public UISprite geted;
        public UILabel num;
        public _ResourceInfo_B(Transform trans)
            : base(trans)
        {
            Transform t = trans.FindChild("GUIResource_List_Geted");
            if (t != null)
            {
                geted = t.GetComponent<UISprite>();
            }
            t = trans.FindChild("GUIResource_List_Num");
            if (t != null)
            {
                num = t.GetComponent<UILabel>();
            }
        }
    }
}
