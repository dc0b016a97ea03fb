using System.Collections;

public class Task_88 : Task
{
	public Task_88 ()
	{
	}
	
	protected override void BeginTask ()
	{
	}

	protected override void onChangeState ()
	{
	}
	
	protected override void onRefreshTask ()
	{		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}

	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish ()
	{
		return getBool(0);
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode = (int)BattleMode.BATTLEMODE_IRB_ENDLESS;
		
		ArrayList options = new ArrayList();
		{
			options.Add((byte)CopyMap.COPY_CITY_11);
			options.Add((byte)2);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
