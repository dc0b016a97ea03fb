/*
 * Holds one instance of each event handler and the arguments handed to event screens. Each Open
 * method stores its arguments in a field and then opens the named GUI, so that screen reads the
 * field when it opens. Initialize resets the world boss and shake state, reloads the boss tables
 * and clears every stored argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GDEvent : GDBase
{
	public Event_Energy Energy = new Event_Energy();
	public Event_Shake Shake = new Event_Shake();
	public Event_PersonalBoss PersonalBoss = new Event_PersonalBoss();
	public Event_WorldBoss WorldBoss = new Event_WorldBoss();
	public Event_DailyReward DailyReward = new Event_DailyReward();
	public Event_DailyTask DailyTask = new Event_DailyTask();

	public int lastInterface = 0;

	public string[] awardData;
	
	public Item[] awardItem;

	public ArrayList dailyRewardArgs;

	public ArrayList heroSelectorArgs;

	public int personalBossID;

	public ArrayList shakeRewardArgs;

	public override void Initialize()
	{
		// Clear empties the rank list and lock flags, and initialize then reloads the table and
		// resets rank and selection.
		WorldBoss.Clear();
		Shake.Clear();

		PersonalBoss.initialize();
		WorldBoss.initialize();
		
		lastInterface = 0;

		awardData = null;
		
		awardItem = null;

		dailyRewardArgs = null;

		heroSelectorArgs = null;

		personalBossID = 0;

		shakeRewardArgs = null;
	}

	/// <summary>
	/// Both overloads open the same screen but fill different fields, leaving the other field as it
	/// was.
	/// </summary>
	public void OpenAward(string[] data)
	{
		awardData = data;
		GUISystem.Open("GUIEventAward");
	}

	public void OpenAward(Item[] item)
	{
		awardItem = item;
		GUISystem.Open("GUIEventAward");
	}

	public void OpenDailyDesc(Item item, int index, bool canGet)
	{
		dailyRewardArgs = new ArrayList() {item, index, canGet};
		GUISystem.Open("GUIDailyReward_ItemDesc");
	}

	public void OpenHeroSelector(int mode, int bid, int maxhero, List<int> heroList)
	{
		heroSelectorArgs = new ArrayList() {mode, bid, maxhero, heroList};
		GUISystem.Open("GUIEvent_HeroSelector");
	}

	public void OpenPersonalBossTip(int bid)
	{
		personalBossID = bid;
		GUISystem.Open("GUIEvent_PersonalBoss_Tip");
	}

	public void OpenShakeReward(int jade, Item item)
	{
		shakeRewardArgs = new ArrayList() {jade, item};
		GUISystem.Open("GUIEvent_Shake_Award");
	}
}
