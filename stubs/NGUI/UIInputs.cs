// Replaces NGUI's value controls (UISlider, UIInput, UICheckbox, UIPopupList, UIPopupListEx), written from the game's
// callers only. Each holds its value and calls its callback when the value changes. Input comes as Unity messages:
// a checkbox toggles on "OnClick"; an input takes typed text with "OnInput" (backspace deletes, a new line submits)
// and shows its text in its label.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public int numberOfSteps;
	[NonSerialized] public OnValueChange onValueChange;

	[SerializeField] float mValue = 1f;

	// As NGUI's: on starting, the value is reported even when it was set to what it already was.
	void Start()
	{
		if (onValueChange != null)
			onValueChange(mValue);
	}

	// 0..1; with numberOfSteps > 1 it snaps to the nearest step.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
				v = (float)Mathf.RoundToInt(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue)
				return;
			mValue = v;
			if (onValueChange != null)
				onValueChange(v);
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string defaultText = "";
	public bool selected;
	public UILabel label;
	[NonSerialized] public Action<string> onSubmit;

	[SerializeField] string mText = "";

	// Shows the default text while nothing is typed.
	public string text
	{
		get { return string.IsNullOrEmpty(Typed) ? defaultText : Typed; }
		set { Typed = value ?? ""; }
	}

	// What is typed: with a label, what the label shows (the game may set the label itself).
	string Typed
	{
		get { return label != null ? label.text : mText; }
		set
		{
			mText = value;
			if (label != null)
				label.text = value;
		}
	}

	void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (Typed.Length > 0)
					Typed = Typed.Substring(0, Typed.Length - 1);
			}
			else if (c == '\n' || c == '\r')
			{
				if (onSubmit != null)
					onSubmit(Typed);
			}
			else
				Typed += c;
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	[NonSerialized] public Action<bool> onStateChange;

	[SerializeField] bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (value == mChecked)
				return;
			mChecked = value;
			if (onStateChange != null)
				onStateChange(value);
		}
	}

	void OnClick()
	{
		isChecked = !mChecked;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[NonSerialized] public Action<string> onSelectionChange;

	[SerializeField] string mSelection;

	// Setting a new selection calls onSelectionChange and sends functionName (with the item) to eventReceiver.
	public string selection
	{
		get { return mSelection; }
		set
		{
			if (value == mSelection)
				return;
			mSelection = value;
			if (onSelectionChange != null)
				onSelectionChange(value);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIPopupListEx : UIPopupList
{
	public Vector3 offset;
}
