/*
 * Routes menu buttons by their array position: Awake gives each button the same click handler with
 * its index as argument, and ToInterface maps that index to a panel, the login flow or a device
 * call.
 */
using UnityEngine;

public class GUIConfiguration : GUIBase
{
    public UIButton[] m_ToInterface;

    // Use this for initialization
    void Awake()
    {
        for (int i = 0; i < m_ToInterface.Length; i++)
        {
            m_ToInterface[i].onClick = ToInterface;
            m_ToInterface[i].onClickArg = i;
        }
    }

    void ToInterface(object arg)
    {
        // An index outside 0 to 6 matches no case and does nothing, so the inspector order of
        // m_ToInterface decides each button's action.
        switch ((int)arg)
        {
            case 0: GUISystem.Open("GUIConfig"); break;
            case 1: GUISystem.Open("GUIAnnouncement"); break;
            case 2: GUISystem.Open("GUIHelp"); break;
            case 3: MainProcedure.EnterLogin(); break;
            case 4: NotOpen(); break;

            case 5: Device.GameCenter(); break;
            case 6: Device.RealNameRegister(); break;
        }
    }

    void NotOpen()
    {
        GameData.Message.OpenMessage(13);
    }
}
