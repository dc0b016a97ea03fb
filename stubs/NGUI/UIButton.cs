// Replaces NGUI's UIButton, UIButtonColor and UIButtonSound (the game's locally modified NGUI 2.x is not available),
// written from the game's callers only. A button calls its handlers (the game's own delegates OnClick, OnPress,
// OnDrag, OnDrop from Extensions/ExternalSystem/Delegates.cs) when its GameObject gets the Unity messages "OnClick",
// "OnPress", "OnDrag" and "OnDrop", unless isEnabled was set false. Handlers and their args are not serialized, as in Unity.
using System;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;
}

public class UIButton : UIButtonColor
{
	[NonSerialized] public OnClick onClick;
	[NonSerialized] public object onClickArg;
	[NonSerialized] public OnPress onPress;
	[NonSerialized] public object onPressArg;
	[NonSerialized] public OnDrag onDrag;
	[NonSerialized] public object onDragArg;
	[NonSerialized] public OnDrop onDrop;
	[NonSerialized] public object onDropArg;

	[SerializeField] bool mEnabled = true;

	// enabled by its collider, as the pointer reads it (a placeholder's is made on asking); one with none keeps the flag
	public bool isEnabled
	{
		get { Collider c = collider; return c == null ? mEnabled : c.enabled; }
		set
		{
			Collider c = collider;
			if (c != null)
				c.enabled = value;
			mEnabled = value;
			UpdateColor(value, true);
		}
	}

	// Tints the button's widget with its default colour, or grey when disabled.
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		// Unlike NGUI, which tweens to the colour unless immediate is set, this sets it at once
		// and ignores immediate.
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null)
			widget.color = shouldBeEnabled ? defaultColor : Color.grey;
	}

	void OnClick()
	{
		if (mEnabled && onClick != null)
			onClick(onClickArg);
	}

	void OnPress(bool isPressed)
	{
		if (mEnabled && onPress != null)
			onPress(onPressArg, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (mEnabled && onDrag != null)
			onDrag(onDragArg, delta);
	}

	void OnDrop(GameObject go)
	{
		if (mEnabled && onDrop != null)
			onDrop(onDropArg, go);
	}
}

public class UIButtonSound : MonoBehaviour
{
	public static float volume = 1f;
}
