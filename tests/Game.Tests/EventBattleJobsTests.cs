// Event battle jobs (J36-J38, J42): tower defence, personal boss, world boss, developer tools.
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class EventBattleJobsTests : BattleJobsTests
{
	// a tab of the events screen, from the main city's events button (5 the personal boss, 6 the defence, 7 the world boss)
	static T EventTab<T>(int tab) where T : GUIEvent_Base
	{
		GUIEvent hub = City<GUIEvent>(14);
		Click(hub._EventButtons[tab]);
		Pump(() => false, 3);
		return (T)hub._EventItems[tab];
	}

	[Fact]
	public void PersonalBossIsFoughtWithChosenHeroesAndScored()
	{
		UserInfo(GDUserInfo.IDX_level, 50);
		// The events screen's personal boss tab; the first boss's start button.
		GUIEvent_PersonalBoss bosses = EventTab<GUIEvent_PersonalBoss>(5);
		UIButton start = Item(bosses.m_AlphaList.transform, bosses.m_BossTemplate.name, 0).FindChild("PersonalBoss_StartBattle").GetComponent<UIButton>();

		// The boss row itself opens its tip (ShowTip): the boss's name.
		Click(Item(bosses.m_AlphaList.transform, bosses.m_BossTemplate.name, 0).GetComponent<UIButton>());
		Pump(() => false, 3);
		GUIEvent_PersonalBoss_Tip tip = (GUIEvent_PersonalBoss_Tip)Object.FindObjectOfType(typeof(GUIEvent_PersonalBoss_Tip));
		Assert.Equal("PersonalBoss 1", tip.m_BossName.text);

		// No hero to choose: Message 62, nothing leaves.
		Click(start);
		GUIEvent_HeroSelector selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Click(selector.m_StartBattle);
		Assert.Equal(62, GameData.Message._MessageID);

		// With a hero, it is chosen as the selector opens; the boss starts (CW_ACT_PBOSS 0) and its reply enters scene 800.
		SendHero(Defender(20000));
		Click(selector.m_Close);
		Pump(() => false, 2);
		Click(start);
		selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Assert.Equal(Dic.get("boss_heroselected") + "1/3", selector.m_SelectedNum.text);
		Click(selector.m_StartBattle);
		int boss = WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_PLAY).Event.getInt(8);
		NetEvent res = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_PLAY, 1);
		res.putInt(boss, 8);
		Send(res);
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_PersonalBoss>(MainProcedure.GetGameLevel());

		// The hero pressed and thrown in by the pointer kills the boss (copy 800: the boss beside the invincible city):
		// the won fight's score goes out (CW_ACT_PBOSS 1) and the battle bar shows its win effect; a refused score shows
		// its Message.
		PlayByPointer<GameLevel_PersonalBoss>(() => m_Game.Got(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_SCORE));
		OnBattleInPersonalBoss bar = (OnBattleInPersonalBoss)Object.FindObjectOfType(typeof(OnBattleInPersonalBoss));
		Assert.True(bar.m_NextMissionEffect[0].activeSelf);
		GameServerStub.Request score = WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_SCORE);
		Assert.Equal(boss, score.Event.getInt(8));
		Assert.Equal(1, score.Event.getInt(1));
		NetEvent refused = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_SCORE, 0);
		refused.putInt(923, 10);
		Send(refused);
		Assert.Equal(923, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void WorldBossRankIsListedAndTheBossIsFoughtAndScored()
	{
		// Signed in again at 12:35 of the world's clock (the stand-in's sign-in reply): the boss's hours.
		m_Server.WorldTime = new TimeSpan(12, 35, 0);
		Click(City<GUIConfiguration>(12).m_ToInterface[3]);
		Pump(() => Application.loadedLevelName == "Login", 100);
		m_Game.SignIn(GameData.Config.getString("Config_UserName"), "pw");
		Assert.True(m_Game.Until(() => GameObject.Find("Main") != null, 1000));
		Assert.Equal(12, MainProcedure.getServerTime().Hour);
		UserInfo(GDUserInfo.IDX_level, 50);
		SendHero(Defender(20000));
		GUIEvent_WorldBoss boss = EventTab<GUIEvent_WorldBoss>(7);

		// The ranking: its first page (CW_ACT_WBOSS 0, ranks 0..10).
		Click(boss.m_ShowRank);
		GameServerStub.Request rank = WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_LIST);
		Assert.Equal(10, rank.Event.getInt(8) + rank.Event.getInt(8));
		NetEvent list = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_LIST, 1);
		list.putInt(0, 8);
		list.putInt(2, 8);
		list.putString("Liubei");
		list.putInt(900, 32);
		list.putString("Caocao");
		list.putInt(800, 32);
		Send(list);
		Assert.Equal(2, GameData.Event.WorldBoss.rankList[1].rank);
		GUIEvent_WorldBoss_Rank ranks = (GUIEvent_WorldBoss_Rank)Object.FindObjectOfType(typeof(GUIEvent_WorldBoss_Rank));
		Assert.Equal("Caocao", Item(ranks.m_List, ranks.m_RankTemplate.name, 1).Find("WorldBoss_RankList_Name").GetComponent<UILabel>().text);
		list = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_LIST, 1);	// a page that comes while the ranking is open
		list.putInt(10, 8);
		list.putInt(1, 8);
		list.putString("Sunquan");
		list.putInt(700, 32);
		Send(list);
		Assert.Equal("Sunquan", Item(ranks.m_List, ranks.m_RankTemplate.name, 0).Find("WorldBoss_RankList_Name").GetComponent<UILabel>().text);

		// The tab's boss (CW_ACT_WBOSS 5: the first, 800 of its 1000 HP left); in its hours the start button opens the
		// hero selector, whose start sends CW_ACT_WBOSS 2; the reply enters scene 900.
		Reply(Protocol.WC_ACT_WBOSS_RES, e => { e.putInt(Event_WorldBoss.OP_BOSSID, 8); e.putInt(0, 8); e.putInt(1000, 32); e.putInt(800, 32); });
		Assert.Equal("HP:80%", boss.m_HP.text);
		Click(boss.m_StartGame);
		Pump(() => false, 2);
		GUIEvent_HeroSelector selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Click(selector.m_StartBattle);
		Assert.NotNull(WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_PLAY));
		NetEvent start = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_PLAY, 1);
		start.putInt(0, 8);
		start.putInt(1000, 32);
		start.putInt(800, 32);
		Send(start);
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_WorldBoss>(MainProcedure.GetGameLevel());

		// The hero pressed and thrown in by the pointer kills the boss (copy 900: the boss beside the invincible city):
		// the damage, its 800 HP, goes out with none left (CW_ACT_WBOSS 3); the reply gives the player's rank.
		PlayByPointer<GameLevel_WorldBoss>(() => m_Game.Got(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_SCORE));
		NetEvent damage = WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_SCORE).Event;
		Assert.Equal(new[] { 800, 0 }, new[] { damage.getInt(32), damage.getInt(32) });
		NetEvent score = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_SCORE, 1);
		score.putInt(5, 8);
		Send(score);
		Assert.Equal(5, GameData.Event.WorldBoss.myRank);
		NoErrors();
	}

	[Fact]
	public void WorldBossNoticesStartAndEndItAndTheRankRewardIsClaimed()
	{
		UserInfo(GDUserInfo.IDX_level, 50);
		GameData.Event.WorldBoss.Clear();
		// The tab asks the player's rank (CW_ACT_WBOSS 1) and the boss (5).
		GUIEvent_WorldBoss boss = EventTab<GUIEvent_WorldBoss>(7);
		Request(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_RANK);
		Reply(Protocol.WC_ACT_WBOSS_RES, e => { Ok(e, Event_WorldBoss.OP_RANK); e.putInt(3, 8); });
		Assert.Equal(3, GameData.Event.WorldBoss.myRank);
		Request(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_BOSSID);

		// The start notice (WC_NOTICE type 3, "0"): the boss is asked again and shown with its HP.
		int before = m_Server.Requests.Length;
		Reply(Protocol.WC_NOTICE, e => { e.putInt(GDNotice.TYPE_WORLDBOSS, 4); e.putInt(1, 3); e.putString("0"); });
		Assert.NotNull(WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_BOSSID, 5000, before));
		Reply(Protocol.WC_ACT_WBOSS_RES, e => { e.putInt(Event_WorldBoss.OP_BOSSID, 8); e.putInt(1, 8); e.putInt(1000, 32); e.putInt(500, 32); });
		Assert.Equal("HP:50%", boss.m_HP.text);
		Assert.False(GameData.Event.WorldBoss.IsEnd());

		// No rank reward before the day's boss is over (Message 317); once it is (daily mark 22), it is claimed
		// (CW_ACT_WBOSS 4) and the reward of the rank the reply gives is shown.
		Click(boss.m_GetReward);
		Assert.Equal(317, GameData.Message._MessageID);
		Daily(new[] { 22 }, true);
		Click(boss.m_GetReward);
		Request(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_REWARD);
		Reply(Protocol.WC_ACT_WBOSS_RES, e => { Ok(e, Event_WorldBoss.OP_REWARD); e.putInt(1, 8); });
		Assert.NotNull(Object.FindObjectOfType(typeof(GUIEventAward)));

		// The end notice ("1"): the boss is over; starting is refused (killed, or out of its hours).
		Reply(Protocol.WC_NOTICE, e => { e.putInt(GDNotice.TYPE_WORLDBOSS, 4); e.putInt(1, 3); e.putString("1"); });
		Assert.True(GameData.Event.WorldBoss.IsEnd());
		Click(boss.m_StartGame);
		Assert.Contains(GameData.Message._MessageID, new[] { 328, 361 });
		GameData.Event.WorldBoss.Clear();
		NoErrors();
	}

	[Fact]
	public void CharacterViewerShowsEachModelAndPlaysTheChosenAction()
	{
		// The viewer's scene, opened as the editor opens it; it loads the resources from where the game got them (the
		// server list), then draws its rows: model, action and effect, each between its "<" and ">".
		GameDriver.Scene("Editor_Character");
		Editor_Character viewer = (Editor_Character)Object.FindObjectOfType(typeof(Editor_Character));
		Pump(() => GameDriver.Screen().Contains("  Model_1\n"), 200);
		string[] shown = { "<", "Model_1", ">", "<", ">", "Action: 1", "<", ">", "Effect: 1" };
		for (int i = 0; i < shown.Length; i++)
			Assert.Contains("gui    OnGUI/" + i + "  " + shown[i] + "\n", GameDriver.Screen());

		// ">" of the model row makes the next model; ">" of the action row and the action button play action 2 on it.
		GameDriver.Click("OnGUI/2");
		Pump(() => GameDriver.Screen().Contains("  Model_2\n"), 100);
		Assert.Single(viewer.GetComponentsInChildren<Hero>());
		GameDriver.Click("OnGUI/4");
		Engine.Tick(0.1f);
		Assert.Contains("gui    OnGUI/5  Action: 2\n", GameDriver.Screen());
		GameDriver.Click("OnGUI/5");
		Engine.Tick(0.1f);
		GameCommand hero = viewer.GetComponentInChildren<GameCommand>();
		Assert.Equal(2, ((ActionCommand)hero.getCurrentCommand()).actionID);
		NoErrors();
	}

	[Fact]
	public void DefenceBeginGiveUpAndFastPassRepliesReachTheirHandlers()
	{
		// The events' defence tab, activated today (daily mark 63), at floor 2.
		GUIevent_Defend defend = EventTab<GUIevent_Defend>(6);
		Daily(new[] { 63 }, true, GDUserInfo.TOWER_CURRENT_FLOOR, 2);
		UIButton[] buttons = { defend.m_BeginDefend, defend.m_GiveUp, defend.m_Rush };
		int[] ops = { GDDefend.OP_START, GDDefend.OP_END, GDDefend.OP_FAST_PASS };
		int[] messages = { 923, 60, 62 };
		for (int i = 0; i < ops.Length; i++)
		{
			// Each refused reply (CW_ACT_TOWER op -> WC_ACT_TOWER_RES same op) shows the server's Message.
			Click(buttons[i]);
			if (ops[i] == GDDefend.OP_FAST_PASS)
			{
				Assert.Equal(65, GameData.Message._MessageID);	// the pass costs the floor's price (TowerReward): asked first
				GameData.Message.MessageOK();
			}
			Assert.NotNull(WaitFor(Protocol.CW_ACT_TOWER, ops[i]));
			NetEvent res = Reply(Protocol.WC_ACT_TOWER_RES, ops[i], 0);
			res.putInt(messages[i], 10);
			Send(res);
			Assert.Equal(messages[i], GameData.Message._MessageID);
		}
		NoErrors();
	}

	// WC_USER_INFO_RES with the daily part (GDUserInfo.unpackDaily): the given marks set (or cleared), the given
	// (int index, value) pairs.
	void Daily(int[] marks, bool on, params int[] ints)
	{
		Reply(Protocol.WC_USER_INFO_RES, e =>
		{
			e.putInt(0, 1);
			e.putInt(1, 1);
			for (int i = 0; i < 198; i++)
				e.putInt(Array.IndexOf(marks, i) >= 0 || Dirty(ints, i - 146) ? 1 : 0, 1);
			foreach (int m in marks)
				e.putInt(on ? 1 : 0, 1);
			for (int i = 0; i < ints.Length; i += 2)
				e.putInt(ints[i + 1], 32);
		});
	}

	static bool Dirty(int[] pairs, int index)
	{
		for (int i = 0; i < pairs.Length; i += 2)
		{
			if (pairs[i] == index)
				return true;
		}
		return false;
	}

	[Fact]
	public void DefenceRankingListsFloorAndTimeReached()
	{
		// The events tab's defence: its ranking screen asks the first 20 (CW_ACT_TOWER 9) and lists each one's floor and time.
		GUIevent_Defend defend = EventTab<GUIevent_Defend>(6);
		Click(defend.m_Rank);
		NetEvent asked = Request(Protocol.CW_ACT_TOWER, GDDefend.OP_RANKLIST);
		Assert.Equal(20, asked.getInt(8) + asked.getInt(8));
		Reply(Protocol.WC_ACT_TOWER_RES, e =>
		{
			Ok(e, GDDefend.OP_RANKLIST);
			e.putInt(0, 8);
			e.putInt(2, 8);
			foreach (string name in new[] { "Liubei", "Guanyu" })
			{
				e.putInt(7001, 32);
				e.putString(name);
				e.putInt(30, 7);
				e.putInt(2, 4);
				e.putString("Shu");
				e.putInt(4, 32);
				e.putInt(65, 32);
				e.putInt(0, 32);
			}
		});
		Transform list = ((GUIDefendRank)Object.FindObjectOfType(typeof(GUIDefendRank))).m_List;
		for (int i = 0; i < 2; i++)
		{
			Transform row = list.GetChild(i);
			Assert.Equal(new[] { "NO.1 Liubei 4 01:05", "NO.2 Guanyu 4 01:05" }[i], row.Find("GUIDefendRankList_Rank").GetComponent<UILabel>().text + " "
				+ row.Find("GUIDefendRankList_Name").GetComponent<UILabel>().text + " " + row.Find("GUIDefendRankList_Level").GetComponent<UILabel>().text
				+ " " + row.Find("GUIDefendRankList_Time").GetComponent<UILabel>().text);
		}
		NoErrors();
	}

	// From the events tab's defence: the heroes chosen (the selector in its defence mode), the activated floor begun
	// (CW_ACT_TOWER 1); its reply enters scene 1000 and the formation's city stands.
	// the defending hero's attributes: HP 4, attack 5-6, attack speed 16, dodge 18 and hit 19 in 1/10000
	static Func<int, int> Defender(int hit)
	{
		return i => i == 4 ? 1000 : i == 5 || i == 6 ? 60 : i == 16 ? 10000 : i == 18 || i == 19 ? hit : 0;
	}

	GameLevel_Defend BeginDefence(int hit = 0)
	{
		SendHero(Defender(hit));
		Daily(new[] { 63 }, true, GDUserInfo.TOWER_SCORE, 5);
		GUIevent_Defend defend = EventTab<GUIevent_Defend>(6);
		Click(defend.m_SelectHero);
		Click(((GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector))).m_StartBattle);
		Assert.Equal(new[] { 0 }, GameData.Defend.GetHeroSelectList());
		Click(defend.m_BeginDefend);
		Request(Protocol.CW_ACT_TOWER, GDDefend.OP_START);
		NetEvent begun = new NetEvent(Protocol.WC_ACT_TOWER_RES);
		Ok(begun, GDDefend.OP_START);
		begun.flip();
		m_Server.Send(begun);
		Pump(() => MainProcedure.GetGameLevel() is GameLevel_Defend);
		GameLevel_Defend level = (GameLevel_Defend)MainProcedure.GetGameLevel();
		Pump(() => level.m_MatrixContainer.getMatrixCity() != null && level.m_MatrixContainer.getMatrixCity().getAI(0) != null, 200);
		return level;
	}

	public override void Dispose()
	{
		m_Server.WorldTime = null;
		Daily(new[] { 22, 63 }, false, GDUserInfo.TOWER_SCORE, 0, GDUserInfo.TOWER_CURRENT_FLOOR, 0);
		base.Dispose();
	}

	[Fact]
	public void DefenceFloorIsLostScoredAndBegunAgainThenWonAndTheNextBegun()
	{
		GameLevel_Defend level = BeginDefence();
		GUIDefendBattle fight = (GUIDefendBattle)Object.FindObjectOfType(typeof(GUIDefendBattle));
		// The score form, the bar's arrange rows and its fight's labels are hidden until the score, a tapped cell and the
		// fight show them.
		Assert.DoesNotContain("DefendScore/m_Tween/", GameDriver.Screen());
		Assert.DoesNotContain("/m_ArrangeUnits_", GameDriver.Screen());
		Assert.DoesNotContain("/_ArmNum", GameDriver.Screen());
		MatrixObject cell = PlaceHero(level, fight);
		// The hero's cell tapped again shows its units in the arrange rows: the hero in the first, the others hidden.
		GameDriver.Drag(GameDriver.PathOf("Matrix_03"), GameDriver.PathOf("Matrix_03"));
		Pump(() => false, 2);
		Assert.Contains("DefendBattle/m_ArrangeUnits_0/GUIWarrior_Name  AI 10001\n", GameDriver.Screen());
		Assert.DoesNotContain("/m_ArrangeUnits_1", GameDriver.Screen());

		// The fight (CW_ACT_TOWER 3): the reply names the floor's waves (Config/DefendCopy/DefendCopy_1), 12 attackers
		// in all; they come from the gates at their times, beat the hero in their way and take the city: the floor is
		// lost and its score goes out (4). In the fight its labels show and the start and shop fade out, taking no tap.
		GameDriver.Click(HostMain.PathOf(fight.m_BeginFight.transform));
		Request(Protocol.CW_ACT_TOWER, GDDefend.OP_PLAY);
		Reply(Protocol.WC_ACT_TOWER_RES, e => { Ok(e, GDDefend.OP_PLAY); e.putInt(1, 8); });
		Assert.True(level.IsGameRunning());
		Assert.Equal(12, GameData.Defend.GetArmNum());
		Pump(() => false, 5);
		Assert.Contains("/_ArmNum  12\n", GameDriver.Screen());
		Assert.DoesNotContain("/m_Shop", GameDriver.Screen());
		Assert.Throws<InvalidOperationException>(() => GameDriver.Click(HostMain.PathOf(fight.m_BeginFight.transform)));
		Assert.Throws<InvalidOperationException>(() => GameDriver.Click(HostMain.PathOf(fight.m_Shop.transform)));
		Pump(() => level.m_AtkContainer.GetCount() > 0, 200);
		Assert.Equal(2, level.m_AtkContainer.GetCount());
		Pump(() => level.m_AtkContainer.GetCount() > 2, 400);
		Assert.Equal(8, level.m_AtkContainer.GetCount());
		Pump(() => !level.IsGameRunning(), 400);
		Assert.True(cell.getAI(0) == null);
		Assert.Equal(0, Request(Protocol.CW_ACT_TOWER, GDDefend.OP_SCORE).getInt(1));
		Reply(Protocol.WC_ACT_TOWER_RES, e => { Ok(e, GDDefend.OP_SCORE); e.putInt(1, 8); e.putInt(0, 1); e.putInt(0, 32); });
		GUIDefendScore score = (GUIDefendScore)Object.FindObjectOfType(typeof(GUIDefendScore));
		Pump(() => false, 20);
		Assert.Equal("0", Shown("DefendScore/m_Tween/m_DefendScore")[0]);

		// The floor again (the score's next, CW_ACT_TOWER 1): in the same scene the attackers go and the formation as it
		// was before the fight comes back, its hero now one that always hits and is never hit (dodge and hit 20000: 2).
		// The form fades out as the preparation begins: its next takes no second tap.
		SendHero(Defender(20000));
		GameDriver.Click(HostMain.PathOf(score.m_NextLose.transform));
		Request(Protocol.CW_ACT_TOWER, GDDefend.OP_START);
		Reply(Protocol.WC_ACT_TOWER_RES, e => Ok(e, GDDefend.OP_START));
		Pump(() => cell.getAI(0) != null);
		Pump(() => false, 20);
		Assert.DoesNotContain("DefendScore/m_Tween/", GameDriver.Screen());
		Assert.Throws<InvalidOperationException>(() => GameDriver.Click(HostMain.PathOf(score.m_NextLose.transform)));
		Assert.Same(level, MainProcedure.GetGameLevel());
		Assert.Equal(0, level.m_AtkContainer.GetCount());
		Assert.IsType<DefHeroAi>(cell.getAI(0));

		// Floor 3, whose 9 attackers all come from the first gate (each hit takes 10% of the health), is won (4 sent as
		// won); the reply (floor 3, won, no items) shows the floor's score (TowerReward) and the next floor is begun (1).
		GameDriver.Click(HostMain.PathOf(fight.m_BeginFight.transform));
		Request(Protocol.CW_ACT_TOWER, GDDefend.OP_PLAY);
		Reply(Protocol.WC_ACT_TOWER_RES, e => { Ok(e, GDDefend.OP_PLAY); e.putInt(3, 8); });
		Pump(() => !level.IsGameRunning(), 6000);
		Assert.IsType<DefHeroAi>(cell.getAI(0));
		Assert.Equal(1, Request(Protocol.CW_ACT_TOWER, GDDefend.OP_SCORE).getInt(1));
		Reply(Protocol.WC_ACT_TOWER_RES, e => { Ok(e, GDDefend.OP_SCORE); e.putInt(3, 8); e.putInt(1, 1); e.putInt(0, 32); });
		Assert.True(score.m_Next.gameObject.activeSelf);
		Assert.Equal("1", score.m_DefendScore.text);
		Click(score.m_Next);
		Request(Protocol.CW_ACT_TOWER, GDDefend.OP_START);
		NoErrors();
	}

	// The chosen hero put in the cell before the first gate: the cell tapped, then the hero's button of the battle bar.
	MatrixObject PlaceHero(GameLevel_Defend level, GUIDefendBattle fight)
	{
		MatrixObject cell = level.m_MatrixContainer.getMatrixObject(3);
		GameDriver.Drag(GameDriver.PathOf("Matrix_03"), GameDriver.PathOf("Matrix_03"));
		Pump(() => false, 2);
		GameDriver.Press(GameDriver.PathOf(fight.m_WarriorBase.name + "(Clone)"));
		Pump(() => cell.getAI(0) != null);
		Assert.IsType<DefHeroAi>(cell.getAI(0));
		return cell;
	}

	[Fact]
	public void DefenceShopSellsArmsAndRaisesSkillsForScore()
	{
		// The battle bar's shop: 2 of the second arm bought (CW_ACT_TOWER 6), its count taken from the reply.
		BeginDefence();
		Click(((GUIDefendBattle)Object.FindObjectOfType(typeof(GUIDefendBattle))).m_Shop);
		GUIDefendShop shop = (GUIDefendShop)Object.FindObjectOfType(typeof(GUIDefendShop));
		Click(Item(shop.m_DefendArm.transform.parent, shop.m_DefendArm.name + "(Clone)", 1).GetComponent<UIButton>());
		GUINumSelect number = (GUINumSelect)Object.FindObjectOfType(typeof(GUINumSelect));
		Click(number.m_Plus);
		Click(number.m_Confirm);
		NetEvent buy = Request(Protocol.CW_ACT_TOWER, GDDefend.OP_BUY);
		Assert.Equal(new[] { 1, 2 }, new[] { buy.getInt(8), buy.getInt(8) });
		Reply(Protocol.WC_ACT_TOWER_RES, e => { Ok(e, GDDefend.OP_BUY); e.putInt(1, 8); e.putInt(2, 8); e.putInt(0, 32); });
		Assert.Equal(2, GameData.Defend.GetArmList().GetUnit(1).num);

		// Skill up: the tower's level (10 points) is more than the 5 the player has (Message 3104); the first skill's
		// (1 point) goes out (CW_ACT_TOWER 7) and its refusal shows the server's Message.
		Assert.False(OnScreen(shop.m_SkillList[0]));	// the skills' tab hidden until chosen, then the arms' hidden
		Click(shop.m_SkillTab);
		Assert.True(OnScreen(shop.m_SkillList[3]) && !OnScreen(shop.m_DefendArm.transform));
		Click(shop.m_SkillLevelUp);
		Assert.Equal((int)Message.FixedString.SCORE_NOT_ENOUGH, GameData.Message._MessageID);
		Click(shop.m_SkillList[1]);
		Click(shop.m_SkillLevelUp);
		Assert.Equal(0, Request(Protocol.CW_ACT_TOWER, GDDefend.OP_SKILLUP).getInt(8));
		Reply(Protocol.WC_ACT_TOWER_RES, e => Fail(e, GDDefend.OP_SKILLUP, 923));
		Assert.Equal(923, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void CopyEditorChangesACopyAndSavesItUnderTheSettingsFolder()
	{
		// The editor's scene, opened as the editor opens it, starts it once the resources are in; its name field and load
		// button load copy 1.
		GameDriver.Scene("Editor_Copy");
		Editor_Copy editor = (Editor_Copy)Object.FindObjectOfType(typeof(Editor_Copy));
		Pump(() => editor._SaveButton.onClick != null, 200);
		Assert.Equal(new[] { 3, 4 }, new[] { editor._TacticButton.Length, editor._ArrangeButton.Length });	// a copy's 3 formations, a cell's 4 rows
		GameDriver.Type(GameDriver.PathOf("_CopyNameInput"), "1");
		GameDriver.Click(GameDriver.PathOf("_LoadButton"));
		Pump(() => editor.getMatrixObject(6).getTacticCell() != null, 200);
		// Cell 6 tapped, then the copy's first unit: it is put in the cell; save writes the copy under persistentDataPath.
		GameDriver.Drag(GameDriver.PathOf("Matrix_06"), GameDriver.PathOf("Matrix_06"));
		Click(Item(editor._WarriorsSelectPanel.transform, "GUIWarrior", 0).GetComponent<UIButton>());
		GameDriver.Click(GameDriver.PathOf("_SaveButton"));
		string saved = System.IO.File.ReadAllText(Application.persistentDataPath + "/Resources/" + GameData.Copy.GetCode() + ".txt");
		Assert.Contains("<Cell id=\"6\">\n      <Unit info=\"0\" num=\"1\"/>", saved.Replace(" />", "/>"));
		// the one error logged is the game's own: the city's load opens the level's screen, and the editor has none (its
		// GetUIName is empty; LoadCopy ends that load step itself)
		Assert.Equal(new[] { "GUISystem Open Fail by name []!" }, Engine.Errors);
	}
}
