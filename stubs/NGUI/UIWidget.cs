// Replaces NGUI's widgets (UIWidget, UILabel, UISprite) and their assets (UIAtlas, UIFont), written from the game's
// callers only. Nothing is drawn: widgets hold their values (text, sprite name, colour, depth); UILabel.relativeSize
// is measured from the text (characters per line, lines; NGUI colour codes left out; wrapped at lineWidth, where the
// label's scale is its font size as in NGUI 2.x). Atlases and fonts are blank.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Center,
	}

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}

	// Sizes a widget to its art in NGUI; there is no art here.
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int lineWidth;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Vector2 relativeSize
	{
		get
		{
			string plain = Regex.Replace(mText, @"\[[0-9a-fA-F]{6}\]|\[-\]", "");
			float size = transform.localScale.x;
			int perLine = (lineWidth > 0 && size > 0f) ? Math.Max(1, (int)(lineWidth / size)) : int.MaxValue;
			int width = 0, lines = 0;
			foreach (string line in plain.Split('\n'))
			{
				int length = line.TrimEnd('\r').Length;
				width = Math.Max(width, Math.Min(length, perLine));
				lines += (length == 0) ? 1 : 1 + (length - 1) / perLine;
			}
			return new Vector2(width, lines);
		}
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	// The modified NGUI's setter that also picks the sprite's atlas; atlases are blank here, so it sets the name.
	public string spriteNameEx
	{
		get { return spriteName; }
		set { spriteName = value; }
	}
}

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name = "";
	}

	public List<Sprite> spriteList = new List<Sprite>();
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
