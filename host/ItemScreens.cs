// The host: the items', shop's, payment's, gacha's, events' and PVP/event battles' screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeItemScreens()
	{
		// one pay button per Money row, the gifts bonus0..bonus7 of a VIP row, a turntable slot each 45 degrees, an award's
		// 3 entries (GUIEventAward.SetData's pos 0..2), a boss tip's 3 rewards, the world boss tab's 3 bosses, the harvest's
		// 2 trees and 8 extra picks (GUIResource.Awake)
		foreach (string field in new[] { "GUIPay.m_Money:8", "GUIPay.m_RMB:8", "GUIPay.m_Pay:8", "GUIVIP.m_RewardItems:8",
			"GUITurnTable.m_TurnPanels:8", "GUIEventAward.m_Items:3", "GUIEvent_PersonalBoss_Tip.m_Items:3",
			"GUIEvent_WorldBoss.m_Bosses:3", "GUIEvent._EventButtons:8", "GUIResource.m_ResA:2", "GUIResource.m_ResB:8" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		// a mall row is one button (GUIMall.cs:217 gives it ClickMall) whose collider covers it: its Buy (GUIMall.cs:79)
		// holds none, a tap on it is the row's
		foreach (GameObject row in Prefab("GUI/GUIMall").GetComponent<GUIMall>()._MallListModels)
			row.AddComponent<BoxCollider>();
		// the VIP screen's next cost is hidden with its bar at the top level
		GUIVIP vip = Prefab("GUI/GUIVIP").GetComponent<GUIVIP>();
		vip.m_NextCost.transform.parent = vip.m_NextLevelBar.transform;
		// its draggers drag the page's panel (a swipe turns the page: ChangePage); they lie side by side across the page,
		// 610 wide as ChangePage turns it
		for (int i = 0; i < vip.m_Draggers.Length; i++)
		{
			vip.m_Draggers[i].gameObject.AddComponent<UIDragPanelContents>().draggablePanel = vip.m_DragPanel;
			vip.m_Draggers[i].transform.localPosition = new Vector3(610f * (i + 0.5f) / vip.m_Draggers.Length - 305f, 0f, 0f);
		}
		// a bag page of 21 slots: it and each slot hold their index
		GameObject page = Prefab("GUI/GUIItemBag").GetComponent<GUIItemBag>()._BagItemModel;
		page.AddComponent<ExtendData>().intData = new int[1];
		for (int i = 0; i < 21; i++)
			page.transform.FindChild("GUIBag_" + i).gameObject.AddComponent<ExtendData>().intData = new int[1];
		// the item box's tip: its prefab is "GUITooltip_ItemBox" as the guides name the tips' prefabs (Task_10 finds its clone
		// "GUITooltip_ItemBox(Clone)"; the UI row and GDToolTip load it as GUIToolTip_ItemBox), its use button in its right part
		GUIToolTip_ItemBox boxTip = Prefab("GUI/GUIToolTip_ItemBox").GetComponent<GUIToolTip_ItemBox>();
		boxTip.name = "GUITooltip_ItemBox";
		boxTip.m_Use.name = "UseButton";
		boxTip.m_Use.transform.parent = boxTip.transform.Find("GUITipRight");
		// the hero's tip likewise "GUITooltip_Hero" (Task_17 finds its clone), its activate button in its info's actions
		GUIToolTip_Hero heroTip = Prefab("GUI/GUIToolTip_Hero").GetComponent<GUIToolTip_Hero>();
		heroTip.name = "GUITooltip_Hero";
		heroTip.m_Active.name = "ActiveAction";
		heroTip.m_Active.transform.parent = heroTip.transform.Find("GUITipInfo/Action");
		// the harvest screen's picks, each named by the pick ClickResource gives it (the jade and gold trees 0 and 5, the
		// extra picks 1-4 and 6-9) in a row of that name (Task_7 finds "GUIResourceInterface/GUIResource_List_0/GUIResource_List_0")
		GUIResource harvest = Prefab("GUI/GUIResource").GetComponent<GUIResource>();
		Transform[] picks = harvest.m_ResA.Concat(harvest.m_ResB).ToArray();
		int[] args = { 0, 5, 1, 2, 3, 4, 6, 7, 8, 9 };
		for (int i = 0; i < picks.Length; i++)
		{
			picks[i].name = "GUIResource_List_" + args[i];
			picks[i].parent = harvest.transform.Find("GUIResourceInterface/" + picks[i].name);
		}
		// the mall's 3 tabs lie in its buttons' row (Task_97 finds "GUIMall_Buttons/GUIWindow_ToMechanism")
		GUIMall mall = Prefab("GUI/GUIMall").GetComponent<GUIMall>();
		foreach (UIButton tab in new[] { mall.m_ToResource, mall.m_ToItem, mall.m_ToMechanism })
		{
			tab.name = tab.name.Replace("m_", "GUIWindow_");
			tab.transform.parent = mall.transform.Find("GUIMall_Buttons");
		}
		// the recruit screen shows its results in a list of its own
		GUIGacha_HeroList drawn = Prefab("GUI/GUIGacha").Find("GUIGacha_HeroList").GetComponent<GUIGacha_HeroList>();
		// a drawn card's tweens rest until played; its flash, hidden until the card flies in, fades its first child in (the
		// card appears: Apear) while its sprites grow (then Finish)
		drawn.m_MoveNew.enabled = drawn.m_ShowNew.enabled = drawn.m_MoveAll.enabled = false;
		Effect_Gacha_Flash flash = drawn.m_GachaFlash;
		flash.gameObject.SetActive(false);
		TweenAlpha fade = flash.transform.GetChild(0).gameObject.AddComponent<TweenAlpha>();
		fade.duration = 0.5f;
		fade.eventReceiver = flash.m_TweenSpritesScale.eventReceiver = flash.gameObject;
		fade.callWhenFinished = "Apear";
		flash.m_TweenSpritesScale.callWhenFinished = "Finish";
		// the events hub holds its tabs, hidden until chosen, one per switch 23..30 (sign-in, shake, energy, turntable,
		// daily tasks, personal boss, defence, world boss)
		Transform hub = Prefab("GUI/GUIEvent");
		hub.GetComponent<GUIEvent>()._EventItems = new GUIEvent_Base[] { Tab<GUIEvent_DailyReward>(hub, "GUIEvent_DailyReward"),
			Tab<GUIEvent_Shake>(hub, "GUIEvent_Shake"), Tab<GUIEvent_Energy>(hub, "GUIEvent_Energy"), Tab<GUIEvent_TurnTable>(hub, "GUIEvent_TurnTable"),
			Tab<GUIEvent_DailyTask>(hub, "GUIEvent_DailyTask"), Tab<GUIEvent_PersonalBoss>(hub, "GUIEvent_PersonalBoss"),
			Tab<GUIevent_Defend>(hub, "GUIEvent_Defend"), Tab<GUIEvent_WorldBoss>(hub, "GUIEvent_WorldBoss") };
		// the sign-in's total bar: a step from 0 to each day of the longest month (31, Sign_Reward's days) and one for each
		// of the 3 reward points passed on the way (RefreshTotalSign): 35
		hub.Find("GUIEvent_DailyReward").GetComponent<GUIEvent_DailyReward>().m_TotalSignBar.numberOfSteps = 35;
		// the shake's award holds its item in a holder of its own in the window, which Set hides when no item is won
		GUIEvent_Shake_Award shakeAward = Prefab("GUI/GUIEvent_Shake_Award").GetComponent<GUIEvent_Shake_Award>();
		shakeAward.m_Item.parent = shakeAward.m_TweenWindow.Find("GUIEvent_Shake_Award_Item");
		// the turntable's award window, hidden until a win; closed, it lets the wheel go on (its tween calls PopNext at either end)
		GUITurnTable table = Prefab("GUI/GUITurnTable").GetComponent<GUITurnTable>();
		table.m_Reward.gameObject.SetActive(false);
		table.m_Reward.m_ScaleWindow.eventReceiver = table.gameObject;
		table.m_Reward.m_ScaleWindow.callWhenFinished = "PopNext";
		// the wheel's tween rests until a spin plays it
		table.m_TweenAngle.enabled = false;
		// the reward centre: 5 tabs (the last the gift code); the reward list and the gift code each in a panel of its own
		Engine.PlaceholderArrayLengths["GUIRward.m_TypeSelect"] = 5;
		Engine.PlaceholderArrayLengths["GUIRward.m_TabIcon"] = 5;
		// screens whose prefab names differ from their classes
		GUIRward rewards = Prefab("GUI/GUIReward").GetComponent<GUIRward>();
		rewards.m_AwardListForm.parent = rewards._RewardListPanel.transform;
		rewards.m_ActivateInput.transform.parent = rewards._ActivatePanel.transform;
		rewards.m_ActivateButton.transform.parent = rewards._ActivatePanel.transform;
		// a battle's report: its resources and return in the report part, its reward cards (at rest) in the lucky part,
		// hidden until the report returns to it; the copy report's return in the copy part
		GUIBattleReport report = Prefab("GUI/GUIBattleReport").GetComponent<GUIBattleReport>();
		report.CopyReturn.transform.parent = report.CopyReport.transform;
		report.BattleLucky.SetActive(false);
		// its lucky part, named GUIBattleLucky, carries GUIInvadeLucky (its return leaves the report)
		report.BattleLucky.transform.Find("GUIBattleLucky").GetComponent<GUIInvadeLucky>();
		report.BattleReport.transform.Find("GUIReportResource").GetComponent<GUIReportResource>();
		report.BattleReport.transform.Find("ReportReturn").GetComponent<GUIReportReturn>();
		foreach (GameObject card in report.BattleLucky.transform.Find("GUIBattleLucky").GetComponent<GUIBattleLucky>().CardList)
			card.GetComponent<TweenRotation>().enabled = false;
		// the report part (hidden until GUIBattleReport.Start shows it for a battle) also holds the lost heroes and troops (a
		// row of the list for each: its template ArmBase, hidden, with its background, icon, level and name) and the items
		// got (ItemList/Item0..3, hidden until filled)
		report.BattleReport.SetActive(false);
		GUIReportLose lose = report.BattleReport.transform.Find("GUIReportLose").GetComponent<GUIReportLose>();
		lose.transform.Find("ArmList").GetComponent<UIDraggablePanel>();
		foreach (string part in new[] { "GUIWarrior_Background", "GUIWarrior_Icon" })
			lose.ArmBase.transform.Find(part).GetComponent<UISprite>();
		foreach (string part in new[] { "GUIWarrior_Level", "GUIWarrior_Name" })
			lose.ArmBase.transform.Find(part).GetComponent<UILabel>();
		lose.ArmBase.SetActive(false);
		Transform items = report.BattleReport.transform.Find("GUIReportItem");
		items.GetComponent<GUIReportItem>();
		for (int i = 0; i < 4; i++)
		{
			Transform item = items.Find("ItemList/Item" + i);
			item.GetComponent<UIButton>();
			item.Find("ItemQuality").GetComponent<UISprite>();
			item.Find("ItemIcon").GetComponent<UISprite>();
			item.Find("ItemName").GetComponent<UILabel>();
			item.Find("ItemNum").GetComponent<UILabel>();
			item.gameObject.SetActive(false);
		}
		// the defence level's screen: the battle bar (its bomb bar in a panel of its own), the shop it opens, the score
		// (its 3 reward rows); the bar's 4 arrange rows (a tapped cell's units) hidden until a cell shows them, the score's
		// buttons and reward rows until the score shows them
		Engine.PlaceholderArrayLengths["GUIDefendBattle.m_ArrangeUnits"] = 4;
		Engine.PlaceholderArrayLengths["GUIDefendScore.m_ItemList"] = 3;
		Transform defend = Prefab("GUI/GUIDefendInLevel");
		GUIDefendBattle battle = defend.Find("DefendBattle").GetComponent<GUIDefendBattle>();
		battle._ShopForm = defend.Find("DefendShop").gameObject;
		battle.m_BombContrainer.parent = defend.Find("DefendBattle/BombPanel");
		// the bar's preparation (start, shop; the troops' row) and fight (troops left, score, floor; the bombs) each in the
		// panel of the tween that SetTacticUI and SetFightUI fade, the fight's faded out until it begins
		FadedBy(battle._TacticTween, 1f, battle.m_BeginFight, battle.m_Shop);
		FadedBy(battle._WarriorTwwen, 1f, battle.m_WarriorContainer);
		FadedBy(battle._FightTween, 0f, battle._ArmNum, battle._DefendValue, battle._DefendLevel);
		FadedBy(battle._BombTween, 0f, battle.m_BombContrainer.parent);
		// the shop's 2 tabs: the arms (its arm, the template of one per arm type) and the 4 skills (each one's mark, the
		// chosen skill's cost, text and raise), hidden until its tab is chosen
		Engine.PlaceholderArrayLengths["GUIDefendShop.m_SkillList"] = 4;
		Engine.PlaceholderArrayLengths["GUIDefendShop.m_SkillSelect"] = 4;
		GUIDefendShop shop = defend.Find("DefendShop").GetComponent<GUIDefendShop>();
		shop.m_DefendArm.transform.parent = shop.m_ArmForm.transform;
		Under(shop.m_SkillForm.transform, shop.m_SkillList.Concat<Component>(shop.m_SkillSelect.Select(s => s.transform))
			.Concat(new Component[] { shop.m_SkillLevelUp, shop.m_LevelUpCost, shop.m_SkillContent }).ToArray());
		shop.m_SkillForm.SetActive(false);
		GUIDefendScore score = defend.Find("DefendScore").GetComponent<GUIDefendScore>();
		foreach (Transform row in battle.m_ArrangeUnits)
			row.gameObject.SetActive(false);
		foreach (Component part in new Component[] { score.m_Return, score.m_Next, score.m_NextLose }.Concat(score.m_ItemList))
			part.gameObject.SetActive(false);
		// the score form's parts in the panel of its tween, faded out until the score fades it in (DEFEND_OPEN_SCORE) and
		// again once the next floor's preparation begins (GAMELEVEL_DEFEND_STARTTACTIC)
		FadedBy(score.m_Tween, 0f, new Component[] { score.m_Exp, score.m_Friend, score.m_DefendScore, score.m_Time, score.m_Title,
			score.m_Return, score.m_Next, score.m_NextLose }.Concat(score.m_ItemList).ToArray());
		// the opponent's screen shows his 3 formations, a formation's details its 3 heroes; the PVP level's screen: its
		// battle bar (troops, countdown, speed, retreat; its bombs in a panel of their own) and the final skills' bar; the
		// bosses' screens the same, each bar's score form and its win and lose effects hidden; the event hero selector's
		// rows unmarked; the defence's shop hidden until its button opens it
		defend.Find("DefendShop").gameObject.SetActive(false);
		Engine.PlaceholderArrayLengths["GUIFindOpponet.m_ShowDefenceInfos"] = GDInvade.MaxInvadeNum;
		Engine.PlaceholderArrayLengths["GUIFindOpponet_Info.m_HeroNames"] = TacticInfo.MaxTacticHero;
		BattleBar<GUIOnBattle>("GUI/GUIInvadeInLevel");
		Engine.PlaceholderArrayLengths["OnBattleInPersonalBoss.m_NextMissionEffect"] = 2;
		Engine.PlaceholderArrayLengths["OnBattleInWorldBoss.m_NextMissionEffect"] = 2;
		OnBattleInPersonalBoss onPersonalBoss = BattleBar<OnBattleInPersonalBoss>("GUI/GUIPersonalBossInLevel");
		onPersonalBoss.m_ScoreForm.SetActive(false);
		foreach (GameObject effect in onPersonalBoss.m_NextMissionEffect)
			effect.SetActive(false);
		OnBattleInWorldBoss onWorldBoss = BattleBar<OnBattleInWorldBoss>("GUI/GUIWorldBossInLevel");
		onWorldBoss.m_ScoreForm.SetActive(false);
		foreach (GameObject effect in onWorldBoss.m_NextMissionEffect)
			effect.SetActive(false);
		Transform heroes = Prefab("GUI/GUIEvent_HeroSelector").GetComponent<GUIEvent_HeroSelector>().m_List;
		for (int i = 0; i < 9; i++)
			heroes.Find("HeroSelector_List_" + i + "/Hero_Select").gameObject.SetActive(false);
		// a battle report's loot cards lie face down as a loot box's do
		FaceDown(Prefab("GUI/GUIBattleReport").GetComponent<GUIBattleReport>().BattleLucky.transform.Find("GUIBattleLucky").GetComponent<GUIBattleLucky>());
	}

	static T Tab<T>(Transform hub, string name) where T : Component
	{
		Transform t = hub.Find(name);
		t.gameObject.SetActive(false);
		return t.GetComponent<T>();
	}
}
