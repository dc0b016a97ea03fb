using UnityEngine;
using System.Collections;

public class GUIWorldBossInLevel : GUIGame
{
    public GameObject HudContainer = null;

	// Use this for initialization
    void Start () 
    {
        ArrayList args = new ArrayList();
        args.Add(HudContainer);
        MainProcedure.GetGameLevel().OnLoadUIFinish(args);
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
