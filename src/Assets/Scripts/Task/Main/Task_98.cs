/*
 * Finishes when boolean slot 0 is true. onRefreshTask stores the slot and calls CheckSubmit,
 * GetNotice returns the notice text unchanged since there is no count to fill in, and GoOn opens
 * GUIHero with arguments 0 and 4.
 */
using UnityEngine;
using System.Collections;


public class Task_98 :  Task
{
	
	/*
	 * Values
	 */

	private bool isfinish = false;
	
	/*
	 * Constructor/Destructor
	 */	

	public Task_98 ()
	{
	}
	
	/*
	 * Methods
	 */

	protected override void BeginTask ()
	{
	}
	
	protected override void onChangeState()
	{
	}
	
	protected override void onRefreshTask ()
	{			
		isfinish = getBool(0);							
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish()
	{
		return isfinish;
	}
	

	public override string GetNotice()
	{
		return notice;
	}

	// Jump
	public override void GoOn ()
	{
		
		ArrayList list = new ArrayList();
		list.Add(0);
		list.Add(4);
		GameData.SceneSkip.Skip("GUIHero",list);		
	}
	
	
}
