/*
 * Shows a panel of shortcut buttons and one random help tip. Awake wires each button to
 * ToInterface, passing the button's array index as the click argument. OnEnable re-rolls the tip
 * and re-checks the feature switches every time the panel is shown, so button visibility and
 * layout follow the current switch state. A shortcut click opens another screen and then only
 * deactivates this panel, while the close button destroys it.
 */
using UnityEngine;
using System.Collections;
using System;

public class GUIAdvice : MonoBehaviour
{
    [SerializeField]
    public UIButton[] m_Buttons;

    [SerializeField]
    public UIButton m_Close;

    [SerializeField]
    public UILabel m_Tip;

    /// <summary>
    /// Count of numbered tip entries; RandomTip picks from the keys help_1 through help_102.
    /// </summary>
    private const int MaxTip = 102;

    void Awake()
    {
        // ToInterface switches on the index stored in onClickArg, so the order of m_Buttons in the
        // inspector must match the cases there.
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].onClick = this.ToInterface;
            m_Buttons[i].onClickArg = i;
        }

        m_Close.onClick = this.Close;
    }

    void OnEnable()
    {
        RandomTip();
        CheckSwitch();
    }

    /// <summary>
    /// Shows or hides buttons 0 to 6 by their feature switch, then packs the visible ones into a
    /// two-column grid. m_Buttons needs at least seven entries, and any entry after index 6 keeps
    /// whatever active state it already had.
    /// </summary>
    void CheckSwitch()
    {
        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero))
        {
            m_Buttons[0].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[0].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Skill))
        {
            m_Buttons[1].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[1].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Train))
        {
            m_Buttons[2].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[2].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(3))
        {
            m_Buttons[3].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[3].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Soul))
        {
            m_Buttons[4].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[4].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine))
        {
            m_Buttons[5].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[5].gameObject.SetActive(false);
        }

        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Army))
        {
            m_Buttons[6].gameObject.SetActive(true);
        }
        else
        {
            m_Buttons[6].gameObject.SetActive(false);
        }

        // index counts only visible buttons, so hidden ones leave no gap. Visible positions 0, 1,
        // 2 and 3 land at (-144,132), (144,132), (-144,44) and (144,44): columns alternate and
        // each row steps down 88.
        int index = 0;

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i].gameObject.activeSelf)
            {
                m_Buttons[i].transform.localPosition = new Vector3(((index % 2 == 0) ? -1.0f : 1.0f) * 144, 132 - 88 * (index / 2), 0);
                index++;
            }
        }



    }

    void ToInterface(object arg)
    {
        switch ((int)arg)
        {
            case 0:
                GUISystem.Open("GUIHeroList");
                break;
            case 1:
                {
                    ArrayList listHero = new ArrayList() { 0, 0 };
                    GameData.SceneSkip.Skip("GUIHero", listHero);
                    break;
                }
            case 2:
                {
                    ArrayList listHeroAttribute = new ArrayList() { 0, 1 };
                    GameData.SceneSkip.Skip("GUIHero", listHeroAttribute);
                    break;
                }
            case 3:
                {
                    ArrayList listHeroEquip = new ArrayList() { 0, 4 };
                    GameData.SceneSkip.Skip("GUIHero", listHeroEquip);
                    break;
                }
            case 4:
                {
                    ArrayList listHeroSoul = new ArrayList() { 0, 3 };
                    GameData.SceneSkip.Skip("GUIHero", listHeroSoul);
                    break;
                }
            case 5:
                GUISystem.Open("GUICombine");
                break;
            case 6:
                GUISystem.Open("GUIArmy");
                break;
            case 7:
                GUISystem.Open("GUIVIP");
                break;
        }
        // Deactivating rather than destroying keeps the panel in place, and enabling it again
        // later runs OnEnable again.
        gameObject.SetActive(false);
    }

    void Close(object arg)
    {
        DestroyObject(gameObject);
    }

    void RandomTip()
    {
        System.Random ran = new System.Random();
        // ran.Next() % MaxTip gives 0 to 101, and adding 1 gives keys help_1 to help_102; the tip
        // is appended after the shared help_head text.
        m_Tip.text = Dic.get("help_head")+Dic.get("help_" + (ran.Next() % MaxTip + 1).ToString());
    }
}
