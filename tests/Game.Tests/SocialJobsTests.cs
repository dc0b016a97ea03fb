// Jobs J67-J73, friends, blacklist, support heroes, mail and reports, chat, ranks, personal page.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Derives from BattleJobsTests for SendArms and the like; xUnit also runs the facts it inherits.
/// </summary>
public class SocialJobsTests : BattleJobsTests
{
	// a player as FriendInfo.Unpack reads it (no heroes shown)
	static void Player(NetEvent e, int uid, string name, bool online)
	{
		e.putInt(uid, 32);
		e.putString(name);
		e.putInt(1, 4);
		e.putInt(0, 4);
		e.putInt(20, 7);
		e.putInt(5000, 32);
		e.putInt(0, 32);
		e.putInt(online ? 1 : 0, 1);
		// Three clear bits: no heroes shown.
		for (int i = 0; i < 3; i++)
			e.putInt(0, 1);
	}

	// the screen a button of the main city's bar opens (GUIMain.SelectGame)
	static GameObject FromCity(int button, string screen)
	{
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_SystemButton[button]);
		Pump(() => false, 3);
		// Null if the screen hasn't opened within three ticks.
		return GameObject.Find(screen + "(Clone)");
	}

	static Transform Row(Transform list, int i)
	{
		return list.GetChild(i);
	}

	static string Name(Transform row)
	{
		return row.Find("GUIMain_Friend_List_Name").GetComponent<UILabel>().text;
	}

	[Fact]
	public void FriendListComesOnlineFirstAndAFriendCanBeDeleted()
	{
		GUIFriend screen = FromCity(19, "GUIFriend").GetComponent<GUIFriend>();
		Request(Protocol.CW_RELATION, GDFriend.OP_LIST_MEMBER);
		// Guanyu is sent first and offline, zhangfei online. The asserts check that online players
		// come first, whatever order they arrive in.
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(8, 8); e.putInt(2, 8); Player(e, 7, "guanyu", false); Player(e, 8, "zhangfei", true); });
		Assert.Equal(new[] { "zhangfei", "guanyu" }, GameData.Friend.myFriendList.ConvertAll(f => f.name).ToArray());
		Assert.Equal("zhangfei", Name(Row(screen.m_MyFriendList, 0)));
		Assert.True(Row(screen.m_MyFriendList, 1).gameObject.activeSelf);	// both rows in the list's window

		// guanyu comes online, zhangfei leaves
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(10, 8); e.putInt(7, 32); });
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(11, 8); e.putInt(8, 32); });
		Assert.Equal("guanyu", Name(Row(screen.m_MyFriendList, 0)));

		// open guanyu, delete him
		Row(screen.m_MyFriendList, 0).gameObject.SendMessage("OnClick");
		Pump(() => false, 3);
		GameObject op = GameObject.Find("GUIFriendOP(Clone)");
		Assert.False(op.GetComponent<GUIFriendOP>().m_OPAddFriend.gameObject.activeSelf);	// a friend's actions only
		Assert.False(op.GetComponent<GUIFriendOP>().m_OPPresent.gameObject.activeSelf);
		Click(op, "m_OPDeleteFriend");
		// The delete carries only the friend's uid, 32 bits.
		Assert.Equal(7, Request(Protocol.CW_RELATION, 4).getInt(32));
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(4, 8); e.putInt(7, 32); });
		Assert.Single(GameData.Friend.myFriendList);
		Assert.Equal("Friend friendnum1/0", screen.m_FriendListNum.text);
		NoErrors();
	}

	[Fact]
	public void SearchAPlayerAskHimAndAcceptAnotherOnesRequest()
	{
		GUIFriend screen = FromCity(19, "GUIFriend").GetComponent<GUIFriend>();
		Click(screen.gameObject, "m_ToSearchFriend");
		Request(Protocol.CW_RELATION, GDFriend.OP_PUSH_MEMBER);
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(9, 8); e.putInt(1, 8); Player(e, 5, "zhaoyun", true); });
		Assert.Equal("zhaoyun", Name(Row(screen.m_SearchFriendList, 0)));
		// Stops as soon as the tab is hidden, so the fade's length only bounds the wait.
		Pump(() => !OnScreen(screen.m_MyFriendList), 40);	// my friends' tab fades out, the search's shows
		Assert.False(OnScreen(screen.m_MyFriendList));
		Assert.True(OnScreen(screen.m_SearchFriendList));

		GameDriver.Type(GameDriver.PathOf("m_FriendNameInput"), "nobody");
		GameDriver.Click(GameDriver.PathOf("m_FriendSearch"));
		Assert.Equal("nobody", Request(Protocol.CW_RELATION, GDFriend.OP_SEARCH_PLAYER).getString());
		// A failed search: message 51 goes to the message box.
		Reply(Protocol.WC_RELATION_RES, e => Fail(e, 16, 51));
		Assert.Equal(51, GameData.Message._MessageID);

		GameDriver.Type(GameDriver.PathOf("m_FriendNameInput"), "machao");
		GameDriver.Click(GameDriver.PathOf("m_FriendSearch"));
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, 16); Player(e, 9, "machao", true); });
		Click(GameObject.Find("GUIFriendOP(Clone)"), "m_OPAddFriend");
		NetEvent ask = Request(Protocol.CW_RELATION, GDFriend.OP_ASK);
		// The ask starts with a 2-bit field: 0 here, followed by a uid. From the chat menu it is
		// 2, followed by a name.
		Assert.Equal(0, ask.getInt(2));
		Assert.Equal(9, ask.getInt(32));
		Reply(Protocol.WC_RELATION_RES, e => Ok(e, 0));
		Assert.Equal(25, GameData.Message._MessageID);

		// huangzhong asks me: his request shows under requests, I accept
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(1, 8); e.putInt(31, 32); Player(e, 10, "huangzhong", true); });
		Click(screen.gameObject, "m_ToRequestFriend");
		Pump(() => !OnScreen(screen.m_SearchFriendList), 40);
		Assert.False(OnScreen(screen.m_FriendSearch));	// the search's controls went with its tab
		Assert.Equal("Friend requesetnum1/30", screen.m_RequestListNum.text);
		Row(screen.m_RequestFriendList, 0).gameObject.SendMessage("OnClick");
		Pump(() => false, 3);
		Click(GameObject.Find("GUIFriendOP(Clone)"), "m_OPAcceptFriend");
		// The answer carries the request id, not the player's uid, and then 1 for accept.
		NetEvent answer = Request(Protocol.CW_RELATION, GDFriend.OP_ANSWER);
		Assert.Equal(31, answer.getInt(32));
		Assert.Equal(1, answer.getInt(2));
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, 2); e.putInt(31, 32); });
		// Op 3 adds the new friend; the request list must be empty by then.
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(3, 8); Player(e, 10, "huangzhong", true); });
		Assert.Empty(GameData.Friend.requestFriendList);
		Assert.Equal("huangzhong", GameData.Friend.myFriendList[0].name);
		NoErrors();
	}

	[Fact]
	public void BlacklistAPlayerByNameAndTakeOneOff()
	{
		UserInfo(GDUserInfo.IDX_level, 5);
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_Battle);	// the battle choice holds the plunder's button
		Click(FromCity(15, "GUIBattle").GetComponent<GUIBattle>().m_ShowBlackList);	// the plunder's preparation
		Pump(() => false, 3);
		GUIBlacklist screen = (GUIBlacklist)UnityEngine.Object.FindObjectOfType(typeof(GUIBlacklist));
		Request(Protocol.CW_RELATION, GDFriend.OP_BLACKLIST_LIST);
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(19, 8); e.putInt(1, 8); Player(e, 12, "caocao", false); });
		Assert.Equal("caocao  Lv.20", screen.m_List.transform.GetChild(0).Find("GUIBlackList_Name").GetComponent<UILabel>().text);

		screen.m_Input.text = "lvbu";
		Click(screen.gameObject, "m_AddBlackList");
		NetEvent add = Request(Protocol.CW_RELATION, GDFriend.OP_BLACKLIST_ADD);
		// Added by name, so no uid: -1.
		Assert.Equal(-1, add.getInt(32));
		Assert.Equal("lvbu", add.getString());
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, 17); Player(e, 13, "lvbu", true); });
		Assert.Equal(36, GameData.Message._MessageID);
		Assert.Equal("lvbu  Lv.20", screen.m_List.transform.GetChild(1).Find("GUIBlackList_Name").GetComponent<UILabel>().text);
		screen.m_Input.text = "lvbu";
		Click(screen.gameObject, "m_AddBlackList");
		// The same name a second time is refused with message 51.
		Reply(Protocol.WC_RELATION_RES, e => Fail(e, 17, 51));
		Assert.Equal(51, GameData.Message._MessageID);

		// from the friends screen's blacklist tab: take caocao off
		GUIFriend friends = Open("GUIFriend").GetComponent<GUIFriend>();
		Click(friends.gameObject, "m_ToBlacklist");
		Assert.True(OnScreen(friends.m_BlacklistListNum));
		friends.m_BlacklistList.GetChild(0).gameObject.SendMessage("OnClick");
		Pump(() => false, 3);
		Click(GameObject.Find("GUIFriendOP(Clone)"), "m_OPDeleteBlack");
		Assert.Equal(12, Request(Protocol.CW_RELATION, GDFriend.OP_BLACKLIST_REMOVE).getInt(32));
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, 18); e.putInt(12, 32); });
		// Only lvbu is left; the blacklist screen opened earlier redraws too.
		Assert.Equal("lvbu", GameData.Friend.blacklistList[0].name);
		Assert.Equal("lvbu  Lv.20", screen.m_List.transform.GetChild(0).Find("GUIBlackList_Name").GetComponent<UILabel>().text);
		NoErrors();
	}

	// a friend's hero as SupportHeroInfo.Unpack reads it
	static void Support(NetEvent e, int uid, string name, int serverID)
	{
		e.putInt(uid, 32);
		e.putString(name);
		e.putInt(1, 4);
		e.putInt(0, 4);
		e.putInt(0, 1);
		e.putInt(0, 1);
		e.putInt(serverID, 32);
		e.putInt(1, 11);
		e.putInt(2, 3);
		e.putInt(35, 8);	// hero 1 at level 35: AI row 10001
		e.putInt(900, 32);
	}

	// a copy stage's preparation (as the campaign map opens it) with 10 troops, and its friend support window
	GUIFriendSupport CopyPreparation()
	{
		// Level, leadership and energy are pushed before the copy opens.
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		GameData.Copy.GoCopy(1, 0);
		Pump(() => false, 10);
		SendArms(10);
		return (GUIFriendSupport)UnityEngine.Object.FindObjectOfType(typeof(GUIFriendSupport));
	}

	[Fact]
	public void BorrowAFriendsHeroBeforeACopyBattle()
	{
		// to battle asks for the friends' heroes
		GUIFriendSupport window = CopyPreparation();
		// The support window stays hidden until the battle button asks for heroes.
		Assert.False(window.m_Window.activeSelf);
		Assert.False(OnScreen(window.m_Comfirm));	// the window's buttons only with it
		Click(((GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle))).m_BattleAction);
		Request(Protocol.CW_RELATION, GDFriend.OP_PUSH_HERO);
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(14, 8); e.putInt(2, 8); Support(e, 7, "guanyu", 701); Support(e, 8, "zhangfei", 801); });
		Assert.True(window.m_Window.activeSelf);
		Assert.True(window.IsSelect());
		window.m_HeroList.GetChild(1).gameObject.SendMessage("OnClick");
		GameDriver.Click(GameDriver.PathOf("GUIBattle_FriendSupport_Comfirm"));
		NetEvent set = Request(Protocol.CW_RELATION, GDFriend.OP_SET_ASSISTOR);
		// The choice sends the friend's uid, then the hero's server id.
		Assert.Equal(8, set.getInt(32));
		Assert.Equal(801, set.getInt(32));
		Reply(Protocol.WC_RELATION_RES, e => { Ok(e, 15); Player(e, 8, "zhangfei", true); });
		Assert.Equal("zhangfei", GameData.Friend.supportUser.name);
		NoErrors();
	}

	[Fact]
	public void ASupportListThatComesBackEmptyLeavesNoHeroToPickAndTheCopyStartsAlone()
	{
		GUIFriendSupport window = CopyPreparation();
		UIButton battle = ((GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle))).m_BattleAction;
		Click(battle);
		Request(Protocol.CW_RELATION, GDFriend.OP_PUSH_HERO);
		// First one hero, then an empty list. Row 0 must hide, so an empty reply clears the
		// earlier list.
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(14, 8); e.putInt(1, 8); Support(e, 7, "guanyu", 701); });
		Click(window.m_Close);
		Click(battle);
		Request(Protocol.CW_RELATION, GDFriend.OP_PUSH_HERO);
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(14, 8); e.putInt(0, 8); });
		Assert.False(window.m_HeroList.GetChild(0).gameObject.activeSelf);	// guanyu's slot no longer shows
		GameDriver.Click(GameDriver.PathOf("GUIBattle_FriendSupport_Comfirm"));
		Assert.NotNull(WaitFor(Protocol.CW_COPY, GDCopy.OP_COPY_PLAY));
		NoErrors();
	}

	// WC_ITEM_RES OP_UPDATE: the bag's first slot holds that many speakers (item 100010), or nothing
	void Speakers(int n)
	{
		// Slot 0 (10 bits), a presence bit, then item id 90, the code and the count (10 bits) only
		// when present.
		Reply(Protocol.WC_ITEM_RES, e => { e.putInt(ActionItemData.OP_UPDATE, 8); e.putInt(0, 10); e.putInt(n > 0 ? 1 : 0, 1); if (n > 0) { e.putInt(90, 32); e.putInt(GDChat.ITEM_SPEAKER, 20); e.putInt(n, 10); } });
	}

	// a line of the chat typed, sent, and the request the stand-in got on that channel (after the nickname)
	string Say(string text, int channel)
	{
		GameDriver.Type(GameDriver.PathOf("_ChatContext"), text);
		GameDriver.Click(GameDriver.PathOf("_SendAction"));
		NetEvent say = Request(Protocol.CW_CHAT, channel);
		// The request holds a nickname, then the text. Outside private chat the nickname is empty,
		// hence ":text".
		return say.getString() + ":" + say.getString();
	}

	[Fact]
	public void ChatInEachChannelAndFromASendersMenu()
	{
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_ChatAction);	// the main city's chat button
		Pump(() => false, 3);
		GUIChat chat = (GUIChat)UnityEngine.Object.FindObjectOfType(typeof(GUIChat));
		Assert.Equal(":hello", Say("hello", GDChat.CHN_WORLD));
		Reply(Protocol.WC_CHAT_RES, e => { e.putInt(1, 1); e.putInt(0, 8); e.putLong(0); e.putInt(7, 32); e.putString("liubei"); e.putInt(0, 32); e.putString("hello"); });
		Assert.Equal(2, chat._ChatPanel.transform.childCount);	// the help line and this one
		Assert.Single(GameDriver.Screen().Split('\n'), l => l.StartsWith("popup ") && l.Contains("/_UIPopupList"));	// the help line's menu is off

		// the league channel chosen: refused without a league, sent with one
		UserInfo(GDUserInfo.IDX_leagueID, 0);
		GameDriver.Choose(GameDriver.PathOf("_ChannelAction"), Dic.get("chat_channel_1"));
		GameDriver.Type(GameDriver.PathOf("_ChatContext"), "anyone?");
		GameDriver.Click(GameDriver.PathOf("_SendAction"));
		// A league id of 0 stops the line in the game with message 369, and no CW_CHAT goes out.
		Assert.Equal(369, GameData.Message._MessageID);
		UserInfo(GDUserInfo.IDX_leagueID, 14);
		Assert.Equal(":for the Han", Say("for the Han", GDChat.CHN_CLAN));

		// liubei's name opens his menu: a private line to him, then asked to be a friend
		string menu = GameDriver.RowOf("[FEF564][liubei]:[-]") + "/_UIPopupAction/_UIPopupList";
		Assert.DoesNotContain("/_ChatNickName", GameDriver.Screen());
		GameDriver.Choose(menu, "Private chat");
		Assert.Contains("/_ChatNickName  liubei\n", GameDriver.Screen());
		Assert.Equal("liubei:brother", Say("brother", GDChat.CHN_PRIVATE));
		GameDriver.Choose(menu, "Add friend");
		NetEvent ask = Request(Protocol.CW_RELATION, GDFriend.OP_ASK);
		Assert.Equal(2, ask.getInt(2));
		Assert.Equal("liubei", ask.getString());

		// the speaker: without one, offered to buy; with one, the line goes out
		GameDriver.Choose(GameDriver.PathOf("_ChannelAction"), Dic.get("chat_channel_3"));
		GameDriver.Type(GameDriver.PathOf("_ChatContext"), "all hail");
		GameDriver.Click(GameDriver.PathOf("_SendAction"));
		Assert.Equal(351, GameData.Message._MessageID);
		Assert.NotNull(GameObject.Find("GUINumSelect(Clone)"));
		Speakers(1);
		Assert.Equal(":all hail", Say("all hail", GDChat.CHN_SPEAKER));
		Speakers(0);

		// closed: nothing stands at "Main/UICamera/GUIMainBar", so no second main bar asks the city's state again
		int sent = m_Server.Requests.Length;
		Click(chat._Close);
		Assert.DoesNotContain("Main/UICamera", GameDriver.Screen());
		Assert.Null(WaitFor(Protocol.CW_PVP, 101, 300, sent));
		NoErrors();
	}

	[Fact]
	public void RankingsShowAPageAndAnotherKind()
	{
		GUIRank rank = FromCity(10, "GUIRank").GetComponent<GUIRank>();
		// the stand-in takes the first 8 bits for an op: the type (3 bits) and the low 5 bits of the start (0)
		NetEvent ask = Request(Protocol.CW_RANK, GDRank.Type_Honour);
		// The start's remaining 5 bits, then the page size: 20 in 10 bits.
		Assert.Equal(0, ask.getInt(5));
		Assert.Equal(20, ask.getInt(10));
		Reply(Protocol.WC_RANK_RES, e =>
		{
			e.putInt(GDRank.Type_Honour, 3); e.putInt(0, 10); e.putInt(20, 10);
			for (int i = 0; i < 20; i++)
			{
				string name = i == 0 ? "caocao" : i == 1 ? "sunquan" : "p" + i;
				e.putInt(name.Length, 32); e.putString(name); e.putInt(30, 7); e.putInt(0, 4); e.putString("wei"); e.putInt(900, 32);
			}
			e.putInt(57, 32);
		});
		Assert.Equal("sunquan", GameData.Rank.GetHonourInfoByIndex(1).GetName());
		Assert.Equal("sunquan", rank.m_HonourContainer.GetChild(1).Find("GUIRank_List_Name").GetComponent<UILabel>().text);
		Click(rank.m_HonourContainer.GetChild(1).gameObject, "");	// sunquan's actions: ask him to be a friend
		GameDriver.Click(GameDriver.PathOf("m_RankOPs_3"));
		NetEvent friend = Request(Protocol.CW_RELATION, GDFriend.OP_ASK);
		// The 2-bit field isn't checked; it is read only to reach the uid.
		friend.getInt(2);
		Assert.Equal(7, friend.getInt(32));
		// the list dragged up past its last row asks for the next 20 (the op: the type and the low 5 bits of the start); its
		// window shows 7 rows, each drag from the bottom of the window to its top
		Assert.Throws<InvalidOperationException>(() => GameDriver.Drag(HostMain.PathOf(rank.m_HonourContainer.GetChild(19)), HostMain.PathOf(rank.m_HonourContainer.GetChild(0))));
		for (int i = 0; i < 18; i += 6)
			GameDriver.Drag(HostMain.PathOf(rank.m_HonourContainer.GetChild(i + 6)), HostMain.PathOf(rank.m_HonourContainer.GetChild(i)));
		// Start 20 in the op: 20 << 3 = 160, plus the type. This fits 8 bits only while the
		// start's low 5 bits are what shift in.
		Request(Protocol.CW_RANK, GDRank.Type_Honour + (20 << 3));

		// hero power: nobody ranked yet
		Click(rank.gameObject, "m_SwichButtons_1");
		Request(Protocol.CW_RANK, GDRank.Type_HeroPower);
		// Count 0: an empty kind still switches tabs.
		Reply(Protocol.WC_RANK_RES, e => { e.putInt(GDRank.Type_HeroPower, 3); e.putInt(0, 10); e.putInt(0, 10); });
		Assert.Equal(0, GameData.Rank.GetRankCount(GDRank.Type_HeroPower));
		Pump(() => !OnScreen(rank.m_HonourContainer), 40);	// the honour list fades out
		Assert.False(OnScreen(rank.m_HonourContainer));
		Assert.True(OnScreen(rank.m_HeroPowerContainer));
		NoErrors();
	}

	[Fact]
	public void PersonalPageSetsTheSignatureAndLeavesAMessage()
	{
		Click(((GUIPlayerInfoBar)UnityEngine.Object.FindObjectOfType(typeof(GUIPlayerInfoBar))).gameObject, "m_PlayerHeadAction");	// the main city's
		// One's own page asks with one's own uid.
		Assert.Equal(GameData.Login.mUID, Request(Protocol.CW_SNS, GDPersonalInfo.OP_SITUATION_QUERY).getInt(32));
		Reply(Protocol.WC_SNS_RES, e => { Ok(e, 11); e.putString("liubei"); e.putInt(1, 4); e.putInt(0, 4); e.putString("peach garden"); e.putInt(30, 8); e.putInt(900, 32); });
		GUIPersonalInfo page = GameObject.Find("GUIPersonalInfo(Clone)").GetComponent<GUIPersonalInfo>();
		Assert.Equal("peach garden", page.m_Sign.text);
		Request(Protocol.CW_SNS, GDPersonalInfo.OP_MESSAGE_QUERY);
		Reply(Protocol.WC_SNS_RES, e => { Ok(e, 21); e.putInt(1, 8); e.putString("guanyu"); e.putInt(0, 32); e.putString("brother"); });
		Assert.True(OnScreen(page.m_EventText));	// the events' tab; the board's shows the message; no form on one's own page
		Assert.False(OnScreen(page.m_MessageText));
		Assert.False(OnScreen(page.m_ToInterfaces[2]));
		Click(page.gameObject, "m_ToInterfaces_1");
		Assert.Contains("guanyu", Shown("m_MessageText")[0]);
		Assert.False(OnScreen(page.m_EventText));

		GameDriver.Type(GameDriver.PathOf("m_Sign"), "peach vow");	// the signature typed and sent by Enter
		GameDriver.Submit(GameDriver.PathOf("m_Sign"));
		Assert.Equal("peach vow", Request(Protocol.CW_SNS, GDPersonalInfo.OP_SITUATION_SET).getString());
		Reply(Protocol.WC_SNS_RES, e => Ok(e, 10));
		Assert.Equal(50, GameData.Message._MessageID);

		// a message left on guanyu's page, opened from the friends' list, in its form's tab
		Click(page.gameObject, "m_Close");
		GUIFriend friends = FromCity(19, "GUIFriend").GetComponent<GUIFriend>();
		Reply(Protocol.WC_RELATION_RES, e => { e.putInt(8, 8); e.putInt(1, 8); Player(e, 7, "guanyu", true); });
		Click(Row(friends.m_MyFriendList, 0).gameObject, "");
		Click(GameObject.Find("GUIFriendOP(Clone)"), "m_WatchInfo");
		// Guanyu's page is asked with his uid, 7.
		Assert.Equal(7, Request(Protocol.CW_SNS, GDPersonalInfo.OP_SITUATION_QUERY).getInt(32));
		Reply(Protocol.WC_SNS_RES, e => { Ok(e, 11); e.putString("guanyu"); e.putInt(1, 4); e.putInt(0, 4); e.putString("brotherhood"); e.putInt(20, 8); e.putInt(900, 32); });
		page = GameObject.Find("GUIPersonalInfo(Clone)").GetComponent<GUIPersonalInfo>();
		Click(page.gameObject, "m_ToInterfaces_2");
		GameDriver.Type(GameDriver.PathOf("m_MessageSendInput"), "see you");
		GameDriver.Click(GameDriver.PathOf("m_SendMessage"));
		NetEvent leave = Request(Protocol.CW_SNS, GDPersonalInfo.OP_MESSAGE_ADD);
		Assert.Equal(7, leave.getInt(32));
		Assert.Equal("see you", leave.getString());
		// A refused message shows message 60.
		Reply(Protocol.WC_SNS_RES, e => Fail(e, 20, 60));
		Assert.Equal(60, GameData.Message._MessageID);
		NoErrors();
	}

	// a mail as GDMail.ResNormalMail reads it; a system mail (type 0) carries 100 gold
	static void Mail(NetEvent e, int id, bool system, string from, string title)
	{
		e.putInt(id, 32);
		// Type 3 bits: 0 system, 1 player. A system mail's sender uid is 0.
		e.putInt(system ? 0 : 1, 3);
		e.putString("2026-12-10 12:30:00");
		e.putInt(system ? 0 : 7, 32);
		e.putString(from);
		e.putInt(1, 4);
		e.putInt(20, 7);
		e.putInt(0, 32);
		e.putString("");
		e.putString(title);
		e.putString(title + "...");
		// One attachment of five bytes for a system mail, none for a player's.
		e.putInt(system ? 1 : 0, 8);
		foreach (int b in system ? new[] { 8, 100, 0, 0, 0 } : new int[0])
			e.putInt(b, 8);
		e.putInt(0, 1);
		e.putInt(0, 1);
	}

	[Fact]
	public void MailIsReadCollectedAnsweredAndDeleted()
	{
		Reply(Protocol.WC_MAIL_RES, e => { e.putInt(GDMail.OP_LIST, 8); e.putInt(2, 8); Mail(e, 41, true, "", "Gift"); Mail(e, 42, false, "guanyu", "Hello"); });
		GUIMail mail = FromCity(20, "GUIMail").GetComponent<GUIMail>();
		// Hello (42) is row 0, the gift (41) row 1.
		Click(mail.gameObject, "m_OptionButton_2");
		Assert.Equal("Hello", mail.m_MailList.GetChild(0).Find("MailNormalInfo/NormalTitle").GetComponent<UILabel>().text);

		// the gift: reading it tells the server, its gold is collected
		mail.m_MailList.GetChild(1).gameObject.SendMessage("OnClick");
		Pump(() => false, 3);
		Assert.Equal(41, Request(Protocol.CW_MAIL, GDMail.OP_VIEW).getInt(32));
		GUIMailNormal gift = GameObject.Find("GUIMain_MailRes(Clone)").GetComponent<GUIMailNormal>();
		Assert.Equal("Gift...", Label(gift.gameObject, "GUIMain_MailRes_NormalInfo/GUIMain_MailRes_Content"));
		Assert.False(OnScreen(gift.m_ReturnMailButton));	// no reply or add friend to the system
		GameDriver.Click(GameDriver.PathOf("m_GetMailItem"));
		Assert.Equal(41, Request(Protocol.CW_MAIL, GDMail.OP_PICK).getInt(32));
		Reply(Protocol.WC_MAIL_RES, e => { e.putInt(GDMail.OP_PICK, 8); e.putInt(1, 1); e.putInt(41, 32); });
		Assert.True(gift.m_HavePick.activeSelf);

		// answer guanyu: an empty title and an empty text are refused, then the mail goes out as typed
		Click(gift.gameObject, "m_Close");
		mail.m_MailList.GetChild(0).gameObject.SendMessage("OnClick");
		Pump(() => false, 3);
		GUIMailNormal hello = GameObject.Find("GUIMain_MailRes(Clone)").GetComponent<GUIMailNormal>();
		Assert.False(OnScreen(hello.m_GetMailItem));	// nothing to collect from a player
		GameDriver.Click(GameDriver.PathOf("m_ReturnMailButton"));
		GameObject write = GameObject.Find("GUIMailWrite(Clone)");
		Assert.Equal(new[] { "guanyu", "", "" }, Shown("GUIMailWrite"));	// its inputs' labels alone
		Click(write, "sendMail");
		Assert.Equal(3000, GameData.Message._MessageID);
		GameDriver.Type(GameDriver.PathOf("TitleInput"), "Re: Hello");
		Assert.Equal("Re: Hello", Label(write, "TitleInput/Info"));
		Click(write, "sendMail");
		Assert.Equal(3002, GameData.Message._MessageID);
		GameDriver.Type(GameDriver.PathOf("GUIMain_MailSend_Input"), "See you at the pass");
		Click(write, "sendMail");
		NetEvent sent = Request(Protocol.CW_MAIL, GDMail.OP_SEND);
		Assert.Equal("guanyu", sent.getString());
		Assert.Equal("Re: Hello", sent.getString());
		Assert.Equal("See you at the pass", sent.getString());
		Reply(Protocol.WC_MAIL_RES, e => { e.putInt(GDMail.OP_SEND, 8); e.putInt(1, 1); });
		Assert.Equal(3003, GameData.Message._MessageID);

		GameDriver.Click(HostMain.PathOf(mail.m_MailList.GetChild(0).Find("GUIMain_Mail_Delete")));
		Assert.Equal(42, Request(Protocol.CW_MAIL, GDMail.OP_MAILREMOVE).getInt(32));
		Reply(Protocol.WC_MAIL_RES, e => { e.putInt(GDMail.OP_MAILREMOVE, 8); e.putInt(1, 1); e.putInt(42, 32); });
		Assert.Single(GameData.Mail.getNormalMail());
		NoErrors();
	}

	// a defence report as GDMail.ResDefReport reads it (widths in order; 0 an empty string, -1 the attacker's name):
	// a plunder (mode 0) I held off (or lost: a revenge offered), unread, its loot box not yet taken
	static void Report(NetEvent e, int id, string from, int lost)
	{
		e.putInt(id, 32);
		e.putString("2026-12-10 12:30:00");
		e.putInt(0, 4);
		e.putInt(0, 4);
		e.putInt(lost, 1);
		foreach (int w in new[] { 32, 32, 32, 32, 4, 32, 0, 4, 4, 32, -1, 4, 8, 32, 32, 8, 8, 8, 32, 32, 32, 32, 32, 32, 32, 32, 32,
			1, 1, 32, 0, 4, 32, 32, 32, 32, 32, 32, 32, 32, 32, 8, 8, 8, 32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 1, 1, 1 })
		{
			if (w > 0)
				e.putInt(0, w);
			else
				e.putString(w < 0 ? from : "");
		}
	}

	[Fact]
	public void ADefenceReportIsReadAndItsLootBoxShowsTheFlippedCard()
	{
		// Sunquan's lost report (52) is sent first, yet row 0 shows caocao's (51).
		Reply(Protocol.WC_REPORT_RES, e => { e.putInt(GDMail.OP_LIST_DEFENCE, 8); e.putInt(2, 8); Report(e, 52, "sunquan", 1); Report(e, 51, "caocao", 0); });
		GUIMail mail = FromCity(20, "GUIMail").GetComponent<GUIMail>();
		Click(mail.gameObject, "m_OptionButton_0");
		Transform row = mail.m_MailList.GetChild(0);
		Assert.Equal("caocao", row.Find("MailListInfo/GUIMain_Mail_ResPlayerName").GetComponent<UILabel>().text);
		Click(row.gameObject, "");
		NetEvent read = Request(Protocol.CW_REPORT, 2);
		Assert.Equal(51, read.getInt(32));
		// The read bit after the report id.
		Assert.Equal(1, read.getInt(1));
		GameObject report = GameObject.Find("GUIMain_MailReport(Clone)");
		Assert.True(report.GetComponent<GUIMailReport>().m_AddBlackButton.gameObject.activeSelf);
		Assert.DoesNotMatch("m_Report(Resource|Info)_6", GameDriver.Screen());	// 6 resources, 6 lines of info: none blank
		Click(report, "m_Close");

		// its loot box: five cards; the second, flipped, shows its reward, the others stay face down
		GameDriver.Click(HostMain.PathOf(row.Find("GUIMain_Mail_Avenge")));	// the row's buttons by the pointer: their own taps
		Assert.Equal(51, Request(Protocol.CW_REPORT, GDMail.OP_BOX_QUERY).getInt(32));
		// 25 clear bytes: the box's cards, none flipped.
		Reply(Protocol.WC_REPORT_RES, e => { e.putInt(GDMail.OP_BOX_QUERY, 8); e.putInt(1, 1); e.putInt(51, 32); for (int i = 0; i < 25; i++) e.putInt(0, 8); });
		GUIMailLucky box = GameObject.Find("GUIMailLucky(Clone)").GetComponent<GUIMailLucky>();
		Assert.False(box.CardList[1].transform.Find("GUIBag_ItemNum").gameObject.activeSelf);	// face down: no amount
		Click(box.CardList[1], "");
		// The card index takes 3 bits: 1 is the second card.
		Assert.Equal(1, Request(Protocol.CW_REPORT, GDMail.OP_BOX_GET_ONE).getInt(3));
		Reply(Protocol.WC_REPORT_RES, e => { e.putInt(GDMail.OP_BOX_GET_ONE, 8); e.putInt(1, 1); e.putInt(1, 3); });
		// Fifty ticks let the flip finish before its faces are checked.
		Pump(() => false, 50);
		Assert.True(box.CardList[1].transform.Find("GUIBag_Icon").gameObject.activeSelf);
		Assert.True(box.CardList[1].transform.Find("GUIBag_ItemNum").gameObject.activeSelf);
		Assert.False(box.CardList[0].transform.Find("GUIBag_Icon").gameObject.activeSelf);

		// the report deleted; the lost one's revenge opens the battle against him
		GameDriver.Click(HostMain.PathOf(row.Find("GUIMain_Mail_Delete")));
		Assert.Equal(51, Request(Protocol.CW_REPORT, GDMail.OP_REMOVE).getInt(32));
		// Row 1 is sunquan's lost report, whose revenge button opens the battle.
		GameDriver.Click(HostMain.PathOf(mail.m_MailList.GetChild(1).Find("GUIMain_Mail_UnKnown")));
		Pump(() => false, 3);
		Assert.NotNull(GameObject.Find("GUIBattle(Clone)"));
		NoErrors();
	}
}
