/*
 * Shows a row of eggs the player taps to draw league gold, plus a label with the draws left today.
 * Awake wraps each egg transform in a UIEgg whose button calls RequestLeagueGold, and subscribes
 * to two events. Only one request runs at a time: _OPEgg holds the tapped egg until the
 * GUI_LEAGUE_GOLD reply arrives. That reply opens the egg with its rewards on success and clears
 * _OPEgg either way. Disabling the panel closes every egg again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILeagueGold : GUIBase
{
    public UILabel _Desc;
    public UILabel _GoldCountLabel;
    public Transform[] _GoldEggs;

    List<UIEgg> _UIEggs;
    UIEgg _OPEgg;
    int _currentIndex;

    // Use this for initialization
    void Awake()
    {
        // The dictionary text holds literal backslash-n pairs, which become real line breaks here
        // so the label wraps.
        _Desc.text = Dic.get("league_eggdesc").Replace("\\n", "\n");

        // Handlers are added in Awake and removed only in OnDestroy, so replies still reach this
        // panel while it is disabled.
        EventSystem.NotifyEvent("GUI_LEAGUE_GOLD", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);

         _UIEggs = new List<UIEgg>();
         for (int i = 0; i < _GoldEggs.Length; ++i)
         {
             _UIEggs.Add(new UIEgg(_GoldEggs[i], RequestLeagueGold));
         }
        
        UpdateUserInfo();
    }
    void OnDisable()
    {
        this.GoldReset(0);
    }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_LEAGUE_GOLD", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    void RequestLeagueGold(object arg)
    {
        // Taps are ignored while a request is pending, so a second egg cannot take over _OPEgg
        // before the first reply arrives.
        if (this._OPEgg != null) return;
        this._OPEgg = (UIEgg)arg;
        // An egg that is already open shows message 398 and frees the lock without sending a
        // request.
        if (this._OPEgg.IsOpen())
        {
            GameData.Message.OpenMessage(398);
            this._OPEgg = null;
            return;
        }
        GameData.League.Event.RequestGold();
    }

    void GoldReset(object arg)
    {
        foreach (UIEgg egg in this._UIEggs)
        {
            egg.Reset();
        }
    }

    void UpdateUserInfo()
    {
        // Draws left are the configured base plus the VIP bonus minus the draws used today: a base
        // of 3, a bonus of 2 and 1 used shows "4".
        int count = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_LEAGUE_GOLD_TIME);
        int initTimes = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_gold_times").intVal();
        int vipTimes = DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).@get("league_gold_times").intVal();
        this._GoldCountLabel.text = string.Empty + (initTimes + vipTimes - count);
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_LEAGUE_GOLD":
                // args[0] is the success flag, and args[1..3] go to Open as the jade amount, the
                // extra reward type and the extra amount. On failure the egg stays closed.
                if ((bool)args[0])
                {
                    this._OPEgg.Open((int)args[1], (int)args[2], (int)args[3]);
                }
                this._OPEgg = null;
                break;
            case "GUI_USERINFO_DAILY":
                UpdateUserInfo();
                break;
        }
    }

    /// <summary>
    /// Wraps one egg's child widgets and remembers whether the egg has been opened since its last
    /// Reset.
    /// </summary>
    class UIEgg
    {
        UIButton action;
        TweenPosition tween;
        Transform jade;
        UILabel jade_value;
        UISpriteAnimation effect;
        UISpriteAnimation loop;
        Transform ex_reward;
        UISprite ex_icon;
        UILabel ex_value;

        bool active;
        /// <summary>
        /// Children are found by fixed names under the egg transform. The button's click argument
        /// is this wrapper, which RequestLeagueGold casts back to find the tapped egg.
        /// </summary>
        public UIEgg(Transform tran, OnClick op)
        {

            this.action = tran.FindChild("action").GetComponent<UIButton>();
            this.tween = tran.FindChild("tween").GetComponent<TweenPosition>();
            this.jade = tran.FindChild("jade");
            this.jade_value = this.jade.FindChild("value").GetComponent<UILabel>();
            this.effect = tran.FindChild("effect").GetComponent<UISpriteAnimation>();
            this.loop = tran.FindChild("loop").GetComponent<UISpriteAnimation>();
            this.ex_reward = tran.FindChild("ex_reward");
            this.ex_icon = this.ex_reward.FindChild("ex_icon").GetComponent<UISprite>();
            this.ex_value = this.ex_reward.FindChild("ex_value").GetComponent<UILabel>();
            this.action.onClick = op;
            this.action.onClickArg = this;
            this.active = false;
            this.Reset();
        }

        /// <summary>
        /// Moves the tween back to the origin, plays it backward, hides the reward and animation
        /// objects, and marks the egg as closed.
        /// </summary>
        public void Reset()
        {
            this.tween.transform.localPosition = Vector3.zero;
            this.tween.Play(false);
            this.jade.gameObject.SetActive(false);
            this.effect.gameObject.SetActive(false);
            this.loop.gameObject.SetActive(false);
            this.ex_reward.gameObject.SetActive(false);
            this.effect.Reset();
            this.loop.Reset();
            this.active = false;
        }

        /// <summary>
        /// The jade amount is always shown. The extra reward icon and amount appear only when val
        /// is above zero.
        /// </summary>
        public void Open(int jade_v, int type, int val)
        {
            this.active = true;
            this.tween.Play(true);
            this.jade.gameObject.SetActive(true);
            this.effect.gameObject.SetActive(true);
            this.loop.gameObject.SetActive(true);
            this.effect.once = true;
            if (val > 0)
            {
                this.ex_reward.gameObject.SetActive(true);
                this.jade_value.text = string.Empty + jade_v;
                this.ex_icon.spriteNameEx = GameData.GetResourceIcon(type);
                this.ex_value.text = string.Empty + val;
            }
            else
                this.jade_value.text = string.Empty + jade_v;
        }

        public bool IsOpen()
        {
            return this.active;
        }
    }
}
