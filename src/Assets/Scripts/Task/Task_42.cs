using System.Collections;

public class Task_42 : Task
{
	private int finishIndex;

	public Task_42()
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
		return finishIndex >= 3;
	}

	public override string GetNotice()
	{
		// With finishIndex at 2, the "[T0]" marker becomes "2/3" inside the tag. At 3,
		// IsTaskFinish returns true.
		string text = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/3[-]");
		return text;
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList param = new ArrayList { 5, 2 };
		GameData.SceneSkip.Skip("GUICopy", param);		
	}
}
