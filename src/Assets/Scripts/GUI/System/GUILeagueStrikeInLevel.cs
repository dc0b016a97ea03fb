using UnityEngine;
using System.Collections;

public class GUILeagueStrikeInLevel : GUIGame {
	public GameObject HudContainer;
	// Use this for initialization
	void Start () {
		ArrayList list = new ArrayList();
		list.Add(HudContainer);
		MainProcedure.GetGameLevel().OnLoadUIFinish(list);
		
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
