/*
 * Dialog that creates a league, showing the cost from the Conf table. Empty names are ignored,
 * banned words show message 49 and keep the dialog open, and a valid name is sent to the league
 * manager before the dialog destroys itself.
 */
using UnityEngine;

public class GUILeagueCreate : MonoBehaviour
{
    public UILabel m_CreateCost;
   
    public UIButton m_Create;
    public UIButton m_CreateClose;
    public UIInput m_CreateInput;

    void Start()
    {
        m_Create.onClick = Create;
        m_CreateClose.onClick = CreateClose;

        m_CreateCost.text = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_create").strVal();
    }

    void Create(object arg)
    {
        if (m_CreateInput.text == string.Empty) return;
        if (!GameData.CheckBanWord(m_CreateInput.text))
        {
            GameData.Message.OpenMessage("49");
            return;
        }
        GameData.League.Manager.RequestCreate(m_CreateInput.text);
        m_CreateInput.text = string.Empty;
        Destroy(gameObject);
    }

    void CreateClose (object arg)
    {
        Destroy(gameObject);
    }
}
