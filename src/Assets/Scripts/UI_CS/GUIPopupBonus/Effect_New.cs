/*
 * Reset restarts the sprite animation and the DelayExecute together; Play sets the animation to
 * play once.
 */
using UnityEngine;

public class Effect_New : MonoBehaviour {
    public UISpriteAnimation m_Anime;

    public DelayExecute m_Delay;

    void Play() {
        m_Anime.once = true;
    }

    public void Reset() {
        m_Anime.Reset();
        m_Delay.Reset();
    }
}
