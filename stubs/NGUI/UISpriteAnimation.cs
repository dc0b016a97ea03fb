// Replaces NGUI's UISpriteAnimation (with the game's local "play once" additions), written from the game's callers
// only. It steps the UISprite on its object through the atlas sprites named namePrefix..., framesPerSecond frames a
// second, looping; with once set it plays one round from the first frame, stays on the last and calls
// onEndPlayOnce(onEndPlayOnceArg). Blank atlases have no frames: a round is then a single frame long.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	[NonSerialized] public OnEndPlayOnce onEndPlayOnce;
	[NonSerialized] public object onEndPlayOnceArg;

	[SerializeField] bool mOnce;
	readonly List<string> mFrames = new List<string>();
	int mIndex;
	float mTime;
	bool mPlaying = true;

	// Setting it to true starts one round from the first frame.
	public bool once
	{
		get { return mOnce; }
		set
		{
			mOnce = value;
			if (value)
				Reset();
		}
	}

	public void Reset()
	{
		mPlaying = true;
		mIndex = 0;
		mTime = 0f;
		ShowFrame();
	}

	void OnEnable()
	{
		Reset();
	}

	void Update()
	{
		if (!mPlaying || framesPerSecond <= 0)
			return;
		mTime += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mTime >= rate)
		{
			mTime -= rate;
			if (++mIndex >= Math.Max(1, mFrames.Count))
			{
				if (mOnce)
				{
					mPlaying = false;
					mIndex = Math.Max(1, mFrames.Count) - 1;
					ShowFrame();
					if (onEndPlayOnce != null)
						onEndPlayOnce(onEndPlayOnceArg);
					return;
				}
				mIndex = 0;
			}
			ShowFrame();
		}
	}

	void ShowFrame()
	{
		UISprite[] sprites = GetComponents<UISprite>();
		if (sprites.Length == 0)
			return;
		mFrames.Clear();
		if (sprites[0].atlas != null)
			foreach (UIAtlas.Sprite s in sprites[0].atlas.spriteList)
				if (s.name.StartsWith(namePrefix, StringComparison.Ordinal))
					mFrames.Add(s.name);
		mFrames.Sort(StringComparer.Ordinal);
		if (mIndex < mFrames.Count)
			sprites[0].spriteName = mFrames[mIndex];
	}
}
