// The host: the league's and the social screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static readonly string[] s_SenderMenu = { "Private chat", "Add friend", "Blacklist", "View heroes", "Join league" };

	static void ShapeLeagueScreens()
	{
		// the league screens: 7 kingdoms, 7 towns a kingdom, 3 formations (one a scene), 3 boss reward kinds, 4 boss skills,
		// the boss screen's 2 tabs (0 rewards, 1 summon) and 4 attributes, a town's 3 formations (as the opponent's), 4 creep
		// kinds, 5 member actions; a loot box's 5 cards
		foreach (string field in new[] { "GUILeagueKingdom_World.m_Towns:7", "GUILeagueKingdom_Kingdom.m_Towns:7",
			"GUILeagueDefencer_Manager.m_Towns:7", "GUILeagueBattle_Main.m_To:7", "GUILeagueTactic.m_Embattle:3",
			"GUILeagueTactic.m_Power:3", "GUILeagueTactic.m_Population:3", "GUILeagueTactic.m_HeroIcon:3",
			"GUILeagueTactic.m_QualityIcon:3", "GUILeagueUnit_Hero.m_Rewards:3", "GUILeagueUnit_Hero.m_Skills:4",
			"GUILeagueUnit_Hero.m_Switch:2", "GUILeagueUnit_Hero.m_AttValues:4", "GUILeagueUnit_Hero.m_AttSliders:4",
			"GUILeagueKingdom_View.m_ShowDefenceInfos:3",
			"GUILeagueBattle.m_ArmNumCount:4", "GUILeagueBattle_SiegeView.m_Arms:4", "GUILeagueBattle_SiegeAdd.m_Arms:4",
			"GUILeagueBattle_SiegeAdd.m_ArmSliders:4", "GUILeague_OP.m_OPs:5", "GUIBattleLucky.CardList:5" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		// prefabs named otherwise than the class they carry: the member actions, the manager's town view, the blacklist,
		// a mail and a report read
		Prefab("GUI/GUILeague_OP_0").GetComponent<GUILeague_OP>();
		Prefab("GUI/GUILeague_OP_1").GetComponent<GUILeague_OP>();
		Prefab("GUI/GUILeagueBattle_View").GetComponent<GUILeagueKingdom_View>();
		// a kingdom's town popup (close, strike, view), which SelectTown fades in at the town chosen: faded out until then
		GUILeagueKingdom_Kingdom kingdom = Prefab("GUI/GUILeagueKingdom_Kingdom").GetComponent<GUILeagueKingdom_Kingdom>();
		FadedBy(kingdom.m_OPAlpha, 0f, kingdom.m_CloseOP, kingdom.m_ToStrike, kingdom.m_ToView);
		Prefab("GUI/GUIBlackList").GetComponent<GUIBlacklist>();
		Engine.PlaceholderArrayLengths["GUIMailNormal.m_ItemList"] = 4;
		Prefab("GUI/GUIMain_MailRes").GetComponent<GUIMailNormal>();
		// a battle report's 6 resources and 6 lines of battle info (GUIMailReport.RefreshMail fills 0-5)
		Engine.PlaceholderArrayLengths["GUIMailReport.m_ReportResource"] = 6;
		Engine.PlaceholderArrayLengths["GUIMailReport.m_ReportInfo"] = 6;
		Prefab("GUI/GUIMain_MailReport").GetComponent<GUIMailReport>();
		// the boss screen's tabs, which RefreshSummon and RefreshReward show one at a time: the summon's skills, skill texts
		// and attributes; the reward's hero exp, name, level, rewards and rank up; the notice when the place holds no hero;
		// the hero's name and quality on a plate of their own (hidden with no hero)
		GUILeagueUnit_Hero boss = Prefab("GUI/GUILeagueUnit_Hero").GetComponent<GUILeagueUnit_Hero>();
		Under(boss.transform.Find("HeroNamePlate"), boss.m_HeroLName, boss.m_HeroQuality);
		Under(boss.m_ISummon.transform, boss.m_Skills);
		Under(boss.m_ISummon.transform, boss.m_SkillName, boss.m_SkillDesc, boss.m_SkillLevelUp, boss.m_SkillCost, boss.m_SkillLevelNeed, boss.m_SkillPersent);
		Under(boss.m_ISummon.transform, boss.m_AttValues);
		Under(boss.m_ISummon.transform, boss.m_AttSliders);
		Under(boss.m_IReward.transform, boss.m_HeroExpBar, boss.m_HeroExp, boss.m_HeroName, boss.m_HeroLevel, boss.m_RewardDesc, boss.m_HeroRankUpPersent, boss.m_HeroRankUp);
		Under(boss.m_IReward.transform, boss.m_Rewards);
		Under(boss.m_INoHero.transform, boss.m_NoHeroNotice);
		// the league shop's page sits in the grid that centres its pages (_ShopCenter) in the shop's panel, numbered 0
		// the league benefits' 3 tabs: 0 daily, 1 weekly, 2 the shop (SelectTab)
		Engine.PlaceholderArrayLengths["GUILeagueReward._TabList"] = 3;
		GUILeagueReward reward = Prefab("GUI/GUILeagueReward").GetComponent<GUILeagueReward>();
		reward._ShopParent = reward._ShopCenter.transform;
		reward._ShopParent.parent = reward.transform.Find("ShopPanel");
		reward._ShopParent.parent.GetComponent<UIPanel>();
		reward._ShopPage.parent = reward._ShopParent;
		reward._ShopPage.GetComponent<ExtendData>().intData = new int[1];
		// scene 1200's screen holds the formation bar GUILeagueBattle: its 4 unit slots, its bomb list in a panel of its own
		Transform bar = Prefab("GUI/GUILeagueTacticInLevel").Find("GUILeagueBattle");
		GUILeagueBattle battle = bar.GetComponent<GUILeagueBattle>();
		for (int i = 0; i < battle.m_ArrangeUnits.Length; i++)
			battle.m_ArrangeUnits[i] = bar.Find("m_ArrangeUnits_" + i);
		battle.m_BombContrainer.parent = bar.Find("BombPanel");
		// the strike's and the siege's screens: the battle bar (its bombs in a panel of their own) holding the score form,
		// hidden until the score comes, and the final skills' bar
		GUIOnBattleInStrike onStrike = BattleBar<GUIOnBattleInStrike>("GUI/GUILeagueStrikeInLevel");
		onStrike.m_ScoreForm.transform.Find("GUIStrikeScore").GetComponent<GUIStrikeScore>();
		onStrike.m_ScoreForm.SetActive(false);
		GUIOnBattleInSiege onSiege = BattleBar<GUIOnBattleInSiege>("GUI/GUILeagueSiegeInLevel");
		onSiege.m_ScoreForm.transform.Find("GUISiegeScore").GetComponent<GUISiegeScore>();
		onSiege.m_ScoreForm.SetActive(false);

		// the friends' lists show the rows inside their window (600 x 400); a player's actions start hidden, OPOpen shows
		// those of the player's kind
		foreach (string field in new[] { "GUIFriend.m_MyFriend:2", "GUIFriend.m_SearchFriend:2", "GUIFriend.m_RequestFriend:2", "GUIFriend.m_Blacklist:2" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		GUIFriend friend = Prefab("GUI/GUIFriend").GetComponent<GUIFriend>();
		foreach (Transform list in new[] { friend.m_MyFriendList, friend.m_SearchFriendList, friend.m_RequestFriendList,
			friend.m_BlacklistList, Prefab("GUI/GUIFriendList").GetComponent<GUIFriendList>().m_List.transform })
			list.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 400);
		// each friends' tab (my friends, recommended, requests, blacklist) fades in by the first of its 2 tweens, which holds
		// the tab's list and its controls; the other tabs hidden at start
		Under(friend.m_MyFriend[0], friend.m_MyFriendList, friend.m_FriendListNum);
		Under(friend.m_SearchFriend[0], friend.m_SearchFriendList, friend.m_FriendNameInput, friend.m_FriendSearch, friend.m_RefreshSearchList);
		Under(friend.m_RequestFriend[0], friend.m_RequestFriendList, friend.m_ClearRequestList, friend.m_RequestListNum);
		Under(friend.m_Blacklist[0], friend.m_BlacklistList, friend.m_BlackNameInput, friend.m_BlackSearch, friend.m_BlacklistListNum);
		foreach (TweenAlpha[] tab in new[] { friend.m_SearchFriend, friend.m_RequestFriend, friend.m_Blacklist })
			tab[0].gameObject.SetActive(false);
		// the ranks: 5 kinds, each a tab button and its fade (2 tweens, the first holding the kind's list), the kinds other
		// than honour hidden at start; a ranked player's 5 actions; the mail's 4 tabs (defence, attack, mail, help)
		foreach (string field in new[] { "GUIRank.m_SwichButtons:5", "GUIRank.m_SwichButtonsBK:5", "GUIRank.m_Honour:2", "GUIRank.m_HeroPower:2",
			"GUIRank.m_HeroKiller:2", "GUIRank.m_Wins:2", "GUIRank.m_Suppress:2", "GUIRank_OP.m_RankOPs:5", "GUIMail.m_OptionButton:4",
			"GUIMail.m_OptionIcon:4" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		GUIRank rank = Prefab("GUI/GUIRank").GetComponent<GUIRank>();
		Under(rank.m_Honour[0], rank.m_HonourContainer);
		Under(rank.m_HeroPower[0], rank.m_HeroPowerContainer);
		Under(rank.m_HeroKiller[0], rank.m_HeroKillerContainer);
		Under(rank.m_Wins[0], rank.m_WinsContainer);
		Under(rank.m_Suppress[0], rank.m_SuppressContrainer);
		foreach (TweenAlpha[] kind in new[] { rank.m_HeroPower, rank.m_HeroKiller, rank.m_Wins, rank.m_Suppress })
			kind[0].gameObject.SetActive(false);
		// each kind's rows (48 apart from 146 down, GetPosition) drag its list, which shows them in its window (600 x 400)
		Transform[] lists = { rank.m_HonourContainer, rank.m_HeroPowerContainer, rank.m_HeroKillerContainer, rank.m_WinsContainer, rank.m_SuppressContrainer };
		GameObject[] rows = { rank.m_HonourTemplate, rank.m_HeroPowerTemplate, rank.m_HeroKillerTemplate, rank.m_WinsTemplate, rank.m_SuppressTemplate };
		for (int i = 0; i < lists.Length; i++)
		{
			lists[i].GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 400);
			rows[i].AddComponent<UIDragPanelContents>().draggablePanel = lists[i].GetComponent<UIDraggablePanel>();
		}
		GUIFriendOP op = Prefab("GUI/GUIFriendOP").GetComponent<GUIFriendOP>();
		foreach (UIButton b in new[] { op.m_OPAddFriend, op.m_OPDeleteFriend, op.m_OPAddBlack, op.m_OPDeleteBlack, op.m_OPMail,
			op.m_OPSuppress, op.m_OPAcceptFriend, op.m_OPRejectFriend, op.m_OPToWanted, op.m_OPPresent, op.m_WatchTactics, op.m_WatchHeros, op.m_WatchInfo })
			b.gameObject.SetActive(false);
		// the mail form's name, title and text are typed into its inputs, each showing its text in its label (the labels
		// SendMail reads: PlayerInput/Info, TitleInput/Info, GUIMain_MailSend_Input/Label); a loot box's cards turn only when
		// flipped
		GUIWriteMail write = Prefab("GUI/GUIMailWrite").GetComponent<GUIWriteMail>();
		string[] inputs = { "PlayerInput/Info", "TitleInput/Info", "GUIMain_MailSend_Input/Label" };
		UILabel[] labels = { write.playerName, write.title, write.content };
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].gameObject.name = inputs[i].Split('/')[1];
			labels[i].transform.parent = write.transform.Find(inputs[i].Split('/')[0]);
			labels[i].transform.parent.gameObject.AddComponent<UIInput>().label = labels[i];
		}
		foreach (GameObject card in Prefab("GUI/GUIMailLucky").GetComponent<GUIMailLucky>().CardList)
			card.GetComponent<TweenRotation>().enabled = false;
		// a mail read: the sender's part (add friend, reply) and the system's (its 4 items, collect, the collected mark), the
		// code shows one; a loot box's card shows its amount, frame and got mark only once turned
		GUIMailNormal read = Prefab("GUI/GUIMain_MailRes").GetComponent<GUIMailNormal>();
		Under(read.transform.Find("GUIMain_MailRes_PlayerInfo"), read.m_AddFriendButton, read.m_ReturnMailButton);
		Under(read.transform.Find("GUIMain_MailRes_SystemInfo"), read.m_GetMailItem, read.m_HavePick.transform);
		Under(read.transform.Find("GUIMain_MailRes_SystemInfo"), read.m_ItemList);
		FaceDown(Prefab("GUI/GUIMailLucky").GetComponent<GUIMailLucky>());
		// the league list's search (its input, button and the league found) in a panel of its own, hidden until searching;
		// my league's level up (its cost) in a panel of its own, hidden on the members' tab; a member's 3 roles
		GUILeagueRank leagues = Prefab("GUI/GUILeagueRank").GetComponent<GUILeagueRank>();
		Under(leagues.transform.Find("SearchPanel"), leagues.m_LeagueFound, leagues.m_SearchInput, leagues.m_Search);
		leagues.m_LeagueFound.parent.gameObject.SetActive(false);
		// my league's 4 tabs (members, events, army, kingdom: the ops 1x, 2x, 3x its rows set), each a tab button and its
		// panel holding the tab's rows (6 events, 3 army, 1 kingdom), the tabs other than the members' hidden at start
		foreach (string field in new[] { "GUILeagueMine.m_ToInterface:4", "GUILeagueMine.m_Interface:4", "GUILeagueMine.m_EventOP:6",
			"GUILeagueMine.m_ArmyOP:3", "GUILeagueMine.m_KingdomOP:1" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		GUILeagueMine mine = Prefab("GUI/GUILeagueMine").GetComponent<GUILeagueMine>();
		Under(mine.transform.Find("LevelUpPanel"), mine.m_LevelUp, mine.m_LevelUpLevel, mine.m_LevelUpFund, mine.m_LevelUpExp);
		Under(mine.m_Interface[0].transform, mine.m_MemberList);
		Under(mine.m_Interface[1].transform, mine.m_EventOP);
		Under(mine.m_Interface[2].transform, mine.m_ArmyOP);
		Under(mine.m_Interface[3].transform, mine.m_KingdomOP);
		for (int i = 1; i < mine.m_Interface.Length; i++)
			mine.m_Interface[i].SetActive(false);
		Engine.PlaceholderArrayLengths["GUILeagueSetRole.m_OPs"] = 3;
		// a player's page: 3 tabs (ToInterface), each a button and its panel: 0 the events, 1 the message board with its
		// clear, 2 the message form (its tab hidden on one's own page); 1 and 2 hidden at start
		Engine.PlaceholderArrayLengths["GUIPersonalInfo.m_ToInterfaces"] = 3;
		Engine.PlaceholderArrayLengths["GUIPersonalInfo.m_Interfaces"] = 3;
		GUIPersonalInfo page = Prefab("GUI/GUIPersonalInfo").GetComponent<GUIPersonalInfo>();
		Under(page.m_Interfaces[0].transform, page.m_EventText);
		Under(page.m_Interfaces[1].transform, page.m_MessageText, page.m_ClearMessage);
		Under(page.m_Interfaces[2].transform, page.m_MessageSendInput, page.m_SendMessage);
		page.m_Interfaces[1].SetActive(false);
		page.m_Interfaces[2].SetActive(false);
		// its sign caption is the caption (5 letters, all another player's page keeps of it, GUIPersonalInfo.Awake) and then
		// the hint to edit one's own
		page.m_SignCaption.text = "Sign: (tap to edit)";
		// its signature takes the finger by a box of its own (another player's page turns it off)
		page.m_Sign.gameObject.AddComponent<BoxCollider>();
		// the main city holds the chat (hidden until its button), whose channel list (world, league, private, speaker) tells
		// the chat of a choice; its text input shows its text in its "Label", its nickname input shows for private lines
		GUIChat chat = Prefab("GUI/GUIMainInLevel").Find("GUIMainBar").GetComponent<GUIMain>().m_ChatUI.GetComponent<GUIChat>();
		chat._ChannelAction.items.AddRange(Enumerable.Range(0, 4).Select(i => Dic.get("chat_channel_" + i)));
		chat._ChannelAction.selection = chat._ChannelAction.items[0];
		chat._ChannelAction.eventReceiver = chat.gameObject;
		chat._ChatContext.label.name = "Label";
		chat._ChatNickName.gameObject.SetActive(false);
		chat.gameObject.SetActive(false);
		// a message row (the chat's hidden model): its sender's name opens a menu (private chat, add friend, blacklist, view
		// heroes), the second name's also asks to join the sender's league; each menu sits on its name
		GUIChatMessage row = chat._ChatMessageModel.GetComponent<GUIChatMessage>();
		row._UIPopupList.items.AddRange(s_SenderMenu.Take(4));
		row._UIPopupList2.items.AddRange(s_SenderMenu);
		row._UIPopupList.transform.parent = row._UIPopupAction.transform;
		row._UIPopupList2.transform.parent = row._UIPopupAction2.transform;
		// each menu takes the finger by the box over its name (which a help line or one's own private line turns off)
		row._UIPopupBox = row._UIPopupList.gameObject.AddComponent<BoxCollider>();
		row._UIPopupBox2 = row._UIPopupList2.gameObject.AddComponent<BoxCollider>();
		chat._ChatMessageModel.SetActive(false);
	}

	// the loot cards lie face down: each card's amount, frame and got mark hidden until it is turned
	static void FaceDown(GUIBattleLucky lucky)
	{
		foreach (GameObject card in lucky.CardList)
			foreach (string part in new[] { "GUIBag_ItemNum", "GUIBag_BackK", "GUIBag_Get" })
				card.transform.Find(part).gameObject.SetActive(false);
	}

	// the parts sit under the panel (a prefab's child of it)
	static void Under(Component panel, params Component[] parts)
	{
		foreach (Component part in parts)
			part.transform.parent = panel.transform;
	}

	// the parts sit in the panel of the tween that fades them in (from 0) and out, at rest at the alpha given
	static void FadedBy(TweenAlpha tween, float alpha, params Component[] parts)
	{
		Under(tween, parts);
		tween.gameObject.AddComponent<UIPanel>().alpha = alpha;
		tween.from = 0f;
		tween.duration = 0.2f;
		tween.enabled = false;
	}
}
