// Jobs J43-J51, leagues: from the program's start, the league screens as the game opens them, the requests the
// stand-in gets, the replies built as the Res* handlers read them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeagueJobsTests : BattleJobsTests
{
	public override void Dispose()
	{
		UserInfo(GDUserInfo.IDX_leagueID, 0);
		base.Dispose();
	}

	static void Tick()
	{
		Pump(() => false, 3);
	}

	// a league row as LeagueListInfo.Unpack reads it
	static void ListRow(NetEvent e, int id, int rank, string name)
	{
		e.putInt(id, 32);
		e.putInt(rank, 14);
		e.putString(name);
		e.putString("master of " + name);
		e.putInt(1, 7);
		e.putInt(0, 2);
		e.putInt(8, 7);
	}

	// a league as LeagueInfo.Unpack reads it
	static void League(NetEvent e, int id, string name)
	{
		ListRow(e, id, 1, name);
		e.putInt(0, 32);
		e.putInt(3000, 32);
		e.putInt(50, 32);
		e.putString("for the Han");
	}

	[Fact]
	public void BrowseSearchApplyToAndCreateALeague()
	{
		UserInfo(GDUserInfo.IDX_leagueID, 0);
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_SystemButton[8]);	// the main city's league button
		Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 0); e.putInt(0, 14); e.putInt(2, 7); ListRow(e, 11, 1, "Wei"); ListRow(e, 12, 2, "Wu"); });
		GUILeagueRank rank = GameObject.Find("GUILeagueRank(Clone)").GetComponent<GUILeagueRank>();
		Transform wu = rank.m_LeagueList.transform.GetChild(1);
		Assert.Equal("Wu", wu.Find("GUILeagueRankList_Name").GetComponent<UILabel>().text);
		Click(wu.gameObject, "GUILeagueRank_Ask");
		Assert.Equal(12, Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_ASK).getInt(32));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 7); e.putInt(1, 2); });
		Assert.Equal(2113, GameData.Message._MessageID);
		Click(wu.gameObject, "GUILeagueRank_View");
		Assert.Equal(12, Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_LEAGUE_INFO).getInt(32));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 2); League(e, 12, "Wu"); });
		Assert.Equal("Wu", GameData.League.Manager.viewLeague.name);
		Assert.NotNull(GameObject.Find("GUILeagueView(Clone)"));
		GUISystem.Return();	// its back button
		Tick();

		Click(rank.gameObject, "m_Action1");
		Assert.False(rank.m_LeagueList.gameObject.activeSelf);	// the search instead of the list
		GameDriver.Type(GameDriver.PathOf("m_SearchInput"), "Shu");
		GameDriver.Click(GameDriver.PathOf("m_Search"));
		Assert.Equal("Shu", Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_FIND).getString());
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 4); ListRow(e, 13, 3, "Shu"); });
		Assert.Equal("Shu", rank.m_LeagueFound.Find("GUILeagueRankList_Name").GetComponent<UILabel>().text);
		Click(rank.gameObject, "m_Action1");	// back to the list: the screen stays, the search goes
		Assert.True(rank.gameObject.activeSelf && rank.m_LeagueList.gameObject.activeSelf);
		Assert.False(OnScreen(rank.m_LeagueFound));

		// my own: not enough gold, then founded; once the server gives me its id, the button leads to it
		Click(rank.gameObject, "m_Action0");
		GUILeagueCreate create = GameObject.Find("GUILeagueCreate(Clone)").GetComponent<GUILeagueCreate>();
		Tick();
		create.m_CreateInput.text = "Shu Han";
		Click(create.gameObject, "m_Create");
		Assert.Equal("Shu Han", Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_CREATE).getString());
		Reply(Protocol.WC_LEAGUE_RES, e => { e.putInt(5, 8); e.putInt(0, 1); e.putInt(5, 10); });
		Assert.Equal(5, GameData.Message._MessageID);
		Reply(Protocol.WC_LEAGUE_RES, e => Ok(e, 5));
		Assert.Equal(2110, GameData.Message._MessageID);
		UserInfo(GDUserInfo.IDX_leagueID, 14);
		Click(rank.gameObject, "m_Action0");
		Assert.Equal(14, Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_LEAGUE_INFO).getInt(32));
		NoErrors();
	}

	static void Member(NetEvent e, int uid, string name, int job)
	{
		e.putInt(uid, 32);
		e.putString(name);
		e.putInt(0, 4);
		e.putInt(30, 7);
		e.putInt(job, 7);
		e.putInt(900, 32);
		e.putInt(5, 32);
		e.putInt(50, 32);
		e.putInt(127, 7);
	}

	// my league (id 14) open, with me as its leader and two members
	GUILeagueMine OpenMine()
	{
		UserInfo(GDUserInfo.IDX_leagueID, 14);
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_SystemButton[8]);	// the main city's league button
		Assert.Equal(14, Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_LEAGUE_INFO).getInt(32));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 2); League(e, 14, "Shu"); });
		GUILeagueMine mine = GameObject.Find("GUILeagueMine(Clone)").GetComponent<GUILeagueMine>();
		Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_MY_INFO);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 3); e.putInt(GDLeague_Manager.ROLE_LEADER, 7); e.putInt(500, 32); });
		Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_MEMBER_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 1); e.putInt(14, 32); e.putInt(0, 2); e.putInt(0, 14); e.putInt(2, 7); Member(e, GameData.Login.mUID, "liubei", 100); Member(e, 21, "zhangfei", 10); });
		return mine;
	}

	// a row of my league's tab (1 events, 2 army, 3 kingdom), clicked where it shows once its tab is chosen
	static void ClickOP(GUILeagueMine mine, int tab, string row)
	{
		Click(mine.gameObject, "m_ToInterface_" + tab);
		GameDriver.Click(GameDriver.PathOf(row));
		Pump(() => false, 3);
	}

	[Fact]
	public void ManageMyLeagueAnnounceKickAndLevelUp()
	{
		GUILeagueMine mine = OpenMine();
		Assert.Equal("League nameShu", mine.m_LName.text);
		Transform zhangfei = mine.m_MemberList.transform.GetChild(1);
		Assert.Equal("zhangfei", zhangfei.Find("GUILeagueMemberList_Name").GetComponent<UILabel>().text);
		Assert.True(mine.m_ToApply.gameObject.activeSelf);
		Assert.True(mine.gameObject.activeSelf);	// the members' tab: the screen shows, without the level up
		Assert.False(OnScreen(mine.m_LevelUp));
		Assert.False(OnScreen(mine.m_EventOP[0]));

		Click(mine.gameObject, "m_Edit");	// the announcement typed and sent by Enter
		GameDriver.Type(GameDriver.PathOf("GUILeagueMine(Clone)/m_Announce"), "for the Han!");
		GameDriver.Submit(GameDriver.PathOf("GUILeagueMine(Clone)/m_Announce"));
		Assert.Equal("for the Han!", Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_SET_ANNOUNCE).getString());
		Reply(Protocol.WC_LEAGUE_RES, e => Ok(e, 14));
		Assert.Equal(2117, GameData.Message._MessageID);

		zhangfei.gameObject.SendMessage("OnClick");	// zhangfei (a plain member) made a counsellor: the roles but his own
		Tick();
		GameDriver.Click(GameDriver.PathOf("m_OPs_3"));
		Tick();
		Assert.Equal(2, GameDriver.Screen().Split('\n').Count(l => l.Contains("GUILeagueSetRole(Clone)/m_OPs_")));	// vice leader, counsellor
		GameDriver.Click(GameDriver.PathOf("m_OPs_1"));
		NetEvent role = Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_SET_ROLE);
		Assert.Equal(21, role.getInt(32));
		Assert.Equal(GDLeague_Manager.ROLE_COUNSELLOR, role.getInt(7));

		zhangfei.gameObject.SendMessage("OnClick");
		Tick();
		Click(GameObject.Find("GUILeague_OP_0(Clone)"), "m_OPs_4");
		Assert.Equal(2121, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Assert.Equal(21, Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_KICK).getInt(32));
		Reply(Protocol.WC_LEAGUE_RES, e => Ok(e, 11));
		Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_MEMBER_LIST);

		Click(mine.gameObject, "m_ToInterface_1");	// the events' tab: its 6 rows, not the members nor the army's rows
		Assert.Equal(6, GameDriver.Screen().Split('\n').Count(l => l.Contains("/m_EventOP_")));
		Assert.False(OnScreen(mine.m_MemberList) || OnScreen(mine.m_ArmyOP[0]));
		GameDriver.Click(GameDriver.PathOf("m_LevelUp"));
		Request(Protocol.CW_LEAGUE, GDLeague_Manager.OP_LEVEL_UP);
		Reply(Protocol.WC_LEAGUE_RES, e => { e.putInt(19, 8); e.putInt(0, 1); e.putInt(60, 10); });
		Assert.Equal(60, GameData.Message._MessageID);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 19); e.putInt(2, 7); e.putInt(1000, 32); });
		Assert.Equal("League level2", mine.m_Level.text);
		NoErrors();
	}

	[Fact]
	public void BuyInTheLeagueShopAndCrackAGoldEgg()
	{
		GUILeagueMine mine = OpenMine();
		ClickOP(mine, 1, "m_EventOP_1");	// its benefits
		GUILeagueReward reward = GameObject.Find("GUILeagueReward(Clone)").GetComponent<GUILeagueReward>();
		Transform unit = reward._ShopPage.Find("GUILeagueRewardShopUnit_0");
		Assert.Equal("10", unit.Find("Cost").GetComponent<UILabel>().text);
		unit.gameObject.SendMessage("OnClick");
		Tick();
		Click(GameObject.Find("GUINumSelect(Clone)"), "m_Confirm");
		NetEvent buy = Request(Protocol.CW_LEAGUE_BENEFIT, GDLeague_Event.OP_BUY);
		Assert.Equal(1, buy.getInt(8));
		Assert.Equal(1, buy.getInt(8));
		Reply(Protocol.WC_LEAGUE_BENEFIT_RES, e => { e.putInt(2, 8); e.putInt(0, 1); e.putInt(2131, 16); });
		Assert.Equal(2131, GameData.Message._MessageID);

		UserInfo(GDUserInfo.IDX_vip, 0);
		GUISystem.Return();
		ClickOP(mine, 1, "m_EventOP_0");	// its gold
		GUILeagueGold gold = GameObject.Find("GUILeagueGold(Clone)").GetComponent<GUILeagueGold>();
		Assert.Equal("3", gold._GoldCountLabel.text);
		Click(gold._GoldEggs[1].gameObject, "action");
		Request(Protocol.CW_LEAGUE_BENEFIT, GDLeague_Event.OP_GOLD);
		Reply(Protocol.WC_LEAGUE_BENEFIT_RES, e => { e.putInt(3, 8); e.putInt(1, 1); e.putInt(20, 32); e.putInt(1, 32); e.putInt(500, 32); });
		Assert.Equal("20", gold._GoldEggs[1].Find("jade/value").GetComponent<UILabel>().text);
		Click(gold._GoldEggs[1].gameObject, "action");
		Assert.Equal(398, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void ClaimTheDailyAndWeeklyRewardsOfMyRole()
	{
		ClickOP(OpenMine(), 1, "m_EventOP_1");	// its benefits
		GameObject reward = GameObject.Find("GUILeagueReward(Clone)");
		Assert.DoesNotContain("_TabList_3", GameDriver.Screen());	// its 3 tabs: daily, weekly, the shop
		Click(reward, "_TabList_0");
		Transform leader = reward.transform.Find("GUILeagueRewardUnit_0");
		Assert.Equal("5", leader.Find("RewardItem/Num").GetComponent<UILabel>().text);
		Assert.True(leader.Find("RewardButton").GetComponent<UIButton>().isEnabled);
		Assert.False(reward.transform.Find("GUILeagueRewardUnit_1/RewardButton").GetComponent<UIButton>().isEnabled);
		Click(leader.gameObject, "RewardButton");
		Request(Protocol.CW_LEAGUE_BENEFIT, GDLeague_Event.OP_DAILY_REWARD);
		Reply(Protocol.WC_LEAGUE_BENEFIT_RES, e => { e.putInt(0, 8); e.putInt(0, 1); e.putInt(2131, 16); });
		Assert.Equal(2131, GameData.Message._MessageID);

		Click(reward, "_TabList_1");
		Assert.Equal("25", leader.Find("RewardItem/Num").GetComponent<UILabel>().text);
		Click(leader.gameObject, "RewardButton");
		Request(Protocol.CW_LEAGUE_BENEFIT, GDLeague_Event.OP_WEEKDAY_REWARD);
		NoErrors();
	}

	// a boss hero as GDLeague_Unit.ResHeroList reads it: its exp, GeneratorHeroInfo's ids, HeroInfo.unpack
	static void Boss(NetEvent e, int exp, int level)
	{
		e.putInt(exp, 32);
		Hero(e, level);
	}

	static void Hero(NetEvent e, int level)
	{
		e.putInt(7001, 32);
		e.putInt(1, 11);
		e.putInt(10001, 27);
		e.putInt(0, 16);
		e.putInt(0, 8);
		e.putInt(level, 8);
		e.putInt(1, 4);
		e.putInt(900, 32);
		e.putInt(0, 32);
		for (int i = 0; i < 9; i++)
			e.putInt(10, 16);
		for (int i = 0; i < 4; i++)
			e.putInt(1, 7);
		for (int i = 0; i < HeroInfo.MaxTacticNum + 1 + HeroInfo.MaxTrainNum; i++)	// tactic levels, train points, train levels
			e.putInt(0, i == HeroInfo.MaxTacticNum ? 9 : 4);
		e.putInt(0, HeroInfo.MaxItemNum);
		for (int i = 0; i < HeroInfo.MaxAttributeNum; i++)
			e.putInt(0, 32);
		e.putString("");
	}

	[Fact]
	public void SummonAndTrainTheLeagueBossHeroes()
	{
		HeroRows();
		GUILeagueMine mine = OpenMine();
		ClickOP(mine, 2, "m_ArmyOP_1");
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 41); Boss(e, 1, 1); Boss(e, 0, 2); Boss(e, 0, 3); });
		GUILeagueUnit_Hero boss = GameObject.Find("GUILeagueUnit_Hero(Clone)").GetComponent<GUILeagueUnit_Hero>();
		Assert.Equal(Dic.get("league_cfund") + "500", boss.m_HeroSummonCost.text);	// 100 + 8 summoned * 50
		Assert.True(OnScreen(boss.m_Skills[3]));	// the summon tab: the hero's skills, no reward rows or no-hero notice
		Assert.False(OnScreen(boss.m_Rewards[0]));
		Assert.False(OnScreen(boss.m_NoHeroNotice));
		Click(boss.m_HeroSummon);
		Assert.Equal(0, Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_SUMMON).getInt(2));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 63); e.putInt(2900, 32); e.putInt(1, 32); });
		Assert.Equal("2900", boss.m_Fund.text);

		// the third skill of the second hero: not enough fund
		Click(boss.m_ToPos[1]);
		Click(boss.m_Skills[2]);
		Click(boss.m_SkillLevelUp);
		NetEvent skill = Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_SKILL_LEVEL_UP);
		Assert.Equal(1, skill.getInt(2));
		Assert.Equal(2, skill.getInt(2));
		Reply(Protocol.WC_LEAGUE_RES, e => Fail(e, 64, 60));
		Assert.Equal(60, GameData.Message._MessageID);

		// the first hero's rewards: a member sends it out; its exp is full, so it may rank up (and fail)
		Click(boss.m_Switch[0]);
		Click(boss.m_ToPos[0]);
		Assert.Equal(Dic.get("league_herolv") + "1/" + GameData.League.Unit.getSelfHero(0).GetMaxLevel(), boss.m_HeroLevel.text);
		Assert.False(OnScreen(boss.m_SkillLevelUp));	// the reward tab: its rows, not the skills
		Click(boss.m_Rewards[1].gameObject, "GUILeagueUnit_Hero_Reward");
		NetEvent reward = Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_REWARD);
		Assert.Equal(0, reward.getInt(2));
		Assert.Equal(1, reward.getInt(2));
		Assert.True(boss.m_HeroRankUp.gameObject.activeSelf);
		Click(boss.m_HeroRankUp);
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_GRADE_UP);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 62); e.putInt(0, 1); });
		Assert.Equal(2133, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void LevelUpALeagueCreepAndItsSkillUntilTheFundRunsOut()
	{
		ClickOP(OpenMine(), 2, "m_ArmyOP_0");
		GUILeagueUnit_Arm arms = GameObject.Find("GUILeagueUnit_Arm(Clone)").GetComponent<GUILeagueUnit_Arm>();
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_CREEP_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 40); Creeps(e, 3); });
		Transform row = arms.m_UIArmList.GetChild(0);
		Assert.Equal("3", row.Find("Level").GetComponent<UILabel>().text);
		Click(arms.m_UIArmInfo, "Action");
		Assert.Equal(101, Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_CREEP_LEVEL_UP).getInt(14));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 65); e.putInt(101, 14); e.putInt(4, 6); for (int i = 0; i < 4; i++) e.putInt(1, 6); e.putInt(2900, 32); });
		Assert.Equal("4", row.Find("Level").GetComponent<UILabel>().text);
		Assert.Equal(2900, GameData.League.Manager.myLeague.fund);
		Click(arms.m_UIArmIntensify, "Action");
		NetEvent skill = Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_CREEP_SKILL_LEVEL_UP);
		Assert.Equal(101, skill.getInt(14));
		Assert.Equal(0, skill.getInt(6));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 66); e.putInt(101, 14); e.putInt(4, 6); e.putInt(2, 6); for (int i = 0; i < 3; i++) e.putInt(1, 6); e.putInt(2800, 32); });
		Assert.Equal(2, GameData.League.Unit.getSelfArm(101).skills[0]);
		Assert.Equal("2800", arms.m_UILeagueFound.text);

		Click(arms.m_UIArmInfo, "Action");
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_CREEP_LEVEL_UP);
		Reply(Protocol.WC_LEAGUE_RES, e => { e.putInt(65, 8); e.putInt(0, 1); e.putInt(60, 10); });
		Assert.Equal(60, GameData.Message._MessageID);
		NoErrors();
	}

	// the league's creeps as ResCreepList reads them: creep 101 at `level`, its four skills at 1
	static void Creeps(NetEvent e, int level)
	{
		e.putInt(1, 8);
		e.putInt(101, 14);
		e.putInt(level, 6);
		for (int i = 0; i < 4; i++)
			e.putInt(1, 6);
	}

	// a formation cell as TacticCell.Leagueunpack/Siegeunpack read it: its index, a boss hero (server id) if any, creep 101
	static void Cell(NetEvent e, int index, int hero, int creeps)
	{
		e.putInt(index, NetEvent.Tactic);
		e.putInt(hero > 0 ? 2 : 1, 3);
		if (hero > 0)
		{
			e.putInt(BaseInfo.TYPE_HERO, 2);
			e.putInt(hero, 32);
			e.putInt(1, 4);
		}
		e.putInt(BaseInfo.TYPE_ARM, 2);
		e.putInt(101, 14);
		e.putInt(creeps, 4);
	}

	// the league's formations as the tactic list reply (ResTacticList) holds them: the three creep 101 and the
	// scene's boss hero in cell 5, then the formation's power and army size
	void Formations()
	{
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_CREEP_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 40); Creeps(e, 3); });
		Request(Protocol.CW_LEAGUE, GDLeague_Unit.OP_BOSS_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 41); Boss(e, 0, 1); Boss(e, 0, 2); Boss(e, 0, 3); });
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_TACTIC_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e =>
		{
			Ok(e, 43);
			for (int scene = 0; scene < 3; scene++)
			{
				e.putInt(1, 8);
				Cell(e, 5, scene + 1, 3);
				e.putInt(1500 + scene, 32);
				e.putInt(3, 32);
			}
		});
	}

	[Fact]
	public void OfficersEditTheLeagueDefenceOthersOnlyViewIt()
	{
		HeroRows();
		GUILeagueMine mine = OpenMine();
		ClickOP(mine, 2, "m_ArmyOP_2");
		Formations();
		GUILeagueTactic tactic = GameObject.Find("GUILeagueTactic(Clone)").GetComponent<GUILeagueTactic>();
		Assert.Equal(Dic.get("league_tactic_power") + "1501", tactic.m_Power[1].text);

		// the leader edits the second: scene 1200 on City_1, the formation as the server keeps it; back, it is sent
		Click(tactic.m_Embattle[1]);
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_LeagueTactic, 600));
		m_Game.Until(() => false, 30);
		GameLevel_LeagueTactic level = (GameLevel_LeagueTactic)MainProcedure.GetGameLevel();
		Assert.Equal(1, GameData.League.Battle.GetSceneID());
		Assert.Equal(3, level.GetTacticTemp().cells[5].GetUnit(1).num);
		GUILeagueBattle edit = (GUILeagueBattle)UnityEngine.Object.FindObjectOfType(typeof(GUILeagueBattle));	// the scene's screen
		// the player taps cell 5 and takes the hero out
		HostMain.Drag(level.getMatrixObject(5).gameObject, level.getMatrixObject(5).gameObject);
		Pump(() => false, 2);
		edit.m_ArrangeUnits[0].gameObject.SendMessage("OnPress", false, SendMessageOptions.RequireReceiver);
		Assert.Equal(1, level.GetHeroUnit().num);
		Click(edit.m_Return);
		NetEvent submit = Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_TACTIC_MODIFY);
		Assert.Equal(1, submit.getInt(2));
		Assert.Equal(1, submit.getInt(8));
		Assert.Equal(5, submit.getInt(NetEvent.Tactic));
		Assert.Equal(1, submit.getInt(3));
		Assert.Equal(BaseInfo.TYPE_ARM, submit.getInt(2));
		Reply(Protocol.WC_LEAGUE_RES, e =>
		{
			Ok(e, 45);
			e.putInt(1, 2);
			Boss(e, 1, 2);	// one hero (the count in front of it), its GeneratorHeroInfo and unpack
			e.putInt(1, 8);
			Cell(e, 5, 0, 3);
			e.putInt(1400, 32);
			e.putInt(3, 32);
		});
		Assert.Equal(1400, GameData.League.Battle.GetLeagueTactic(1).FightPower);
		Assert.Equal(1, GameData.League.Battle.GetLeagueTactic(1).cells[5].GetUnitCount());

		// a plain member only looks at the third: scene 1400
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 3); e.putInt(GDLeague_Manager.ROLE_NORMAL, 7); e.putInt(500, 32); });
		tactic = GameObject.Find("GUILeagueTactic(Clone)").GetComponent<GUILeagueTactic>();	// back to the list (GUISystem.Return)
		Click(tactic.m_Embattle[2]);
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_ViewLeagueTactic, 600));
		Assert.Equal(2, GameData.League.Battle.GetSceneID());
		m_Game.Until(() => false, 30);
		Assert.Same(GameData.League.Battle.GetLeagueTactic(2), MainProcedure.GetGameLevel().m_MatrixContainer.tacticInfo);
		NoErrors();
	}

	// a kingdom as KingdomInfoList.Unpack reads it (and, for KingdomInfo, its seven towns)
	static void Kingdom(NetEvent e, int id, int lid, bool towns)
	{
		e.putInt(id, 3);
		e.putInt(lid, 32);
		if (lid == 0)
			return;
		e.putString("Shu");
		for (int i = 0; towns && i < 7; i++)
		{
			e.putInt(100 * i, 32);
			e.putInt(i == 2 ? 21 : 0, 32);
			if (i == 2)
			{
				e.putString("zhangfei");
				e.putInt(0, 4);
				e.putInt(30, 7);
			}
		}
	}

	[Fact]
	public void KingdomMapShowsTheKingdomsAndMyTownsDefenders()
	{
		GUILeagueMine mine = OpenMine();
		ClickOP(mine, 3, "m_KingdomOP_0");
		Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_KINGDOM_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 30); for (int i = 0; i < 7; i++) Kingdom(e, i, i == 1 ? 14 : 0, false); });
		GUILeagueKingdom_World world = GameObject.Find("GUILeagueKingdom_World(Clone)").GetComponent<GUILeagueKingdom_World>();
		Assert.Equal("Shu", GameData.League.Kingdom.kingdomList[1].leagueName);

		Click(world.m_Towns[1].gameObject, "");
		Assert.Equal(1, Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_KINGDOM_INFO).getInt(3));
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 31); Kingdom(e, 1, 14, true); });
		GUILeagueKingdom_Kingdom kingdom = GameObject.Find("GUILeagueKingdom_Kingdom(Clone)").GetComponent<GUILeagueKingdom_Kingdom>();
		Assert.Equal("zhangfei", GameData.League.Kingdom.kingdomInfo.towns[2].name);

		// a town of my own kingdom: its defence is looked at
		Click(kingdom.m_Towns[2].gameObject, "");
		NetEvent town = Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_TOWN_INFO);
		Assert.Equal(1, town.getInt(3));
		Assert.Equal(11, town.getInt(7));
		Reply(Protocol.WC_LEAGUE_RES, e => { e.putInt(33, 8); e.putInt(0, 1); e.putInt(2134, 16); });
		Assert.Equal(2134, GameData.Message._MessageID);

		// its capital: the leader's defence manager; a town's view shows its garrison
		Click(kingdom.m_Capital.gameObject, "");
		Transform row = GameObject.Find("GUILeagueDefencer_Manager(Clone)").GetComponent<GUILeagueDefencer_Manager>().m_Towns[2];
		Click(row.gameObject, "GUILeague_Defencer_View");
		Assert.Equal(1, Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_TOWN_INFO).getInt(3));
		Reply(Protocol.WC_LEAGUE_RES, e => Town(e, 1, 11));
		GUILeagueKingdom_View view = (GUILeagueKingdom_View)UnityEngine.Object.FindObjectOfType(typeof(GUILeagueKingdom_View));
		Assert.Equal("zhangfei", view.m_OpponetName.text);
		Assert.Single(view.m_ShowDefenceInfos, b => b.gameObject.activeSelf);	// of its 3 formations, the one the town has
		Click(view.m_ViewReturn.gameObject, "");	// the view closed by its return, back to the defence manager
		Assert.Null(GameObject.Find("GUILeagueBattle_View(Clone)"));
		Assert.NotNull(GameObject.Find("GUILeagueDefencer_Manager(Clone)"));
		NoErrors();
	}

	// a town's info as ResTownInfo reads it: its kingdom and town, 800 gold to take, its garrison a matched opponent
	// (one formation, no heroes or troops)
	static void Town(NetEvent e, int kingdom, int tid)
	{
		Ok(e, 33);
		e.putInt(kingdom, 3);
		e.putInt(tid, 7);
		e.putInt(800, 32);
		Opponent(e, 21, "zhangfei", 0, 1);
	}

	// The battle the reply begins, played in the host's frames by the pointer: in the level of type T soldiers are pressed
	// and thrown in and walk to the city; until the score request (CW_LEAGUE scoreOp).
	NetEvent Play<T>(int scoreOp) where T : GameLevel
	{
		PlayByPointer<T>(() => m_Game.Got(Protocol.CW_LEAGUE, scoreOp));
		return Request(Protocol.CW_LEAGUE, scoreOp);
	}

	[Fact]
	public void StrikeATownOfAnotherLeaguesKingdom()
	{
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		ClickOP(OpenMine(), 3, "m_KingdomOP_0");
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 30); for (int i = 0; i < 7; i++) Kingdom(e, i, i == 2 ? 11 : 0, false); });
		Click(GameObject.Find("GUILeagueKingdom_World(Clone)").GetComponent<GUILeagueKingdom_World>().m_Towns[2].gameObject, "");
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 31); Kingdom(e, 2, 11, true); });
		GUILeagueKingdom_Kingdom kingdom = GameObject.Find("GUILeagueKingdom_Kingdom(Clone)").GetComponent<GUILeagueKingdom_Kingdom>();

		// its third town, to strike: the town's garrison comes as a matched opponent. The strike shows only at a town chosen.
		string toStrike = HostMain.PathOf(kingdom.m_ToStrike.transform);
		Assert.DoesNotContain(toStrike, GameDriver.Screen());
		Assert.Throws<InvalidOperationException>(() => GameDriver.Click(toStrike));
		Click(kingdom.m_Towns[2].gameObject, "");
		Assert.Contains(toStrike, GameDriver.Screen());
		GameDriver.Click(toStrike);
		NetEvent town = Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_TOWN_INFO);
		Assert.Equal(2, town.getInt(3));
		int tid = town.getInt(7);
		Reply(Protocol.WC_LEAGUE_RES, e => Town(e, 2, tid));
		Assert.Equal(800, GameData.League.Kingdom.strikeMoney);
		Assert.Equal(GDInvade.modeStrike, GameData.Invade.battleMode);
		SendArms(10);
		GUIBattle battle = (GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle));
		Click(battle.m_BattleAction);
		Pump(() => false, 3);
		GUIFindOpponet opponent = (GUIFindOpponet)UnityEngine.Object.FindObjectOfType(typeof(GUIFindOpponet));
		Assert.Equal("zhangfei", opponent.m_OpponetName.text);

		// attack: the strike begins (CW_LEAGUE 34), scene 1100; two soldiers take the town, the score goes out (35)
		Click(opponent.m_Attack);
		NetEvent strike = Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_TOWN_STRIKE);
		Assert.Equal(2, strike.getInt(3));
		Assert.Equal(tid, strike.getInt(7));
		NetEvent begin = new NetEvent(Protocol.WC_LEAGUE_RES);
		Ok(begin, 34);
		begin.flip();
		m_Server.Send(begin);
		NetEvent score = Play<GameLevel_LeagueStrike>(GDLeague_Kingdom.OP_TOWN_STRIKE_SCORE);
		Assert.Equal(2, score.getInt(3));
		Assert.Equal(tid, score.getInt(7));
		Assert.True(GameData.Mission.LeagueStrike.getWin());
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 35); foreach (int[] v in new[] { new[] { 0, 3 }, new[] { 100, 7 }, new[] { 100, 7 }, new[] { 1, 3 }, new[] { 50, 32 }, new[] { 800, 32 }, new[] { 30, 32 } }) e.putInt(v[0], v[1]); });
		Assert.Equal(800, GameData.Mission.LeagueStrike.GetGold());
		Assert.Equal(30, GameData.Mission.LeagueStrike.GetContribute());
		// the battle bar's score form shows them
		Assert.Equal("800", ((GUIStrikeScore)UnityEngine.Object.FindObjectOfType(typeof(GUIStrikeScore)))._Gold.text);
		NoErrors();
	}

	// the war (state 2) on kingdom 2, whose capital league 11 holds (level 1, its three stages); its defence info
	GameObject SiegeView(int holder)
	{
		ClickOP(OpenMine(), 1, "m_EventOP_4");
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 55); e.putInt(2, 3); e.putInt(GDLeague_Battle.STATE_WARING, 8); });
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 30); for (int i = 0; i < 7; i++) Kingdom(e, i, i == 2 ? holder : 0, false); });
		Click(GameObject.Find("GUILeagueBattle_Main(Clone)"), "m_Action");
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_ATTACK_VIEW);
		Reply(Protocol.WC_LEAGUE_RES, e =>
		{
			Ok(e, 48);
			e.putInt(holder, 32);
			e.putString("Wei");
			e.putInt(1, 7);
			for (int i = 0; i < 3; i++)
			{
				e.putInt(0, 1);
				foreach (int v in new int[] { 500, 1200, 30 })
					e.putInt(v, 32);
			}
		});
		Click(GameObject.Find("GUILeagueBattle_Stage(Clone)"), "m_StartBattle");
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_DEF_INFO);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 52); e.putInt(0, 2); e.putInt(0, 1); e.putInt(600, 32); for (int i = 0; i < 8; i++) { e.putInt(i < 4 ? 40 : 0, 32); e.putInt(i < 4 ? 100 : 0, 32); } });
		return GameObject.Find("GUILeagueBattle_SiegeView(Clone)");
	}

	[Fact]
	public void SiegeTheCapitalOfAnotherLeagueInTheWar()
	{
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 0);
		GameObject view = SiegeView(11);
		Assert.Equal("600/1000", view.GetComponent<GUILeagueBattle_SiegeView>().m_HP.text);
		Click(view, "m_ToBattle");
		SendArms(10);
		GUIBattle battle = (GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle));
		Assert.Equal(GDInvade.modeSiege, GameData.Invade.battleMode);

		// the siege begins (no stamina needed): the town's creeps and hero, one creep in cell 5; scene 1300, its score (50)
		Click(battle.m_BattleAction);
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_ATTACK);
		NetEvent begin = new NetEvent(Protocol.WC_LEAGUE_RES);
		Ok(begin, 49);
		begin.putInt(0, 2);
		Creeps(begin, 1);
		Hero(begin, 1);
		begin.putInt(1, 8);
		Cell(begin, 5, 0, 1);
		begin.flip();
		m_Server.Send(begin);
		NetEvent score = Play<GameLevel_LeagueSiege>(GDLeague_Battle.OP_WAR_ATTACK_SCORE);
		Assert.Equal(1, score.getInt(8));		// the one kind of troop thrown in, lost
		Assert.Equal(0, GameData.League.Battle.GetSiegeScene());
		Assert.True(GameData.Mission.LeagueSiege.getWin());
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 50); foreach (int v in new int[] { 30, 200, 900 }) e.putInt(v, 32); });
		Assert.Equal(30, GameData.Mission.LeagueSiege.GetContribute());
		Assert.Equal("30", ((GUISiegeScore)UnityEngine.Object.FindObjectOfType(typeof(GUISiegeScore)))._Contribute.text);
		NoErrors();
	}

	[Fact]
	public void ReinforceMyLeaguesBesiegedCapitalWithTroops()
	{
		SendArms(10);
		GameObject view = SiegeView(14);
		Assert.False(view.transform.Find("m_ToBattle").gameObject.activeSelf);
		Click(view, "m_ToAdd");
		SendArms(10);	// the army it asks for (CW_TACTIC 1)
		GameObject add = GameObject.Find("GUILeagueBattle_SiegeAdd(Clone)");

		// none chosen: Message 2137, nothing leaves; one of arm 101: sent (CW_LEAGUE 51), Message 2130
		Click(add, "m_Confrim");
		Assert.Equal(2137, GameData.Message._MessageID);
		Click(add, "m_ArmSliders_0/Increase");
		Assert.Equal("1/10", add.transform.Find("m_ArmSliders_0/Num").GetComponent<UILabel>().text);
		Click(add, "m_Confrim");
		NetEvent aid = Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_AID);
		Assert.Equal(1, aid.getInt(16));
		Assert.Equal(0, aid.getInt(16));
		Reply(Protocol.WC_LEAGUE_RES, e => Ok(e, 51));
		Assert.Equal(2130, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void RegisterTheLeagueForASiegeWar()
	{
		GUILeagueMine mine = OpenMine();
		ClickOP(mine, 1, "m_EventOP_4");
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_STATE);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 55); e.putInt(2, 3); e.putInt(0, 8); });
		Request(Protocol.CW_LEAGUE, GDLeague_Kingdom.OP_KINGDOM_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 30); for (int i = 0; i < 7; i++) Kingdom(e, i, 0, false); });
		GameObject war = GameObject.Find("GUILeagueBattle_Main(Clone)");
		Click(war, "m_Action");
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_REG_LIST);
		Reply(Protocol.WC_LEAGUE_RES, e => { Ok(e, 46); e.putInt(0, 1); e.putInt(1, 8); ListRow(e, 11, 1, "Wei"); });
		GUILeagueBattle_Apply apply = GameObject.Find("GUILeagueBattle_Apply(Clone)").GetComponent<GUILeagueBattle_Apply>();
		Assert.Equal("Wei", GameData.League.Battle.applyList[0].name);

		Click(apply.gameObject, "m_Apply");
		Assert.Equal(2127, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_REGISTER);
		Reply(Protocol.WC_LEAGUE_RES, e => { e.putInt(47, 8); e.putInt(0, 1); e.putInt(2128, 16); });
		Assert.Equal(2128, GameData.Message._MessageID);
		Click(apply.gameObject, "m_Apply");
		GameData.Message.MessageOK();
		Reply(Protocol.WC_LEAGUE_RES, e => Ok(e, 47));
		Assert.Equal(2125, GameData.Message._MessageID);
		Assert.True(GameData.League.Battle.applied);
		Request(Protocol.CW_LEAGUE, GDLeague_Battle.OP_WAR_REG_LIST);
		NoErrors();
	}
}
