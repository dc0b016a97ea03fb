/*
 * Raises GameLevel_UI_LoadFinish once on Start; Update does nothing.
 */
using UnityEngine;
public class GUIOtherTacticInLevel : GUIGame
{
    void Start()
    {
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");
    }
	void Update () 
    {
	}
}
