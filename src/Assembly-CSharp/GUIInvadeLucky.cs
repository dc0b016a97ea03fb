using UnityEngine;

public class GUIInvadeLucky : GUIBattleLucky
{
	
	// Use this for initialization
	void Start () {
		// Unity calls these methods on this class, so each forwards to base explicitly.
		base.Start();
	}

	void OnEnable()
	{
		base.OnEnable();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}
	
	protected override void ReturnLucky(object arg)
	{
		GUISystem.Return();
	}
}
