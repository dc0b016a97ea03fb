// Jobs J13-J22 (heroes): the game's screens and GameData against the server stand-in on loopback.
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class HeroJobsTests : SignedInTests
{
	public HeroJobsTests()
	{
		m_FirstTrain = 2;	// 2 training points spent on the first training item
	}

	// the player's fields these tests set go back to none (the next player's screens read them)
	public override void Dispose()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 0, GDUserInfo.IDX_nHeroCard, 0, GDUserInfo.IDX_nItemSoul, 0, GDUserInfo.IDX_nItemEquip, 0,
			GDUserInfo.IDX_gold, 0, GDUserInfo.IDX_jade, 0, GDUserInfo.IDX_soulexp, 0);
		base.Dispose();
	}

	// the hero in slot 0 of the reply, as ResSelfHeroData reads it
	void HeroData(int slot, int sid, int level)
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt(ActionHeroData.OP_HERO, 8);
		evt.putInt(slot, 8);
		evt.putInt(1, 1);
		PutHero(evt, sid, level);
		Send(evt);
	}

	[Fact]
	public void J13_HeroListShowsTheHeroesAndLevelsOneUp()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 4, GDUserInfo.IDX_gold, 5000);
		HeroList(701, 3, 702, 40);	// a level past 31: its row in the level table, the rest of the hero read
		GameObject list = Open("GUIHeroList");
		Assert.Equal("3", Label(list, "GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0/GUIHeroPanel/GUIHeroList_Level/GUIHeroList_Level"));
		Assert.Equal("40", Label(list, "GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_1/GUIHeroPanel/GUIHeroList_Level/GUIHeroList_Level"));

		GameDriver.Click(HostMain.PathOf(list.transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_1/GUIHeroPanel/GUIHeroLIst_Rankup")));	// its own tap, not its row's
		// The level-up waits for its confirmation. Without MessageOK no request goes out.
		GameData.Message.MessageOK();
		GameServerStub.Request req = WaitFor(Protocol.CW_HERO, GDUnit.OP_LEVEL_UP);
		Assert.Equal(702, req.Event.getInt(GDUnit.Bit_ServerID));
		m_Combat = 1200;	// the power rises by 200: the power effect shows "+200", the rest of the hero is read
		HeroData(1, 702, 41);
		Effect_Power power = (Effect_Power)UnityEngine.Object.FindObjectOfType(typeof(Effect_Power));
		Assert.Equal(new[] { "UI_effect_shuzi2", "UI_effect_shuzi+" }, new[] { power.m_Plus[2].spriteName, power.m_Plus[3].spriteName });
		Assert.Equal(41, GameData.Unit.GetSelfHeroInfoBySlot(1).level);

		// the second hero opened: the hero screen scrolls to it and shows it
		Click(list.transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_1"));
		// Twenty 0.1 s steps give the scroll two seconds of game time.
		Engine.Run(20, 0.1f);
		Assert.Equal("41", GUISystem.getCurrentLayer().GetComponent<GUIHero>().m_HeroLevel.text);
		NoErrors();
	}

	[Fact]
	public void J14_AHeroAtTheEndOfAGradeIsPromoted()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 4, GDUserInfo.IDX_gold, 10);
		HeroList(701, 9, 702, 5);
		GameObject list = Open("GUIHeroList");
		GameDriver.Click(HostMain.PathOf(list.transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0/GUIHeroPanel/GUIHeroLIst_Rankup")));	// its own tap, not its row's
		GUIHeroList_GradeUp gradeUp = (GUIHeroList_GradeUp)UnityEngine.Object.FindObjectOfType(typeof(GUIHeroList_GradeUp));
		Assert.EndsWith("5", gradeUp.m_Attributes[0].text);	// force after the promotion (Grade table)
		Assert.StartsWith("[FF0000]", gradeUp.m_CostGold.text);	// 10 gold is not enough: shown in red
		// 4 places for the items needed: the grade's 2 shown with their buttons, the others hidden
		Assert.Equal(4, gradeUp.m_ItemNeedsButton.Length);
		Assert.Equal(new[] { true, true, false, false }, gradeUp.m_ItemNeedsButton.Select(b => OnScreen(b)));

		Click(gradeUp.m_GradeUp);
		Assert.Equal(701, WaitFor(Protocol.CW_HERO, GDUnit.OP_GRADE_UP).Event.getInt(GDUnit.Bit_ServerID));
		HeroData(0, 701, 10);
		Assert.Equal(10, GameData.Unit.GetSelfHeroInfoBySlot(0).level);
		NoErrors();
	}

	// the hero screen (GDUnit.SelectHero, as the hero list opens it) on one of its tabs
	GUIHero HeroTab(int tab)
	{
		// There is gold and jade enough for every tab's actions.
		UserInfo(GDUserInfo.IDX_nHeroActived, 4, GDUserInfo.IDX_gold, 5000, GDUserInfo.IDX_jade, 500);
		HeroList(701, 3, 702, 5);
		Click(Open("GUIHeroList").transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0"));
		GUIHero hero = GUISystem.getCurrentLayer().GetComponent<GUIHero>();
		Engine.Run(20, 0.1f);	// the centring list picks the first hero
		NoErrors();
		Click(hero.m_ToInterface[tab]);
		Engine.Run(15, 0.1f);	// the tab's panel shown, the first one faded out
		Component[] panels = { hero.m_GUISkill, hero.m_GUITrain, hero.m_GUIDevelop, hero.m_GUISoul, hero.m_GUITactics, hero.m_GUIHeroAttribute };
		// The panels follow the tab order: 0 skill, 1 train, 2 develop, 3 soul, 4 tactics, 5
		// attribute. Exactly the chosen one must be active.
		Assert.Equal(new[] { tab }, Enumerable.Range(0, panels.Length).Where(i => panels[i].gameObject.activeSelf));
		return hero;
	}

	[Fact]
	public void J17_TrainingPointsAreSpentThroughTheItemsTipAndResetOnlyWhenSomeAreSpent()
	{
		GUITrain train = HeroTab(1).m_GUITrain;
		Click(train.m_GiftContainer.FindChild("GUITrain_GiftTree_0"));	// level 2 opens at hero level 10: not yet
		Assert.False(((GUIToolTip_Train)UnityEngine.Object.FindObjectOfType(typeof(GUIToolTip_Train))).m_Train.isEnabled);
		Transform item = train.m_GiftContainer.FindChild("GUITrain_GiftTree_1");	// level 0 of 5, open from hero level 1
		// An empty child path clicks the item itself.
		Click(item.gameObject, "");
		GUIToolTip_Train tip = (GUIToolTip_Train)UnityEngine.Object.FindObjectOfType(typeof(GUIToolTip_Train));
		Assert.Equal("0/5", tip.m_Level.text);
		Click(tip.m_Train);
		NetEvent req = Request(Protocol.CW_TRAIN, GDTrain.OP_TRAIN);
		// The hero id goes in 32 bits, then the item index in 8 bits.
		Assert.Equal(new[] { 701, 1 }, new[] { req.getInt(32), req.getInt(8) });
		Reply(Protocol.WC_TRAIN_RES, e =>
		{
			Ok(e, GDTrain.OP_TRAIN);
			e.putInt(701, 32);
			// The reply carries the item (7 bits), its new level (4 bits) and the points left (9
			// bits). Here that is 1, 1 and 9, as the labels below show.
			e.putInt(1, 7);
			e.putInt(1, 4);
			e.putInt(9, 9);
		});
		Assert.Equal("1/5", item.FindChild("GUITrain_Gift_Level").GetComponent<UILabel>().text);
		Assert.Equal("9", train.m_Potential.text);

		Click(train.m_ResetPotential);
		GameData.Message.MessageOK();
		Assert.Equal(701, WaitFor(Protocol.CW_TRAIN, GDTrain.OP_RESET).Event.getInt(32));
		NetEvent res = new NetEvent(Protocol.WC_TRAIN_RES);
		res.putInt(GDTrain.OP_RESET, 8);
		res.putInt(1, 1);
		res.putInt(701, 32);
		// The points after the reset go in 9 bits, then every training level as 4 zero bits.
		res.putInt(12, 9);
		for (int i = 0; i < HeroInfo.MaxTrainNum; i++)
			res.putInt(0, 4);
		Send(res);
		Assert.Equal("12", train.m_Potential.text);

		// Only requests after this index count. Null after 200 shows the disabled button sent
		// nothing.
		int sent = m_Server.Requests.Length;
		Click(train.m_ResetPotential);	// nothing spent now: the button is off, nothing goes
		Assert.Null(WaitFor(Protocol.CW_TRAIN, GDTrain.OP_RESET, 200, sent));
		NoErrors();
	}

	[Fact]
	public void J15_ASkillIsLevelledAFailureIsToldAndTheSkillsAreReset()
	{
		GUISkill skill = HeroTab(0).m_GUISkill;
		Assert.Equal(4, skill.m_Skills.Length);	// a hero's 4 skills
		Click(skill.m_Skills[2]);
		Click(skill.m_SkillLevelUp);
		NetEvent up = WaitFor(Protocol.CW_HERO, GDUnit.OP_SKILL_LEVEL_UP).Event;
		// The skill index goes in 4 bits: the third skill is 2.
		Assert.Equal(new[] { 701, 2 }, new[] { up.getInt(GDUnit.Bit_ServerID), up.getInt(4) });
		NetEvent res = new NetEvent(Protocol.WC_HERO_RES);
		res.putInt(ActionHeroData.OP_SKILL_LEVEL_UP, 8);
		res.putInt(0, 1);
		// The fail bit is followed by a 10-bit message id. The text checked below is that row's
		// desc from the Message table, through Dic.
		res.putInt(9, 10);	// refused: the server's message
		Send(res);
		Assert.Equal(Dic.get(DBCManager.getDBC("Message").findValue("desc", "id", "9").strVal()), GameData.Message.getMessage());

		Click(skill.m_Reset);
		GameData.Message.MessageOK();
		Assert.Equal(701, WaitFor(Protocol.CW_HERO, GDUnit.OP_SKILL_RESET).Event.getInt(GDUnit.Bit_ServerID));
		NoErrors();
	}

	// WC_HERO_RES foster / keep: hero 701's new growth
	void Foster(int op, params int[] growth)
	{
		NetEvent res = new NetEvent(Protocol.WC_HERO_RES);
		res.putInt(op, 8);
		res.putInt(1, 1);
		res.putInt(701, GDUnit.Bit_ServerID);
		foreach (int g in growth)
			res.putInt(g, 16);
		Send(res);
	}

	[Fact]
	public void J16_AHeroIsFosteredAndTheResultKept()
	{
		GUIDevelop develop = HeroTab(2).m_GUIDevelop;
		Click(develop.m_DevelopSelect[1]);
		Click(develop.m_Again);
		NetEvent again = WaitFor(Protocol.CW_HERO, GDUnit.OP_FOSTER).Event;
		Assert.Equal(new[] { 701, 1 }, new[] { again.getInt(GDUnit.Bit_ServerID), again.getInt(GDUnit.Bit_HeroFoster) });
		Foster(ActionHeroData.OP_FOSTER, 12, 4, 5, 6);
		Assert.EndsWith("[00FF00]12[-]", develop.m_AptitudeNew[0].text);	// better than the 10 it has: green
		Assert.EndsWith("[FF0000]4[-]", develop.m_AptitudeNew[1].text);		// worse: red
		Assert.Equal(4, develop.m_AptitudeNew.Length);

		Click(develop.m_Save);
		Assert.Equal(701, WaitFor(Protocol.CW_HERO, GDUnit.OP_FOSTER_OK).Event.getInt(GDUnit.Bit_ServerID));
		Foster(ActionHeroData.OP_FOSTER_OK, 12, 4, 5, 6);
		Assert.Equal(12, GameData.Unit.GetSelfHeroInfoByID(701).forceEx);
		Assert.EndsWith("[00FF00]+12[-]", develop.m_AptitudeCurrent[0].text);
		NoErrors();
	}

	[Fact]
	public void J18_AHeroLearnsATacticAndLevelsIt()
	{
		GUITactics tactics = HeroTab(4).m_GUITactics;
		Click(tactics.m_SwitchState);	// from the learned tactics (none) to those to learn
		Click(tactics.m_TacticsList[2]);
		Click(tactics.m_Learn);
		NetEvent learn = WaitFor(Protocol.CW_HERO, GDUnit.OP_FORMATION_OPEN).Event;
		Assert.Equal(new[] { 701, 2 }, new[] { learn.getInt(GDUnit.Bit_ServerID), learn.getInt(4) });
		NetEvent res = new NetEvent(Protocol.WC_HERO_RES);
		res.putInt(ActionHeroData.OP_FORMATION_OPEN, 8);
		res.putInt(701, 32);
		// These are the tactic index and its new level, 4 bits each.
		res.putInt(2, 4);
		res.putInt(1, 4);
		Send(res);
		Assert.Equal(1, GameData.Unit.GetSelfHeroInfoByID(701).tacticLevel[2]);

		Click(tactics.m_SwitchState);	// to the learned tactics
		// Only tactic 2 is learned, so it is the first row of the learned list.
		Assert.EndsWith("Lv.1", tactics.m_TacticsList[0].Find("GUIEmbattle_Tactics_Name").GetComponent<UILabel>().text);
		Click(tactics.m_TacticsList[0]);
		Click(tactics.m_LevelUp);
		NetEvent up = WaitFor(Protocol.CW_HERO, GDUnit.OP_TACTIC_LEVEL_UP).Event;
		Assert.Equal(new[] { 701, 2 }, new[] { up.getInt(GDUnit.Bit_ServerID), up.getInt(4) });
		NoErrors();
	}

	// WC_HERO_RES activate / to card / sort: the slots moved (and the hero data when it comes to an active slot)
	void HeroMoved(int op, int from, int to, int sid = 0)
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt(op, 8);
		// OP_SORT's reply starts with a 16-bit field where the other ops have the success bit.
		if (op == ActionHeroData.OP_SORT)
			evt.putInt(2, 16);
		else
			evt.putInt(1, 1);
		evt.putInt(from, 8);
		evt.putInt(to, 8);
		// A sid of 0 writes no hero, as when a hero leaves for the bag.
		if (sid != 0)
			PutHero(evt, sid, 4);
		Send(evt);
	}

	// a hero or item held (half a second: the drag starts) and dropped on another slot or the bag, by the host's drag
	static void Drag(GameObject from, GameObject to)
	{
		GameDriver.Drag(HostMain.PathOf(from.transform), HostMain.PathOf(to.transform));
		Pump(() => false, 3);
	}

	static string Level(Transform slot)
	{
		return slot.FindChild("GUIBag_Suffix").GetComponent<UILabel>().text;
	}

	[Fact]
	public void J19_ACardIsActivatedAHeroTurnedIntoACardTheBagSortedAndEnlarged()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 2, GDUserInfo.IDX_nHeroCard, 15, GDUserInfo.IDX_level, 5);
		HeroList(701, 3);
		GameObject list = Open("GUIHeroList");
		int sent = m_Server.Requests.Length;
		Click(list.GetComponent<GUIHeroList>().m_ToHeroBag);
		Pump(() => false, 3);
		GUIHeroBag bag = GUISystem.getCurrentLayer().GetComponent<GUIHeroBag>();
		// Opening the bag asks for the card list. Its 1-bit field is 0.
		Assert.Equal(0, WaitFor(Protocol.CW_HERO, GDUnit.OP_LIST, 5000, sent).Event.getInt(1));
		HeroCards(801, 4, 802, 7);
		// Page 0, index 1 is the second card, 802 at level 7.
		Assert.Equal("Lv.7", Level(bag.GetCurrentPageItemTrans(0, 1)));
		Assert.Equal("2/15", bag.m_BagNum.text);
		Tap(bag.GetCurrentPageItemTrans(0, 1).gameObject);	// a card tapped: its tip
		GUIToolTip_Hero tip = (GUIToolTip_Hero)UnityEngine.Object.FindObjectOfType(typeof(GUIToolTip_Hero));
		Assert.Equal("Lv.7", tip.m_Level.text);
		Click(tip.m_Close.gameObject, "");

		// the first card dragged onto the free active slot
		Drag(bag.GetCurrentPageItemTrans(0, 0).gameObject, bag.m_Slots[1]);
		Assert.Equal(0, Request(Protocol.CW_HERO, GDUnit.OP_ACTIVE).getInt(8));
		// In the reply, bag positions start at slot 9. The first card, index 0 in the request,
		// moves from 9 to active slot 1.
		HeroMoved(ActionHeroData.OP_ACTIVE, 9, 1, 801);
		Assert.Equal("Lv.4", Level(bag.m_Slots[1].transform));
		// The moved card leaves an empty icon at its bag place.
		Assert.False(Shown(bag, 0));
		Assert.Equal("1/15", bag.m_BagNum.text);

		// the hero of the first slot dropped on the bag: a card again
		Drag(bag.m_Slots[0], bag.m_DropBag.gameObject);
		Assert.Equal(0, Request(Protocol.CW_HERO, GDUnit.OP_TO_CARD).getInt(8));
		HeroMoved(ActionHeroData.OP_TO_CARD, 0, 9);
		Assert.Equal("Lv.3", Level(bag.GetCurrentPageItemTrans(0, 0)));

		Click(bag.m_Sort);
		Request(Protocol.CW_HERO, GDUnit.OP_SORT);
		// Slots 9 and 10 trade places, so the level 7 card comes first.
		HeroMoved(ActionHeroData.OP_SORT, 9, 10);
		Assert.Equal("Lv.7", Level(bag.GetCurrentPageItemTrans(0, 0)));
		Assert.Equal("Lv.3", Level(bag.GetCurrentPageItemTrans(0, 1)));

		// a locked slot of the next page: five more cards for the price the player agrees to
		Click(bag.GetCurrentPageItemTrans(1, 0));
		GameData.Message.MessageOK();
		Request(Protocol.CW_LIMIT, 5);	// op 5: the hero cards
		UserInfo(GDUserInfo.IDX_nHeroCard, 20);
		Assert.Equal("2/20", bag.m_BagNum.text);
		NoErrors();
	}

	// WC_HERO_RES combine, rebuild or inherit: done
	void Done(int op)
	{
		// This overload builds the reply with its op and success bit, but does not send it. The
		// caller adds fields and sends.
		NetEvent evt = Reply(Protocol.WC_HERO_RES, op, 1);
		if (op == ActionHeroData.OP_COMBINE)
			evt.putInt(1, 1);	// it succeeded
		Send(evt);
		Engine.Run(15, 0.1f);
	}

	static bool Shown(Transform slot)
	{
		return slot.FindChild("GUICombine_Level").gameObject.activeSelf;
	}

	[Fact]
	public void J20_HeroesAreCombinedRebuiltAndInherited()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 2, GDUserInfo.IDX_nHeroCard, 15, GDUserInfo.IDX_gold, 5000);
		HeroList(701, 3);
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_SystemButton[1]);
		Pump(() => false, 3);
		GUICombine combine = GUISystem.getCurrentLayer().GetComponent<GUICombine>();
		Request(Protocol.CW_HERO, GDUnit.OP_SORT);
		HeroCards(801, 4, 802, 4, 803, 4, 804, 4, 805, 5);
		Transform list = combine.m_HeroListDragger.transform;
		Assert.Equal(new[] { true, false, false }, Modes(combine));

		// the main hero put in, four cards of its kind and quality fill the other slots
		Drag(Item(list, "_CombineListModel", 5).gameObject, combine.m_CombineSlots[0].gameObject);
		Click(combine.m_Combine);
		NetEvent req = Request(Protocol.CW_HERO, GDUnit.OP_COMBINE);
		// The main hero is at slot 13, and the four cards are at slots 9 to 12.
		Assert.Equal(new[] { 13, 9, 10, 11, 12 }, new[] { req.getInt(8), req.getInt(8), req.getInt(8), req.getInt(8), req.getInt(8) });
		Done(ActionHeroData.OP_COMBINE);
		Assert.True(combine.m_Rolling.gameObject.activeSelf);
		Assert.False(Shown(combine.m_CombineSlots[1]));

		// rebuilt with a card of its kind (put in at once); the hero's new data shows when the effect ends
		Click(combine.m_ToRebuild);
		Drag(Item(list, "_CombineListModel", 1).gameObject, combine.m_RebuildSlots[0].gameObject);
		Click(combine.m_Rebuild);
		req = Request(Protocol.CW_HERO, GDUnit.OP_RESPAWN);
		Assert.Equal(new[] { 9, 13 }, new[] { req.getInt(8), req.getInt(8) });
		NetEvent card = new NetEvent(Protocol.WC_HERO_RES);
		card.putInt(ActionHeroData.OP_HERO, 8);
		card.putInt(9, 8);
		card.putInt(1, 1);
		PutCard(card, 801, 1, 1, 1);	// rebuilt once
		Send(card);
		Done(ActionHeroData.OP_RESPAWN);
		Assert.Equal("+1", combine.m_RebuildSlots[0].FindChild("GUICombine_RebuildLevel").GetComponent<UILabel>().text);
		Assert.Equal(new[] { false, true, false }, Modes(combine));

		// a lower hero's growth passed on to the main one: asked first, then sent with the share chosen (80%)
		Click(combine.m_ToInherit);
		Click(combine.m_InheritLevel[1]);	// the second way passes all on, as its notices say
		Assert.Equal(new[] { "Level passed on: 100%", "Growth passed on: 100%" }, combine.m_InheritNotice.Select(n => n.text));
		Click(combine.m_InheritLevel[0]);
		Drag(Item(list, "_CombineListModel", 5).gameObject, combine.m_InheritSlots[0].gameObject);
		Drag(Item(list, "_CombineListModel", 1).gameObject, combine.m_InheritSlots[1].gameObject);
		Click(combine.m_Inherit);
		Assert.Equal(56, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		GameServerStub.Request inherit = WaitFor(Protocol.CW_HERO, GDUnit.OP_INHERIT);
		// 33 bits round up to 5 bytes.
		Assert.Equal(5, inherit.Size);	// protocol, op, the two slots and the share: 33 bits
		// The share bit is 0 for the first way, m_InheritLevel[0].
		Assert.Equal(new[] { 13, 10, 0 }, new[] { inherit.Event.getInt(8), inherit.Event.getInt(8), inherit.Event.getInt(1) });
		Done(ActionHeroData.OP_INHERIT);
		Assert.False(Shown(combine.m_InheritSlots[1]));
		Assert.Equal(new[] { false, false, true }, Modes(combine));
		NoErrors();
	}

	// whether the combining, rebuilding and inheriting slots show: only the chosen way's
	static bool[] Modes(GUICombine combine)
	{
		return new[] { OnScreen(combine.m_CombineSlots[0]), OnScreen(combine.m_RebuildSlots[0]), OnScreen(combine.m_InheritSlots[0]) };
	}

	// pressed and released: once a click, twice a double click
	static void Tap(GameObject obj, int times = 1)
	{
		for (int i = 0; i < times; i++)
			GameDriver.Press(HostMain.PathOf(obj.transform));
		Pump(() => false, 3);
	}

	static bool Shown(GUIBagBase bag, int index)
	{
		return bag.GetCurrentPageItemTrans(0, index).FindChild("GUIBag_Icon").gameObject.activeSelf;
	}

	[Fact]
	public void J22_AnArtifactIsMountedLevelledUnmountedAndDecomposed()
	{
		UserInfo(GDUserInfo.IDX_nHeroActived, 2, GDUserInfo.IDX_nItemEquip, 15);
		HeroList(701, 3);
		ItemList(GDBag.EquipOffset, 120001, 1, GDBag.EquipOffset + 1, 120003, 1);	// the bag, as the start fetches it
		int sent = m_Server.Requests.Length;
		// nothing in src opens it (no UI row, no caller): the host's prefab, as the game loads its screens
		GUIWarriorSkill skill = ((GameObject)UnityEngine.Object.Instantiate(Prefab("GUIWarriorSkill"))).GetComponent<GUIWarriorSkill>();
		// Opening the screen fetches the equip bag. Its type is the 4-bit field.
		Assert.Equal(GDBag.Bag_Equip, WaitFor(Protocol.CW_ITEM, GDBag.OP_LIST, 5000, sent).Event.getInt(4));
		GameObject slot = skill.m_HeroList[0].transform.FindChild("GUIEquipSlot_0").gameObject;

		Drag(skill.GetCurrentPageItemTrans(0, 0).gameObject, slot);
		NetEvent req = Request(Protocol.CW_ITEM, GDBag.OP_MOUNT_EQUIP);
		// The fields are the bag index (8 bits), the hero (32 bits) and the hero's slot (4 bits).
		Assert.Equal(new[] { 0, 701, 0 }, new[] { req.getInt(8), req.getInt(32), req.getInt(4) });
		Reply(Protocol.WC_ITEM_RES, e =>
		{
			Ok(e, GDBag.OP_MOUNT_EQUIP);
			// The item moves from the bag's first equip position to the hero's first equip
			// position, 10 bits each.
			e.putInt(GDBag.EquipOffset, 10);
			e.putInt(701, 32);
			e.putInt(HeroInfo.EquipOffset, 10);
		});
		Assert.Equal(120001, GameData.Unit.GetSelfHeroInfoByID(701).getEquip(0).code);
		Assert.False(Shown(skill, 0));

		// picked on the hero, levelled: the server's answer is the next artifact (quality 1)
		Tap(slot);
		Click(skill.m_LevelUp);
		req = Request(Protocol.CW_BATTLE_SKILL, GDWarriorSkill.OP_LEVEL_UP);
		Assert.Equal(new[] { 701, HeroInfo.EquipOffset }, new[] { req.getInt(32), req.getInt(4) });
		Reply(Protocol.WC_BATTLE_SKILL_RES, e =>
		{
			Ok(e, GDWarriorSkill.OP_LEVEL_UP);
			e.putInt(701, 32);
			e.putInt(HeroInfo.EquipOffset, 4);
			e.putInt(120002, 32);
		});
		// The label is the colour prefix of quality 1, then the level, then the colour close tag.
		Assert.Equal(GameData.ItemQuality[1] + "Lv.1[-]", slot.transform.FindChild("GUIBag_Suffix").GetComponent<UILabel>().text);

		// back to the bag
		Drag(slot, skill.m_DropBag.gameObject);
		req = Request(Protocol.CW_ITEM, GDBag.OP_UNMOUNT_EQUIP);
		Assert.Equal(new[] { 701, 0 }, new[] { req.getInt(32), req.getInt(4) });
		Reply(Protocol.WC_ITEM_RES, e =>
		{
			Ok(e, GDBag.OP_UNMOUNT_EQUIP);
			e.putInt(701, 32);
			e.putInt(HeroInfo.EquipOffset, 10);
			e.putInt(GDBag.EquipOffset, 10);
		});
		Assert.True(Shown(skill, 0));
		Assert.Null(GameData.Unit.GetSelfHeroInfoByID(701).getEquip(0));

		// the other one decomposed (a double click, agreed), the bag sorted
		Tap(skill.GetCurrentPageItemTrans(0, 1).gameObject, 2);
		Assert.Equal(20, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Assert.Equal(1, Request(Protocol.CW_BATTLE_SKILL, GDWarriorSkill.OP_DECOMPOSE).getInt(8));
		Click(skill.m_Sort);
		// The bag type goes in 2 bits.
		Assert.Equal(GDBag.Bag_Equip, Request(Protocol.CW_ITEM, GDBag.OP_SORT).getInt(2));
		NoErrors();
	}

	// the hero screen's war soul tab, two souls in the bag (as the start fetches it)
	GUIWarriorSoul SoulTab()
	{
		UserInfo(GDUserInfo.IDX_nItemSoul, 15, GDUserInfo.IDX_soulexp, 40);
		ItemList(GDBag.SoulOffset, 110001, 1, GDBag.SoulOffset + 1, 110002, 1);
		return HeroTab(3).m_GUISoul;
	}

	[Fact]
	public void J21_WarSoulsAreMountedUnmountedFusedAndSorted()
	{
		GUIWarriorSoul soul = SoulTab();
		GameObject slot = soul.m_Slots[0];

		Drag(soul.GetCurrentPageItemTrans(0, 0).gameObject, slot);
		NetEvent req = Request(Protocol.CW_ITEM, GDBag.OP_MOUNT_SOUL);
		Assert.Equal(new[] { 0, 701, 0 }, new[] { req.getInt(8), req.getInt(32), req.getInt(4) });
		Reply(Protocol.WC_ITEM_RES, e =>
		{
			Ok(e, GDBag.OP_MOUNT_SOUL);
			e.putInt(GDBag.SoulOffset, 10);
			e.putInt(701, 32);
			e.putInt(0, 10);
		});
		Assert.Equal(110001, GameData.Unit.GetSelfHeroInfoByID(701).getSoul(0).code);
		Assert.False(Shown(soul, 0));

		Drag(slot, soul.m_DropBag.gameObject);
		req = Request(Protocol.CW_ITEM, GDBag.OP_UNMOUNT_SOUL);
		Assert.Equal(new[] { 701, 0 }, new[] { req.getInt(32), req.getInt(4) });
		Reply(Protocol.WC_ITEM_RES, e =>
		{
			Ok(e, GDBag.OP_UNMOUNT_SOUL);
			e.putInt(701, 32);
			e.putInt(0, 10);
			e.putInt(GDBag.SoulOffset, 10);
		});
		Assert.True(Shown(soul, 0));
		Assert.Null(GameData.Unit.GetSelfHeroInfoByID(701).getSoul(0));

		// the other one fused into soul value (a double click, agreed), then all of the lowest rank; the bag sorted
		Tap(soul.GetCurrentPageItemTrans(0, 1).gameObject, 2);
		// Fusing asks first with message 6. Only after MessageOK does the request go.
		Assert.Equal(6, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Assert.Equal(1, Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_FUSE).getInt(8));
		Reply(Protocol.WC_BATTLE_SOUL_RES, e =>
		{
			Ok(e, GDWarriorSoul.OP_FUSE);
			e.putInt(GDBag.SoulOffset + 1, 10);
			e.putInt(5, 32);
		});
		UserInfo(GDUserInfo.IDX_soulexp, 45);
		Assert.EndsWith(" 45", soul.m_TotalSoulValue.text);
		Click(soul.m_FuseOneKey);
		// The rank goes in 3 bits. With nothing chosen it is 0; after the choice below it is 1.
		Assert.Equal(0, Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_FUSE_ALL).getInt(3));
		GameDriver.Choose(HostMain.PathOf(soul.m_RankSelector.transform), Dic.get("soul_quality_1"));	// of the 5 ranks, the second
		Click(soul.m_FuseOneKey);
		Assert.Equal(1, Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_FUSE_ALL).getInt(3));
		Click(soul.m_Sort);
		Assert.Equal(GDBag.Bag_Soul, Request(Protocol.CW_ITEM, GDBag.OP_SORT).getInt(2));
		NoErrors();
	}

	[Fact]
	public void J21_TheStoveRefinesOneOrAllAndTheSoulsArePickedUpOrSold()
	{
		// from the soul tab to the stove: one soul refined into the temporary bag
		Click(SoulTab().m_ToAlche);
		GUIAlchemy alchemy = GUISystem.getCurrentLayer().GetComponent<GUIAlchemy>();
		Click(alchemy.m_Alche);
		Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_REFINE);
		Reply(Protocol.WC_BATTLE_SOUL_RES, e =>
		{
			e.putInt(GDWarriorSoul.OP_REFINE, 8);
			// The fields are the temp bag position (10 bits), a 32-bit value, the soul code (20
			// bits) and a 10-bit field.
			e.putInt(GDBag.TempOffset + 0, 10);
			e.putInt(950, 32);
			e.putInt(110003, 20);
			e.putInt(1, 10);
		});
		Engine.Run(20, 0.1f);
		Assert.Equal(110003, GameData.Bag.getTemp(0).code);
		Assert.True(Shown(alchemy, 0));

		// refined until the stove stops (two more), then all picked into the soul bag (the server moves them) or sold
		Click(alchemy.m_AlcheOneKey);
		Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_REFINE_ALL);
		Reply(Protocol.WC_BATTLE_SOUL_RES, e =>
		{
			e.putInt(GDWarriorSoul.OP_REFINE_ALL, 8);
			// This is a 3-bit field, then the count of refined souls in 8 bits.
			e.putInt(0, 3);
			e.putInt(2, 8);
			for (int i = 1; i <= 2; i++)
			{
				e.putInt(GDBag.TempOffset + i, 10);
				e.putInt(950 + i, 32);
				e.putInt(110001, 20);
				e.putInt(0, 4);
			}
		});
		Engine.Run(30, 0.1f);
		Assert.True(Shown(alchemy, 2));
		Assert.True(alchemy.m_PickUpOneKey.isEnabled);
		Click(alchemy.m_PickUpOneKey);
		Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_PICK);
		// The pick is answered as an item update that empties temp position 0. Its present bit is
		// clear.
		Reply(Protocol.WC_ITEM_RES, e =>
		{
			e.putInt(ActionItemData.OP_UPDATE, 8);
			e.putInt(GDBag.TempOffset, 10);
			e.putInt(0, 1);
		});
		Assert.False(Shown(alchemy, 0));
		Click(alchemy.m_SellOneKey);
		Request(Protocol.CW_BATTLE_SOUL, GDWarriorSoul.OP_SALE);
		Reply(Protocol.WC_BATTLE_SOUL_RES, e =>
		{
			e.putInt(GDWarriorSoul.OP_SALE, 8);
			// The sold temp position and the 32-bit amount earned, shown below as "+5".
			e.putInt(GDBag.TempOffset + 1, 10);
			e.putInt(5, 32);
		});
		Assert.Contains(alchemy.m_SoulTemplate.transform.parent.GetComponentsInChildren<UILabel>(), l => l.text == "+5");	// what it earned flies up
		NoErrors();
	}
}
