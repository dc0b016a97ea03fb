/*
 * Drives a training screen of 35 slots. Awake binds each slot's widgets and click handler, loads
 * the slot icons from the "Train" table and subscribes to GUI_HERO_REFRESHTRAIN. SetHero stores
 * the hero and repaints levels, borders, remaining points and the reset button. Each refresh event
 * repaints again and plays a level-up sound, unless the refresh follows a reset confirmed on this
 * screen, which _ResetTrainOP tracks. Clicking a slot records its index and shows its tooltip, and
 * the reset button opens a confirmation message whose confirm callback sends the reset request.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 训练界面
/// </summary>
public class GUITrain : MonoBehaviour
{

    public AudioClip m_AudioTrainLevelUp;

    public Transform m_GiftContainer;
    public UIButton m_ResetPotential;
    public UILabel m_Potential;
    public UIDraggablePanel m_TrainDragger;
    public UIButton m_ShowPotentialNotice;
    public TweenAlpha m_AlphaPotentialNotice;

    private HeroInfo _CurrentHero;    //当前英雄
    /// <summary>
    /// -1 means no slot has been clicked yet, and RefreshTrainTips returns early while it is
    /// negative.
    /// </summary>
    private int _CurrentTrain = -1;       //当前训练项
    /// <summary>
    /// Set just before a reset request so that the next refresh event clears the flag instead of
    /// playing the level-up sound.
    /// </summary>
    private bool _ResetTrainOP;
    private _TrainInfo[] _Gifts;
    /// <summary>
    /// Holds one slot's widgets, found under the slot transform by fixed child names.
    /// </summary>
    private class _TrainInfo
    {
        public _TrainInfo(Transform trans)
        {
            icon = trans.FindChild("GUITrain_Gift_Icon").GetComponent<UISprite>();
            border = trans.FindChild("GUITrain_Gift_Border").GetComponent<UISprite>();
            level = trans.FindChild("GUITrain_Gift_Level").GetComponent<UILabel>();

            button = trans.GetComponent<UIButton>();
        }
        public UISprite icon;
        public UISprite border;
        public UISprite levelbk;
        public UILabel level;
        public UIButton button;
        public UISprite selectbk;
        public bool beselected;
    }


    //-------------------------------------------
    void Awake()
    {
        m_ShowPotentialNotice.onPress = ShowPotentialNotice;

        // The size 35 must match every loop in this class; the container needs children
        // GUITrain_GiftTree_0 through GUITrain_GiftTree_34.
        _Gifts = new _TrainInfo[35];


        m_ResetPotential.onClick = ResetPotential;
        for (int i = 0; i < 35; i++)
        {
            _Gifts[i] = new _TrainInfo(m_GiftContainer.FindChild("GUITrain_GiftTree_" + i.ToString()));
            _Gifts[i].button.onClick = ClickTrain;
            // The slot index travels as the click argument, and ClickTrain casts it back to int.
            _Gifts[i].button.onClickArg = i;
        }
        // Icons depend only on the slot index, so they are set once here, before any hero exists.
        InitTrain();
        EventSystem.NotifyEvent("GUI_HERO_REFRESHTRAIN", OnEvent);
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_HERO_REFRESHTRAIN", OnEvent);
    }


    void OnEvent(string evtStr, System.Collections.ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_HERO_REFRESHTRAIN":
                RefreshTrain();

                // A refresh caused by a reset consumes the flag silently; any other refresh counts
                // as a level-up.
                if (!_ResetTrainOP)
                    NGUITools.PlaySound(m_AudioTrainLevelUp, GameData.Config.getUIVolume());
                else
                    _ResetTrainOP = false;
                break;
        }
    }

    /// <summary>
    /// 英雄信息设置
    /// </summary>
    /// <param name="info"></param>
    public void SetHero(HeroInfo info)
    {
        if (info == null)
            return;

        _CurrentHero = info;
        RefreshTrain();
    }

    //初始化训练项
    void InitTrain()
    {
        for (int i = 0; i < 35; i++)
        {
            // Reads the "icon" column of the row whose "tid" equals the slot index; for example,
            // slot 7 uses the row with tid "7".
            _Gifts[i].icon.spriteName = DBCManager.getDBC("Train").findValue("icon", "tid", i.ToString()).strVal();
        }

    }

    void RefreshTrainTips()
    {
        if (_CurrentHero == null || _CurrentTrain < 0)
            return;

        GameData.Tooltip.Show(_CurrentHero.trainInfo[_CurrentTrain]);

    }

    //刷新训练项
    void RefreshTrain()
    {
        if (null != _CurrentHero)
        {
            for (int i = 0; i < 35; i++)
            {
                int level = _CurrentHero.train[i];

                _Gifts[i].level.text = level.ToString() + "/" + _CurrentHero.GetMaxTrainLevel(i).ToString();
                // CanTrainLevelUp is checked first, so a slot that cannot level up is always
                // greyed with border 01 whatever its level. Otherwise, level 3 of max 5 gets a
                // white icon and border 02, level 5 of max 5 gets the plain border, and level 0
                // gets a grey icon with border 02.
                if (!_CurrentHero.CanTrainLevelUp(i))
                {
                    _Gifts[i].icon.color = Color.gray;
                    _Gifts[i].border.spriteName = "UI_BK_xunliandikuang01";
                    _Gifts[i].level.color = Color.black;
                }
                else if (level > 0)
                {
                    _Gifts[i].icon.color = Color.white;
                    if (level < _CurrentHero.GetMaxTrainLevel(i))
                    {
                        _Gifts[i].border.spriteName = "UI_BK_xunliandikuang02";
                        _Gifts[i].level.color = Color.black;
                    }
                    else
                    {
                        _Gifts[i].border.spriteName = "UI_BK_xunliandikuang";
                        _Gifts[i].level.color = Color.black;
                    }
                }
                else
                {
                    _Gifts[i].icon.color = Color.grey;
                    _Gifts[i].border.spriteName = "UI_BK_xunliandikuang02";
                    _Gifts[i].level.color = Color.black;
                }
            }
            m_Potential.text = _CurrentHero.remainTrain.ToString();
            // With no points spent there is nothing to reset, so the button is disabled.
            if (_CurrentHero.GetTrainPointUsed() == 0)
            {
                m_ResetPotential.isEnabled = false;
            }
            else
            {
                m_ResetPotential.isEnabled = true;
            }
        }
    }

    //点击天赋
    void ClickTrain(object arg)
    {
        //取得点击的天赋
        _CurrentTrain = (int)arg;
        //读取训练项数据
        DBCRecord train = DBCManager.getDBC("Train").getRecord(_CurrentTrain);

        RefreshTrainTips();
    }

    void ResetPotential(object arg)
    {
        ArrayList list = new ArrayList();
        // The message receives the number of spent points as its single argument.
        list.Add(_CurrentHero.GetTrainPointUsed().ToString());
        GameData.Message.OpenMessage(5, list, ComfirmResetPotential, CancelResetPotential);
    }

    void ComfirmResetPotential()
    {
        // The flag must be set before the request so that the refresh event the reset produces
        // skips the sound.
        _ResetTrainOP = true;
        GameData.Train.RequestReset(_CurrentHero);
    }

    void CancelResetPotential()
    {
    }

    void ShowPotentialNotice(object arg, bool isPress)
    {
        if (isPress)
            m_AlphaPotentialNotice.Play(true);
        else
            m_AlphaPotentialNotice.Play(false);
    }
}
