/*
 * Counts the task finished once stored flag 0 is set, re-checks submission on refresh, and GoOn
 * skips to GUIHero passing arguments 0 and 1.
 */
using UnityEngine;
using System.Collections;

public class Task_38:Task{

	public Task_38()
	{
	}

	protected override void BeginTask()
	{
	}

	protected override void onChangeState()
	{
	}

	protected override void onRefreshTask()
	{
		this.CheckSubmit();
	}

	protected override void onTickTask()
	{
	}

	protected override void EndTask()
	{
	}
	
	
	public override bool IsTaskFinish()
	{
		return getBool(0);
	}
	
	public override void GoOn()
	{
		ArrayList argv = new ArrayList(){0,1};
		GameData.SceneSkip.Skip("GUIHero",argv);
	}
}
