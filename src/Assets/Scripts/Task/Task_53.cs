/// <summary>
/// Reads a level byte from slot 0 on each refresh and finishes once it reaches at least 27. The
/// notice shows progress such as "[FFFF00]12/27[-]", and GoOn opens GUICopy.
/// </summary>
public class Task_53 : Task
{
	private int level;

	public Task_53()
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
		return level >= 27;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + level.ToString() + "/27[-]");
		return text;
	}

	public override void GoOn()
	{
		GUISystem.Open("GUICopy");
	}
}
