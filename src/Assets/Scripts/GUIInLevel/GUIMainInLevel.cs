/*
 * Signals through EventSystem that the in-level UI has finished loading.
 */
using UnityEngine;

public class GUIMainInLevel : GUIGame
{
	void Start()
	{
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}

	void Update()
	{
	}
}
