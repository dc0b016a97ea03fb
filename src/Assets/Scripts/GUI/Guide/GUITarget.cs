/*
 * Shows up to two goal buttons to players of level 10 or higher. One shows the next level
 * milestone (a multiple of 3, below 42), the other the first city that is not in state 2. Clicking
 * a button slides and fades in a description panel filled with that goal's text. Clicking the
 * other button fades the panel out and then back in for the new goal, using the alpha tween's
 * finish callback.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 目标提示
/// </summary>

public class GUITarget : MonoBehaviour {

    public TweenPosition[] m_TweenTarget;
    public UIButton[] m_Buttons;
    public TweenAlpha m_TweenAlpha;
    public TweenPosition m_TweenPosition;
    public UILabel m_Desc;
    public DelayExecute m_DelayHide;

    private string[] _Strings = new string[2];
    private int _CurrentButton;    //当前按钮


    private void Awake()
    {
        //初次启动,且为使用目标按钮者需要关闭
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_level) < 10)
        {
            gameObject.SetActive(false);
            return;
        }


        m_Buttons[0].onClick = ShowInfo;
        m_Buttons[0].onClickArg = 0;
        m_Buttons[1].onClick = ShowInfo;
        m_Buttons[1].onClickArg = 1;
    }

    void OnEnable()
    {
        RefreshTarget();
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
    }

    void OnEvent(string evtStr, System.Collections.ArrayList args)
    {
        switch (evtStr)
        {
            //刷新目标操作
            case "GUI_USERINFO_REFRESH":
                RefreshTarget();
                break;
        }
    }

    //刷新目标
    void RefreshTarget()
    {
        int level = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
        if (level >= 42)
            m_Buttons[0].gameObject.SetActive(false);
        else
        {
            // Rounds up to the next multiple of 3 that is strictly above the level: 10 gives 12,
            // and 12 gives 15.
            _Strings[0] = (level + 3 - level % 3).ToString();
        }


        CopyCity victimcity = null;
        // Checks city IDs 0 to 14 in order and stops at the first city that is missing or not in
        // state 2. If all 15 are in state 2, the result is cleared so the city button is hidden.
        for (int i = 0; i < 15; i++)
        {
            victimcity = GameData.City.getByID(i);
            if (victimcity == null || victimcity.cityState != 2)
                break;


            if (i == 14)    //没找到
                victimcity = null;
        }

        if (victimcity == null)
            m_Buttons[1].gameObject.SetActive(false);
        else
        {
            _Strings[1] = victimcity.GetName();
        }

        if (!m_Buttons[0].gameObject.activeSelf)    //关闭等级推荐
        {
            // Without the level button, the city button takes the origin and its tween no longer
            // moves vertically.
            m_Buttons[1].transform.localPosition = new Vector3(0,0,0);
            m_TweenTarget[1].from.y = 0;
            m_TweenTarget[1].to.y = 0;
        }
    }


    //显示按钮信息
    void ShowInfo(object arg)
    {
        bool jumpToOther = false;
        //切换目标
        if (_CurrentButton != (int)arg)
        {
            jumpToOther = true;
        }
        else
        {
            // Clicking the same button again clears any chained reopen, so the panel just closes.
            m_TweenAlpha.onFinished = null;
        }
        _CurrentButton = (int)arg;


        // Only a fully hidden (0) or fully shown (1) panel reacts. While the fade is partway,
        // neither branch runs, though the current button index has already been updated.
        if (m_TweenAlpha.tweenFactor == 0)  //显示
        {
            // The description panel is placed 21 units below the chosen button's own tween path.
            m_TweenPosition.from.y = m_TweenTarget[_CurrentButton].from.y - 21;
            m_TweenPosition.to.y = m_TweenTarget[_CurrentButton].to.y - 21;
            RefreshDesc();
            m_TweenAlpha.Play(true);
            m_TweenPosition.Play(true);


            m_DelayHide.enabled = true;
        }
        else if (m_TweenAlpha.tweenFactor == 1) //关闭
        {
            m_TweenAlpha.Play(false);
            m_TweenPosition.Play(false);
            m_DelayHide.enabled = false;

            //切换目标
            if (jumpToOther)
            {
                // After the fade-out finishes, ShowOther reopens the panel for the newly chosen
                // button.
                m_TweenAlpha.onFinished = ShowOther;
            }
        }
    }

    void ShowOther(UITweener tween)
    {
        // The alpha tween is back at 0 by now, and the index equals _CurrentButton, so this call
        // takes the show branch and clears the callback.
        ShowInfo(_CurrentButton);
    }

    void HideTarget()
    {
        // Passing the current index means a fully shown panel closes and nothing is chained to
        // reopen it.
        ShowInfo(_CurrentButton);
    }
    //刷新描述
    void RefreshDesc()
    {
        string desc = string.Empty;
        switch (_CurrentButton)
        {
            case 0:
                desc = Dic.get("target_level");
                break;
            case 1:
                desc = Dic.get("target_city");
                break;
        }

        // Replaces the first "%s" once for the level text and up to twice for the city text, each
        // time with that button's string. It stops early when no "%s" is left.
        for (int i = 0; i < _CurrentButton + 1; i++)
        {
            int index = desc.IndexOf("%s");
            if (index == -1)
                break;

            desc = desc.Remove(index, 2);
            desc = desc.Insert(index, _Strings[_CurrentButton]);
        }

        m_Desc.text = desc;
    }
}
