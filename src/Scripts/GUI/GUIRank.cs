/*
 * Shows five ranking lists as tabs (honour, hero power, hero killer, wins, suppress), numbered 0
 * to 4 in _CurrentInterface and in every GameData.Rank call. A tab button or a long drag past a
 * list edge asks GameData.Rank for a 20-entry page. The matching GUI_RANK_REFRESH event then
 * reaches OnEvent, which calls that tab's Refresh method. That method fills a pool of 20 reusable
 * rows, fades the chosen tab in and the others out, and shows the player's own position. Clicking
 * a row hands its RankInfo to GameData.Rank.OpenOp.
 */
using UnityEngine;
using System.Collections;

public class GUIRank : GUIBase
{
    public Transform m_HonourContainer;
    public Transform m_HeroPowerContainer;
    public Transform m_HeroKillerContainer;
    public Transform m_WinsContainer;
    public Transform m_SuppressContrainer;

    public GameObject m_HonourTemplate;
    public GameObject m_HeroPowerTemplate;
    public GameObject m_HeroKillerTemplate;
    public GameObject m_WinsTemplate;
    public GameObject m_SuppressTemplate;

    public UIButton[] m_SwichButtons;
    public UISprite[] m_SwichButtonsBK;
    public TweenAlpha[] m_Honour;
    public TweenAlpha[] m_HeroPower;
    public TweenAlpha[] m_HeroKiller;
    public TweenAlpha[] m_Wins;
    public TweenAlpha[] m_Suppress;

    public UIButton m_ShowManual;

    public UILabel m_RankToMe;

    /// <summary>
    /// Binds the child widgets of one instantiated row template by fixed child names and copies one
    /// RankInfo into them; subclasses add the single column specific to their list.
    /// </summary>
    private class _RankInfo
    {
        public UIButton button;
        public UILabel league;
        public GUIVIP_Level vip;
        public UILabel name;
        public UILabel level;
        public UILabel rank;
        public UISprite background;
        public RankInfo info;
        public UISprite rankIcon;

        protected Color color;
        protected GameObject obj;

        public _RankInfo(Transform trans)
        {
            obj = trans.gameObject;

            button = trans.GetComponent<UIButton>();

            name = trans.FindChild("GUIRank_List_Name").GetComponent<UILabel>();
            // The level child is optional, so level stays null for templates without it and Reset
            // then skips the level text.
            if (trans.FindChild("GUIRank_List_Level") != null)
            {
                level = trans.FindChild("GUIRank_List_Level").GetComponent<UILabel>();
            }
            rank = trans.FindChild("GUIRank_List_Rank").GetComponent<UILabel>();
            league = trans.FindChild("GUIRank_List_League").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();

            rankIcon = trans.FindChild("GUIRank_List_RankIcon").GetComponent<UISprite>();
        }

        /// <summary>
        /// A null entry hides the row, which is how rows past the end of a short page disappear;
        /// otherwise the row is shown and the columns shared by all lists are written.
        /// </summary>
        public virtual void Reset(RankInfo info)
        {
            if (info == null)
            {
                obj.SetActive(false);
                return;
            }
            this.info = info;
            obj.SetActive(true);

            int r = info.GetRank();
            rank.text = r.ToString();

            name.text = info.GetName().ToString();
            if (level != null)
            {
                level.text = "Lv." + info.GetLevel().ToString();
            }
            league.text = info.GetLeague();


            // The row button carries the RankInfo as its click argument, so GUIRank.Action
            // receives the entry of the row that was clicked.
            button.onClickArg = info;

            // A VIP level of 0 hides the badge instead of showing level zero.
            if (info.GetVIP() != 0)
            {
                vip.gameObject.SetActive(true);
                vip.SetLevel(info.GetVIP());
            }
            else
            {
                vip.gameObject.SetActive(false);
            }

            // Icon by rank: above 10 it is hidden, 4 to 10 uses the 03 sprite, 2 and 3 use the 02
            // sprite, and 1 or lower uses the 01 sprite; e.g. rank 7 gets 03 and rank 2 gets 02.
            rankIcon.gameObject.SetActive(true);
            if (r > 10)
            {
                rankIcon.gameObject.SetActive(false);
            }
            else if (r >= 4)
            {
                rankIcon.spriteName = "UI_BK_paihangbang_chenghao03";
            }
            else if (r > 1)
            {
                rankIcon.spriteName = "UI_BK_paihangbang_chenghao02";
            }
            else
            {
                rankIcon.spriteName = "UI_BK_paihangbang_chenghao01";
            }
            // Only a visible icon is resized to the pixel size of its new sprite.
            if (rankIcon.gameObject.activeSelf)
            {
                rankIcon.MakePixelPerfect();
            }
        }
    }

    private class _RankHonour : _RankInfo
    {
        public UILabel honour;

        public _RankHonour(Transform trans)
            : base(trans)
        {
            honour = trans.FindChild("GUIRank_List_Honour").GetComponent<UILabel>();
        }

        public override void Reset(RankInfo info)
        {
            // The base call hides the row on null, so the cast and the extra column run only for a
            // real entry, which must be a RankHonour here.
            base.Reset(info);
            if (info != null)
            {
                honour.text = ((RankHonour)info).GetHonour().ToString();
            }
        }
    }
    /// <summary>
    /// Hero power row; keeps its own VIP badge and league label, looked up from the same child
    /// names the base class uses.
    /// </summary>
    private class _RankHeroPower : _RankInfo
    {
        public UILabel power;
        public GUIVIP_Level vip_level;
        public UILabel league;

        public _RankHeroPower(Transform trans)
            : base(trans)
        {
            power = trans.FindChild("GUIRank_List_HeroPower").GetComponent<UILabel>();
            vip_level = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            league = trans.FindChild("GUIRank_List_League").GetComponent<UILabel>();
        }

        public override void Reset(RankInfo info)
        {
            base.Reset(info);
            if (info != null)
            {
                power.text = ((RankHeroPower)info).GetPower().ToString();
                league.text = info.GetLeague();

                // Unlike the base class, SetLevel is called here even when the level is 0 and the
                // badge is hidden.
                int level = info.GetVIP();
                if (level == 0)
                {
                    vip_level.gameObject.SetActive(false);
                }
                else
                {
                    vip_level.gameObject.SetActive(true);
                }
                vip_level.SetLevel(level);
            }
        }
    }
    /// <summary>
    /// Hero killer row; Reset expects a RankHeroKiller entry and writes its count after the shared
    /// columns.
    /// </summary>
    private class _RankHeroKiller : _RankInfo
    {
        public UILabel herokiller;

        public _RankHeroKiller(Transform trans)
            : base(trans)
        {
            herokiller = trans.FindChild("GUIRank_List_HeroKiller").GetComponent<UILabel>();
        }

        public override void Reset(RankInfo info)
        {
            base.Reset(info);
            if (info != null)
            {
                herokiller.text = ((RankHeroKiller)info).GetHeroKiller().ToString();
            }
        }
    }
    /// <summary>
    /// Wins row; Reset expects a RankWins entry and writes its win count after the shared columns.
    /// </summary>
    private class _RankWins : _RankInfo
    {
        public UILabel wins;

        public _RankWins(Transform trans)
            : base(trans)
        {
            wins = trans.FindChild("GUIRank_List_Wins").GetComponent<UILabel>();
        }

        public override void Reset(RankInfo info)
        {
            base.Reset(info);
            if (info != null)
            {
                wins.text = ((RankWins)info).GetWins().ToString();
            }
        }
    }
    /// <summary>
    /// Suppress row; Reset expects a RankSuppress entry and writes its suppress count after the
    /// shared columns.
    /// </summary>
    private class _RankSuppress : _RankInfo
    {
        public UILabel suppress;

        public _RankSuppress(Transform trans)
            : base(trans)
        {
            suppress = trans.FindChild("GUIRank_List_Suppress").GetComponent<UILabel>();
        }

        public override void Reset(RankInfo info)
        {
            base.Reset(info);
            if (info != null)
            {
                suppress.text = ((RankSuppress)info).GetSuppressCount().ToString();
            }
        }
    }

    /// <summary>
    /// Selected tab, 0 to 4; the starting value -10 matches no tab, so RefreshButtons highlights
    /// nothing until a Show method sets it.
    /// </summary>
    private int _CurrentInterface = -10;

    /// <summary>
    /// Row pools, one per tab, each created with 20 rows on that tab's first refresh and reused
    /// afterwards.
    /// </summary>
    private _RankHonour[] _Honours;
    private _RankHeroPower[] _HeroPowers;
    private _RankHeroKiller[] _HeroKiller;
    private _RankWins[] _HeroWins;
    private _RankSuppress[] _Suppress;

    /// <summary>
    /// The switch buttons must be ordered honour, hero power, hero killer, wins, suppress, matching
    /// the indexes the Show methods set; the array needs at least five entries.
    /// </summary>
    void Awake()
    {
        m_ShowManual.onClick = ShowManual;
        m_SwichButtons[0].onClick = ShowHonour;
        m_SwichButtons[1].onClick = ShowHeroPower;
        m_SwichButtons[2].onClick = ShowHeroKiller;
        m_SwichButtons[3].onClick = ShowWins;
        m_SwichButtons[4].onClick = ShowSuppress;

        // All five scroll panels share ShowMore, which pages whichever tab is current.
        m_HonourContainer.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
        m_HeroPowerContainer.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
        m_HeroKillerContainer.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
        m_WinsContainer.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
        m_SuppressContrainer.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;

        EventSystem.NotifyEvent("GUI_RANK_REFRESHHONOUR", OnEvent);
        EventSystem.NotifyEvent("GUI_RANK_REFRESHHEROKILLER", OnEvent);
        EventSystem.NotifyEvent("GUI_RANK_REFRESHHEROPOWER", OnEvent);
        EventSystem.NotifyEvent("GUI_RANK_REFRESHWINS", OnEvent);
        EventSystem.NotifyEvent("GUI_RANK_REFRESHSUPPRESS", OnEvent);

        // Only the first tween of each tab hides its object when it finishes.
        m_Honour[0].onFinished = DisableSelf;
        m_HeroPower[0].onFinished = DisableSelf;
        m_HeroKiller[0].onFinished = DisableSelf;
        m_Wins[0].onFinished = DisableSelf;
        m_Suppress[0].onFinished = DisableSelf;

        // The honour tab is opened by default.
        ShowHonour(null);
    }

    void OnDestroy()
    {
        // Listeners are removed with the same event names and handler registered in Awake, before
        // the rank data is reinitialized.
        EventSystem.RemoveEvent("GUI_RANK_REFRESHHONOUR", OnEvent);
        EventSystem.RemoveEvent("GUI_RANK_REFRESHHEROKILLER", OnEvent);
        EventSystem.RemoveEvent("GUI_RANK_REFRESHHEROPOWER", OnEvent);
        EventSystem.RemoveEvent("GUI_RANK_REFRESHWINS", OnEvent);
        EventSystem.RemoveEvent("GUI_RANK_REFRESHSUPPRESS", OnEvent);

        GameData.Rank.Initialize();
    }

    void OnEvent(string evt, ArrayList args)
    {
        switch (evt)
        {
            case "GUI_RANK_REFRESHHONOUR":
                // args[0] tells the Refresh method whether to update the rows; with false it only
                // switches the visible tab and the own-rank label.
                RefreshHonour((bool)args[0]);
                break;
            case "GUI_RANK_REFRESHHEROKILLER":
                RefreshHeroKiller((bool)args[0]);
                break;
            case "GUI_RANK_REFRESHHEROPOWER":
                RefreshHeroPower((bool)args[0]);
                break;
            case "GUI_RANK_REFRESHWINS":
                RefreshWins((bool)args[0]);
                break;
            case "GUI_RANK_REFRESHSUPPRESS":
                RefreshSuppress((bool)args[0]);
                break;
        }
    }

    void ShowMore(Vector3 direction)
    {
        // A drag counts as a page turn only when direction.y passes 64 either way; smaller drags
        // request nothing.
        if (direction.y > 64)
        {
            // Past the top, the 20 entries before the current start are requested, clamped at 0;
            // e.g. start 10 gives -10, then 0.
            int start = GameData.Rank.GetRankStart(_CurrentInterface);
            start -= 20;
            start = start >= 0 ? start : 0;
            GameData.Rank.RequestRankList(_CurrentInterface, start, 20);
        }
        else if (direction.y < -64)
        {
            // Past the bottom, the next 20 are requested with the start capped at 980, so entries
            // 980 to 999 are the furthest reachable; e.g. start 970 gives 990, then 980.
            int start = GameData.Rank.GetRankStart(_CurrentInterface);
            start += 20;
            start = start <= 980 ? start : 980;
            GameData.Rank.RequestRankList(_CurrentInterface, start, 20);
        }
    }

    /// <summary>
    /// Only selects the tab and requests its page from the stored start; rows and tweens change
    /// later, when the refresh event for type 0 reaches RefreshHonour.
    /// </summary>
    public void ShowHonour(object arg)
    {
        _CurrentInterface = 0;
        GameData.Rank.RequestRankList(_CurrentInterface, GameData.Rank.GetRankStart(_CurrentInterface), 20);
        RefreshButtons();
    }
    private void RefreshHonour(bool refresh)
    {
        if (refresh)
        {
            // The first refresh builds all 20 rows under the container, each placed by GetPosition
            // and hidden until Reset shows it; rows are filled by index without checking
            // GetRankCount.
            if (_Honours == null)
            {
                _Honours = new _RankHonour[20];
                for (int i = 0; i < _Honours.Length; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_HonourTemplate);
                    obj.transform.parent = m_HonourContainer;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = GetPosition(i);
                    obj.SetActive(false);

                    _Honours[i] = new _RankHonour(obj.transform);
                    _Honours[i].Reset((RankHonour)GameData.Rank.GetHonourInfoByIndex(i));

                    _Honours[i].button.onClick = Action;
                }
            }
            else
            {
                for (int i = 0; i < _Honours.Length; i++)
                {
                    // Later refreshes reuse the rows: indexes below the loaded count get their
                    // entry, and the rest are hidden through Reset(null).
                    if (i < GameData.Rank.GetRankCount(0))
                    {
                        _Honours[i].Reset((RankHonour)GameData.Rank.GetHonourInfoByIndex(i));
                    }
                    else
                    {
                        _Honours[i].Reset(null);
                    }
                }
            }

            // A SpringPanel on the container, if present, is pointed at (0,-16,0) and enabled so
            // the list moves back to that position after new data.
            SpringPanel panel = m_HonourContainer.GetComponent<SpringPanel>();
            if (panel != null)
            {
                panel.target = new Vector3(0, -16, 0);
                panel.enabled = true;
            }
        }

        // The tab object is activated before its tweens play forward; the other tabs play
        // backwards, and DisableSelf deactivates each one once its first tween reaches factor 0.
        // Every tween array needs at least two entries.
        m_Honour[0].gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_Honour[i].Play(true);
            m_HeroPower[i].Play(false);
            m_HeroKiller[i].Play(false);
            m_Wins[i].Play(false);
            m_Suppress[i].Play(false);
        }
        RankToMe(0);
    }


    /// <summary>
    /// Same flow as ShowHonour for the hero power tab, type 1.
    /// </summary>
    public void ShowHeroPower(object arg)
    {
        _CurrentInterface = 1;
        GameData.Rank.RequestRankList(_CurrentInterface, GameData.Rank.GetRankStart(_CurrentInterface), 20);
        RefreshButtons();
    }
    /// <summary>
    /// Same steps as RefreshHonour for the hero power rows and tweens, using type 1 for the count
    /// and own rank.
    /// </summary>
    private void RefreshHeroPower(bool refresh)
    {
        if (refresh)
        {
            if (_HeroPowers == null)
            {
                _HeroPowers = new _RankHeroPower[20];
                for (int i = 0; i < _HeroPowers.Length; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_HeroPowerTemplate);
                    obj.transform.parent = m_HeroPowerContainer;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = GetPosition(i);
                    obj.SetActive(false);

                    _HeroPowers[i] = new _RankHeroPower(obj.transform);
                    _HeroPowers[i].Reset((RankHeroPower)GameData.Rank.GetHeroPowerInfoByIndex(i));

                    _HeroPowers[i].button.onClick = Action;
                }
            }
            else
            {
                for (int i = 0; i < _HeroPowers.Length; i++)
                {
                    if (i < GameData.Rank.GetRankCount(1))
                    {
                        _HeroPowers[i].Reset((RankHeroPower)GameData.Rank.GetHeroPowerInfoByIndex(i));
                    }
                    else
                    {
                        _HeroPowers[i].Reset(null);
                    }
                }
            }

            SpringPanel panel = m_HeroPowerContainer.GetComponent<SpringPanel>();
            if (panel != null)
            {
                panel.target = new Vector3(0, -16, 0);
                panel.enabled = true;
            }
        }

        m_HeroPower[0].gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_Honour[i].Play(false);
            m_HeroPower[i].Play(true);
            m_HeroKiller[i].Play(false);
            m_Wins[i].Play(false);
            m_Suppress[i].Play(false);
        }
        RankToMe(1);
    }


    /// <summary>
    /// Same flow as ShowHonour for the hero killer tab, type 2.
    /// </summary>
    public void ShowHeroKiller(object arg)
    {
        _CurrentInterface = 2;
        GameData.Rank.RequestRankList(_CurrentInterface, GameData.Rank.GetRankStart(_CurrentInterface), 20);
        RefreshButtons();
    }
    /// <summary>
    /// Same steps as RefreshHonour for the hero killer rows and tweens, using type 2.
    /// </summary>
    private void RefreshHeroKiller(bool refresh)
    {
        if (refresh)
        {
            if (_HeroKiller == null)
            {
                _HeroKiller = new _RankHeroKiller[20];
                for (int i = 0; i < _HeroKiller.Length; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_HeroKillerTemplate);
                    obj.transform.parent = m_HeroKillerContainer;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = GetPosition(i);
                    obj.SetActive(false);

                    _HeroKiller[i] = new _RankHeroKiller(obj.transform);
                    _HeroKiller[i].Reset((RankHeroKiller)GameData.Rank.GetHeroKillerInfoByIndex(i));

                    _HeroKiller[i].button.onClick = Action;
                }
            }
            else
            {
                for (int i = 0; i < _HeroKiller.Length; i++)
                {
                    if (i < GameData.Rank.GetRankCount(2))
                    {
                        _HeroKiller[i].Reset((RankHeroKiller)GameData.Rank.GetHeroKillerInfoByIndex(i));
                    }
                    else
                    {
                        _HeroKiller[i].Reset(null);
                    }
                }
            }

            SpringPanel panel = m_HeroKillerContainer.GetComponent<SpringPanel>();
            if (panel != null)
            {
                panel.target = new Vector3(0, -16, 0);
                panel.enabled = true;
            }
        }

        m_HeroKiller[0].gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_Honour[i].Play(false);
            m_HeroPower[i].Play(false);
            m_HeroKiller[i].Play(true);
            m_Wins[i].Play(false);
            m_Suppress[i].Play(false);
        }

        RankToMe(2);
    }

    /// <summary>
    /// Same flow as ShowHonour for the wins tab, type 3.
    /// </summary>
    public void ShowWins(object arg)
    {
        _CurrentInterface = 3;
        GameData.Rank.RequestRankList(_CurrentInterface, GameData.Rank.GetRankStart(_CurrentInterface), 20);
        RefreshButtons();
    }
    /// <summary>
    /// Same steps as RefreshHonour for the wins rows and tweens, using type 3.
    /// </summary>
    private void RefreshWins(bool refresh)
    {
        if (refresh)
        {
            if (_HeroWins == null)
            {
                _HeroWins = new _RankWins[20];
                for (int i = 0; i < _HeroWins.Length; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_WinsTemplate);
                    obj.transform.parent = m_WinsContainer;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = GetPosition(i);
                    obj.SetActive(false);

                    _HeroWins[i] = new _RankWins(obj.transform);
                    _HeroWins[i].Reset((RankWins)GameData.Rank.GetWinsInfoByIndex(i));

                    _HeroWins[i].button.onClick = Action;
                }
            }
            else
            {
                for (int i = 0; i < _HeroWins.Length; i++)
                {
                    if (i < GameData.Rank.GetRankCount(3))
                    {
                        _HeroWins[i].Reset((RankWins)GameData.Rank.GetWinsInfoByIndex(i));
                    }
                    else
                    {
                        _HeroWins[i].Reset(null);
                    }
                }
            }

            SpringPanel panel = m_WinsContainer.GetComponent<SpringPanel>();
            if (panel != null)
            {
                panel.target = new Vector3(0, -16, 0);
                panel.enabled = true;
            }
        }

        m_Wins[0].gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_Honour[i].Play(false);
            m_HeroPower[i].Play(false);
            m_HeroKiller[i].Play(false);
            m_Wins[i].Play(true);
            m_Suppress[i].Play(false);
        }

        RankToMe(3);
    }

    /// <summary>
    /// Same flow as ShowHonour for the suppress tab, type 4.
    /// </summary>
    public void ShowSuppress(object arg)
    {
        _CurrentInterface = 4;
        GameData.Rank.RequestRankList(_CurrentInterface, GameData.Rank.GetRankStart(_CurrentInterface), 20);
        RefreshButtons();
    }
    /// <summary>
    /// Same steps as RefreshHonour for the suppress rows and tweens, using type 4.
    /// </summary>
    private void RefreshSuppress(bool refresh)
    {
        if (refresh)
        {
            if (_Suppress == null)
            {
                _Suppress = new _RankSuppress[20];
                for (int i = 0; i < _Suppress.Length; i++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(m_SuppressTemplate);
                    obj.transform.parent = m_SuppressContrainer;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = GetPosition(i);
                    obj.SetActive(false);

                    _Suppress[i] = new _RankSuppress(obj.transform);
                    _Suppress[i].Reset((RankSuppress)GameData.Rank.GetSuppressInfoByIndex(i));

                    _Suppress[i].button.onClick = Action;
                }
            }
            else
            {
                for (int i = 0; i < _Suppress.Length; i++)
                {
                    if (i < GameData.Rank.GetRankCount(4))
                    {
                        _Suppress[i].Reset((RankSuppress)GameData.Rank.GetSuppressInfoByIndex(i));
                    }
                    else
                    {
                        _Suppress[i].Reset(null);
                    }
                }
            }

            SpringPanel panel = m_SuppressContrainer.GetComponent<SpringPanel>();
            if (panel != null)
            {
                panel.target = new Vector3(0, -16, 0);
                panel.enabled = true;
            }
        }

        m_Suppress[0].gameObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_Honour[i].Play(false);
            m_HeroPower[i].Play(false);
            m_HeroKiller[i].Play(false);
            m_Wins[i].Play(false);
            m_Suppress[i].Play(true);
        }
        RankToMe(4);
    }

    /// <summary>
    /// Rows stack 48 units apart, going down from y 146: index 0 sits at 146 and index 19 at -766,
    /// with z fixed at -100.
    /// </summary>
    private Vector3 GetPosition(int index)
    {
        return new Vector3(0, 146 - 48 * index, -100);
    }

    /// <summary>
    /// The current tab's button gets the 01 background sprite and every other button gets the 02
    /// sprite.
    /// </summary>
    private void RefreshButtons()
    {
        for (int i = 0; i < m_SwichButtonsBK.Length; i++)
        {
            if (i == _CurrentInterface)
            {
                m_SwichButtonsBK[i].spriteName = "UI_CTRL_junying01";
            }
            else
            {
                m_SwichButtonsBK[i].spriteName = "UI_CTRL_junying02";
            }
        }
    }

    /// <summary>
    /// arg is the RankInfo that _RankInfo.Reset stored on the row button.
    /// </summary>
    private void Action(object arg)
    {
        GameData.Rank.OpenOp((RankInfo)arg);
    }

    private void ShowManual(object arg)
    {
        GUISystem.Open("GUIRank_Manual");
    }

    /// <summary>
    /// A tween that played back to its start (factor 0) hides its object; one that ended forward
    /// leaves it shown.
    /// </summary>
    private void DisableSelf(UITweener tweener)
    {
        if (tweener.tweenFactor == 0)
        {
            tweener.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// GetRankToMe is zero-based, and a negative value means not ranked; e.g. 0 shows "1", and -1
    /// shows the localized rank_no_rank text.
    /// </summary>
    private void RankToMe(int type)
    {
        int myrank = GameData.Rank.GetRankToMe(type);

        if (myrank < 0)
        {
            m_RankToMe.text = Dic.get("rank_no_rank");
        }
        else
        {
            m_RankToMe.text = "" + (myrank + 1);
        }
    }
}
