using UnityEngine;

/// <summary>
/// 闪烁文字: makes a label blink (fading out and in) for a given time, then shows it plainly again;
/// with loop the blinking does not stop.
/// </summary>
public class GUIFlashLabel
{
	private const float BlinkTime = 0.25f;

	private UILabel _Label;
	private TweenAlpha _Tween;
	private float _EndTime;
	private bool _Loop;

	public GUIFlashLabel(string name, UILabel label, float time, bool loop)
	{
		if (label == null)
		{
			return;
		}
		_Label = label;
		_Loop = loop;
		_EndTime = Time.realtimeSinceStartup + time;

		_Tween = label.gameObject.AddComponent<TweenAlpha>();
		_Tween.from = 1f;
		_Tween.to = 0f;
		_Tween.duration = BlinkTime;
		_Tween.onFinished = Blink;
		_Tween.Play(true);
	}

	private void Blink(UITweener tween)
	{
		if (_Loop || Time.realtimeSinceStartup < _EndTime)
		{
			_Tween.Toggle();
			return;
		}
		_Tween.onFinished = null;
		Object.Destroy(_Tween);
		_Label.alpha = 1f;
	}
}
