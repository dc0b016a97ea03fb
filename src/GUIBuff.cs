/*
 * Shows up to two buff buttons, a timed safety buff and an addiction flag, and opens a message
 * when one is clicked. While enabled, it listens for buff and user-info refresh events, and each
 * one re-runs CheckBuffs. CheckBuffs toggles each button from game data, then repositions the
 * visible ones. The safety button carries its title and remaining time as its click argument.
 */
using UnityEngine;
using System.Collections;

public class GUIBuff : MonoBehaviour 
{
    #region Const Value
    public const int MaxBuff = 2;       // 最大 Buffer 数量
    #endregion

    #region Editor Vars
    /// <summary>
    /// Slot 0 is the safety buff and slot 1 the addiction buff; Start and the check methods index
    /// them directly, so both entries must be assigned.
    /// </summary>
    public UIButton[] m_Buffs = new UIButton[MaxBuff];

    #endregion
    
    #region My Vars
    #endregion
    
    #region Class Private Functions
    #endregion
    
    #region Class Public Functions

	// Use this for initialization
	void Start () 
    {
        m_Buffs[0].onClick = ShowSafeMessage;
        m_Buffs[1].onClick = ShowAddictionMessage;
	}
	
    void OnEnable()
    {
        // Subscribing here pairs with removal in OnDisable, and CheckBuffs then syncs any state
        // changed while disabled.
        EventSystem.NotifyEvent("GUI_BUFF_REFRESH", OnEvent);
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
        CheckBuffs();
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_BUFF_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_BUFF_REFRESH":
                CheckBuffs();
                break;
            case "GUI_USERINFO_REFRESH":
                CheckBuffs();
                break;
        }
    }

    void CheckBuffs()
    {
        CheckSafe();
        CheckAddiction();

        RefreshBuffers();
    }

    void RefreshBuffers()
    {
        int index = 0;
        int realIndex = 0;
        for (; index < MaxBuff; index++)
        {
            // Only active buttons are moved; hidden ones keep their position.
            if (m_Buffs[index].gameObject.activeSelf)
            {
                m_Buffs[index].transform.localPosition = new Vector3(0f * realIndex, 0, -72f);
            }
        }
    }

    void CheckSafe()
    {
        int time = GameData.UserInfo.GetBuffRemainTime(GDUserInfo.IDX_buffsafesys);
        if (time > 0)
        {
            // The order, title then time, must match the casts in ShowSafeMessage.
            ArrayList arr = new ArrayList();
            arr.Add(Dic.get("buff_safe"));
            arr.Add(time);
            m_Buffs[0].onClickArg = arr;
            m_Buffs[0].gameObject.SetActive(true);
        }
        else
        {
            m_Buffs[0].gameObject.SetActive(false);
        }
    }

    void ShowSafeMessage(object arg)
    {
        ArrayList arr = (ArrayList)arg;
        string title = (string)arr[0];
        int time = (int)arr[1];

        if (time <= 0)
        {
            return;
        }
        
        // Time is split in seconds: 90061 gives 1 day, 1 hour, 1 minute, and 600 gives 10 minutes
        // with red text.
        int day = time / (24 * 60 * 60);
        int hour = (time % (24 * 60 * 60)) / (60 * 60);
        int min = ((time % (24 * 60 * 60)) % (60 * 60)) / 60;

        if (min == 60)
        {
            min = 0;
            hour++;
        }

        if (hour == 24)
        {
            hour = 0;
            day++;
        }
        
        string color;
        if (day == 0 && hour == 0 && min <= 10)
        {
            color = "[FF0000]";
        }
        else
        {
            color = "[00FF00]";
        }
        // Zero days or hours are left out, but minutes always show.
        string dayString = day == 0 ? string.Empty : day + Dic.get("day");
        string hourString = hour == 0 ? string.Empty : hour + Dic.get("hour");
        string minString = min + Dic.get("min");

        ArrayList arrText = new ArrayList();
        arrText.Add(title);
        arrText.Add(color + dayString + hourString + minString);
        GameData.Message.OpenMessage(11, arrText);
    }

    void CheckAddiction()
    {
        // This only shows the button; nothing here hides it again.
        if (GameData.Addiction.isCheck)
        {
            m_Buffs[1].gameObject.SetActive(true);
        }
    }

    void ShowAddictionMessage(object arg)
    {
        GameData.Message.OpenMessage(2100);
    }
    #endregion
}
