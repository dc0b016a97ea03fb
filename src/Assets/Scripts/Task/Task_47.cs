using System.Collections;

public class Task_47 : Task
{
	private int finishIndex;

	public Task_47()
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
		// finishIndex is refreshed before CheckSubmit, so the check and a later GetNotice use the
		// same value; 250, for example, shows as "250/500".
		finishIndex = getShort(0);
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
		return finishIndex >= 500;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + finishIndex.ToString() + "/500[-]");
		return text;
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList param = new ArrayList { 6, 0 };
		GameData.SceneSkip.Skip("GUICopy", param);		
	}
}
