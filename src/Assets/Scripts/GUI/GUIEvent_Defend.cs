/*
 * Drives the tower defend screen. It shows the current and best floor, the remaining daily
 * attempts, the rush cost and up to five chosen heroes, and it forwards button presses to
 * GameData.Defend requests. onCreate wires the buttons and wraps five hero slots; OnEnable and the
 * two subscribed events call RefreshHero and RefreshLabel to redraw. RefreshLabel also decides
 * which handler the begin button gets. ActivateDefend reads back the attempt count that
 * RefreshLabel wrote into m_LastChance, so RefreshLabel has to run before that button is pressed.
 */
using UnityEngine;
using System.Collections;
using System;

public class GUIevent_Defend : GUIEvent_Base
{
    [SerializeField]
    public UIButton m_Rush;

    [SerializeField]
    public UIButton m_BeginDefend;

    [SerializeField]
    public UIButton m_GiveUp;

    [SerializeField]
    public UIButton m_SelectHero;

    [SerializeField]
    public UIButton m_Rank;

    [SerializeField]
    public UILabel m_RULE;

    [SerializeField]
    public UILabel m_CurrentLevel;

    [SerializeField]
    public UILabel m_MaxLevel;

    [SerializeField]
    public UILabel m_RushCost;

    [SerializeField]
    public UILabel m_LastChance;

    [SerializeField]
    public TweenAlpha m_RuleTween;

    [SerializeField]
    public Transform[] m_HeroList;

    /// <summary>
    /// Wraps one hero slot transform and switches it between showing a hero's icon and quality
    /// frame and showing the empty placeholder.
    /// </summary>
    public class _HeroInfo
    {
        private Transform m_Icon;

        private Transform m_NoneIcon;

        private Transform m_Quality;

        /// <summary>
        /// The slot transform must contain children named Icon, Quality and NoneIcon, because Show
        /// and Hide use all three directly.
        /// </summary>
        public _HeroInfo(Transform t)
        {
            this.m_Icon = t.FindChild("Icon");

            this.m_Quality = t.FindChild("Quality");

            this.m_NoneIcon = t.FindChild("NoneIcon");
        }

        public void Show(HeroInfo info)
        {
            this.m_Icon.GetComponent<UISprite>().spriteNameEx = info.GetIcon();

            this.m_Icon.gameObject.SetActive(true);

            // info.quality is used directly as an index into GameData.QualityIcon.
            this.m_Quality.GetComponent<UISprite>().spriteNameEx = GameData.QualityIcon[info.quality];

            this.m_Quality.gameObject.SetActive(true);

            this.m_NoneIcon.gameObject.SetActive(false);
        }

        public void Hide()
        {
            this.m_Icon.gameObject.SetActive(false);
            this.m_Quality.gameObject.SetActive(false);
            this.m_NoneIcon.gameObject.SetActive(true);
        }
    }

    private System.Collections.Generic.List<_HeroInfo> _Heros = new System.Collections.Generic.List<_HeroInfo>();

    protected override void onCreate()
    {
        // The dictionary text holds literal backslash-n pairs, which are turned into real line
        // breaks here.
        m_RULE.text = Dic.get("defend_rule").Replace("\\n", "\n");

        this.m_BeginDefend.onClick = this.BeginDefend;
        this.m_GiveUp.onClick = this.EndDefend;
        this.m_Rush.onClick = this.RushDefend;
        this.m_SelectHero.onClick = this.OpenSelectHero;
        this.m_Rank.onClick = this.OpenRank;

        // Exactly five slots are wrapped, so m_HeroList needs at least five entries, and _Heros
        // indices 0 to 4 line up with m_HeroList.
        for (int i = 0; i < 5; ++i)
        {
            _HeroInfo m_HeroInfo = new _HeroInfo(m_HeroList[i]);
            _Heros.Add(m_HeroInfo);
        }

    }

    /// <summary>
    /// Removing both listeners here as well as in onClose drops them even if the screen is
    /// destroyed while still open.
    /// </summary>
    protected override void onDestroy()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
        EventSystem.RemoveEvent("GUI_EVENTDEFEND_REFRESHHERO", OnEvent);
    }

    protected override void onOpen()
    {
        m_RuleTween.Play(true);
        // Subscribes OnEvent while the screen is open; the matching RemoveEvent calls are in
        // onClose and onDestroy.
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
        EventSystem.NotifyEvent("GUI_EVENTDEFEND_REFRESHHERO", OnEvent);
    }

    protected override void onClose()
    {
        m_RuleTween.Play(false);
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
        EventSystem.RemoveEvent("GUI_EVENTDEFEND_REFRESHHERO", OnEvent);
    }

    void OnEnable()
    {
        m_RuleTween.Play(true);
        RefreshHero();
        RefreshLabel();
    }

    void OnDisable()
    {
        m_RuleTween.Play(false);
    }

    protected override void onTick()
    {

    }

    void OnEvent(String evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_EVENTDEFEND_REFRESHHERO":
                {
                    RefreshHero();
                    break;
                }
            case "GUI_USERINFO_DAILY":
                {
                    RefreshLabel();
                    break;
                }
        }
    }

    void BeginDefend(object arg)
    {
        if (GameData.Defend.HasNext())
        {
            GameData.Defend.RequestStartDefend();
        }
        else
        {
            GameData.Message.OpenMessage(66);
        }
    }

    /// <summary>
    /// Begin handler used before today's defend run is started. The fee comes from Time_Cost, keyed
    /// by the attempts already used today. With no attempts left it shows a message and stops; with
    /// a positive fee it asks for confirmation before RequestBeginDefend; otherwise it requests
    /// straight away.
    /// </summary>
    void ActivateDefend(object arg)
    {
        int serverDone = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_DAILY_TIMES);
        int serverCost = DBCManager.getDBC("Time_Cost").findValue("tower", "time", serverDone.ToString()).intVal();
        // Parses the count that RefreshLabel wrote, so the label must already hold a plain
        // integer.
        int last = int.Parse(m_LastChance.text);

		if (last == 0)
		{
			GameData.Message.OpenMessage(69);
			return;
		}

        if (serverCost > 0 && !GameData.UserInfo.checkDaily(GDUserInfo.START_TOWERGAME))
        {
            ArrayList args = new ArrayList();
            args.Add(serverCost);
            GameData.Message.OpenMessage(64, args, GameData.Defend.RequestBeginDefend, MessgaeCancel);
        }
        else
        {
            GameData.Defend.RequestBeginDefend();
        }
    }

    void EndDefend(object arg)
    {
        GameData.Defend.RequestEndDefend();
    }

    void OpenSelectHero(object arg)
    {
        GameData.Event.OpenHeroSelector(2, 0, 5, GameData.Defend.GetHeroSelectList());
    }

    void RushDefend(object arg)
    {
        // The rush fee is looked up in TowerReward by the best floor reached, and a zero fee skips
        // the confirmation dialog.
        int serverLevel = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_MAX_FLOOR);
        int localCost = DBCManager.getDBC("TowerReward").findValue("cost", "level", serverLevel.ToString()).intVal();

        if (localCost > 0)
        {
            ArrayList args = new ArrayList();
            args.Add(localCost);
            GameData.Message.OpenMessage(65, args, GameData.Defend.RequestPass, MessgaeCancel);
        }
        else
        {
            GameData.Defend.RequestPass();
        }
    }
    void MessgaeCancel()
    {

    }

    /// <summary>
    /// Redraws all the labels from user info and tables, and reassigns the begin button's handler
    /// and caption.
    /// </summary>
    void RefreshLabel()
    {
        int curLevel = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_CURRENT_FLOOR);
        m_CurrentLevel.text = curLevel.ToString();
        int activatedLevel = curLevel;

        if (curLevel == 0)
        {
            m_GiveUp.gameObject.SetActive(false);
        }
        else
        {
            m_GiveUp.gameObject.SetActive(true);
        }

        // Once today's run is started, the button calls BeginDefend, with the defend_active
        // caption at floor 0 and defend_continue otherwise. Before that, it calls ActivateDefend
        // with the defend_begin caption.
        if (GameData.UserInfo.checkDaily(GDUserInfo.START_TOWERGAME))
        {
            m_BeginDefend.onClick = BeginDefend;
            if (activatedLevel == 0)
            {
                m_BeginDefend.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("defend_active");
            }
            else
            {
                m_BeginDefend.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("defend_continue");
            }

        }
        else
        {
            m_BeginDefend.onClick = ActivateDefend;

            m_BeginDefend.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("defend_begin");
        }

        int serviceDone = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_DAILY_TIMES);
        int lastFree = GameData.UserInfo.getInt(GDUserInfo.IDX_vip);
        int serverChance = DBCManager.getDBC("Conf").findValue("value", "name", "num_tower_dailytimes").intVal();
        int localChance = DBCManager.getDBC("VIP").findValue("tower_daily_times", "vip_lv", lastFree.ToString()).intVal();
        // Remaining attempts are the base daily count from Conf, plus the VIP table bonus for the
        // player's VIP level, minus attempts used today; for example 3 + 2 - 1 shows 4.
        m_LastChance.text = (serverChance + localChance - serviceDone).ToString();

        curLevel = GameData.UserInfo.getIntNum(GDUserInfo.TOWER_MAX_FLOOR);
        m_MaxLevel.text = curLevel.ToString();

        // activatedLevel still holds the current floor while curLevel now holds the best floor.
        // Rush is therefore enabled only when today's run is started and the current floor differs
        // from the best.
        if (activatedLevel == curLevel || (GameData.UserInfo.checkDaily(GDUserInfo.START_TOWERGAME) == false))
        {
            m_Rush.isEnabled = false;
        }
        else
        {
            m_Rush.isEnabled = true;
        }
        int serverCost = DBCManager.getDBC("TowerReward").findValue("cost", "level", curLevel.ToString()).intVal();
        m_RushCost.text = serverCost.ToString();
    }

    /// <summary>
    /// When nothing is selected, falls back to the first five occupied slots among 0 to 8. It then
    /// shows the hero for each of the first five list entries and the placeholder for the remaining
    /// slots.
    /// </summary>
    void RefreshHero()
    {
        System.Collections.Generic.List<int> slotArray = GameData.Defend.GetHeroSelectList();

        if (slotArray.Count == 0)
        {
            int num = 0;
            for (int i = 0; i < 9; ++i)
            {
                HeroInfo heroInfo = GameData.Unit.GetSelfHeroInfoBySlot(i);
                if (heroInfo != null)
                {
                    slotArray.Add(i);
                    ++num;
                }

                if (5 == num)
                {
                    break;
                }
            }
        }

        for (int i = 0; i < 5; i++)
        {
            Transform t = m_HeroList[i];

            if (i < slotArray.Count)
            {
                int slot = slotArray[i];
                HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(slot);

                if (info != null)
                {
                    _Heros[i].Show(info);
                }
                else
                {
                    _Heros[i].Hide();
                    // A slot whose hero lookup returns null is hidden and removed from the
                    // selection list.
                    slotArray.Remove(slot);
                }
            }
            else
            {
                _Heros[i].Hide();
            }
        }
    }

    void OpenRank(object arg)
    {
        GUISystem.Open("GUIDefend_Rank");
        // Opens the rank window first, then calls RequestRankList with 0 and 20.
        GameData.Defend.RequestRankList(0, 20);
    }
}
