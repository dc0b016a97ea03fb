/*
 * Runs the league transport panel: a pooled list of town rows, a shared speed-up button with its
 * own cooldown, and a label showing today's remaining transports. Server replies arrive as events,
 * registered in Awake and removed in OnDestroy, and carry two cooldowns in seconds: one for
 * speed-up and one per player. Each cooldown starts a separate countdown that Update ticks in
 * half-second steps of real time, greying the buttons while it runs and turning them green again
 * at zero. OnEnable rebuilds the rows, refreshes the daily count and requests fresh transport
 * info.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueDefencer_Transport : GUIBase
{
    public UIDraggablePanel m_TownList;
    public Transform m_TownTemplate;
    public UIButton m_Accelerates;
    public UILabel m_AccCD;
    public UILabel m_Desc;
    public UILabel m_LeftChance;

    /// <summary>
    /// Pool of _TownInfo rows. It only grows; rows beyond the current town count are hidden, not
    /// destroyed.
    /// </summary>
    private ArrayList _TownList = new ArrayList();
    private int _AccTime;
    /// <summary>
    /// Remaining speed-up cooldown in seconds, lowered by Update while _StartCount0 is set.
    /// </summary>
    private float _AccCD;
    /// <summary>
    /// Remaining personal cooldown in seconds, shown on every row and lowered while _StartCount1 is
    /// set.
    /// </summary>
    private float _MyCD;

    /// <summary>
    /// Real time gathered toward the next half-second tick of the speed-up countdown, plus the
    /// realtimeSinceStartup reading it was last advanced from.
    /// </summary>
    private float _UpdateTimer0;
    private float _LastRealTime0;
    private bool _StartCount0;

    /// <summary>
    /// The same pair of values for the personal cooldown countdown.
    /// </summary>
    private float _UpdateTimer1;
    private float _LastRealTime1;
    private bool _StartCount1;
    // Use this for initialization
    void Awake()
    {
        this.m_Accelerates.onClick = Accelerates;
        // The localized text holds literal backslash-n sequences, which are turned into real line
        // breaks here.
        this.m_Desc.text = Dic.get("league_trndesc").Replace("\\n", "\n");

        EventSystem.NotifyEvent("GUI_LEAGUE_TRANSPORTINFO", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_TRANSPORTINFO_ACC", OnEvent);
        EventSystem.NotifyEvent("GUI_LEAGUE_TRANSPORTINFO_MY", OnEvent);
    }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_TRANSPORTINFO", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_TRANSPORTINFO_ACC", OnEvent);
        EventSystem.RemoveEvent("GUI_LEAGUE_TRANSPORTINFO_MY", OnEvent);
    }
    void OnEvent(string evtStr, ArrayList args)
    {
        // Argument layout: TRANSPORTINFO carries [accTime, accCD, myCD], the ACC event carries
        // [accTime, accCD] and the MY event carries [myCD]. Each item is unboxed as int.
        switch (evtStr)
        {
            case "GUI_LEAGUE_TRANSPORTINFO":
                RefreshInfoAcc((int)args[0], (int)args[1]);
                RefreshInfoMy((int)args[2]);
                break;
            case "GUI_LEAGUE_TRANSPORTINFO_ACC":
                RefreshInfoAcc((int)args[0], (int)args[1]);
                break;
            case "GUI_LEAGUE_TRANSPORTINFO_MY":
                RefreshInfoMy((int)args[0]);
                // RefreshList rewrites only names, resources and icons. The cooldown label and
                // sprite set just above are left as they are.
                RefreshList();
                break;
            case "GUI_USERINFO_DAILY":
                RefreshChance();
                break;
        }
    }
    void OnEnable()
    {
        this.RefreshList();
        this.RefreshChance();
        GameData.League.Kingdom.RequestTransportInfo();
        // Listens for the daily-count event only while the panel is visible, unlike the transport
        // events.
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
    }
    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
    }
    void RefreshChance()
    {
        // Remaining chances are the daily cap from the Conf table minus today's used count. For
        // example, a cap of 3 with 1 used shows 2. The result is not clamped.
        int cNum = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_trans_num").intVal();
        this.m_LeftChance.text = Dic.get("turntable_left") + (cNum - GameData.UserInfo.getByteNum(GDUserInfo.DAILY_LEAGUE_TRANSPORT_NUM)).ToString();
    }
    void Update()
    {
        if (this._StartCount0)
        {
            // Time.realtimeSinceStartup is used instead of deltaTime, so Time.timeScale does not
            // affect the countdown.
            this._UpdateTimer0 += Time.realtimeSinceStartup - this._LastRealTime0;
            this._LastRealTime0 = Time.realtimeSinceStartup;
            // Each frame uses up at most one half-second step. A timer of 1.2 drops to 0.7 this
            // frame and to 0.2 on the next.
            if (this._UpdateTimer0 >= 0.5f)
            {
                this._UpdateTimer0 -= 0.5f;
                this._AccCD -= 0.5f;
                // Whole-second cooldowns fall by 0.5 per tick, so 3 seconds reaches zero on the
                // sixth tick and the button is re-enabled.
                if (this._AccCD > 0)
                {
                    this.RefreshAccCD();
                }
                else
                {
                    this._StartCount0 = false;

                    this.m_AccCD.gameObject.SetActive(false);
                    this.m_Accelerates.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
                    this.m_Accelerates.isEnabled = true;
                    
                }
            }
        }

        if (this._StartCount1)
        {
            this._UpdateTimer1 += Time.realtimeSinceStartup - this._LastRealTime1;
            this._LastRealTime1 = Time.realtimeSinceStartup;
            if (this._UpdateTimer1 >= 0.5f)
            {
                this._UpdateTimer1 -= 0.5f;
                this._MyCD -= 0.5f;
                if (this._MyCD > 0)
                {
                    this.RefreshMyCD();
                }
                else
                {
                    // Row buttons only change sprite here; their isEnabled state is not touched in
                    // this class.
                    for (int i = 0; i < this._TownList.Count; i++)
                    {
                        _TownInfo _town = this._TownList[i] as _TownInfo;
                        _town.time.gameObject.SetActive(false);
                        _town.transport.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
                    }
                    this._StartCount1 = false;
                    
                }
            }
        }
    }
    /// <summary>
    /// A positive cooldown resets the accumulator and the real-time reference, so the first tick
    /// comes a full half-second later, then greys out and disables the button. Zero or below stops
    /// the countdown and enables the button again.
    /// </summary>
    void RefreshInfoAcc(int accTime, int accCD)
    {
        _AccTime = accTime;
        _AccCD = accCD;
        if (accCD > 0)
        {
            this.m_AccCD.gameObject.SetActive(true);
            this._StartCount0 = true;
            this._UpdateTimer0 = 0;
            this._LastRealTime0 = Time.realtimeSinceStartup;

            this.m_Accelerates.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
            this.m_Accelerates.isEnabled = false;

            this.RefreshAccCD();
        }
        else
        {
            this._StartCount0 = false;

            this.m_AccCD.gameObject.SetActive(false);
            this.m_Accelerates.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
            this.m_Accelerates.isEnabled = true; 
        }
    }
    void RefreshInfoMy(int myCD)
    {
        // One cooldown value applies to every row that exists when this runs.
        this._MyCD = myCD;
        if (myCD > 0)
        {
            for (int i = 0; i < this._TownList.Count; i++)
            {
                _TownInfo _town = this._TownList[i] as _TownInfo;
                _town.time.gameObject.SetActive(true);
                _town.transport.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
            }
            this._StartCount1 = true;
            this._UpdateTimer1 = 0;
            this._LastRealTime1 = Time.realtimeSinceStartup;

            this.RefreshMyCD();
        }
        else
        {
            for (int i = 0; i < this._TownList.Count; i++)
            {
                _TownInfo _town = this._TownList[i] as _TownInfo;
                _town.time.gameObject.SetActive(false);
                _town.transport.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
            }
            this._StartCount1 = false;
        }
    }
    void RefreshAccCD()
    {
        // For example, 125.5 seconds gives minutes 2 and seconds 125 % 60 = 5, which displays as
        // "2:05". Seconds are padded to two digits; minutes are not.
        int minutes = Mathf.FloorToInt(this._AccCD / 60);
        int seconds = Mathf.FloorToInt(this._AccCD) % 60;
        this.m_AccCD.text = Dic.get("league_trnacccd") + "\n" + minutes.ToString() + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
    }
    void RefreshMyCD()
    {
        // Uses the same mm:ss formatting as RefreshAccCD, and the same text is written to every
        // row.
        int minutes = Mathf.FloorToInt(this._MyCD / 60);
        int seconds = Mathf.FloorToInt(this._MyCD) % 60;
        for (int i = 0; i < this._TownList.Count; i++)
        {
            _TownInfo _town = this._TownList[i] as _TownInfo;
            _town.time.text = minutes.ToString() + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
        }
    }

    void RefreshList()
    {
        int index = 0;
        // Each kingdom adds seven rows (town indices 0–6) in order, so two kingdoms fill pool
        // slots 0–13. A slot is created when index reaches the pool size.
        for (int k = 0; k < GameData.League.Kingdom.myKingdomList.Count; k++)
        {
            KingdomInfo info = GameData.League.Kingdom.myKingdomList[k];
            for (int l = 0; l < 7; l++)
            {
                if (index == this._TownList.Count)
                {
                    this.AddNew();
                }
                _TownInfo _town = this._TownList[index] as _TownInfo;
                _town.Reset(info, l);
                index++;
            }
        }
        // Rows left over from an earlier, larger list are hidden for reuse.
        for (int i = index; i < this._TownList.Count; i++)
        {
            _TownInfo _town = this._TownList[i] as _TownInfo;
            _town.obj.SetActive(false);
        }
    }

    void AddNew()
    {
        _TownInfo _town = new _TownInfo((GameObject.Instantiate(this.m_TownTemplate.gameObject) as GameObject).transform);
        _town.obj.SetActive(true);
        _town.obj.transform.parent = this.m_TownList.transform;
        _town.obj.transform.localScale = Vector3.one;
        // Rows stack downward 40 units apart, based on the pool size before this add: the first
        // row sits at y 120, the second at 80, and so on.
        _town.obj.transform.localPosition = new Vector3(0, 120 - this._TownList.Count * 40, 0);
        this._TownList.Add(_town);
    }

    void Accelerates(object arg)
    {
        // Reads the num_league_trans_acc config value as a string and passes it as the only
        // parameter of message 2131. Confirming sends the open request; cancelling does nothing.
        var info = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_trans_acc");
        ArrayList p = new ArrayList();
        p.Add(info.strVal());
        GameData.Message.OpenMessage(2131, p, ConfirmAccelerates, CancelAccelerates);
    }

    void ConfirmAccelerates()
    {
        GameData.League.Kingdom.RequestTransportOpen();
    }

    void CancelAccelerates()
    {
    }

    /// <summary>
    /// One list row, bound by Reset to a kingdom and a town index. Its button requests a transport
    /// to that town.
    /// </summary>
    private class _TownInfo
    {
        public GameObject obj;
        public UILabel name;
        public UILabel resource;
        public UILabel time;
        public UIButton transport;
        public UISprite resIcon;

        public int index;
        public KingdomInfo info;

        /// <summary>
        /// Child objects are looked up by exact name. If a name is missing, FindChild returns null
        /// and the GetComponent call on it throws.
        /// </summary>
        public _TownInfo(Transform trans)
        {
            this.obj = trans.gameObject;
            this.name = trans.FindChild("GUILeague_Defencer_Name").GetComponent<UILabel>();
            this.resource = trans.FindChild("GUILeague_Defencer_Resource").GetComponent<UILabel>();
            this.time = trans.FindChild("GUILeague_Defencer_Time").GetComponent<UILabel>();
            this.transport = trans.FindChild("GUILeague_Defencer_Transport").GetComponent<UIButton>();
            this.resIcon = trans.FindChild("GUILeague_Defencer_ResourceIcon").GetComponent<UISprite>();
            this.transport.onClick = this.Transport;
        }

        public void Reset(KingdomInfo info, int index)
        {
            this.obj.SetActive(true);
            this.name.text =info.GetTownName(index);
            // Displays the current and maximum resource, for example "350/1000".
            this.resource.text = info.towns[index].resource.ToString() + "/" + info.GetTownMaxResource(index).ToString();
            this.info = info;
            this.index = index;

            this.resIcon.spriteName = GameData.GetTownResourceIcon(info.GetTownResourceType(index));
        }

        void Transport(object arg)
        {
            // The town id is read from townRecords at the stored index, so Reset must have run
            // before the button is clicked.
            GameData.League.Kingdom.RequestTransport(this.info.id, this.info.townRecords[index].@get("tid").intVal());
        }
    }
}
