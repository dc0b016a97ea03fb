/*
 * Story step that toggles the story panel on play and on stop, and on play starts the current game
 * level when one exists.
 */
using UnityEngine;

public class Story_Game : Story_Base 
{
	private GameLevel _Level;
	public TweenAlpha _StoryPanel;

	protected override void onCreate()
	{

	}

	protected override void onPlay()
	{
		_StoryPanel.Toggle();

		_Level = MainProcedure.GetGameLevel();

		// With no level the panel still toggles, but no game starts.
		if(_Level == null)
		{
			return;
		}

		_Level.StartGame();
	}

	public override void onTick()
	{
		
	}

	protected override void onStop()
	{
		_StoryPanel.Toggle();
	}
}
