/*
 * Replays a flash each time the object is enabled, by restarting every TweenAlpha on the first
 * child and the sprite scale tween. Apear and Finish invoke the optional callbacks when set.
 * Finish also deactivates the object, so the next enable replays the flash.
 */
using UnityEngine;

public class Effect_Gacha_Flash : MonoBehaviour {
    public delegate void OnFinish();
    public OnFinish onFinish;

    public OnFinish onApear;
		
	public TweenScale m_TweenSpritesScale;

	void OnEnable() {
		// The object must have at least one child, whose alpha tweens are the ones restarted.
		TweenAlpha[] taa = transform.GetChild(0).GetComponents<TweenAlpha>();
		for(int i=0;i<taa.Length;i++) {
			taa[i].Reset();
			taa[i].Play(true);
		}

		m_TweenSpritesScale.Reset();
		m_TweenSpritesScale.Play(true);
	}
	
	void Finish() {
        if(onFinish != null) {
            onFinish();
        }

		// Deactivation comes after the callback, so the callback still sees the object active.
		gameObject.SetActive(false);
	}
    
    void Apear() {
        if(onApear != null) {
            onApear();
        }
    }
}
