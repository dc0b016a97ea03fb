/*
 * Provides the separate steps of a failure effect: a failure sound, a bomb sound with the bomb
 * animation shown, and swapping two icons to their failure sprites. The bomb object is hidden
 * again by the play-once end callback wired in Awake.
 */
using UnityEngine;

public class Effect_Fail : MonoBehaviour {
    public AudioClip m_AudioFail;
    public AudioClip m_AudioBomb;

    //UI
    public UISprite m_Icon0;
    public UISprite m_Icon1;
    public UISpriteAnimation m_Bomb;
    
    void Awake() {
        // When the bomb animation finishes its single play, EndPlay deactivates the bomb object.
        m_Bomb.onEndPlayOnce = EndPlay;        
    }

    void PlayBomb() {
        NGUITools.PlaySound(m_AudioBomb,GameData.Config.getUIVolume());
        m_Bomb.gameObject.SetActive(true);
    }
    
    void ChangeIcon() {
        m_Icon0.spriteName = "UI_ICON_shibai03";        
        m_Icon1.spriteName = "UI_ICON_shibai05";        
    }

    void EndPlay(object arg) {
        m_Bomb.gameObject.SetActive(false);
    }

    void PlayFail() {
        NGUITools.PlaySound(m_AudioFail,GameData.Config.getUIVolume());
    }
}
