// The host: the army's, the formations', the campaign's and the battles' screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeBattleScreens()
	{
		// a stage's score screen: its 4 parts (time, kills, destroyed, total); the copy report's 4 gains and 4 items
		foreach (string field in new[] { "GUIBattleScore.m_ScoreUnit:4", "GUIBattleScore.m_ScoreList:4", "GUIBattleScore.m_ScoreIcon:4",
			"GUIBattleScore.m_ScoreEffect:4", "GUICopyReport.m_Gain:4", "GUICopyReport.m_item:4", "GUICopyReport.m_itemQuality:4",
			"GUICopyReport.m_ItemTip:4", "GUICopyReport.m_ItemName:4" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		// the formations' screen: 3 formations, each a panel (the first "GUIEmbattle_Selector_InWall", Task_8) holding its
		// scene button in its icon panel (a formation not yet open hides its panel, the button's parent's parent)
		Engine.PlaceholderArrayLengths["GUIEmbattleSelector.m_SceneSelect"] = 3;
		Engine.PlaceholderArrayLengths["GUIEmbattleSelector.m_Powers"] = 3;
		Transform selector = Prefab("GUI/GUIEmbattleSelector");
		UIButton[] scenes = selector.GetComponent<GUIEmbattleSelector>().m_SceneSelect;
		for (int i = 0; i < scenes.Length; i++)
			scenes[i].transform.parent = selector.Find((i == 0 ? "GUIEmbattle_Selector_InWall" : "GUIEmbattle_Selector_" + i) + "/GUIembattle_Selector_Icon_Panel");
		// its caption, where the guide (Task_8) hangs its label
		selector.Find("GUIEmbattle_Caption");
		// each formation's panel holds its power and its 3 slots (main, 2 vice: GUIEmbattle_Slot_0..2); the hero list window,
		// hidden until a slot opens it, holds the list (its rows), the hero in the slot (his fall back) and the close button
		// (Task_8 finds "GUIEmbattle_Selector_InWall/GUIEmbattle_Slot_0" and
		// "GUIEmbattle_HeroListWindow/GUIEmbattle_Hero/GUIEmbattle_HeroList/GUIEmbattle_HeroList_0")
		GUIEmbattleSelector embattle = selector.GetComponent<GUIEmbattleSelector>();
		for (int i = 0; i < embattle.m_SlotLists.Length; i++)
		{
			embattle.m_SlotLists[i].transform.parent = scenes[i / 3].transform.parent.parent;
			embattle.m_SlotLists[i].name = "GUIEmbattle_Slot_" + i % 3;
		}
		for (int i = 0; i < embattle.m_Powers.Length; i++)
			embattle.m_Powers[i].transform.parent = scenes[i].transform.parent.parent;
		embattle.m_HeroListWindow.name = "GUIEmbattle_HeroListWindow";
		embattle.m_ListDragger.name = "GUIEmbattle_HeroList";
		embattle.m_ListDragger.transform.parent = embattle.m_HeroListWindow.transform.Find("GUIEmbattle_Hero");
		for (int i = 0; i < embattle.m_HeroLists.Length; i++)
		{
			embattle.m_HeroLists[i].transform.parent = embattle.m_ListDragger.transform;
			embattle.m_HeroLists[i].name = "GUIEmbattle_HeroList_" + i;
		}
		embattle.m_HeroBeSelected.transform.parent = embattle.m_HeroListWindow.transform;
		embattle.m_CloseList.transform.parent = embattle.m_HeroListWindow.transform;
		embattle.m_HeroListWindow.SetActive(false);
		// another player's formation scene holds the switch between his 3 formations
		Engine.PlaceholderArrayLengths["GUIOtherTactic.m_EmbattleList"] = 3;
		Prefab("GUI/GUIOtherTacticInLevel").Find("GUIOtherTactic").GetComponent<GUIOtherTactic>();
		// and his info bar (name, head, level, power); his cities' map one row per city (the City table's rows), as the campaign map's
		Prefab("GUI/GUIOtherTacticInLevel").Find("GUIOtherPlayerInfoBar").GetComponent<GUIOtherPlayerInfoBar>();
		Transform otherCities = Prefab("GUI/GUIOtherCity").GetComponent<GUIOtherCity>().m_CityList;
		int cities = DBCManager.getDBC("City").getRecordCount();
		for (int i = 0; i < cities; i++)
			otherCities.Find("GUICopy_City_" + i).GetComponent<UIButton>();
		// the campaign map: one row per city (the City table's rows), each one's mark hidden until chosen; the captured/lost
		// counts in a panel of their own (the map hides it while a city is chosen); a city's 3 stages (GDCity.cityCopys),
		// each one's mark hidden until chosen, and a stage's 3 bosses (the Copy table's dic_boss0..2); a chosen city's 2
		// information bars (its own, a lost one); a sweep's 2 modes (all the time, the time typed)
		Engine.PlaceholderArrayLengths["GUICopy.m_Stage"] = 3;
		Engine.PlaceholderArrayLengths["GUICopy.m_StageSelect"] = 3;
		Engine.PlaceholderArrayLengths["GUICopy.m_StageBackground"] = 3;
		Engine.PlaceholderArrayLengths["GUICopy.m_DescBoss"] = 3;
		Engine.PlaceholderArrayLengths["GUICopy.m_InfomationBar"] = 2;
		Engine.PlaceholderArrayLengths["GUIRush.m_ModeSelect"] = 2;
		Transform map = Prefab("GUI/GUICopy");
		GUICopy copy = map.GetComponent<GUICopy>();
		for (int i = 0; i < cities; i++)
			copy.m_CityList.Find("GUICopy_City_" + i + "/GUICopy_City_BeSelected").gameObject.SetActive(false);
		copy.m_GetCount.transform.parent = map.Find("GUICopy_Count");
		copy.m_LostCount.transform.parent = copy.m_GetCount.transform.parent;
		foreach (UISpriteAnimation mark in copy.m_StageSelect)
			mark.gameObject.SetActive(false);
		// a chosen city's bars (ShowBar), hidden until one is chosen: an own city's (its stages, stamina cost and start,
		// sweep), a lost city's (its taker; attack, bounty, ransom) and the description (the stage's gains, bosses and
		// items, each item's icon on its button)
		Under(copy.m_InfomationBar[0].transform, copy.m_Stage.Concat<Component>(copy.m_StageSelect).Concat(copy.m_StageBackground)
			.Concat(new Component[] { copy.m_StaminaCost, copy.m_InfoName }).ToArray());
		Under(copy.m_InfomationBar[1].transform, copy.m_InfoName1, copy.m_AtkAttack, copy.m_AtkWanted, copy.m_Ransom);
		Under(copy.m_DescriptionBar.transform, copy.m_DescBoss.Concat<Component>(copy.m_DescItems).Concat(copy.m_DescItemBKs).Concat(copy.m_DescItemNames)
			.Concat(new Component[] { copy.m_DescIcon, copy.m_DescName, copy.m_DescDesc, copy.m_DescGoldGet, copy.m_DescJadeGet,
			copy.m_DescResourceGain, copy.m_DescResourceIcon }).ToArray());
		for (int i = 0; i < copy.m_DescItemIcons.Length; i++)
			copy.m_DescItemIcons[i].transform.parent = copy.m_DescItems[i].transform;
		foreach (GameObject bar in copy.m_InfomationBar.Concat(new[] { copy.m_DescriptionBar }))
			bar.SetActive(false);
		// where the guides find them (Task_1, Task_4): the cities in the map at the lower layer's centre ("GUICopyLayerDowner/
		// GUICopy_Center/GUICopy_Map/GUICopy_CityList/GUICopy_City_0"), the bars at the upper layer's bottom ("GUICopyLayerUpper/
		// GUICopy_Bottom/GUICopy_InfomationBar_0"), the first two stages the camp's and the gate's, each stage holding its mark
		// ("GUICopy_City_AtkCamp/Select"); the start and the sweep at its bottom right ("GUICopyLayerUpper/GUICopy_ButtomRight/
		// GUICopy_StartBattle"), hidden until a chosen stage can be fought (SwitchTweenState shows them)
		copy.m_Map.name = "GUICopy_Map";
		copy.m_Map.parent = map.Find("GUICopyLayerDowner/GUICopy_Center");
		copy.m_CityList.name = "GUICopy_CityList";
		copy.m_CityList.parent = copy.m_Map;
		for (int i = 0; i < copy.m_InfomationBar.Length; i++)
		{
			copy.m_InfomationBar[i].name = "GUICopy_InfomationBar_" + i;
			copy.m_InfomationBar[i].transform.parent = map.Find("GUICopyLayerUpper/GUICopy_Bottom");
		}
		copy.m_Stage[0].name = "GUICopy_City_AtkCamp";
		copy.m_Stage[1].name = "GUICopy_City_AtkGate";
		for (int i = 0; i < copy.m_Stage.Length; i++)
		{
			copy.m_StageSelect[i].name = "Select";
			copy.m_StageSelect[i].transform.parent = copy.m_Stage[i].transform;
		}
		Under(map.Find("GUICopyLayerUpper/GUICopy_ButtomRight"), copy.m_StartBattle, copy.m_Rush);
		copy.m_StartBattle.name = "GUICopy_StartBattle";
		copy.m_StartBattle.gameObject.SetActive(false);
		copy.m_Rush.gameObject.SetActive(false);
		// a sweep's reward row (a hidden template; each reward a copy of it): its caption fades in, and when it has the
		// next reward follows (the tween calls PopNext on the screen, GUIRush sets it as its receiver)
		GUIRush rush = Prefab("GUI/GUIRush").GetComponent<GUIRush>();
		rush._RushRewardModel.transform.Find("GUIRush_Reward_Caption").GetComponent<TweenAlpha>().callWhenFinished = "PopNext";
		rush._RushRewardModel.SetActive(false);
		// the battle preparation holds the friends' support window (the path Task_9 finds), hidden until the list comes
		GUIFriendSupport support = Prefab("GUI/GUIBattle").Find("GUIBattle_FriendSupport").GetComponent<GUIFriendSupport>();
		support.m_Window.name = "GUIBattle_FriendSupport_Window";
		support.m_HeroList.parent = support.m_Window.transform;
		support.m_HeroList.name = "GUIBattle_FriendSupport_HeroList";
		// the window holds its confirm (the path Task_9 finds) and close buttons
		support.m_Comfirm.transform.parent = support.m_Window.transform;
		support.m_Comfirm.name = "GUIBattle_FriendSupport_Comfirm";
		support.m_Close.transform.parent = support.m_Window.transform;
		support.m_Window.SetActive(false);
		// the battle preparation: its heroes' rows in the dragged list of its view (the guides' Task_1, Task_4 "GUIBattle_HeroList_View/
		// GUIBattle_HeroList/GUIHeroList_0"; RefreshHeroList drags the rows' parent), its action among its buttons
		// ("GUIBattle_Buttons/GUIBattle_Action")
		GUIBattle battle = Prefab("GUI/GUIBattle").GetComponent<GUIBattle>();
		Transform heroes = Prefab("GUI/GUIBattle").Find("GUIBattle_HeroList_View/GUIBattle_HeroList");
		for (int i = 0; i < battle.m_HeroList.Length; i++)
		{
			battle.m_HeroList[i].name = "GUIHeroList_" + i;
			battle.m_HeroList[i].transform.parent = heroes;
		}
		battle.m_BattleAction.name = "GUIBattle_Action";
		battle.m_BattleAction.transform.parent = Prefab("GUI/GUIBattle").Find("GUIBattle_Buttons");
		// a stage's screen: the troops' bar (its bombs in a panel of their own), the final skills' bar, and the score form
		// holding the score, hidden until the score comes; the battle report holds the stage's report, shown in its copy form
		OnBattleInCopy onBattle = BattleBar<OnBattleInCopy>("GUI/GUICopyInLevel");
		onBattle.m_ScoreForm.transform.Find("GUIBattleScore").GetComponent<GUIBattleScore>();
		onBattle.m_ScoreForm.SetActive(false);
		GameObject copyReport = Prefab("GUI/GUIBattleReport").GetComponent<GUIBattleReport>().CopyReport;
		copyReport.transform.Find("GUICopyReport").GetComponent<GUICopyReport>();
		copyReport.SetActive(false);
		// its item buttons are hidden until each item comes in its turn (GUICopyReport.Update shows them)
		foreach (UIButton tip in copyReport.transform.Find("GUICopyReport").GetComponent<GUICopyReport>().m_ItemTip)
			tip.gameObject.SetActive(false);
		// the bounties: 5 tabs (revenge, suppress, revolt, mine, all: ToInterface's 0..4), each list in the fading panel its
		// tab shows (the 3 kinds' lists, mine, all), hidden until its tab is chosen
		Engine.PlaceholderArrayLengths["GUIWanted.m_ToInterface"] = 5;
		Engine.PlaceholderArrayLengths["GUIWanted.m_Lists"] = 3;
		GUIWanted wanted = Prefab("GUI/GUIWanted").GetComponent<GUIWanted>();
		TweenAlpha[] panels = { wanted.m_AlphaRevenge, wanted.m_AlphaSuppress, wanted.m_AlphaRevolt, wanted.m_AlphaMine, wanted.m_AlphaAll };
		UIDraggablePanel[] lists = wanted.m_Lists.Concat(new[] { wanted.m_ListMine, wanted.m_ListAll }).ToArray();
		for (int i = 0; i < panels.Length; i++)
		{
			Under(panels[i], lists[i]);
			panels[i].gameObject.SetActive(false);
		}
		// the copy editor's scene: a copy's 3 formations (SwitchTactic 0..2) and a cell's 4 arrange rows
		Engine.PlaceholderArrayLengths["Editor_Copy._TacticButton"] = 3;
		Engine.PlaceholderArrayLengths["Editor_Copy._ArrangeButton"] = 4;
	}
	// a level's screen: its troops' bar (its bombs in a panel of their own) and the final skills' bar
	static T BattleBar<T>(string screen) where T : GUIUnitSelectBase
	{
		Transform level = Prefab(screen);
		T bar = level.Find(typeof(T).Name).GetComponent<T>();
		bar.m_BombContrainer.parent = bar.transform.Find("BombPanel");
		level.Find("GUIExSkill").GetComponent<GUIExSkill>();
		return bar;
	}
}
