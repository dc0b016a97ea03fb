using UnityEngine;

public class GUILeagueTacticInLevel : GUIGame {
	// Use this for initialization
	void Start ()
	{
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
