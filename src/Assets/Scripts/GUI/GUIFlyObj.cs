/*
 * Clones a template under the template's parent and flies the clone between two world positions
 * with a TweenGlobalPosition, reusing one the template carries or adding one. On arrival Arrive
 * calls onFinish with onFinishArg, then destroys the clone at once when disableEndFade is set, or
 * fades it out over 0.3 s and destroys it in Vanish. The three public fields are read only on
 * arrival, so they can be set after construction.
 */
using UnityEngine;

/// <summary>
/// 飞行图标: a copy of a template (an icon or a "+N" label) flying from one world position to another,
/// calling onFinish(onFinishArg) on arrival, then fading out unless disableEndFade.
/// </summary>
public class GUIFlyObj
{
	public OnClick onFinish;
	public object onFinishArg;
	public bool disableEndFade = false;

	private GameObject _Obj;

	public GUIFlyObj(GameObject template, Vector3 from, Vector3 to)
	{
		_Obj = (GameObject)Object.Instantiate(template);
		_Obj.transform.parent = template.transform.parent;
		_Obj.transform.localScale = template.transform.localScale;
		_Obj.transform.position = from;
		_Obj.SetActive(true);

		TweenGlobalPosition tween = _Obj.GetComponent<TweenGlobalPosition>();
		if (tween == null)
		{
			tween = _Obj.AddComponent<TweenGlobalPosition>();
		}
		tween.from = from;
		tween.to = to;
		tween.onFinished = Arrive;
		// Reset samples factor 0, so the clone sits at from before the first frame, even if the
		// copied tween was mid-play.
		tween.Reset();
		tween.Play(true);
	}

	public GUIFlyObj(GameObject template, string text, Vector3 from, Vector3 to)
		: this(template, from, to)
	{
		UILabel label = _Obj.transform.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = text;
		}
	}

	public void SetIcon(string icon)
	{
		UISprite sprite = _Obj.transform.GetComponentInChildren<UISprite>();
		if (sprite != null)
		{
			sprite.spriteNameEx = icon;
		}
	}

	public void SetScale(float scale)
	{
		// Multiplies the current scale, so two calls with 2 give four times the template's scale.
		_Obj.transform.localScale = _Obj.transform.localScale * scale;
	}

	private void Arrive(UITweener tween)
	{
		if (onFinish != null)
		{
			onFinish(onFinishArg);
		}
		if (disableEndFade)
		{
			Object.Destroy(_Obj);
			return;
		}
		TweenAlpha fade = _Obj.AddComponent<TweenAlpha>();
		fade.from = 1f;
		fade.to = 0f;
		fade.duration = 0.3f;
		fade.onFinished = Vanish;
		fade.Play(true);
	}

	private void Vanish(UITweener tween)
	{
		Object.Destroy(_Obj);
	}
}
