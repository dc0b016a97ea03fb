/// <summary>
/// Reads a level byte from slot 0 on each refresh and finishes once it reaches at least 30. The
/// notice shows progress such as "[FFFF00]12/30[-]", and GoOn opens GUICopy.
/// </summary>
public class Task_58 : Task
{
	private int level;

	public Task_58()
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
		level = getByte(0);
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
		return level >= 30;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + level.ToString() + "/30[-]");
		return text;
	}

	public override void GoOn()
	{
		GUISystem.Open("GUICopy");
	}
}
