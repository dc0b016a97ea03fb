using UnityEngine;
using System.Collections;

public class GUIDefendInLevel : GUIGame {

    public GameObject HudContainer;

	// Use this for initialization
    void Start() {
        ArrayList ObjList = new ArrayList();
        ObjList.Add(HudContainer);
        MainProcedure.GetGameLevel().OnLoadUIFinish(ObjList);
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");
    }
	
	// Update is called once per frame
    void Update() {
	
	}
}
