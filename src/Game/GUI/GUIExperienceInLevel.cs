/*
 * When started, hands the level's five UI roots, in a fixed order, to the current game level, then
 * broadcasts GameLevel_UI_LoadFinish.
 */
using UnityEngine;
using System.Collections;

public class GUIExperienceInLevel : GUIGame {
	
	public GameObject Story;
	public GameObject HudContainer;
	public GameObject TextGuide;
	public GameObject ExSkill;
	public GameObject SelectBase;
	
	// Use this for initialization
	void Start () 
	{
		ArrayList udl = new ArrayList();
		udl.Add(Story);
		udl.Add(HudContainer);
		udl.Add(TextGuide);
		udl.Add(ExSkill);
		udl.Add(SelectBase);
		
		MainProcedure.GetGameLevel().OnLoadUIFinish(udl);		
		// This is pushed after OnLoadUIFinish, so listeners see the roots already handed over.
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
