/*
 * Reads two amounts from int slots 0 and 1 and finishes only when both reach 50000.
 */
using System;

public class Task_87 : Task
{
	private int resourceGold;

	private int resourceJade;


	public Task_87 ()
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
		resourceGold = getInt(0); 
		resourceJade = getInt(1); 				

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
		// Both amounts must qualify. For example, 60000 and 49999 is still unfinished.
		return resourceGold >= 50000 && resourceJade >= 50000;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		// T0 ends with a tab and T1 ends with trailing spaces inside the color tags.
		notice = this.notice.Replace("[T0]", "[FFFF00]" + resourceGold + "/50000\t[-]");
		notice = notice.Replace("[T1]", "[FFFF00]" + resourceJade + "/50000   [-]");
		
		return notice;
	}
	
	public override void GoOn ()
	{
		GUISystem.Open("GUICopy");
	}
}
