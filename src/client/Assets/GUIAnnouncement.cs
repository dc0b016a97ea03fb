/*
 * Shows the login announcement with a close button and a checkbox stored as the notice setting
 * (checked means 0). Closing runs the gacha turntable check and then destroys the window.
 */
using UnityEngine;

public class GUIAnnouncement : MonoBehaviour
{
    public UIButton m_Close;
    public UILabel m_Announce;
    public UIDraggablePanel m_DragPanel;
    public UICheckbox m_NoMore;
	// Use this for initialization
	void Start () {
        m_Close.onClick = Close;
	    SetAnnounce(GameData.Login.getAnnounce());
        m_NoMore.onStateChange = NoMore;
        m_NoMore.isChecked = GameData.Config.getInt("Config_NoticeEnable") == 0;
	}

    private void Close(object arg)
    {
        GameData.Gacha.TurnTablePopIfFree();
        Destroy(gameObject);
    }

    public void SetAnnounce(string str)
    {
        m_Announce.text = str;
        // Dragging is enabled only when the text's relative height exceeds 19.
        if (m_Announce.relativeSize.y > 19)
            m_DragPanel.enabled = true;
        else
            m_DragPanel.enabled = false;
    }
    private void NoMore(bool check)
    {
        GameData.Config.setNoticeEnable(check ? 0 : 1);
    }
}
