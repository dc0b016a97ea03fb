using UnityEngine;
using System.Collections;

public class GUIInvadeInLevel : GUIGame
{
	public GameObject HudContainer;
	
	// Use this for initialization
	void Start ()
	{
		ArrayList param = new ArrayList();
		param.Add(HudContainer);
		// The level receives the HUD container before the load-finish event fires.
		MainProcedure.GetGameLevel().OnLoadUIFinish(param);

		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
