/*
 * Finishes only when both shorts, gold from slot 0 and jade from slot 1, reach 20000. GoOn sets
 * match battle mode and opens GUIBattle.
 */
using System;
using UnityEngine;

public class Task_39:Task{
	private int gold;
	private int jade;

	public Task_39()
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
		gold = getShort(0);
		jade = getShort(1);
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
		// Both amounts must reach 20000; 19999 gold with 30000 jade is still unfinished.
		return gold >= 20000 && jade >= 20000;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		// [T0] is filled with the gold count and [T1] with the jade count, each shown against
		// 20000.
		name = notice.Replace("[T0]","[FFFF00]" + gold.ToString() + "/20000[-]");
		name = name.Replace("[T1]","[FFFF00]" + jade.ToString() + "/20000[-]");
		return name;
	}
	
	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeMatch;
		GUISystem.Open("GUIBattle");
	}
}
