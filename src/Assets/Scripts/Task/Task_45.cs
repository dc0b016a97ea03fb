using System.Collections;

public class Task_45 : Task
{
	private int finishIndex;

	public Task_45()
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
		finishIndex = getByte(0);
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
		// Any nonzero byte counts as done, so a value of 4 still finishes the task.
		return finishIndex >= 1;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/1[-]");
		return text;
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList param = new ArrayList { 6, 2 };
		GameData.SceneSkip.Skip("GUICopy", param);		
	}
}
