// Jobs J23-J28 (army and formations): from the program's start, the game's screens and GameData against the server stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class ArmyJobsTests : SignedInTests
{
	public ArmyJobsTests()
	{
		DBCManager.singleton = null;	// the tables as shipped (other tests add rows)
		m_FirstTactic = 1;	// the heroes have learnt their first tactic
	}

	// the user info these tests set goes back to none (the next sign-in keeps it; troops and heroes it resets)
	public override void Dispose()
	{
		UserInfo(GDUserInfo.IDX_gold, 0, GDUserInfo.IDX_jade, 0, GDUserInfo.IDX_nTactic, 0, GDUserInfo.IDX_nTactic0Vice, 0);
		base.Dispose();
	}

	// the player's troops (WC_TACTIC_RES OP_UNIT, as GDUnit.ResSelfArmInfo reads it): id, level, number
	void Arms(params int[] idLevelNum)
	{
		NetEvent evt = new NetEvent(Protocol.WC_TACTIC_RES);
		evt.putInt(ActionTacticRes.OP_UNIT, 8);
		// Takes whole id, level, number triples; the count of troop types goes in 8 bits.
		evt.putInt(idLevelNum.Length / 3, 8);
		for (int i = 0; i < idLevelNum.Length; i += 3)
		{
			evt.putInt(idLevelNum[i], GDUnit.Bit_ArmID);
			evt.putInt(idLevelNum[i + 1], GDUnit.Bit_ArmSKILL);
			evt.putInt(idLevelNum[i + 2], GDUnit.Bit_ArmNum);
		}
		Send(evt);
	}

	// where the research list shows a troop type: the Unit table's order, foot soldiers of types 0..2
	static int ResearchIndex(int id)
	{
		DBCItem units = DBCManager.getDBC("Unit");
		// Only rows before the id's own that have class 0 and type 0 to 2 are counted. With rows
		// 101 (class 0, type 0), 201 (class 1) and 102 (class 0, type 1), 102 gets index 1. An id
		// not in the table gives -1.
		int index = 0;
		for (int i = 0; i < units.getRecordCount(); i++)
		{
			DBCRecord unit = units.getRecord(i);
			if (unit.get("id").intVal() == id)
				return index;
			if (unit.get("class").intVal() == 0 && unit.get("type").intVal() <= 2)
				index++;
		}
		return -1;
	}

	[Fact]
	public void J23_ATroopTypeIsResearchedToItsNextLevel()
	{
		UserInfo(GDUserInfo.IDX_level, 10, GDUserInfo.IDX_gold, 5000, GDUserInfo.IDX_jade, 500);
		// Troop 102 is at level 0 with none in the camp, so its research row starts at "Lv.0".
		Arms(101, 1, 20, 102, 0, 0);
		GUIArmy army = Open("GUIArmy").GetComponent<GUIArmy>();
		Click(army.m_ToResearch);
		GUIArmyResearch research = army.m_ArmyResearch;
		// The list's children follow ResearchIndex's order, so this is troop 102's row.
		Click(research.m_CampContainer.GetChild(ResearchIndex(102)));
		Assert.Equal("Lv.0", research.m_Level.text);

		Click(research.m_LevelUp);
		// The request carries the troop id in 14 bits, the width Researched also writes.
		Assert.Equal(102, WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_RESEARCH).Event.getInt(14));
		Researched(102, 1);
		Assert.Equal("Lv.1", research.m_Level.text);
		Researched(102, 2);
		// The attack label is the "army_attack" caption followed by the number; cutting off the
		// caption leaves the number to compare.
		int attack2 = int.Parse(research.m_Attack.text.Substring(Dic.get("army_attack").Length));
		// Each reply sets the level outright, so level 5 can follow level 2 without the levels
		// between.
		Researched(102, 5);	// the top level (max_level 5)
		Assert.Equal("Lv.5", research.m_Level.text);
		Assert.True(int.Parse(research.m_Attack.text.Substring(Dic.get("army_attack").Length)) > attack2, research.m_Attack.text);
		NoErrors();
	}

	// a troop type researched to that level (WC_BARRACK_RES, as GDBarrack's research reply reads it)
	void Researched(int id, int level)
	{
		NetEvent res = new NetEvent(Protocol.WC_BARRACK_RES);
		res.putInt((int)BARRACK_OP.RESEARCH, 8);
		// The 1-bit flag is 1 for success; a 0 there is followed by a message id, as the unknown
		// player's reply in J28 shows.
		res.putInt(1, 1);
		res.putInt(id, 14);
		// The level goes in 6 bits.
		res.putInt(level, 6);
		Send(res);
	}

	// the production queue (WC_BARRACK_RES, as GDBarrack.ResList reads it): population, then id and number
	void Queue(int op, int population, params int[] idNum)
	{
		NetEvent evt = new NetEvent(Protocol.WC_BARRACK_RES);
		evt.putInt(op, 8);
		evt.putInt(1, 1);
		evt.putInt(population, 16);
		evt.putInt(0, 32);
		// Entries are id and number pairs; their count goes in 7 bits, then each id in 14 bits and
		// each number in 16.
		evt.putInt(idNum.Length / 2, 7);
		for (int i = 0; i < idNum.Length; i += 2)
		{
			evt.putInt(idNum[i], 14);
			evt.putInt(idNum[i + 1], 16);
		}
		Send(evt);
	}

	static void Press(Transform button)
	{
		// Down, then up, as one press of the pointer; DontRequireReceiver lets it reach objects
		// with no OnPress handler.
		button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void J24_TroopsAreQueuedTakenOffAndAllFinished()
	{
		UserInfo(GDUserInfo.IDX_level, 10, GDUserInfo.IDX_gold, 5000, GDUserInfo.IDX_jade, 500);
		Arms(101, 1, 20, 105, 2, 0);
		GUIArmyProduce produce = Open("GUIArmy").GetComponent<GUIArmy>().m_Army;
		// Opening the screen asks for the production queue; it is answered with an empty one.
		Assert.NotNull(WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_PRODUCE_LIST));
		Queue((int)BARRACK_OP.PRODUCELIST, 0);

		// There is one row per troop type that Arms sent: 101 and 105.
		Assert.Equal(2, produce.m_CampContainer.childCount);
		Press(produce.m_CampContainer.GetChild(1));
		GameServerStub.Request add = WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_ADD_PRODUCE);
		Assert.Equal(105, add.Event.getInt(14));
		// One press adds one soldier; the number is read in 10 bits.
		Assert.Equal(1, add.Event.getInt(10));
		// The server's answer has population 1 and one of troop 105 queued, which the first queue
		// row shows as "x1".
		Queue((int)BARRACK_OP.PRODUCE, 1, 105, 1);
		Assert.Equal("x1", produce.m_SoldierContainer.GetChild(0).Find("GUISoliderList_Num").GetComponent<UILabel>().text);

		Press(produce.m_SoldierContainer.GetChild(0));
		Assert.Equal(105, WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_SUB_PRODUCE).Event.getInt(14));
		// Once the server clears the queue, no entries are left.
		Queue((int)BARRACK_OP.PRODUCECLEAR, 0);
		Assert.Equal(0, GameData.Barrack.getBarrackCount());

		Queue((int)BARRACK_OP.PRODUCE, 2, 101, 2);
		Click(produce.m_FinishAll);
		// Finishing all asks for confirmation first; OK sends the request.
		GameData.Message.MessageOK();
		Assert.NotNull(WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_FINISH_ALL));
		Queue((int)BARRACK_OP.PRODUCELIST, 0);	// no reply of its own: the queue comes again, empty
		Assert.Equal(0, GameData.Barrack.getBarrackCount());
		NoErrors();
	}

	[Fact]
	public void J25_ChosenTroopsAreDisbanded()
	{
		UserInfo(GDUserInfo.IDX_level, 10);
		GUIArmy army = Open("GUIArmy").GetComponent<GUIArmy>();
		Click(army.m_ToDisband);
		Assert.NotNull(WaitFor(Protocol.CW_TACTIC, GDTactic.OP_UNIT));
		Pump(() => false, 10);	// the disband tab alone shows (its fade in, the others' out)
		// Where keeps the tab paths in the order given, so the test passes only when the disband
		// tab alone is on screen.
		Assert.Equal(new[] { "/GUIArmy_Disband/" }, new[] { "/GUIArmy_Produce/", "/GUIArmy_Disband/", "/GUIArmy_Research/" }.Where(GameDriver.Screen().Contains));
		Arms(101, 1, 20, 104, 1, 5);
		GUIArmyManager manager = army.m_ArmyManager;
		Transform camp = manager.m_CampContainer.GetChild(0);
		Assert.Equal("x20", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);

		Press(camp);
		Press(camp);
		// Two presses take two of troop 101's 20 off the shown count.
		Assert.Equal("x18", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);
		Click(manager.m_Disband);
		GameData.Message.MessageOK();
		NetEvent remove = WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_REMOVE).Event;
		// These are read in write order: one troop type (8 bits), troop 101 (14 bits), 2 soldiers
		// (16 bits).
		Assert.Equal(1, remove.getInt(8));
		Assert.Equal(101, remove.getInt(14));
		Assert.Equal(2, remove.getInt(16));
		Arms(101, 1, 18, 104, 1, 5);	// no reply of its own: the troops come again
		Assert.Equal("x18", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);
		NoErrors();
	}

	// a friend's card (GUIFriendOP, as the friend list opens it)
	static GUIFriendOP FriendOP()
	{
		FriendInfo friend = new FriendInfo();
		// The requests for this friend carry uid 42, which the tests below check.
		friend.uid = 42;
		friend.name = "曹操";
		GUIFriendOP op = Open("GUIFriendOP").GetComponent<GUIFriendOP>();
		op.OPOpen(friend, 0);
		return op;
	}

	[Fact]
	public void J28_AnotherPlayersHeroesAreShownAndAnUnknownPlayerIsTold()
	{
		Click(FriendOP().m_WatchHeros);
		Assert.Equal(42, WaitFor(Protocol.CW_VIEW, GDUnit.OP_VIEW_HEROLIST).Event.getInt(GDUnit.Bit_ServerID));
		NetEvent res = new NetEvent(Protocol.WC_VIEW_RES);
		res.putInt(ActionViewRes.OP_VIEW_HEROLIST, 8);
		res.putInt(1, 1);
		for (int i = 0; i < GDUnit.MaxActiveHero; i++)
		{
			// Each active-hero slot has a 1-bit flag, with hero data only after a set one: slots 0
			// and 1 get heroes 901 and 902 at levels 7 and 8.
			res.putInt(i < 2 ? 1 : 0, 1);
			if (i < 2)
				PutHero(res, 901 + i, 7 + i);
		}
		Send(res);
		GUIOtherHeroList list = GUISystem.getCurrentLayer().GetComponent<GUIOtherHeroList>();
		Assert.Equal("曹操", list.m_UserName.text);
		// The second list holds hero 902, so it shows level 8.
		Assert.Equal("8", Label(list.gameObject, "m_HeroLists_1/GUIHeroPanel/GUIHeroList_Level/GUIHeroList_Level"));
		// Slot 2 had no hero, so its list is hidden.
		Assert.False(list.m_HeroLists[2].activeSelf);

		Click(FriendOP().m_WatchHeros);
		res = new NetEvent(Protocol.WC_VIEW_RES);
		res.putInt(ActionViewRes.OP_VIEW_HEROLIST, 8);
		res.putInt(0, 1);
		res.putInt(9, 10);	// no such player: the server's message
		Send(res);
		// The shown text is Message 9's desc key, looked up through Dic.
		Assert.Equal(Dic.get(DBCManager.getDBC("Message").findValue("desc", "id", "9").strVal()), GameData.Message.getMessage());
		NoErrors();
	}

	[Fact]
	public void J26_AHeroDefendsTheFirstFormationAndSlotsOpenByLevel()
	{
		UserInfo(GDUserInfo.IDX_nTactic, 2, GDUserInfo.IDX_nTactic0Vice, 0, GDUserInfo.IDX_level, 1, GDUserInfo.IDX_gold, 500);
		HeroList(701, 3, 702, 5);
		GUIEmbattleSelector selector = City<GUIEmbattleSelector>(3);
		Assert.Equal(new[] { true, false }, new[] { selector.m_SceneSelect[1], selector.m_SceneSelect[2] }.Select(b => b.transform.parent.parent.gameObject.activeSelf));	// 2 formations open
		// their powers and slots show, the third's not; the hero list window is hidden until a slot opens it with the 2 heroes
		Assert.Equal(new[] { Dic.get("heroatt_power") + "  0", Dic.get("heroatt_power") + "  0" }, Shown("/m_Powers_"));
		Assert.Equal(new[] { true, false }, new[] { "/GUIEmbattle_Selector_1/GUIEmbattle_Slot_2", "/GUIEmbattle_Selector_2/GUIEmbattle_Slot_0" }.Select(GameDriver.Screen().Contains));
		Assert.DoesNotContain("/GUIEmbattle_HeroListWindow/", GameDriver.Screen());
		Click(selector.m_SlotLists[0].transform);
		// Each level shows in the first quality colour code, closed by NGUI's "[-]": heroes 701
		// and 702 at levels 3 and 5.
		Assert.Equal(new[] { 3, 5 }.Select(l => GameData.ItemQuality[0] + l + Dic.get("level") + "[-]"), Shown("/GUIEmabttle_HeroList_Level"));
		Click(selector.m_HeroLists[1].transform.Find("GUIEmbattle_HeroList_Background"));
		NetEvent add = WaitFor(Protocol.CW_HERO, GDUnit.OP_TACTIC).Event;
		Assert.DoesNotContain("/GUIEmbattle_HeroListWindow/", GameDriver.Screen());
		// Hero 702 goes to formation 0 (3 bits), slot 0 (2 bits).
		Assert.Equal(new[] { 702, 0, 0 }, new[] { add.getInt(GDUnit.Bit_ServerID), add.getInt(3), add.getInt(2) });
		NetEvent res = new NetEvent(Protocol.WC_HERO_RES);
		res.putInt(ActionHeroData.OP_TACTIC, 8);
		res.putInt(1, 1);
		res.putInt(0, 3);
		res.putInt(0, 2);
		res.putInt(0, 8);
		// This is formation 0's power, which the city later shows as 1500.
		res.putInt(1500, 32);
		res.putInt(1, 1);
		res.putInt(702, 32);
		res.putInt(0, 1);
		res.putInt(0, 1);
		Send(res);
		// The reply puts the very HeroInfo of hero 702 into the slot, not a copy.
		Assert.Same(GameData.Unit.GetSelfHeroInfoByID(702), GameData.Tactic.GetTacticInfo(0).units[0].info);

		Click(selector.m_SlotLists[2].transform);	// the second vice slot wants a higher level: a message, nothing sent
		// The short wait ends with null when no request came.
		Assert.Null(WaitFor(Protocol.CW_LIMIT, 6, 200));
		Click(selector.m_SlotLists[1].transform);
		GameData.Message.MessageOK();
		Assert.Equal(0, WaitFor(Protocol.CW_LIMIT, 6).Event.getInt(3));

		// back in the city, its quick view slides in by the show button: the 2 open formations' power, tactic and heroes (the
		// first's hero, the second's empty slot, as its reply of the start has it); the empty one's editor is refused
		// (Message 46), its row shows its city; the hide button slides the view away, the first's editor opens by its row
		Reply(Protocol.WC_TACTIC_RES, e => Put(e, ActionTacticRes.OP_REQUEST, 8, 1, 3, 1700, 32, 0, 1, 0, 1, 0, 1, 0, 8, 0, 4, 0, 1, 0, 7));
		GameDriver.Click(GameDriver.PathOf("BackState_0(Clone)/_Return"));
		GUIMain bar = (GUIMain)Object.FindObjectOfType(typeof(GUIMain));
		Assert.DoesNotContain("/GUIMain_Deffence", GameDriver.Screen());
		GameDriver.Click(HostMain.PathOf(bar.m_ShowDefenceInfo.transform));
		Pump(() => false, 10);
		Assert.Equal(new[] { Dic.get("battle_power") + "1500", Dic.get("battle_power") + "1700" }, Shown("/GUIMain_Deffence_Power"));
		Assert.Equal(new[] { "Lv.5" }, Shown("/GUIMain_Deffence_Hero_Level"));
		Assert.DoesNotContain("/m_EmbattleList_2", GameDriver.Screen());
		// A button not on screen can't be clicked: GameDriver.Click throws
		// InvalidOperationException.
		Assert.Throws<System.InvalidOperationException>(() => GameDriver.Click(HostMain.PathOf(bar.m_ShowDefenceInfo.transform)));
		GameDriver.Click(GameDriver.PathOf("m_EmbattleList_1/GUIMain_Deffence_Embattle"));
		Assert.Equal(46, GameData.Message._MessageID);
		GameDriver.Click(GameDriver.PathOf("m_EmbattleList_1"));
		Assert.Equal(1, MainProcedure.GetGameLevel().m_SceneID);
		GameDriver.Click(HostMain.PathOf(bar.m_HideDefenceInfo.transform));
		Pump(() => false, 10);
		Assert.DoesNotContain("/GUIMain_Deffence", GameDriver.Screen());
		Assert.Throws<System.InvalidOperationException>(() => GameDriver.Click(HostMain.PathOf(bar.m_HideDefenceInfo.transform)));
		GameDriver.Click(HostMain.PathOf(bar.m_ShowDefenceInfo.transform));
		Pump(() => false, 10);
		GameDriver.Click(GameDriver.PathOf("m_EmbattleList_0/GUIMain_Deffence_Embattle"));
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Tactic));
		NoErrors();
	}

	[Fact]
	public void J26_AFormationOpenedSinceTheSelectorWasLastShownShowsWhenItOpensAgain()
	{
		UserInfo(GDUserInfo.IDX_nTactic, 1);
		GUIEmbattleSelector selector = City<GUIEmbattleSelector>(3);
		Assert.False(selector.m_SceneSelect[1].transform.parent.parent.gameObject.activeSelf);
		GameDriver.Click(GameDriver.PathOf("BackState_0(Clone)/_Return"));
		UserInfo(GDUserInfo.IDX_nTactic, 2);
		// The same selector object comes back, so showing it again must pick up the second
		// formation opened meanwhile.
		Assert.Same(selector, City<GUIEmbattleSelector>(3));
		Assert.True(selector.m_SceneSelect[1].transform.parent.parent.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void J27_ATroopIsPlacedOnTheGridAndTheFormationSaved()
	{
		UserInfo(GDUserInfo.IDX_nTactic, 3, GDUserInfo.IDX_level, 10);
		HeroList(701, 5);
		Arms(101, 1, 20, 102, 1, 20);
		// the three formations are asked for at the start (CW_TACTIC 2); the first has troop 102 in cell 7
		Assert.Equal(new[] { 0, 1, 2 }, new[] { 0, 1, 2 }.Select(s => Request(Protocol.CW_TACTIC, GDTactic.OP_REQUEST).getInt(3)));
		Formation(0, 7, 102);
		Click(Open("GUIEmbattleSelector").GetComponent<GUIEmbattleSelector>().m_SceneSelect[0]);
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Tactic && GameObject.Find("GUIEmBattleBar") != null));
		Assert.NotNull(Request(Protocol.CW_TACTIC, GDTactic.OP_UNIT));	// scene 300 asks for the troops again
		Arms(101, 1, 20, 102, 1, 20);
		// The scene gets 30 frames to lay out its grid and troops.
		m_Game.Until(() => false, 30);
		GameLevel_Tactic level = (GameLevel_Tactic)MainProcedure.GetGameLevel();
		GUIEmBattle bar = GameObject.Find("GUIEmBattleBar").GetComponent<GUIEmBattle>();
		Assert.Equal(1, level.getMatrixObject(7).getAICount());

		// cell 12 tapped, troop 101 pressed in the list: it stands there
		HostMain.Drag(level.getMatrixObject(12).gameObject, level.getMatrixObject(12).gameObject);
		Assert.Same(level.getMatrixObject(12), level.getSelectMatrix());
		Press(Item(bar.m_WarriorContainer, "m_WarriorBase", 1));
		Assert.Equal(1, level.getMatrixObject(12).getAICount());
		// a second troop of type 1 (102, one already in cell 7) is more than the tactic holds: Message 2005
		Press(Item(bar.m_WarriorContainer, "m_WarriorBase", 2));
		Assert.Equal(2005, GameData.Message._MessageID);
		Assert.Equal(1, level.getMatrixObject(12).getAICount());
		// cell 7 tapped, its troop dragged onto cell 8, then saved
		HostMain.Drag(level.getMatrixObject(7).gameObject, level.getMatrixObject(7).gameObject);
		HostMain.Drag(level.getMatrixObject(7).gameObject, level.getMatrixObject(8).gameObject);
		Assert.Same(level.getMatrixObject(8), level.getSelectMatrix());
		Click(bar.m_Return);
		NetEvent save = Request(Protocol.CW_TACTIC, GDTactic.OP_SAVE_CHANGES);
		// C# evaluates array elements left to right, so these reads follow the request's bit
		// order, and the three asserts must stay in this order.
		Assert.Equal(new[] { 0, TacticInfo.FLAG_ACTIVE_MAIN, 0, 0, 3 }, new[] { save.getInt(3), save.getInt(8), save.getInt(4), save.getInt(1), save.getInt(7) });
		// Three cells follow: cell 7 with no troops left, then cell 8 with one of troop 102.
		Assert.Equal(new[] { 7, 0, 8, 1, BaseInfo.TYPE_ARM, 102, 1 }, new[] { save.getInt(7), save.getInt(3), save.getInt(7), save.getInt(3), save.getInt(2), save.getInt(14), save.getInt(4) });
		// Then comes cell 12 with one of troop 101.
		Assert.Equal(new[] { 12, 1, BaseInfo.TYPE_ARM, 101, 1 }, new[] { save.getInt(7), save.getInt(3), save.getInt(2), save.getInt(14), save.getInt(4) });
		Send(Reply(Protocol.WC_TACTIC_RES, GDTactic.OP_SAVE_CHANGES, 1));
		Assert.Equal("GUIEmbattleSelector", GUISystem.getCurrentLayer().LayerName);	// back where the player came from
		NoErrors();
	}

	[Fact]
	public void J28_AnotherPlayersFormationIsShownInItsOwnScene()
	{
		Click(FriendOP().m_WatchTactics);
		Assert.Equal(42, Request(Protocol.CW_VIEW, ActionViewRes.OP_VIEW_TACTIC).getInt(32));
		// as GDTactic.ResOtherTacticList reads it: the player, its heroes, 3 formations, its troops, the formations' cells
		NetEvent e = new NetEvent(Protocol.WC_VIEW_RES);
		// The op and success flag come first, then the viewed player 42 in 32 bits.
		Put(e, ActionViewRes.OP_VIEW_TACTIC, 8, 1, 1, 42, 32);
		e.putString("曹操");
		e.putInt(1, 4);
		e.putString("");
		Put(e, 30, 7, 7, 32, 0, 32, 0, 32, 9000, 32, 2, 3, 1, 1);	// level, rank, wins, honour, power, 2 formations; a hero
		PutHero(e, 901, 20);
		// One zero of MaxActiveHero - 1 bits stands for the empty flags of the other hero slots.
		e.putInt(0, GDUnit.MaxActiveHero - 1);
		for (int scene = 0; scene < GDTactic.MaxTacticNum; scene++)
			Put(e, TacticInfo.FLAG_ACTIVE_MAIN, 8, 4000, 32, 0, 3);
		Put(e, 1, 8, 103, GDUnit.Bit_ArmID, 2, GDUnit.Bit_ArmSKILL);	// his troop 103
		for (int scene = 0; scene < GDTactic.MaxTacticNum; scene++)
		{
			Put(e, 0, 3, TacticInfo.FLAG_ACTIVE_MAIN, 8, 0, 5, scene == 0 ? 1 : 0, 7);
			if (scene == 0)
				Put(e, 3, 7, 1, 3, BaseInfo.TYPE_ARM, 2, 103, 14, 4, 4);	// four of troop 103 in cell 3
		}
		e.flip();
		m_Server.Send(e);	// (the host's frames, not the pumped ones, give scene 301 its grid)
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_OtherTactic));
		m_Game.Until(() => false, 30);
		GameLevel level = MainProcedure.GetGameLevel();
		// The four of troop 103 put in cell 3 stand there.
		Assert.Equal(4, level.getMatrixObject(3).getAICount());
		Assert.Equal(new[] { "曹操", "Lv.30", "9000" }, Shown("/GUIOtherPlayerInfoBar/"));	// his name, level and power

		// the level's list of his formations (3 places, 2 his): the second one chosen, scene 301 shows it (an empty one)
		GUIOtherTactic list = (GUIOtherTactic)Object.FindObjectOfType(typeof(GUIOtherTactic));
		// There are three places but only two of his formations, so the third is hidden.
		Assert.False(list.m_EmbattleList[2].gameObject.activeSelf);
		Click(list.m_EmbattleList[1]);
		// A new GameLevel_OtherTactic, not the first one, shows the chosen formation.
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() != level && MainProcedure.GetGameLevel() is GameLevel_OtherTactic));
		m_Game.Until(() => false, 30);
		Assert.Equal(new[] { 1, 0 }, new[] { MainProcedure.GetGameLevel().m_SceneID, MainProcedure.GetGameLevel().getMatrixObject(3).getAICount() });
		NoErrors();
	}

	[Fact]
	public void J28_AnotherPlayersCitiesAreShownFromHisInfo()
	{
		Click(FriendOP().m_WatchInfo);
		Assert.Equal(42, Request(Protocol.CW_SNS, GDPersonalInfo.OP_SITUATION_QUERY).getInt(32));
		Reply(Protocol.WC_SNS_RES, e =>
		{
			Ok(e, GDPersonalInfo.OP_SITUATION_QUERY);
			e.putString("曹操");
			e.putInt(1, 4);
			e.putInt(2, 4);
			e.putString("");
			e.putInt(30, 8);
			e.putInt(9000, 32);
		});
		GUIPersonalInfo info = (GUIPersonalInfo)Object.FindObjectOfType(typeof(GUIPersonalInfo));
		Assert.Equal("Sign:", info.m_SignCaption.text);	// not his to edit: his signature takes no typing
		Assert.Throws<System.InvalidOperationException>(() => GameDriver.Type(HostMain.PathOf(info.m_Sign.transform), "mine"));
		Click(info.m_ShowCity);
		Assert.Equal(42, Request(Protocol.CW_VIEW, ActionViewRes.OP_VIEW_CITY).getInt(32));
		// as GDCity.ResOtherCityList reads it: the first city his, the second taken from him
		Reply(Protocol.WC_VIEW_RES, e =>
		{
			Ok(e, ActionViewRes.OP_VIEW_CITY);
			// There are two cities, with the count in 6 bits; each has its id in 10 bits and its
			// state in 3.
			e.putInt(2, 6);
			for (int i = 0; i < 2; i++)
			{
				e.putInt(GameData.City.getByIndex(i).cityID, 10);
				e.putInt(i == 0 ? CopyCity.STATE_CAPTURE : CopyCity.STATE_LOSE, 3);
				e.putInt(0, 2 + 4 * 3);
				for (int v = 0; v < 3; v++)
					e.putInt(0, 32);
				e.putString("");
				e.putInt(0, 4);
			}
		});
		GUIOtherCity cities = GUISystem.getCurrentLayer().GetComponent<GUIOtherCity>();
		// One city is captured and one lost, each out of all the cities.
		Assert.Equal(Dic.get("city_geted") + "1/" + GameData.City.getCitySize(), cities.m_GetCount.text);
		Assert.Equal(Dic.get("city_lost") + "1/" + GameData.City.getCitySize(), cities.m_LostCount.text);
		Assert.Equal(new[] { GameData.City.getByIndex(0).GetName() }, Shown("/GUICopy_City_0/GUICopy_City_Name"));	// his cities on the map
		Assert.Equal(new[] { GameData.City.getByIndex(1).GetName() }, Shown("/GUICopy_City_1/GUICopy_City_Name"));
		NoErrors();
	}

	static void Put(NetEvent e, params int[] valueBits)
	{
		// Values and bit widths come in pairs; an odd count throws at the last value's missing
		// width.
		for (int i = 0; i < valueBits.Length; i += 2)
			e.putInt(valueBits[i], valueBits[i + 1]);
	}

	[Fact]
	public void J28_AFallenHeroOfTheAttackerIsViewedFromADefenceReport()
	{
		// the defence report as GDMail.ResDefReport reads it: attacker 42 "曹操", read, his hero 901 fell, no troops
		Reply(Protocol.WC_REPORT_RES, e =>
		{
			Put(e, (int)ACTION_REPORT_OP.LISTDEF, 8, 1, 8, 77, 32);
			e.putString("2026-12-01 10:00");
			Put(e, 0, 4, 0, 4, 0, 1, 60, 32, 0, 32, 0, 32, 0, 32, 0, 4, 0, 32);	// state, mode, lost, time, ruin, city; defender
			e.putString("");
			Put(e, 0, 4, 0, 4, 42, 32);
			e.putString("曹操");
			Put(e, 1, 4, 30, 8, 9000, 32, 0, 32, 1, 8, 901, 32, 1, 32, 1, 4, 1, 8, 0, 8, 0, 8);
			for (int i = 0; i < 9; i++)
				e.putInt(0, 32);
			Put(e, 1, 1, 0, 1, 0, 32);	// read; the attacker's side
			e.putString("");
			Put(e, 0, 4, 0, 32);
			for (int i = 0; i < 8 + 3 + 9; i++)
				e.putInt(0, i < 8 || i >= 11 ? 32 : 8);
			Put(e, 1, 1, 0, 4);
		});
		GameData.Mail.OpenMail(0, 0);	// as the mail list opens a defence report
		Pump(() => false, 5);
		GUIMailReport report = (GUIMailReport)Object.FindObjectOfType(typeof(GUIMailReport));
		Assert.Equal("曹操", report.m_ReportInfo[0].text);
		// The attacker's fallen hero 901 is the first in the report's hero row.
		Click(report.m_ReportHeroParent.GetChild(0));
		NetEvent view = Request(Protocol.CW_VIEW, GDUnit.OP_VIEW_HERO);
		// Both come in the request's order and width: player 42 first, then hero 901.
		Assert.Equal(new[] { 42, 901 }, new[] { view.getInt(GDUnit.Bit_ServerID), view.getInt(GDUnit.Bit_ServerID) });
		Reply(Protocol.WC_VIEW_RES, e =>
		{
			Ok(e, ActionViewRes.OP_VIEW_HERO);
			PutHero(e, 901, 20);
		});
		HeroInfo hero = (HeroInfo)GameData.Tooltip.GetTipObject();	// his hero's card, level 20
		Assert.Equal(new[] { 901, 20 }, new[] { hero.serverID, hero.level });
		NoErrors();
	}
}
