// Replaces NGUI's tweens (UITweener and TweenAlpha, TweenPosition, TweenGlobalPosition, TweenScale, TweenRotation,
// TweenAngle, TweenFill), written from the game's callers only. An enabled tween advances every frame by
// Time.deltaTime / duration (after delay) towards its end (tweenFactor 1 forward, 0 backward), applies from..to to its
// transform or widget, and at the end stops (enabled = false), counts the play (tweenTimeCount), calls onFinished and
// sends callWhenFinished to eventReceiver. Like a tween left enabled in a prefab, it plays once it is active. A tween
// that nobody set up (a blank placeholder's) takes its from and to from what it animates, so it moves nothing.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;
	[NonSerialized] public OnFinished onFinished;

	[SerializeField] protected bool mSetUp;
	float mFactor;
	int mDirection = 1;
	float mWait = -1f;
	int mCount;

	public float tweenFactor
	{
		get { return mFactor; }
	}

	// Plays finished since ToInit.
	public int tweenTimeCount
	{
		get { return mCount; }
	}

	protected abstract void Sample(float factor);

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
		float step = Time.deltaTime;
		if (mWait < 0f)
			mWait = delay;
		if (mWait > 0f)
		{
			mWait -= step;
			if (mWait > 0f)
				return;
			step = -mWait;
			mWait = 0f;
		}
		mFactor += (duration > 0f ? step / duration : 1f) * mDirection;
		bool done = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor);
		if (!done)
			return;
		enabled = false;
		mCount++;
		if (onFinished != null)
			onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public void Play(bool isForward)
	{
		mDirection = isForward ? 1 : -1;
		mWait = delay;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		mWait = delay;
		Sample(mFactor);
	}

	// Plays towards the other end.
	public void Toggle()
	{
		mDirection = mFactor > 0f ? -1 : 1;
		enabled = true;
	}

	// Stops at from, ready to play forward.
	public void ToFrom()
	{
		mDirection = 1;
		mFactor = 0f;
		Sample(0f);
		enabled = false;
	}

	// ToFrom, and the play count starts again.
	public void ToInit()
	{
		ToFrom();
		mCount = 0;
	}

	protected static Vector3 Lerp(Vector3 from, Vector3 to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	// a slide whose from and to the prefab sets apart (a view sliding in) keeps them
	protected override void Awake()
	{
		if (!mSetUp && from == to)
			from = to = transform.localPosition;
		mSetUp = true;
	}

	protected override void Sample(float factor)
	{
		transform.localPosition = Lerp(from, to, factor);
	}
}

public class TweenGlobalPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Awake()
	{
		if (!mSetUp)
			from = to = transform.position;
		mSetUp = true;
	}

	protected override void Sample(float factor)
	{
		transform.position = Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Awake()
	{
		if (!mSetUp)
			from = to = transform.localScale;
		mSetUp = true;
	}

	protected override void Sample(float factor)
	{
		transform.localScale = Lerp(from, to, factor);
	}
}

// Euler angles, interpolated as numbers.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Awake()
	{
		if (!mSetUp)
			from = to = transform.localEulerAngles;
		mSetUp = true;
	}

	protected override void Sample(float factor)
	{
		transform.localEulerAngles = Lerp(from, to, factor);
	}
}

// Euler angles, interpolated as numbers, so that a turn can go past 360 degrees.
public class TweenAngle : TweenRotation
{
}

// The alpha of the widget on the same object, else of the panel.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get
		{
			UIWidget[] widgets = GetComponents<UIWidget>();
			if (widgets.Length > 0)
				return widgets[0].alpha;
			UIPanel[] panels = GetComponents<UIPanel>();
			return panels.Length > 0 ? panels[0].alpha : mAlpha;
		}
		set
		{
			UIWidget[] widgets = GetComponents<UIWidget>();
			UIPanel[] panels = GetComponents<UIPanel>();
			if (widgets.Length > 0)
				widgets[0].alpha = value;
			else if (panels.Length > 0)
				panels[0].alpha = value;
			else
				mAlpha = value;
		}
	}

	// a fade whose from and to the prefab sets apart (a tab's panel fading in) keeps them
	protected override void Awake()
	{
		if (!mSetUp && from == to)
			from = to = alpha;
		mSetUp = true;
	}

	protected override void Sample(float factor)
	{
		alpha = from + (to - from) * factor;
	}
}

// The fill of a sprite; sprites are not drawn, so it only keeps time.
public class TweenFill : UITweener
{
	protected override void Sample(float factor)
	{
	}
}
