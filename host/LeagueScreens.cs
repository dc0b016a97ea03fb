// The host: the league's and the social screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeLeagueScreens()
	{
		// the league screens: 7 kingdoms, 7 towns a kingdom, 3 formations (one a scene), 3 boss reward kinds, 4 boss skills,
		// 4 creep kinds, 5 member actions; a loot box's 5 cards
		foreach (string field in new[] { "GUILeagueKingdom_World.m_Towns:7", "GUILeagueKingdom_Kingdom.m_Towns:7",
			"GUILeagueDefencer_Manager.m_Towns:7", "GUILeagueBattle_Main.m_To:7", "GUILeagueTactic.m_Embattle:3",
			"GUILeagueTactic.m_Power:3", "GUILeagueTactic.m_Population:3", "GUILeagueTactic.m_HeroIcon:3",
			"GUILeagueTactic.m_QualityIcon:3", "GUILeagueUnit_Hero.m_Rewards:3", "GUILeagueUnit_Hero.m_Skills:4",
			"GUILeagueBattle.m_ArmNumCount:4", "GUILeagueBattle_SiegeView.m_Arms:4", "GUILeagueBattle_SiegeAdd.m_Arms:4",
			"GUILeagueBattle_SiegeAdd.m_ArmSliders:4", "GUILeague_OP.m_OPs:5", "GUIBattleLucky.CardList:5" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		// prefabs named otherwise than the class they carry: the member actions, the manager's town view, the blacklist,
		// a mail and a report read
		Prefab("GUI/GUILeague_OP_0").GetComponent<GUILeague_OP>();
		Prefab("GUI/GUILeague_OP_1").GetComponent<GUILeague_OP>();
		Prefab("GUI/GUILeagueBattle_View").GetComponent<GUILeagueKingdom_View>();
		Prefab("GUI/GUIBlackList").GetComponent<GUIBlacklist>();
		Prefab("GUI/GUIMain_MailRes").GetComponent<GUIMailNormal>();
		Prefab("GUI/GUIMain_MailReport").GetComponent<GUIMailReport>();
		// the league shop's page sits in the grid that centres its pages (_ShopCenter) in the shop's panel, numbered 0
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
		Transform strike = Prefab("GUI/GUILeagueStrikeInLevel");
		GUIOnBattleInStrike onStrike = strike.Find("GUIOnBattleInStrike").GetComponent<GUIOnBattleInStrike>();
		onStrike.m_BombContrainer.parent = onStrike.transform.Find("BombPanel");
		onStrike.m_ScoreForm.transform.Find("GUIStrikeScore").GetComponent<GUIStrikeScore>();
		onStrike.m_ScoreForm.SetActive(false);
		strike.Find("GUIExSkill").GetComponent<GUIExSkill>();
		Transform siege = Prefab("GUI/GUILeagueSiegeInLevel");
		GUIOnBattleInSiege onSiege = siege.Find("GUIOnBattleInSiege").GetComponent<GUIOnBattleInSiege>();
		onSiege.m_BombContrainer.parent = onSiege.transform.Find("BombPanel");
		onSiege.m_ScoreForm.transform.Find("GUISiegeScore").GetComponent<GUISiegeScore>();
		onSiege.m_ScoreForm.SetActive(false);
		siege.Find("GUIExSkill").GetComponent<GUIExSkill>();

		// the friends' lists show the rows inside their window (600 x 400); a player's actions start hidden, OPOpen shows
		// those of the player's kind
		GUIFriend friend = Prefab("GUI/GUIFriend").GetComponent<GUIFriend>();
		foreach (Transform list in new[] { friend.m_MyFriendList, friend.m_SearchFriendList, friend.m_RequestFriendList,
			friend.m_BlacklistList, Prefab("GUI/GUIFriendList").GetComponent<GUIFriendList>().m_List.transform })
			list.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 400);
		GUIFriendOP op = Prefab("GUI/GUIFriendOP").GetComponent<GUIFriendOP>();
		foreach (UIButton b in new[] { op.m_OPAddFriend, op.m_OPDeleteFriend, op.m_OPAddBlack, op.m_OPDeleteBlack, op.m_OPMail,
			op.m_OPSuppress, op.m_OPAcceptFriend, op.m_OPRejectFriend, op.m_OPToWanted, op.m_WatchTactics, op.m_WatchHeros, op.m_WatchInfo })
			b.gameObject.SetActive(false);
		// the mail form's name, title and text are its inputs' labels; a loot box's cards turn only when flipped
		GUIWriteMail write = Prefab("GUI/GUIMailWrite").GetComponent<GUIWriteMail>();
		write.playerName = write.transform.Find("PlayerInput/Info").GetComponent<UILabel>();
		write.title = write.transform.Find("TitleInput/Info").GetComponent<UILabel>();
		write.content = write.transform.Find("GUIMain_MailSend_Input/Label").GetComponent<UILabel>();
		foreach (GameObject card in Prefab("GUI/GUIMailLucky").GetComponent<GUIMailLucky>().CardList)
			card.GetComponent<TweenRotation>().enabled = false;
		// the main city holds the chat (hidden until its button), whose channels are world, league, private and speaker
		GUIChat chat = Prefab("GUI/GUIMainInLevel").Find("GUIMainBar").GetComponent<GUIMain>().m_ChatUI.GetComponent<GUIChat>();
		chat._ChannelAction.items.AddRange(Enumerable.Range(0, 4).Select(i => Dic.get("chat_channel_" + i)));
		chat._ChannelAction.selection = chat._ChannelAction.items[0];
		chat.gameObject.SetActive(false);
	}
}
