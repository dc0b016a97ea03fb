/*
 * Callback signatures for input events, playback and load completion, and named events carrying
 * argument lists.
 */
using System.Collections;
using UnityEngine;

public delegate void OnEndPlayOnce(object arg);

public delegate void OnClick(object arg);

public delegate void OnHover(object arg, bool isHover);

public delegate void OnPress(object arg, bool isPress);

public delegate void OnDrag(object arg, Vector2 vec2);

public delegate void OnDrop(object arg, GameObject obj);

public delegate void MessageDelegate();

public delegate void EndLoad();

/// <summary>
/// ArrayList is non-generic, so a receiver must cast each element from object.
/// </summary>
public delegate void OnFinish(ArrayList args);

public delegate void EventDelegate(string evtStr, ArrayList args);
