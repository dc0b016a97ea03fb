/*
 * Finishes when flag slot 0 is true, reading it fresh on each IsTaskFinish call. GoOn sets copy
 * battle mode and skips to GUICopy with options 11 and 2.
 */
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
		// There is no cached field, so refresh only triggers CheckSubmit.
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
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList options = new ArrayList();
		{
			options.Add(11);
			options.Add(2);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
