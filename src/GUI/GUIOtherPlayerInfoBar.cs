/*
 * Fills the other-player bar once in Start from GameData.Tactic, showing head icon, name, level
 * and power. Clicking the head sends RequestSign with the other player's id.
 */
using UnityEngine;

public class GUIOtherPlayerInfoBar : MonoBehaviour
{
    public UILabel m_PlayerName;
    public UISprite m_PlayerHead;
    public UIButton m_PlayerHeadAction;
    public UILabel m_Level;
    public UILabel m_Cup;
	void Start () 
    {
        // Uses += so any handler set on the button in advance is kept.
        m_PlayerHeadAction.onClick += HeadAction;
		Refresh();
	}
    void HeadAction(object arg)
    {
        GameData.PersonalInfo.RequestSign(GameData.Tactic.GetOtherPlayerId());
    }
    void Refresh()
    {
        m_PlayerHead.spriteNameEx = GameData.HeadIcon[GameData.Tactic.GetOtherPlayerIcon()];
        m_PlayerName.text = GameData.Tactic.GetOtherPlayerName();
        m_Level.text = "Lv." + GameData.Tactic.GetOtherPlayLevel();
        m_Cup.text = GameData.Tactic.GetOtherPlayerPower().ToString();
    }
}
