/*
 * Shows a VIP level by picking a sprite named with that level.
 */
using UnityEngine;

public class GUIVIP_Level : MonoBehaviour {

    public UISprite m_VIP;

    public void SetLevel(int level) {
        // The level is appended unpadded, so level 3 gives "UI_ICONS_chongzhi_vip3".
        m_VIP.spriteNameEx = "UI_ICONS_chongzhi_vip" + level;
    }
}
