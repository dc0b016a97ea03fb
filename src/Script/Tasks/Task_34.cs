/*
 * Caches four stored flags on each refresh, counts the task finished only when all four are set,
 * and reports how many are set in the notice text.
 */
using System;
using UnityEngine;

public class Task_34:Task{

	private bool item0;
	private bool item1;
	private bool item2;
	private bool item3;

	public Task_34()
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
		// The flags are cached first so the finish check inside CheckSubmit sees current values.
		this.CheckSubmit();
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
		int size = 0;
		size += item0 ? 1 : 0;
		size += item1 ? 1 : 0;
		size += item2 ? 1 : 0;
		size += item3 ? 1 : 0;
		string name = string.Empty;
		// Replaces [T0] with the set count inside the tags, e.g. three set gives "[FFFF00]3/4[-]".
		name = notice.Replace("[T0]","[FFFF00]" + size + "/4[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GUISystem.Open("GUICopy");
	}
}
