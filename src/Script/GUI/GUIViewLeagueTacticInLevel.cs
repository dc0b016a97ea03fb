using UnityEngine;

public class GUIViewLeagueTacticInLevel : GUIGame
{
	public GameObject ReturnButton;
	
	// Use this for initialization
	void Start ()
	{
		ReturnButton.GetComponent<UIButton>().onClick = Return;
		System.Collections.ArrayList ar = new System.Collections.ArrayList();
		ar.Add(ReturnButton);
		MainProcedure.GetGameLevel().OnLoadUIFinish(ar);
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void Return(object arg)
	{
		GUISystem.Return();
	}
}
