/// <summary>
/// Tracks four flags read from slots 0 to 3 on each refresh, and the task finishes only when all
/// four are set. The notice shows how many are set; with item0 and item2 set, [T0] becomes
/// "[FFFF00]2/4[-]". GoOn opens GUICopy.
/// </summary>
public class Task_52 : Task
{
	private bool item0;
	private bool item1;
	private bool item2;
	private bool item3;

	public Task_52()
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
		item0 = getBool(0);
		item1 = getBool(1);
		item2 = getBool(2);
		item3 = getBool(3);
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
		return item0 && item1 && item2 && item3;
	}

	public override string GetNotice()
	{
		int count = 0;
		count += item0 ? 1 : 0;
		count += item1 ? 1 : 0;
		count += item2 ? 1 : 0;
		count += item3 ? 1 : 0;
		string text = notice.Replace("[T0]", "[FFFF00]" + count + "/4[-]");
		return text;
	}

	public override void GoOn()
	{
		GUISystem.Open("GUICopy");
	}
}
