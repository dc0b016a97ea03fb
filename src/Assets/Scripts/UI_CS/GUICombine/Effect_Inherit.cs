/*
 * Each time the object is enabled, restarts its fade, sets the flash animation to play once and
 * plays a sound. When the fade finishes, it tells the GUICombine the inherit effect is over and
 * deactivates itself, so enabling it again replays the effect.
 */
using UnityEngine;

public class Effect_Inherit : MonoBehaviour {
    public AudioClip m_AudioFlash;

    public TweenAlpha m_Alpha0;    
    public UISpriteAnimation m_Flash;    
    public GUICombine m_Combine;
    
    void Awake() {        
        m_Alpha0.onFinished = DisableSelf;
    }
    
    void OnEnable() {
        m_Alpha0.enabled = true;
        m_Alpha0.Reset();
        m_Flash.once = true;                
        NGUITools.PlaySound(m_AudioFlash,GameData.Config.getUIVolume());
    }        
    void DisableSelf(UITweener tweener) {
        m_Combine.FinishInheritEffect();
        
        gameObject.SetActive(false);
    }
}
