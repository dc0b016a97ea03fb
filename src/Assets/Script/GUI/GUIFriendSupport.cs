/*
 * Shows a list of friend-supplied support heroes and lets the player pick one before a copy
 * battle. A refresh event rebuilds the list from GameData.Friend.supportHeroList, reusing slot
 * objects cloned from a template and hiding unused ones, then selects the first entry and opens
 * the window. A second event only asks GameData.Friend to request the list again. The choice is
 * kept in _CurrentHero and consumed by Comfirm, which either sends it to GameData.Friend or, with
 * nothing selected, clears the support hero and starts the battle directly.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Security.Cryptography;
using UnityEngine;

public class GUIFriendSupport : MonoBehaviour
{
    public Transform m_HeroList;
    public GameObject m_Window;

    public UIButton m_Comfirm;
    public UIButton m_Close;

    /// <summary>
    /// Slot wrappers, matched by index to supportHeroList; the list only grows, and surplus slots
    /// are hidden rather than destroyed.
    /// </summary>
    List<_HeroInfo> _HeroInfos = new List<_HeroInfo>();
    /// <summary>
    /// The highlighted slot, or null when none is selected; IsSelect and Comfirm read it.
    /// </summary>
    private _HeroInfo _CurrentHero;

    public GameObject _FriendSupportModel;
    /// <summary>
    /// Both event handlers stay registered for the component's lifetime and are removed again in
    /// OnDestroy.
    /// </summary>
    void Awake()
    {
        m_Comfirm.onClick = Comfirm;
        m_Close.onClick = Close;
        EventSystem.NotifyEvent("GUI_FRIENDSUPPORT_REFRESH",new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_FRIENDSUPPORT_GET", new EventDelegate(OnEvent));
    }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_FRIENDSUPPORT_REFRESH", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_FRIENDSUPPORT_GET", new EventDelegate(OnEvent));
    }
    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_FRIENDSUPPORT_REFRESH":
                // The selection is cleared before rebuilding because slots are reused, so the old
                // highlight would otherwise stay on a slot that now shows another hero.
                if (_CurrentHero != null)
                {
                    _CurrentHero.UnSelect();
                }
                _CurrentHero = null;
                RefreshHeroList();
                // After a refresh the first slot is selected automatically, but only if it holds
                // data; with an empty list nothing is selected.
                if (_HeroInfos.Count != 0)
                {
                    if (_HeroInfos[0] != null && _HeroInfos[0].info != null)
                    {
                        SelectHero(_HeroInfos[0]);
                    }

                }
                m_Window.gameObject.SetActive(true);
                break;
            case "GUI_FRIENDSUPPORT_GET":
                GetSupportHero();
                break;
        }
    }
    void GetSupportHero()
    {
        GameData.Friend.RequestSupportHeroList();
    }
    /// <summary>
    /// With no selection this clears the friend support hero and starts the battle at once;
    /// otherwise it sends the chosen hero and closes the window.
    /// </summary>
    void Comfirm(object arg)
    {
        if (_CurrentHero == null)
        {
            GameData.Friend.supportHero = null;
            EventSystem.PushEvent("GUI_BATTLE_STARTCOPY");
            return;
        }
        GameData.Friend.RequestSetSupportHero(_CurrentHero.info);
        Close(null);
    }
    /// <summary>
    /// Also runs at the end of Comfirm, so the copy mission's support hero is cleared after the set
    /// request has been sent.
    /// </summary>
    void Close(object arg)
    {
        GameData.Mission.CopyMission.supportHero = null;
        m_Window.gameObject.SetActive(false);
    }

    /// <summary>
    /// arg is the _HeroInfo stored as onClickArg in AddToList; clicking the selected slot again
    /// returns early and keeps the highlight.
    /// </summary>
    void SelectHero(object arg)
    {
        if (_CurrentHero == (_HeroInfo)arg)
            return;
        if (_CurrentHero != null)
        {
            _CurrentHero.UnSelect();
        }
        _CurrentHero = (_HeroInfo)arg;
        _CurrentHero.Select();
    }

    /// <summary>
    /// First adds slots until there is one per entry, then fills every slot, passing null to slots
    /// past the end of the data so they are hidden.
    /// </summary>
    void RefreshHeroList()
    {
        List<SupportHeroInfo> list = GameData.Friend.supportHeroList;
        //³¬¹ý¸öÊýÔö¼Ó
        for (int i = _HeroInfos.Count; i < list.Count; i++)
        {
            AddToList();
        }
        //updatedata
        for (int i = 0; i < _HeroInfos.Count; i++)
        {
            if (i < list.Count)
            {
                _HeroInfos[i].Reset(list[i]);
            }
            else
            {
                _HeroInfos[i].Reset(null);
            }
        }
    }

    void AddToList()
    {
        GameObject heroslot = (GameObject)Instantiate(_FriendSupportModel);
        heroslot.transform.parent = m_HeroList;
        // Slots stack downward 74 units apart from y = 128, using the count before the add as the
        // index; the third slot (count 2) lands at y = -20.
        heroslot.transform.localPosition = new Vector3(0, 128 - _HeroInfos.Count * 74, 0);
        heroslot.SetActive(true);
        heroslot.transform.localScale = Vector3.one;
        _HeroInfo _info = new _HeroInfo(heroslot.transform);
        _HeroInfos.Add(_info);
        // The slot passes itself as the click argument, so SelectHero knows which slot was
        // pressed.
        _info.button.onClick = SelectHero;
        _info.button.onClickArg = _info;
    }
    public bool IsSelect()
    {
        return (_CurrentHero != null);
    }
    /// <summary>
    /// Wraps one cloned slot: the UI parts found by child name, plus the SupportHeroInfo it
    /// currently shows.
    /// </summary>
    class _HeroInfo
    {
        public UISprite icon;
        public UISprite iconbackground;
        public UISprite beselect;
        public UILabel level;
        public UILabel name;
        public GUIVIP_Level vip;
        public UILabel power;
        public UILabel friendpoint;
        public UIButton button;
        public GameObject obj;

        public SupportHeroInfo info;
        public UILabel rebuildLevel;

        /// <summary>
        /// The template must contain every named child; if one is missing, FindChild returns null
        /// and the GetComponent call on it throws.
        /// </summary>
        public _HeroInfo(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUIFriendSupport_HeroList_Icon").GetComponent<UISprite>();
            iconbackground = trans.FindChild("GUIFriendSupport_HeroList_IconBackground").GetComponent<UISprite>();
            beselect = trans.FindChild("GUIFriendSupport_HeroList_Select").GetComponent<UISprite>();
            level = trans.FindChild("GUIFriendSupport_HeroList_Level").GetComponent<UILabel>();
            name = trans.FindChild("GUIFriendSupport_HeroList_Name").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            power = trans.FindChild("GUIFriendSupport_HeroList_Power").GetComponent<UILabel>();
            friendpoint = trans.FindChild("GUIFriendSupport_HeroList_Point").GetComponent<UILabel>();
            rebuildLevel = trans.FindChild("GUIFriendSupport_HeroList_RebuildLevel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Passing null hides the whole slot and leaves its labels as they were; otherwise every
        /// widget is refilled from the entry.
        /// </summary>
        public void Reset(SupportHeroInfo info)
        {
            this.info = info;
            obj.SetActive(info != null);
            if (info != null)
            {
                icon.spriteNameEx = info.info.GetIcon();
                iconbackground.spriteNameEx = GameData.QualityIcon[info.info.quality];
                level.text = "Lv." + info.info.level.ToString();
                name.text = info.username;
                if (info.vip == 0)
                {
                    vip.gameObject.SetActive(false);
                }
                else
                {
                    vip.gameObject.SetActive(true);
                    vip.SetLevel(info.vip);
                }
                vip.SetLevel(info.vip);
                power.text = Dic.get("heroatt_power") + info.info.combatEffectiveness.ToString();
                // A friend with notaddpoint set shows +10, a non-friend shows +5, and a friend
                // without that flag hides the label.
                if (info.ismyfriend && info.notaddpoint)
                {
                    friendpoint.gameObject.SetActive(true);
                    friendpoint.text = Dic.get("friend_point") + "+10";
                }
                else if (!info.ismyfriend)
                {
                    friendpoint.gameObject.SetActive(true);
                    friendpoint.text = Dic.get("friend_point") + "+5";
                }
                else
                {
                    friendpoint.gameObject.SetActive(false);
                }
                // A rebuild level of 0 hides the label; other values are shown as "+n".
                if (info.info.rebuildLevel == 0)
                {
                    rebuildLevel.gameObject.SetActive(false);
                }
                else
                {
                    rebuildLevel.gameObject.SetActive(true);
                    rebuildLevel.text = "+" + info.info.rebuildLevel.ToString();
                }
            }
        }
        public void Select()
        {
            beselect.gameObject.SetActive(true);
        }
        public void UnSelect()
        {
            beselect.gameObject.SetActive(false);
        }
    }
}
