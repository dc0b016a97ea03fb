using System.Collections;

public class Task_6 : Task
{
	public Task_6()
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
		CheckSubmit();
	}

	protected override void onTickTask()
	{
	}

	protected override void EndTask()
	{
	}

	public override bool IsTaskFinish()
	{
		// getBool runs on each call, and no field holds its result.
		return getBool(0);
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList param = new ArrayList { 0, 2 };
		GameData.SceneSkip.Skip("GUICopy", param);		
	}
}
