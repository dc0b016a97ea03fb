/*
 * Plays a one-shot roll-then-flash reveal of a hero. Enabling the object restarts every child
 * tween and plays the roll sound. When a tween finishes, PlayFlash stops the spin, starts the
 * flash and scales the hero in. The flash's single play deactivates the object, and OnDisable then
 * reports completion to GUICombine.
 */
using UnityEngine;

public class Effect_4Rolling : MonoBehaviour
{
	public AudioClip m_AudioRoll;

	public AudioClip m_AudioFlash;

	public GUICombine m_Combine;

	public UISpriteAnimation m_Flash;

	public TweenRotation m_Rotaion;

	public TweenScale m_HeroScale;

	public UISprite m_Icon;

	public UISprite m_IconBackground;

	public UILabel m_Level;

	/// <summary>
	/// Call this before enabling the object so that the reveal shows this hero's icon, quality
	/// frame and level.
	/// </summary>
	public void SetHero(HeroInfo info)
	{
		this.m_Icon.spriteNameEx = info.GetIcon();
		this.m_IconBackground.spriteNameEx = GameData.QualityIcon[info.quality];
		this.m_Level.text = "Lv." + info.level.ToString();
	}

	private void Awake()
	{
		this.m_Flash.onEndPlayOnce = new OnEndPlayOnce(this.DisableSelf);
	}

	private void OnEnable()
	{
		// Each tween is reset before it is re-enabled, so every replay starts from the beginning.
		UITweener[] componentsInChildren = base.transform.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].Reset();
			componentsInChildren[i].enabled = true;
		}
		NGUITools.PlaySound(this.m_AudioRoll, GameData.Config.getUIVolume());
	}

	private void OnDisable()
	{
		this.m_Combine.FinishCombineEffect();
		this.m_HeroScale.gameObject.SetActive(false);
	}

	private void DisableSelf(object arg)
	{
		base.gameObject.SetActive(false);
	}

	private void PlayFlash(UITweener tweener)
	{
		// Only a tween at a factor of exactly 1 triggers the flash, so calls made partway through
		// a tween do nothing.
		if (tweener.tweenFactor == 1f)
		{
			NGUITools.PlaySound(this.m_AudioFlash, GameData.Config.getUIVolume());
			this.m_Combine.FinishRoll();
			this.m_HeroScale.gameObject.SetActive(true);
			this.m_Rotaion.enabled = false;
			base.transform.rotation = Quaternion.identity;
			this.m_Flash.Reset();
			this.m_Flash.once = true;
			this.m_HeroScale.gameObject.SetActive(true);
			this.m_HeroScale.Reset();
			this.m_HeroScale.enabled = true;
		}
	}
}
