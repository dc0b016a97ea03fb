/*
 * Finishes when the value read from byte slot 0, kept as a hero level, reaches 9. The notice shows
 * it against 9, and GoOn opens the GUIHeroList layer.
 */
using System;
using UnityEngine;

public class Task_300:Task{

	private int heroLevel;

	public Task_300()
	{
	}

	protected override void BeginTask()
	{
	}

	protected override void onChangeState()
	{
	}

	protected override void onTickTask()
	{
	}

	protected override void onRefreshTask()
	{
		// Stored before CheckSubmit so the submit check sees the new level.
		heroLevel = getByte(0);
		this.CheckSubmit();
	}

	protected override void EndTask()
	{
	}
	
	
	public override bool IsTaskFinish()
	{
		return heroLevel >= 9;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		name = notice.Replace("[T0]","[FFFF00]" + heroLevel + "/9[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GUISystem.Open("GUIHeroList");
	}
}
