/*
 * On Start it hands HudContainer, in a list, to the current game level's OnLoadUIFinish, then
 * raises GameLevel_UI_LoadFinish.
 */
using UnityEngine;
using System.Collections;

public class GUIPersonalBossInLevel : GUIGame
{
    public GameObject HudContainer;
	void Start () 
    {
        ArrayList objsList = new ArrayList();
        objsList.Add(HudContainer);
        MainProcedure.GetGameLevel().OnLoadUIFinish(objsList);
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}
	
	void Update () 
    {
	}
}
