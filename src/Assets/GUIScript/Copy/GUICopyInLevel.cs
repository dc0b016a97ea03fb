using System.Collections;
using UnityEngine;

public class GUICopyInLevel : GUIGame
{
    public GameObject Story;
    public GameObject HudContainer;

	// Use this for initialization
	void Start () 
    {
        ArrayList paramlist = new ArrayList();
        paramlist.Add(Story);
        paramlist.Add(HudContainer);

        MainProcedure.GetGameLevel().OnLoadUIFinish(paramlist);
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}

    // Update is called once per frame
    void Update()
    {
	}
}
