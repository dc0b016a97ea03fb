// The host: the main city's, the heroes' and the guide's screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeCityScreens()
	{
		// the main city's scene holds its buildings and its music, each city its ground (see MainCityScene, CityGround)
		Engine.AddSceneRoot("Main", "MainCityScene", typeof(MainCityScene));
		Engine.AddSceneRoot("Main", "MusicControl", typeof(MusicControl));
		for (int id = 0; id < 10; id++)
			Engine.AddSceneRoot("City_" + id, "Ground", typeof(CityGround));
		// the counts a placeholder cannot know: the hero screen's 6 tabs, a hero's 4 skills (_HeroSkillInfo.avalidSkillNum),
		// the 4 ways of fostering (Foster table) and their costs, the 4 aptitudes fostered (now and new), a hero's 6 war
		// souls; the promotion window's 11 attributes and its 4 items needed (SetHero); combining's 4 aptitudes rebuilt, the
		// 2 shares of an inheritance (each its notice and cost); the settings' 7 buttons (ToInterface 0-6)
		foreach (string field in new[] { "GUIHero.m_ToInterface:6", "GUISkill.m_Skills:4", "GUIDevelop.m_DevelopSelect:4", "GUIDevelop.m_Cost:4",
			"GUIDevelop.m_AptitudeCurrent:4", "GUIDevelop.m_AptitudeNew:4", "GUIWarriorSoul.m_Slots:6", "GUIHeroList_GradeUp.m_Attributes:11",
			"GUIHeroList_GradeUp.m_ItemNeeds:4", "GUIHeroList_GradeUp.m_ItemNeedsNum:4", "GUIHeroList_GradeUp.m_ItemNeedsButton:4",
			"GUIHeroList_GradeUp.m_ItemNeedBKs:4", "GUICombine.m_Attributes:4", "GUICombine.m_AttributeBars:4",
			"GUICombine.m_InheritLevel:2", "GUICombine.m_InheritNotice:2", "GUICombine.m_CostInherit:2", "GUIConfiguration.m_ToInterface:7" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		// the main city's screen holds the player's info bar, the system notices' icons and the buff icons (reduced
		// revenue: safe time, anti-addiction; hidden until they apply)
		Transform city = Prefab("GUI/GUIMainInLevel");
		city.Find("GUIPlayerInfoBar").GetComponent<GUIPlayerInfoBar>();
		city.Find("GUISysNotice").GetComponent<GUISysNotice>();
		GUIBuff buff = city.Find("GUIBuff").GetComponent<GUIBuff>();
		for (int i = 0; i < GUIBuff.MaxBuff; i++)
		{
			buff.m_Buffs[i] = buff.transform.Find("m_Buffs_" + i).GetComponent<UIButton>();
			buff.m_Buffs[i].gameObject.SetActive(false);
		}
		// the new function's notice (GUINewSystem), hidden until a notice's icon shows it (GUISysNotice.cs:110); the icon of
		// each UI_Limit system (ids 0-36 as GDGUISwitch names them) flies to the bar's button that CheckGUISwich shows for it
		// (GUINewSystem.cs:41): 19 the battle button, 22 the mail's, 34 the defence info's. A system with no button of its
		// own flies to the button of the screen that holds it: the hero's tabs (1-3, 5) to the heroes', combining's (7-9)
		// to combining's, the heroes' bag (12) to the bag's, the events (23-30) to the events', the sweep (35, GUICopy) to
		// the campaign's
		GUINewSystem newSystem = city.Find("GUISysNotice").GetComponent<GUISysNotice>().m_NewSystem;
		foreach (Transform blank in newSystem.m_SysButtons)
			UnityEngine.Object.Destroy(blank.gameObject);
		GUIMain bar = city.Find("GUIMainBar").GetComponent<GUIMain>();
		UIButton[] b = bar.m_SystemButton;
		newSystem.m_SysButtons = new[] { b[0], b[0], b[0], b[0], b[4], b[0], b[1], b[1], b[1], b[1], b[6], b[7], b[7], b[5], b[19],
			b[10], b[17], b[13], b[14], bar.m_Battle, b[2], b[3], bar.m_Mail, b[14], b[14], b[14], b[14], b[14], b[14], b[14], b[14],
			b[15], b[16], b[18], bar.m_ShowDefenceInfo, b[16], b[8] }.Select(s => s.transform).ToArray();
		newSystem.gameObject.SetActive(false);
		// the defence quick view (GUIMainSlider: a row per formation, each holding the parts _EmbattleInfo finds) and its
		// hide button slide with m_DefenceTween into the bar's clipped panel and out of it (at rest); each of the show and
		// hide buttons holds its own collider (m_ShowDefenceCollider, m_HideDefenceCollider, the hide one off at rest)
		Engine.PlaceholderArrayLengths["GUIMainSlider.m_EmbattleList"] = 3;
		Transform defence = bar.m_DefenceTween.transform;
		defence.parent = bar.transform.Find("GUIMain_Deffence");
		defence.parent.gameObject.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 400, 480);
		bar.m_DefenceTween.to = Vector3.zero;
		bar.m_DefenceTween.duration = 0.2f;
		bar.m_DefenceTween.enabled = false;
		defence.GetComponent<GUIMainSlider>();
		bar.m_HideDefenceInfo.transform.parent = defence;
		defence.localPosition = bar.m_DefenceTween.from = new Vector3(-400, 0, 0);
		UnityEngine.Object.Destroy(bar.m_ShowDefenceCollider.gameObject);
		UnityEngine.Object.Destroy(bar.m_HideDefenceCollider.gameObject);
		bar.m_ShowDefenceCollider = bar.m_ShowDefenceInfo.gameObject.AddComponent<BoxCollider>();
		bar.m_HideDefenceCollider = bar.m_HideDefenceInfo.gameObject.AddComponent<BoxCollider>();
		bar.m_HideDefenceCollider.enabled = false;
		// the tips' shortcuts: 8 (GUIAdvice.ToInterface 0-7)
		Engine.PlaceholderArrayLengths["GUIAdvice.m_Buttons"] = 8;
		// the notices' roll: its label rolls through the clipped panel, as wide as the screen (800: the UI is 800 x 480,
		// GUIHud), from the panel's right edge, in a font of 24 (a line of the chat's 30 high input)
		GUINotice notice = Prefab("GUI/GUINotice").GetComponent<GUINotice>();
		notice._Panel.clipRange = new Vector4(0, 0, 800, 30);
		notice._RollNotice.transform.parent = notice._Panel.transform;
		notice._RollNotice.transform.localPosition = new Vector3(400, 0, 0);
		notice._RollNotice.transform.localScale = new Vector3(24, 24, 1);
		// the power effect's increment fades in and out and rises
		GameObject increment = Prefab("GUI/Effect_Power").GetComponent<Effect_Power>().m_Increment;
		increment.AddComponent<TweenAlpha>();
		increment.AddComponent<TweenAlpha>();
		increment.AddComponent<TweenPosition>();
		// the guide's text (GUITextGuide: its text "Panel/Label" as Task.GenTextGuide sets it, its close "Mask_right" as
		// Task_8 and Task_22 find it) and the guide's label (LabelGuide: its "Label", Task_8)
		Prefab("GUI/GUITextGuide").Find("Panel/Label").GetComponent<UILabel>();
		Prefab("GUI/GUITextGuide").Find("Mask_right").GetComponent<UIButton>();
		Prefab("GUI/LabelGuide").Find("Label").GetComponent<UILabel>();
		// the guide's arrow (GUIGuide) is saved hidden: a guide shows the one it points with (Task.ShowGuideIcon; Task_5, Task_7)
		Prefab("GUI/GUIGuide").gameObject.SetActive(false);
		// the hero screen: the heroes (numbered, 240 apart, as it scrolls to them) lie in the centring list of the scrolled
		// panel; each tab's tween sits on its panel (skill, training, foster, souls, tactics, attributes), the first one
		// shown; the skill's item cost sits in a box of its own, the tactics' learn and level-up buttons too (one of the two
		// boxes shows)
		GUIHero hero = Prefab("GUI/GUIHero").GetComponent<GUIHero>();
		hero.m_HeroDragCenter.transform.parent = hero.m_HeroListPanel.transform;
		for (int i = 0; i < hero.m_HeroList.Length; i++)
		{
			hero.m_HeroList[i].parent = hero.m_HeroDragCenter.transform;
			hero.m_HeroList[i].localPosition = new Vector3(240 * i, 0, 0);
			HoldIndex(hero.m_HeroList[i].gameObject, i, false);
		}
		Component[] tabs = { hero.m_GUISkill, hero.m_GUITrain, hero.m_GUIDevelop, hero.m_GUISoul, hero.m_GUITactics, hero.m_GUIHeroAttribute };
		for (int i = 0; i < tabs.Length; i++)
		{
			hero.m_TweenInterface[i] = tabs[i].gameObject.AddComponent<TweenAlpha>();
			tabs[i].gameObject.SetActive(i == 0);
		}
		Transform cost = hero.m_GUISkill.transform.Find("GUISkill_ItemCost");
		hero.m_GUISkill.m_CostItemIcon.transform.parent = cost;
		hero.m_GUISkill.m_CostItemNum.transform.parent = cost;
		foreach (UIButton button in new[] { hero.m_GUITactics.m_Learn, hero.m_GUITactics.m_LevelUp })
			button.transform.parent = hero.m_GUITactics.transform.Find(button.name + "_Box");
		// each skill's button is its row of the skill list (GUISkill_<i>: icon, mark, level)
		for (int i = 0; i < hero.m_GUISkill.m_Skills.Length; i++)
		{
			hero.m_GUISkill.m_Skills[i].name = "GUISkill_" + i;
			hero.m_GUISkill.m_Skills[i].transform.parent = hero.m_GUISkill.m_SkillList;
		}
		// where the guides find its parts (Task_0, Task_12): the tabs on its right, the skill's first ("GUIHero_Right/
		// GUIHero_0_Skill") with its list ("GUISKill_SkillList/GUISkill_0") and its level-up ("GUISKill_Info/GUISKill_Need/
		// GUISKill_LevelUp"); the tabs' switches on its back image, the skill's first ("GUIHero_BackImage/GUIHero_Switches/
		// GUIHero_Switch_1_Skill")
		Under(hero.transform.Find("GUIHero_Right"), tabs);
		hero.m_GUISkill.name = "GUIHero_0_Skill";
		hero.m_GUISkill.m_SkillList.name = "GUISKill_SkillList";
		hero.m_GUISkill.m_SkillLevelUp.name = "GUISKill_LevelUp";
		hero.m_GUISkill.m_SkillLevelUp.transform.parent = hero.m_GUISkill.transform.Find("GUISKill_Info/GUISKill_Need");
		Under(hero.transform.Find("GUIHero_BackImage/GUIHero_Switches"), hero.m_ToInterface);
		hero.m_ToInterface[0].name = "GUIHero_Switch_1_Skill";
		// the hero list: its rows in the scrolled view of its list, as the guides find the first (Task_0 "GUIHeroList/
		// GUIHeroList_View/GUIHeroList_HeroList_0"), its hero bag's button on its right (Task_17 "GUIHeroList_Right/
		// GUIHeroList_ToHeroBag")
		GUIHeroList heroList = Prefab("GUI/GUIHeroList").GetComponent<GUIHeroList>();
		heroList.m_ListPanel.name = "GUIHeroList_View";
		heroList.m_ListPanel.transform.parent = heroList.transform.Find("GUIHeroList");
		for (int i = 0; i < heroList.m_HeroLists.Length; i++)
		{
			heroList.m_HeroLists[i].name = "GUIHeroList_HeroList_" + i;
			heroList.m_HeroLists[i].transform.parent = heroList.m_ListPanel.transform;
		}
		heroList.m_ToHeroBag.name = "GUIHeroList_ToHeroBag";
		heroList.m_ToHeroBag.transform.parent = heroList.transform.Find("GUIHeroList_Right");
		// the fuse-all rank is chosen among the souls' 5 qualities (SelectRank), the first one chosen
		UIPopupList rank = hero.m_GUISoul.m_RankSelector;
		rank.items.AddRange(Enumerable.Range(0, 5).Select(i => Dic.get("soul_quality_" + i)));
		rank.selection = rank.items[0];
		// the promotion window (GUIHero_GradeUp): each needed item's button sits on its icon (an item not needed hides both)
		GUIHeroList_GradeUp gradeUp = Prefab("GUI/GUIHero_GradeUp").GetComponent<GUIHeroList_GradeUp>();
		for (int i = 0; i < gradeUp.m_ItemNeedsButton.Length; i++)
			gradeUp.m_ItemNeedsButton[i].transform.parent = gradeUp.m_ItemNeeds[i].transform;
		// the slots of the bags and of the heroes hold their index and whether they lie in the bag
		for (int i = 0; i < hero.m_GUISoul.m_Slots.Length; i++)
			HoldIndex(hero.m_GUISoul.m_Slots[i], i, false);
		GUIHeroBag heroBag = Prefab("GUI/GUIHeroBag").GetComponent<GUIHeroBag>();
		for (int i = 0; i < heroBag.m_Slots.Length; i++)
			HoldIndex(heroBag.m_Slots[i], i, false);
		foreach (Transform page in new[] { Prefab("GUI/GUIBag"), Prefab("GUI/GUIBagSoul"), heroBag._HeroBagModel.transform })
		{
			HoldIndex(page.gameObject, 0, true);
			for (int i = 0; i < 15; i++)
				HoldIndex(page.Find("GUIBag_" + i).gameObject, 0, true);
		}
		GUIWarriorSkill skill = Prefab("GUI/GUIWarriorSkill").GetComponent<GUIWarriorSkill>();
		foreach (GameObject slots in skill.m_HeroList)
			for (int j = 0; j < 4; j++)
				HoldIndex(slots.transform.Find("GUIEquipSlot_" + j).gameObject, j, false);
		// combining: the list's heroes go into the slots, the first of each row the main hero's; the tweens still until played
		GUICombine combine = Prefab("GUI/GUICombine").GetComponent<GUICombine>();
		HoldIndex(combine._CombineListModel, 0, true);
		foreach (Transform[] slots in new[] { combine.m_CombineSlots, combine.m_RebuildSlots, combine.m_InheritSlots })
			slots[0].name = "GUICombine_HeroList_0";
		// the inheritance's two notices, with the shares the first way gives (level 0; the second gives 100: SelectInheritLevel)
		combine.m_InheritNotice[0].text = "Level passed on: 80%";
		combine.m_InheritNotice[1].text = "Growth passed on: 50%";
		combine.m_TweenCombine = StillTween(combine.m_AlphaCombine.transform.Find("m_TweenCombine"));
		combine.m_TweenRebuild = StillTween(combine.m_AlphaRebuild.transform.Find("m_TweenRebuild"));
		combine.m_TweenInherit = StillTween(combine.m_AlphaInherit.transform.Find("m_TweenInherit"));
		// each way (combine, rebuild, inherit) its slots, button, costs and effect in the panel its fade shows (ToCombine,
		// ToRebuild, ToInherit) and hides at the end (DisableSelf); combining shown at start
		Under(combine.m_AlphaCombine, combine.m_CombineSlots);
		Under(combine.m_AlphaCombine, combine.m_Combine, combine.m_CostCombine, combine.m_PersentCombine, combine.m_CostCombineIcon, combine.m_Rolling);
		Under(combine.m_AlphaRebuild, combine.m_RebuildSlots);
		Under(combine.m_AlphaRebuild, combine.m_Attributes);
		Under(combine.m_AlphaRebuild, combine.m_AttributeBars);
		Under(combine.m_AlphaRebuild, combine.m_Rebuild, combine.m_AutoPutInRebuild, combine.m_CostRebuild, combine.m_CostRebuildIcon, combine.m_EffectRebuild);
		Under(combine.m_AlphaInherit, combine.m_InheritSlots);
		Under(combine.m_AlphaInherit, combine.m_InheritLevel);
		Under(combine.m_AlphaInherit, combine.m_InheritNotice);
		Under(combine.m_AlphaInherit, combine.m_CostInherit);
		Under(combine.m_AlphaInherit, combine.m_Inherit, combine.m_EffectInherit);
		combine.m_AlphaRebuild.gameObject.SetActive(false);
		combine.m_AlphaInherit.gameObject.SetActive(false);
		// its caption with its background, where the guide (Task_22 "GUICombine_Caption/Background") hangs its text
		combine.m_Caption.name = "GUICombine_Caption";
		combine.m_Caption.transform.Find("Background").GetComponent<UISprite>();
		// the gacha's draws in a row of buttons, as the guide (Task_16 "GUIGacha_Buttons/GUIGacha_FriendOnce") finds the friends' one
		GUIGacha gacha = Prefab("GUI/GUIGacha").GetComponent<GUIGacha>();
		Under(gacha.transform.Find("GUIGacha_Buttons"), gacha.GachaOnce, gacha.GachaTen, gacha.GachaFriendOnce, gacha.GachaFriendTen);
		gacha.GachaFriendOnce.name = "GUIGacha_FriendOnce";
		// the army screen: its 3 tabs' buttons on its page (GUIBackBorder/GUIArmy_Page/GUIWindow_To..., each its Background
		// sprite, ToProduce and the guides' tabs); produce, disband and research panels in its centre (as Task_3 and Task_5 find
		// them, the finish-all and level-up buttons by name), each faded by the one tween of its tab (GUIArmy switches tabs
		// only by them: a faded panel, alpha 0, shows nothing), produce shown at start
		foreach (string field in new[] { "GUIArmy.m_Produce:1", "GUIArmy.m_Disband:1", "GUIArmy.m_Research:1" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		GUIArmy army = Prefab("GUI/GUIArmy").GetComponent<GUIArmy>();
		UIButton[] toTabs = { army.m_ToProduce, army.m_ToDisband, army.m_ToResearch };
		Component[] panels = { army.m_Army, army.m_ArmyManager, army.m_ArmyResearch };
		TweenAlpha[][] fades = { army.m_Produce, army.m_Disband, army.m_Research };
		string[] names = { "Produce", "Disband", "Research" };
		for (int i = 0; i < names.Length; i++)
		{
			toTabs[i].name = "GUIWindow_To" + names[i];
			toTabs[i].transform.parent = army.transform.Find("GUIBackBorder/GUIArmy_Page");
			toTabs[i].transform.Find("Background").GetComponent<UISprite>();
			panels[i].name = "GUIArmy_" + names[i];
			panels[i].transform.parent = army.transform.Find("GUIArmy_Center");
			panels[i].gameObject.AddComponent<UIPanel>().alpha = i == 0 ? 1f : 0f;
			fades[i][0] = panels[i].gameObject.AddComponent<TweenAlpha>();
			fades[i][0].from = 0f;
			fades[i][0].duration = 0.2f;
		}
		army.m_Army.m_FinishAll.name = "GUIArmy_FinishAll";
		army.m_ArmyResearch.m_LevelUp.name = "LevelUp";
	}

	static void HoldIndex(GameObject obj, int index, bool inBag)
	{
		ExtendData data = obj.GetComponent<ExtendData>();
		data.intData = new[] { index };
		data.boolData = new[] { inBag };
	}

	static UITweener[] StillTween(Transform obj)
	{
		UITweener tween = obj.gameObject.AddComponent<TweenScale>();
		tween.enabled = false;
		return new[] { tween };
	}
}

// The main city's scene as Unity holds it: its camera follows nothing (the empty slot a placeholder filled); the buildings
// MainProOperate names stand in a row on the ground around the point the camera looks at, each a box collider on layer 17.
public class MainCityScene : MonoBehaviour
{
	void Awake()
	{
		Pro_Main city = (Pro_Main)FindObjectOfType(typeof(Pro_Main));
		city.m_Camera.GetComponent<CameraMain>().m_Target = null;
		string[] buildings = { "ActivityPro", "ArmPro", "RankPro", "RewardPro", "BattlePro", "SoulPro", "ChallengePro", "CombinePro",
			"GachaPro", "ResourcePro" };
		for (int i = 0; i < buildings.Length; i++)
		{
			Transform building = city.m_ProOperate.transform.FindChild(buildings[i]);
			building.position = new Vector3(i * 2 - 9, 0f, 0f);
			building.gameObject.layer = 17;
			building.gameObject.AddComponent<BoxCollider>();
		}
	}
}

// A city's ground (City_<id>, loaded into the main city): a collider on layer 8 the camera is dragged over, within the
// city's ranges.
public class CityGround : MonoBehaviour
{
	void Awake()
	{
		City city = (City)FindObjectOfType(typeof(City));
		city.rangeX = new Vector2(-20f, 20f);
		city.rangeZ = new Vector2(-20f, 20f);
		gameObject.layer = 8;
		gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 0f, 40f);
	}
}
