/*
 * Draws one kingdom's map: a capital node and town nodes, each positioned and labelled from
 * GameData.League.Kingdom.kingdomInfo on every enable. Clicking a town either goes straight to
 * view mode or, for another league's kingdom, shows a tweened option panel offering strike or
 * view. Both paths record the choice in _IsView and request the town's info. The GUI_BATTLE_STRIKE
 * reply, handled only while enabled, then opens either the view screen or the battle screen in
 * strike mode. Clicking the capital opens the defender manager once the league and privilege
 * checks pass.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueKingdom_Kingdom : GUIBase {
    public Transform m_Capital;
    public Transform[] m_Towns;
    public UILabel m_KingdomName;
    public UIButton m_CloseOP;
    public UIButton m_ToStrike;
    public UIButton m_ToView;
    public TweenAlpha m_OPAlpha;
    public UIButton m_Close;

        /// <summary>
        /// Town nodes use the nested _TownInfo; the capital uses the _TownInfo nested in
        /// GUILeagueKingdom_World.
        /// </summary>
        _TownInfo[] _Towns;
        GUILeagueKingdom_World._TownInfo _Capital;

        /// <summary>
        /// Set by ToTown and read when GUI_BATTLE_STRIKE arrives, to choose between view and
        /// battle.
        /// </summary>
        bool _IsView;
        /// <summary>
        /// Index of the last clicked town, used for both _Towns and townRecords.
        /// </summary>
        int _SelectedTown;
	// Use this for initialization
	void Awake ()
    {
        this._Capital = new GUILeagueKingdom_World._TownInfo(m_Capital);
        this._Towns = new _TownInfo[m_Towns.Length];
        this._Capital.button.onClick = ToDefencerManager;
        this.m_CloseOP.onClick = CloseOP;
        this.m_ToStrike.onClick = ToTown;
        // The click arguments feed ToTown's bool: false means strike, true means view.
        this.m_ToStrike.onClickArg = false;
        this.m_ToView.onClick = ToTown;
        this.m_ToView.onClickArg = true;
        this.m_Close.onClick = Close;

        for (int i = 0; i < this._Towns.Length; i++)
        {
            this._Towns[i] = new _TownInfo(m_Towns[i]);
            this._Towns[i].button.onClick = SelectTown;
            // Each town button passes its own array index to SelectTown.
            this._Towns[i].button.onClickArg = i;
        }
	}

    public void OnEnable()
    {
        this.Refresh();
        EventSystem.NotifyEvent("GUI_BATTLE_STRIKE", OnEvent);
    }

    public void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_BATTLE_STRIKE", OnEvent);
    }

    public void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_BATTLE_STRIKE":
                // The reply is treated as the answer to ToTown's RequestTownInfo, so _IsView must
                // already hold the choice made there.
                if (this._IsView)
                {
                    GUISystem.Open("GUILeagueKingdom_View");
                }
                else
                {
                    GameData.Invade.battleMode = GDInvade.modeStrike;
                    GUISystem.Open("GUIBattle");
                }
                break;
        }
    }

    public void Refresh()
    {
        KingdomInfo info = GameData.League.Kingdom.kingdomInfo;
        this.m_KingdomName.text = GameData.League.Kingdom.kingdomInfo.GetCapitalName();
        this._Capital.Reset(info);
        this._Capital.RestPos();

        for (int i = 0; i < this._Towns.Length; i++)
        {
            this._Towns[i].Reset(info, i);
        }
    }

    private void ToDefencerManager(object arg)
    {
        // The checks run in order: the kingdom must belong to the player's league (otherwise
        // message 2123), then privilege op_13 is required (otherwise message 2136).
        if (GameData.League.Kingdom.kingdomInfo.lid != GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID))
        {
            GameData.Message.OpenMessage(2123);
            return;
        }
        if (!GameData.League.Manager.CheckPrivilege("op_13"))
        {
            GameData.Message.OpenMessage(2136);
            return;
        }
        GUISystem.Open("GUILeagueDefencer_Manager");
    }

    private void SelectTown(object arg)
    {
        this._SelectedTown = (int)arg;
        // Towns in the player's own league go straight to view mode. Other towns pop the option
        // panel instead.
        if (GameData.League.Kingdom.kingdomInfo.lid == GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID))
        {
            this.ToTown(true);
        }
        else
        {
            // The panel is placed 48 units above the chosen town and shifted -1024 on z.
            this.m_OPAlpha.transform.localPosition = this._Towns[this._SelectedTown].obj.transform.localPosition + new Vector3(0, 48, -1024);
            this.m_OPAlpha.Play(true);
        }
    }

    private void ToTown(object arg)
    {
        this.m_OPAlpha.ToFrom();
        this._IsView = (bool)arg;
        KingdomInfo info = GameData.League.Kingdom.kingdomInfo;
        GameData.League.Kingdom.RequestTownInfo(info.id, info.townRecords[this._SelectedTown].@get("tid").intVal());
    }

    private void CloseOP(object arg)
    {
        this.m_OPAlpha.Play(false);
    }

    private void Close(object arg)
    {
        GUISystem.Return();
    }

	private class _TownInfo
    {
        public UIButton button;
        public UISprite icon;
        public UILabel name;
        public UILabel defencer;
        public GameObject obj;
        public KingdomInfo info;
        public int index;

        public _TownInfo(Transform trans)
        {
            this.obj = trans.gameObject;
            this.button = trans.GetComponent<UIButton>();
            this.icon = trans.FindChild("Icon").GetComponent<UISprite>();
            this.name = trans.FindChild("Name").GetComponent<UILabel>();
            this.defencer = trans.FindChild("Defencer").GetComponent<UILabel>();
        }

        public void Reset(KingdomInfo info, int index)
        {
            // Only indices 0–7 are accepted. Any other index, or a null info, logs an error and
            // leaves the node unchanged.
            if (info == null || index < 0 || index > 7)
            {
                Logger.LogError("KingdomInfo Error in Towns @ " + index);
                return;
            }
            this.info = info;
            this.index = index;
            this.name.text = Dic.get("league_kd_shu") + Dic.get("point2") + info.GetTownName(index);
            this.icon.spriteName = info.GetTownIcon(index);
            icon.MakePixelPerfect();
            // The defender label shows only when the kingdom has a league (lid is non-zero) and
            // the town has a defender name.
            if (info.lid != 0 && info.towns[index].name != null)
            {
                this.defencer.gameObject.SetActive(true);
                this.defencer.text = Dic.get("league_defencer") + info.towns[index].name;
            }
            else
            {
                this.defencer.gameObject.SetActive(false);
            }
            // The node position comes from info, so it overrides the scene layout on every
            // refresh.
            this.obj.transform.localPosition = info.GetTownPos(index);
        }
    }
}
