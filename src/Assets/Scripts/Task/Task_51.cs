using System.Collections;

public class Task_51 : Task
{
	private int city2;

	public Task_51()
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
		city2 = getBool(0) ? 1 : 0;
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
		return city2 >= 1;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + city2.ToString() + "/1[-]");
		return text;
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList param = new ArrayList { 6, 1 };
		// The pair is handed to the scene skip unchanged; only the first value differs from the
		// neighbouring 6, 0 and 6, 2.
		GameData.SceneSkip.Skip("GUICopy", param);		
	}
}
