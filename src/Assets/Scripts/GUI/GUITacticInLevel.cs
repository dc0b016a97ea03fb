/// <summary>
/// On start, announces that the in-level UI has finished loading.
/// </summary>
public class GUITacticInLevel : GUIGame
{
	private void Start()
	{
		EventSystem.PushEvent("GameLevel_UI_LoadFinish");
	}

	private void Update()
	{
	}
}
