/*
 * Chains a success effect through tween callbacks. When the win scale tween finishes, the win and
 * bomb sounds play and the bomb-disappear object is activated. When that object's alpha tween
 * finishes, the ink flash is activated with its sound. Three firework steps each play a sound and
 * enable one animation and its sprite by index, so m_Flash and m_FlashImage need at least three
 * entries.
 */
using UnityEngine;

public class Effect_Success : MonoBehaviour {
    public AudioClip m_AudioFireworks;
    public AudioClip m_AudioBomb;

    //UI
    public TweenAlpha m_BombDisappear;
    public TweenScale m_WinScale;
    public GameObject m_FlashInk;
    
    public UISpriteAnimation[] m_Flash;
    public UISprite[] m_FlashImage;

    public AudioClip m_WinAudio;
    public AudioClip m_FlashAudio;

    void Awake() {
        // Together these two callbacks fix the order: win scale, then bomb, then ink flash.
        m_BombDisappear.onFinished = PlayFlashInk;
        m_WinScale.onFinished = PlayBomb;        
    }
    
    void PlayBomb(UITweener tween) {
        NGUITools.PlaySound(m_WinAudio, GameData.Config.getUIVolume());
        
        NGUITools.PlaySound(m_AudioBomb,GameData.Config.getUIVolume());
        m_BombDisappear.gameObject.SetActive(true);
    }

    void PlayFlashInk(UITweener tween) {
        NGUITools.PlaySound(m_FlashAudio, GameData.Config.getUIVolume());
        
        m_FlashInk.SetActive(true);        
    }

    void PlayFlash1() {
        NGUITools.PlaySound(m_AudioFireworks,GameData.Config.getUIVolume());
        
        m_Flash[0].enabled = true;
        m_FlashImage[0].enabled = true;
    }
    
    void PlayFlash2() {
        NGUITools.PlaySound(m_AudioFireworks,GameData.Config.getUIVolume());

        m_Flash[1].enabled = true;
        m_FlashImage[1].enabled = true;
    }
    
    void PlayFlash3() {
        NGUITools.PlaySound(m_AudioFireworks,GameData.Config.getUIVolume());

        m_Flash[2].enabled = true;
        m_FlashImage[2].enabled = true;
    }
}
