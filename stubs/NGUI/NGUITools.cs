// Replaces NGUI's small helpers (NGUITools, UICamera, UICursor, UIStretch, Localization), written from the game's
// callers only. PlaySound makes no sound; UICamera.isEventOnGUI tells the game whether the current touch is on the UI
// (the host sets it; false: the touch goes to the world); the cursor, stretch and localization hold their values.
using UnityEngine;

public static class NGUITools
{
	public static void PlaySound(AudioClip clip, float volume)
	{
	}

	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
	}
}

public class UICamera : MonoBehaviour
{
	public static bool isEventOnGUI;
}

// The sprite that follows the pointer while something is dragged.
public class UICursor : MonoBehaviour
{
	static UIAtlas mAtlas;
	static string mSprite;
	static Vector3 mScale = Vector3.one;
	static int mAlpha = 255;

	public static void Set(UIAtlas atlas, string sprite, Vector3 scale)
	{
		mAtlas = atlas;
		mSprite = sprite;
		mScale = scale;
	}

	public static void SetAlpha(int alpha)
	{
		mAlpha = alpha;
	}

	public static void Clear()
	{
		mAtlas = null;
		mSprite = null;
		mScale = Vector3.one;
		mAlpha = 255;
	}
}

public class UIStretch : MonoBehaviour
{
	public Vector2 anchorPoint;
}

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public TextAsset[] languages;
	public string currentLanguage;

	public static Localization instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this;
	}
}
