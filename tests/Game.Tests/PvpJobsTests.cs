// PVP jobs (J33-J35): plunder through the opponent screen, revenge/suppress/revolt, bounties and help.
using UnityEngine;
using Xunit;

public class PvpJobsTests : BattleJobsTests
{
	// The preparation screen of a battle mode, with 10 of arm 101 to send: the plunder's from the main city's button
	// (GUIMain.SelectGame(15), back in the main city), the others' as GDInvade.EnterBattle opens them.
	GUIBattle Prepare(int mode)
	{
		// Level 5, leadership 20 and energy 10 let the battle be prepared.
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		// Only the plunder goes through the main city's button; the other modes go through
		// EnterBattle on uid 7.
		if (mode == GDInvade.modeMatch)
		{
			GUISystem.GoBackToMain();
			GUIMain main = (GUIMain)Object.FindObjectOfType(typeof(GUIMain));
			Click(main.m_Battle);	// the battle choice holds the button
			Click(main.m_SystemButton[15]);
		}
		else
			GameData.Invade.EnterBattle(mode, 7, GDInvade.BattleType_Direct, -1, 3, 2);
		// Ten frames let the preparation screen open before the arms arrive.
		Pump(() => false, 10);
		SendArms(10);
		return (GUIBattle)Object.FindObjectOfType(typeof(GUIBattle));
	}

	// The matched opponent as ResInvadeMatch reads it: "Caocao", 500 gold, 3 formations (SignedInTests.Opponent).
	NetEvent Match(int op)
	{
		// Result 1: the match succeeded, and the opponent follows.
		NetEvent evt = Reply(Protocol.WC_PVP_RES, op, 1);
		Opponent(evt, 7, "Caocao", 500, 3);
		return evt;
	}

	// The plunder's score as GSInvadeMission.ResScoreEvent reads it (widths in order, -1 a string): 500 gold from
	// "Caocao", no heroes, 4 of troop 101 (level 2) lost, 3 of item 100001 got, then the five reward cards (zeros: resources).
	static NetEvent Score(int op)
	{
		NetEvent evt = new NetEvent(Protocol.WC_PVP_RES);
		evt.putInt(op, 8);
		// Index 24 is the gold (500) and 35 the opponent's name. 21 and 63 stand for lists, and
		// their listed widths are not used.
		int[] widths = { 32, -1, 4, 4, 1, 32, 32, 32, 32, 4, 32, -1, 4, 4, 32, -1, 4, 8, 32, 32, 8, 8, 8,
			32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 32, -1, 4, 32, 32, 32, 32, 32, 32, 32, 32, 32, 8, 8, 8,
			32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 1, 1, 1, 8 };
		for (int i = 0; i < widths.Length; i++)
		{
			// Every string but the name is empty.
			if (widths[i] < 0)
				evt.putString(i == 35 ? "Caocao" : "");
			else if (i == 21)
			{
				// The lost-troop list: count 1 in 8 bits, troop 101 in 14, level 2 in 6, 4 lost in
				// 16.
				evt.putInt(1, 8);
				evt.putInt(101, 14);
				evt.putInt(2, 6);
				evt.putInt(4, 16);
			}
			else if (i == 63)
			{
				// The last field, the items got: one item, 100001, 3 of it.
				evt.putInt(1, 8);
				evt.putInt(100001, 32);
				evt.putInt(3, 32);
			}
			else
				evt.putInt(i == 24 ? 500 : 0, widths[i]);
		}
		// Five cards of five 8-bit fields each (25). All are zero, so card 2 later turns up money.
		for (int i = 0; i < 25; i++)
			evt.putInt(0, 8);
		return evt;
	}

	[Fact]
	public void PlunderFindsAnOpponentAttacksHimAndSendsTheScore()
	{
		GUIBattle battle = Prepare(GDInvade.modeMatch);
		Click(battle.m_SearchAction);
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_MATCH));

		// The opponent is shown with his plunder and formations; one formation's details open on a click.
		Send(Match(GDInvade.OP_LOOT_MATCH));
		GUIFindOpponet opponent = (GUIFindOpponet)Object.FindObjectOfType(typeof(GUIFindOpponet));
		Assert.Equal("Caocao", opponent.m_OpponetName.text);
		Assert.Equal("500", opponent.m_OpponetGold.text);
		Click(opponent.m_ShowDefenceInfos[1]);
		GUIFindOpponet_Info info = (GUIFindOpponet_Info)Object.FindObjectOfType(typeof(GUIFindOpponet_Info));
		Assert.Equal(Dic.get("battle_power") + "1300", info.m_Power.text);
		Assert.Equal(TacticInfo.MaxTacticHero, info.m_HeroNames.Length);	// a name per hero, none shown (no heroes)
		Assert.DoesNotContain(info.m_HeroNames, name => OnScreen(name));

		// Attack: the plunder begins (CW_PVP 16), the begin reply enters scene 500 at the last formation.
		Click(opponent.m_Attack);
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT));
		Send(Reply(Protocol.WC_PVP_RES, GDInvade.OP_LOOT, 1));
		// Ten 0.1-second frames, one second for the scene to load.
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_Invade>(MainProcedure.GetGameLevel());
		// Scene 2 is the third of the opponent's 3 formations, counting from 0.
		Assert.Equal(2, GameData.Invade.GetSceneID());

		// In each of his formations (no defenders) soldiers are pressed and thrown in and take the city: the won fight's
		// score goes out with the match state as op (18); the reply opens the report, its plunder shown.
		PlayByPointer<GameLevel_Invade>(() => m_Game.Got(Protocol.CW_PVP, GDInvade.OP_LOOT_SCORE));
		Assert.True(GameData.Mission.InvadeMission.getWin());
		Send(Score(GDInvade.OP_LOOT_SCORE));
		Assert.Equal("Caocao", GameData.Mission.InvadeMission.getPlayerName());
		GUIBattleReport report = (GUIBattleReport)Object.FindObjectOfType(typeof(GUIBattleReport));
		Assert.Equal("500", Label(report.BattleReport.GetComponentInChildren<GUIReportResource>().GoldTrans.gameObject, "GoldValue"));
		Assert.False(OnScreen(report.CopyReturn));	// the copy report's return is not this report's
		// and the troops lost (a row each: level, count) and the items got
		Assert.Equal(new[] { "Lv2", "X4" }, Shown("/ArmList/ArmBase(Clone)"));
		Assert.Equal(new[] { "[ffffff]" + Dic.get("item_normal_dic_name_100001"), "3" }, Shown("/ItemList/Item0/"));
		Assert.Empty(Shown("/ItemList/Item1/"));

		// Past the report (its return), the won plunder's reward cards: one flipped (CW_PVP 19, card 2), the reply opens
		// it and no chance is left.
		Click(report.BattleReport.GetComponentInChildren<GUIReportReturn>().GetComponent<UIButton>());
		// Two frames let the reward cards show.
		Pump(() => false, 2);
		GUIBattleLucky lucky = report.BattleLucky.GetComponentInChildren<GUIBattleLucky>();
		Assert.False(lucky.CardList[2].transform.Find("GUIBag_ItemNum").gameObject.activeSelf);	// face down: no amount
		Click(lucky.CardList[2].GetComponent<UIButton>());
		// The card index goes in 3 bits.
		Assert.Equal(2, WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_OPEN_BOX).Event.getInt(3));
		NetEvent card = Reply(Protocol.WC_PVP_RES, GDInvade.OP_LOOT_OPEN_BOX, 1);
		// The reply names card 2 in 3 bits, the one flipped.
		card.putInt(2, 3);
		Send(card);
		Assert.Equal("0", lucky._LuckChanceLabel.text);
		// The card turns over: its face shows what it holds (the score's card 2: money), marked as got.
		Transform face = lucky.CardList[2].transform;
		// Up to 50 frames for the turn-over to reach the face.
		Pump(() => face.Find("GUIBag_Back").GetComponent<UISprite>().spriteName == "UI_BK_kapian02", 50);
		Assert.True(face.Find("GUIBag_Name").gameObject.activeSelf);
		Assert.Equal(Dic.get("money"), face.Find("GUIBag_Name").GetComponent<UILabel>().text);
		Assert.True(face.Find("GUIBag_ItemNum").gameObject.activeSelf);
		Assert.True(face.Find("GUIBag_Get").gameObject.activeSelf);
		Assert.False(lucky.CardList[0].transform.Find("GUIBag_ItemNum").gameObject.activeSelf || lucky.CardList[0].transform.Find("GUIBag_Get").gameObject.activeSelf);
		// Its return turns the other cards over; return again (GUIInvadeLucky) leaves the report for the main city.
		Click(lucky.returnButton);
		Transform other = lucky.CardList[0].transform;
		Pump(() => other.Find("GUIBag_Back").GetComponent<UISprite>().spriteName == "UI_BK_kapian02", 50);
		Assert.True(other.Find("GUIBag_Name").gameObject.activeSelf);
		Click(lucky.returnButton);
		Pump(() => Application.loadedLevelName == "Main", 100);
		Assert.Null(Object.FindObjectOfType(typeof(GUIBattleReport)));
		Assert.Equal("Main", Application.loadedLevelName);
		NoErrors();
	}

	// A defence report as GDMail.ResDefReport reads it (widths in order, -1 a string): report 41, a plunder by
	// "Caocao" (7) that I lost, revenge still open.
	static NetEvent DefenceReport()
	{
		NetEvent evt = new NetEvent(Protocol.WC_REPORT_RES);
		// Defence list, one report.
		evt.putInt((int)ACTION_REPORT_OP.LISTDEF, 8);
		evt.putInt(1, 8);
		// Index 0 is the report id (41), 4 a one-bit flag set, 14 the attacker's uid (7) and 15
		// his name. Everything else is 0 or empty.
		int[] widths = { 32, -1, 4, 4, 1, 32, 32, 32, 32, 4, 32, -1, 4, 4, 32, -1, 4, 8, 32, 32, 8, 8, 8, 32, 32, 32, 32, 32,
			32, 32, 32, 32, 1, 1, 32, -1, 4, 32, 32, 32, 32, 32, 32, 32, 32, 32, 8, 8, 8, 32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 1, 1, 1 };
		for (int i = 0; i < widths.Length; i++)
		{
			if (widths[i] < 0)
				evt.putString(i == 1 ? "2026-12-10 12:30:00" : i == 15 ? "Caocao" : "");
			else
				evt.putInt(i == 0 ? 41 : i == 4 ? 1 : i == 14 ? 7 : 0, widths[i]);
		}
		return evt;
	}

	// The plunder's blacklist, holding Caocao (7).
	GUIBlacklist Blacklist()
	{
		// The blacklist is reached from the plunder's preparation screen.
		Click(Prepare(GDInvade.modeMatch).m_ShowBlackList);
		Pump(() => false, 3);
		Request(Protocol.CW_RELATION, GDFriend.OP_BLACKLIST_LIST);
		// Op, count 1, then the one player.
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(GDFriend.OP_BLACKLIST_LIST, 8); e.putInt(1, 8); Player(e, 7, "Caocao"); });
		return (GUIBlacklist)Object.FindObjectOfType(typeof(GUIBlacklist));
	}

	// The matched opponent attacked: the begin request goes out with its own op, its reply refuses with Message 50
	// or begins.
	void Attack(int matchOp, int beginOp, int result)
	{
		Send(Match(matchOp));
		Assert.Equal(matchOp + 1, GameData.Invade.GetMatchState());	// the op its score goes out with
		Click(((GUIFindOpponet)Object.FindObjectOfType(typeof(GUIFindOpponet))).m_Attack);
		Request(Protocol.CW_PVP, beginOp);
		NetEvent begin = Reply(Protocol.WC_PVP_RES, beginOp, result);
		// The message id follows the result either way; only a refusal (0) shows it.
		begin.putInt(50, 10);
		// Reset so that a success shows as the id staying 0.
		GameData.Message._MessageID = 0;
		Send(begin);
		Assert.Equal(result == 0 ? 50 : 0, GameData.Message._MessageID);
	}

	[Fact]
	public void RevengeSuppressAndRevoltMatchThenBeginWithTheirOwnOps()
	{
		// Revenge from a defence report: its revenge button prepares the battle on Caocao for report 41.
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		Send(DefenceReport());
		Click(Open("GUIMail").GetComponent<GUIMail>().m_MailList.GetChild(0).gameObject, "GUIMain_Mail_UnKnown");
		SendArms(10);
		GUIBattle battle = (GUIBattle)Object.FindObjectOfType(typeof(GUIBattle));
		Click(battle.m_BattleAction);
		NetEvent revenge = Request(Protocol.CW_PVP, GDInvade.OP_REVENGE_MATCH);
		// Target uid in 32 bits, type 0 in 4, −1 as the long, then report 41.
		Assert.Equal(new object[] { 7, 0, -1L, 41 }, new object[] { revenge.getInt(32), revenge.getInt(4), revenge.getLong(), revenge.getInt(32) });
		// A failed match shows the server's Message and no opponent; the next one is attacked.
		NetEvent fail = Reply(Protocol.WC_PVP_RES, GDInvade.OP_REVENGE_MATCH, 0);
		// Message 923 in 10 bits, shown as the match fails.
		fail.putInt(923, 10);
		Send(fail);
		Assert.Equal(923, GameData.Message._MessageID);
		Assert.Null(Object.FindObjectOfType(typeof(GUIFindOpponet)));
		Click(battle.m_BattleAction);
		Request(Protocol.CW_PVP, GDInvade.OP_REVENGE_MATCH);
		// Result 0: the revenge is refused, so only the revolt below goes on to play.
		Attack(GDInvade.OP_REVENGE_MATCH, GDInvade.OP_REVENGE, 0);

		// Suppress a blacklisted player: his row in the plunder's blacklist.
		Click(Blacklist().m_List.transform.GetChild(0).gameObject, "GUIBlackList_ToSuppress");
		NetEvent suppress = Request(Protocol.CW_PVP, GDInvade.OP_SUPPRESS_MATCH);
		// The suppress from the blacklist sends the name and BattleType_Direct with −1.
		Assert.Equal(new object[] { 7, "Caocao", GDInvade.BattleType_Direct, -1L }, new object[] { suppress.getInt(32), suppress.getString(), suppress.getInt(4), suppress.getLong() });
		Attack(GDInvade.OP_SUPPRESS_MATCH, GDInvade.OP_SUPPRESS, 0);

		// Revolt (GUICopy.ToAttack prepares it for an own city held by another): it begins, scene 500 is entered.
		Click(Prepare(GDInvade.modeRevolt).m_BattleAction);
		Request(Protocol.CW_PVP, GDInvade.OP_REVOLT_MATCH);
		Attack(GDInvade.OP_REVOLT_MATCH, GDInvade.OP_REVOLT, 1);

		// Played by the pointer, the revolt's score (CW_PVP 66) comes back through its own reply op: its report shows no
		// gold or jade.
		PlayByPointer<GameLevel_Invade>(() => m_Game.Got(Protocol.CW_PVP, GDInvade.OP_REVOLT_SCORE));
		Send(Score(GDInvade.OP_REVOLT_SCORE));
		Assert.Equal("Caocao", GameData.Mission.InvadeMission.getPlayerName());
		// A revolt's report hides the gold row that the plunder's shows.
		Assert.False(((GUIReportResource)Object.FindObjectOfType(typeof(GUIReportResource))).GoldTrans.gameObject.activeSelf);
		NoErrors();
	}

	// A bounty as WantedInfo.Unpack reads it (posted by "Liubei" on "Caocao", uid 7).
	static void PutWanted(NetEvent evt, long id, int type, int state = GDWanted.STATE_SENDOUT)
	{
		evt.putLong(id);
		// Types go out one above GDWanted's WANTED_* values, as the posting request below also
		// shows.
		foreach (int v in new int[] { type + 1, 0, 2, state, 5 })
			evt.putInt(v, 32);
		evt.putString("Liubei");
		foreach (int v in new int[] { 1, 2, 3, 0 })
			evt.putInt(v, 32);
		evt.putString("");
		evt.putInt(0, 32);
		evt.putInt(7, 32);
		evt.putString("Caocao");
		foreach (int v in new int[] { 1, 9, 3000 })
			evt.putInt(v, 32);
	}

	[Fact]
	public void BountiesAreListedTakenAndPosted()
	{
		// The main city asked whether bounties wait (CW_PVP 101): they do, the bounties' mark is lit.
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_CHECK));
		// Result 1: bounties wait, and new-event mark 16 lights.
		Send(Reply(Protocol.WC_PVP_RES, GDWanted.OP_REWARD_CHECK, 1));
		Assert.True(GameData.NewEvent.CheckNewEvent(16));

		GUIWanted wanted = Open<GUIWanted>("GUIWanted");
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_LIST));
		Assert.Equal(5, wanted.m_ToInterface.Length);	// its 5 tabs, the last (all) open and only its list shown
		Assert.True(OnScreen(wanted.m_ListAll));
		Assert.DoesNotContain(new[] { wanted.m_Lists[0], wanted.m_Lists[1], wanted.m_Lists[2], wanted.m_ListMine }, l => OnScreen(l));

		// My own bounty (6), sent out; others' bounties: one suppress bounty on Caocao.
		NetEvent mine = new NetEvent(Protocol.WC_PVP_RES);
		mine.putInt(GDWanted.OP_REWARD_LIST, 8);
		// List kind 0 in 2 bits is my own bounties.
		mine.putInt(0, 2);
		mine.putInt(1, 8);
		PutWanted(mine, 6, GDWanted.WANTED_REVENGE);
		Send(mine);
		NetEvent list = new NetEvent(Protocol.WC_PVP_RES);
		list.putInt(GDWanted.OP_REWARD_LIST, 8);
		// Kind 1 is others' bounties. Each row starts with an extra long (77), which taking the
		// bounty carries as idEx.
		list.putInt(1, 2);
		list.putInt(1, 8);
		list.putLong(77);
		PutWanted(list, 5, GDWanted.WANTED_SUPPRESS);
		Send(list);
		Assert.Equal(1, GameData.Wanted.wantedCount[GDWanted.WANTED_SUPPRESS]);
		UISprite state = Item(wanted.m_ListMine.transform, wanted._WantedModel.name, 0).FindChild("GUIWanted_List_State").GetComponent<UISprite>();
		// Sprite _0 marks sent out; the fulfilled push below turns it to _2.
		Assert.Equal("UI_ICONS_xuanshang_0", state.spriteName);

		// The push (98) that my bounty was fulfilled: its row shows so.
		NetEvent done = new NetEvent(Protocol.WC_PVP_RES);
		done.putInt(GDWanted.OP_REWARD_RECEIVE, 8);
		done.putInt(0, 2);
		PutWanted(done, 6, GDWanted.WANTED_REVENGE, GDWanted.STATE_BONUS);
		Send(done);
		Assert.Equal("UI_ICONS_xuanshang_2", state.spriteName);

		// Taking Caocao's bounty prepares a suppress battle for it.
		Click(Item(wanted.m_ListAll.transform, wanted._WantedModel.name, 0).FindChild("GUIWanted_List_Action").GetComponent<UIButton>());
		Assert.Equal(GDInvade.modeSuppress, GameData.Invade.battleMode);
		Assert.Equal(GDInvade.BattleType_Wanted, GameData.Invade.battleType);
		Assert.Equal(7, GameData.Invade.targetUID);
		Assert.Equal(77L, GameData.Invade.idEx);

		// Posting a level-1 bounty needs one bounty order (item 100008): without it, Message 325 and nothing leaves.
		GUIWanted_SelectLevel select = null;
		GUISystem.Open("GUIWanted_SelectLevel", delegate(GameObject ui) { select = ui.GetComponent<GUIWanted_SelectLevel>(); select.SetInfo(7, GDWanted.WANTED_REVENGE, 2, 3); });
		Pump(() => false, 10);
		Click(select.m_Level[0]);
		Click(select.m_Confirm);
		Assert.Equal(325, GameData.Message._MessageID);
		// One bounty order is placed in the bag, so the same confirm now sends.
		ItemList(0, 100008, 1);
		Click(select.m_Confirm);
		GameServerStub.Request publish = WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_SEND);
		// Type + 1 in 4 bits, then the level (1) in 4 bits.
		Assert.Equal(GDWanted.WANTED_REVENGE + 1, publish.Event.getInt(4));
		Assert.Equal(1, publish.Event.getInt(4));
		Send(Reply(Protocol.WC_PVP_RES, GDWanted.OP_REWARD_SEND, 1));
		Assert.Equal(37, GameData.Message._MessageID);
		NoErrors();
	}

	// A player as FriendInfo.Unpack reads it (level 20, no heroes shown).
	static void Player(NetEvent e, int uid, string name)
	{
		e.putInt(uid, 32);
		e.putString(name);
		// Value and width pairs. The level is 20 in 7 bits.
		foreach (int[] v in new[] { new[] { 1, 4 }, new[] { 0, 4 }, new[] { 20, 7 }, new[] { 5000, 32 }, new[] { 0, 32 }, new[] { 1, 1 }, new[] { 0, 3 } })
			e.putInt(v[0], v[1]);
	}

	[Fact]
	public void HelpIsAskedOfAFriendAndAFriendsRequestIsAnswered()
	{
		// On entering the world the game asked who asks me for help (CW_PVP 80, type 1).
		Assert.Equal(1, WaitFor(Protocol.CW_PVP, GDWanted.OP_ASSIST_LIST).Event.getInt(2));

		// From the plunder's blacklist: ask friend guanyu (8) to help against Caocao (7).
		Click(Blacklist().m_List.transform.GetChild(0).gameObject, "GUIBlackList_ToHelp");
		Request(Protocol.CW_RELATION, GDFriend.OP_LIST_MEMBER);
		GUIFriendList friends = (GUIFriendList)Object.FindObjectOfType(typeof(GUIFriendList));
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(GDFriend.OP_LIST_MEMBER, 8); e.putInt(1, 8); Player(e, 8, "guanyu"); });
		Click(friends.m_List.transform.GetChild(0).gameObject, "");
		Click(friends.m_Confirm);
		NetEvent ask = Request(Protocol.CW_PVP, GDWanted.OP_ASSIST_SEND);
		// Friend uid 8, then the target's uid 7 and name.
		Assert.Equal(new object[] { 8, 7, "Caocao" }, new object[] { ask.getInt(32), ask.getInt(32), ask.getString() });
		Send(Reply(Protocol.WC_PVP_RES, GDWanted.OP_ASSIST_SEND, 1));
		Assert.Equal(47, GameData.Message._MessageID);

		// Zhangfei's request comes (push 82): the mail's help tab shows it.
		GameObject mail = Open("GUIMail");
		Click(mail, "m_OptionButton_3");
		Reply(Protocol.WC_PVP_RES, e =>
		{
			e.putInt(GDWanted.OP_ASSIST_RECEIVE, 8);
			// One request in 2 bits, then its id (55) and a second long.
			e.putInt(1, 2);
			e.putLong(55);
			e.putLong(5);
			foreach (object v in new object[] { 0, 0, 9, "zhangfei", 1, 0, "", 0, 7, "Caocao", 1, 9, 3000 })
			{
				if (v is string)
					e.putString((string)v);
				else
					e.putInt((int)v, 32);
			}
		});
		Transform row = mail.GetComponent<GUIMail>().m_MailList.GetChild(0);
		Assert.Equal("zhangfei", Label(row.gameObject, "MailListInfo/GUIMain_Mail_ResPlayerName"));
		Assert.Equal(Dic.get("Mail_Help") + "Caocao", Label(row.gameObject, "MailNormalInfo/NormalContent"));

		// Answer it: Caocao is looked up, his page offers to suppress him; the match goes out for zhangfei's request (55).
		Click(row.gameObject, "");
		Assert.Equal("Caocao", Request(Protocol.CW_RELATION, GDFriend.OP_SEARCH_PLAYER).getString());
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, GDFriend.OP_SEARCH_PLAYER); Player(e, 7, "Caocao"); });
		Click(GameObject.Find("GUIFriendOP(Clone)"), "m_OPSuppress");
		Click(((GUIBattle)Object.FindObjectOfType(typeof(GUIBattle))).m_BattleAction);
		NetEvent suppress = Request(Protocol.CW_PVP, GDInvade.OP_SUPPRESS_MATCH);
		// Asked for a friend, the match carries BattleType_Assist and the request id 55; its name
		// reads back null.
		Assert.Equal(new object[] { 7, null, GDInvade.BattleType_Assist, 55L }, new object[] { suppress.getInt(32), suppress.getString(), suppress.getInt(4), suppress.getLong() });

		// Back in the mail, drop it (CW_PVP 84): the reply takes it off the list.
		Click(Open("GUIMail"), "m_OptionButton_3");
		Click(row.gameObject, "GUIMain_Mail_Delete");
		NetEvent remove = Request(Protocol.CW_PVP, GDWanted.OP_ASSIST_REMOVE);
		// Kind 1 in 2 bits, then request id 55.
		Assert.Equal(new object[] { 1, 55L }, new object[] { remove.getInt(2), remove.getLong() });
		// Op, result 1 in 1 bit, kind 1 in 2 bits, then the id removed.
		Reply(Protocol.WC_PVP_RES, e => { e.putInt(GDWanted.OP_ASSIST_REMOVE, 8); e.putInt(1, 1); e.putInt(1, 2); e.putLong(55); });
		Assert.Empty(GameData.Wanted.assistMeList);
		Assert.False(row.gameObject.activeSelf);
		NoErrors();
	}
}
