/*
 * Shows the capital towns on a world map. Tapping one requests that kingdom's info, and the
 * GUI_LEAGUE_KINGDOMINFO reply opens the kingdom GUI. Awake wraps each town transform in a
 * _TownInfo and passes that wrapper as the click argument. The event is handled only while the
 * panel is enabled. Each enable refreshes town i from kingdomList[i].
 */
using UnityEngine;
using System.Collections;

public class GUILeagueKingdom_World : GUIBase {
    public Transform[] m_Towns;
    public UIButton m_Close;

    _TownInfo[] _Towns;
	// Use this for initialization
	void Awake ()
    {
        this.m_Close.onClick = Close;
        this._Towns = new _TownInfo[m_Towns.Length];
        for (int i = 0; i < this._Towns.Length; i++)
        {
            this._Towns[i] = new _TownInfo(m_Towns[i]);
            this._Towns[i].button.onClick = ToKingdom;
            this._Towns[i].button.onClickArg = this._Towns[i];
        }
    }

    void OnEnable()
    {
        EventSystem.NotifyEvent("GUI_LEAGUE_KINGDOMINFO", OnEvent);
        this.Refresh();
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_KINGDOMINFO", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_KINGDOMINFO":
                GUISystem.Open("GUILeagueKingdom_Kingdom");
                break;
        }
    }

    void Refresh()
    {
        for (int i = 0; i < this._Towns.Length; i++)
        {
            // kingdomList must have at least as many entries as m_Towns, because town i reads
            // entry i.
            this._Towns[i].Reset(GameData.League.Kingdom.kingdomList[i]);
        }
    }

    private void ToKingdom(object arg)
    {
        // Sends the id of the kingdom that Reset last gave this town.
        GameData.League.Kingdom.RequestKingdomInfo(((_TownInfo)arg).info.id);
    }

    private void Close(object arg)
    {
        GUISystem.Return();
    }

    public class _TownInfo
    {
        public UIButton button;
        public UISprite icon;
        public UILabel name;
        public UILabel league;
        public KingdomInfoList info;
        public GameObject obj;

        public _TownInfo(Transform trans)
        {
            this.obj = trans.gameObject;
            this.button = trans.GetComponent<UIButton>();
            this.icon = trans.FindChild("Icon").GetComponent<UISprite>();
            this.name = trans.FindChild("Name").GetComponent<UILabel>();
            this.league = trans.FindChild("League").GetComponent<UILabel>();
        }

        public void Reset(KingdomInfoList info)
        {
            // Null info logs an error and leaves the town's labels and info as they were.
            if (info == null)
            {
                Logger.LogError("Lost Kingdom info");
                return;
            }
            this.info = info;
            this.name.text = Dic.get("league_kd_jun") + Dic.get("point2") + info.GetCapitalName();
            this.icon.spriteName = info.GetCapitalIcon();
            icon.MakePixelPerfect();
            // A league id of 0 is shown as the no-owner text instead of a league name.
            if (info.lid == 0)
            {
                this.league.text = Dic.get("league_noowner");
            }
            else
            {
                this.league.text = info.leagueName;
            }

        }

        /// <summary>
        /// Moves the town object to its capital position, which needs info to have been set by
        /// Reset first.
        /// </summary>
        public void RestPos()
        {
            this.obj.transform.localPosition = info.GetCapitalPos();
        }

        
    }
}
