// PVP jobs (J33-J35): plunder through the opponent screen, revenge/suppress/revolt, bounties and help.
using UnityEngine;
using Xunit;

public class PvpJobsTests : BattleJobsTests
{
	// The preparation screen of a battle mode, with 10 of arm 101 to send.
	GUIBattle Prepare(int mode)
	{
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		GameData.Invade.EnterBattle(mode, 7, GDInvade.BattleType_Direct, -1, 3, 2);
		Pump(() => false, 10);
		SendArms(10);
		return (GUIBattle)Object.FindObjectOfType(typeof(GUIBattle));
	}

	// The matched opponent as ResInvadeMatch reads it: "Caocao", level 9, 3 formations of 1200, 1300, 1400 power, no heroes or troops.
	NetEvent Match(int op)
	{
		NetEvent evt = Reply(Protocol.WC_PVP_RES, op, 1);
		evt.putInt(7, 32);
		evt.putString("Caocao");
		evt.putInt(1, 4);
		evt.putString("sign");
		evt.putInt(9, 7);
		foreach (int v in new int[] { 500, 60, 70, 3000 })
			evt.putInt(v, 32);
		evt.putInt(3, 3);
		evt.putInt(0, GDUnit.MaxActiveHero);
		for (int i = 0; i < 3; i++)
		{
			evt.putInt(0, 8);
			evt.putInt(1200 + 100 * i, 32);
			evt.putInt(0, 3);
		}
		evt.putInt(0, 8);
		for (int i = 0; i < 3; i++)
		{
			evt.putInt(0, 3);
			evt.putInt(0, 8 + 4 + 1 + 7);
		}
		return evt;
	}

	// The plunder's score as GSInvadeMission.ResScoreEvent reads it (widths in order, -1 a string): 500 gold from
	// "Caocao", no heroes, troops or items, then the five reward cards (zeros: resources).
	static NetEvent Score()
	{
		NetEvent evt = new NetEvent(Protocol.WC_PVP_RES);
		evt.putInt(GDInvade.OP_LOOT_SCORE, 8);
		int[] widths = { 32, -1, 4, 4, 1, 32, 32, 32, 32, 4, 32, -1, 4, 4, 32, -1, 4, 8, 32, 32, 8, 8, 8,
			32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 32, -1, 4, 32, 32, 32, 32, 32, 32, 32, 32, 32, 8, 8, 8,
			32, 32, 32, 32, 32, 32, 32, 32, 32, 1, 1, 1, 1, 1, 8 };
		for (int i = 0; i < widths.Length; i++)
		{
			if (widths[i] < 0)
				evt.putString(i == 35 ? "Caocao" : "");
			else
				evt.putInt(i == 24 ? 500 : 0, widths[i]);
		}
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

		// Attack: the plunder begins (CW_PVP 16), the begin reply enters scene 500 at the last formation.
		Click(opponent.m_Attack);
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT));
		Send(Reply(Protocol.WC_PVP_RES, GDInvade.OP_LOOT, 1));
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_Invade>(MainProcedure.GetGameLevel());
		Assert.Equal(2, GameData.Invade.GetSceneID());

		// Its score goes out with the match state as op (18); the reply opens the report with the plunder.
		GameData.Mission.InvadeMission.SendScoreEvent();
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_SCORE));
		Send(Score());
		Assert.Equal(500, GameData.Mission.InvadeMission.GoldValue);
		Assert.Equal("Caocao", GameData.Mission.InvadeMission.getPlayerName());
		Assert.NotNull(Object.FindObjectOfType(typeof(GUIBattleReport)));

		// A reward card flipped (CW_PVP 19, card 2): the reply opens it and no chance is left.
		GUIBattleLucky lucky = Screen<GUIBattleLucky>();
		lucky.CardList[2].GetComponent<TweenRotation>().ToFrom();	// the card's turn at rest, as the prefab holds it
		Click(lucky.CardList[2].GetComponent<UIButton>());
		Assert.Equal(2, WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_OPEN_BOX).Event.getInt(3));
		NetEvent card = Reply(Protocol.WC_PVP_RES, GDInvade.OP_LOOT_OPEN_BOX, 1);
		card.putInt(2, 3);
		Send(card);
		Assert.Equal("0", lucky._LuckChanceLabel.text);
		// The card turns over: its face shows what it holds (the score's card 2: money), marked as got.
		Transform face = lucky.CardList[2].transform;
		Pump(() => face.Find("GUIBag_Back").GetComponent<UISprite>().spriteName == "UI_BK_kapian02", 50);
		Assert.True(face.Find("GUIBag_Name").gameObject.activeSelf);
		Assert.Equal(Dic.get("money"), face.Find("GUIBag_Name").GetComponent<UILabel>().text);
		Assert.True(face.Find("Get").gameObject.activeSelf);
	}

	[Fact]
	public void RevengeSuppressAndRevoltMatchThenBeginWithTheirOwnOps()
	{
		// A failed match shows the server's Message and no opponent.
		GUIBattle battle = Prepare(GDInvade.modeRevenge);
		Click(battle.m_BattleAction);
		GameServerStub.Request revenge = WaitFor(Protocol.CW_PVP, GDInvade.OP_REVENGE_MATCH);
		Assert.Equal(7, revenge.Event.getInt(32));
		NetEvent fail = Reply(Protocol.WC_PVP_RES, GDInvade.OP_REVENGE_MATCH, 0);
		fail.putInt(923, 10);
		Send(fail);
		Assert.Equal(923, GameData.Message._MessageID);
		Assert.Null(Object.FindObjectOfType(typeof(GUIFindOpponet)));

		int[] modes = { GDInvade.modeRevenge, GDInvade.modeSuppress, GDInvade.modeRevolt };
		int[] matchOps = { GDInvade.OP_REVENGE_MATCH, GDInvade.OP_SUPPRESS_MATCH, GDInvade.OP_REVOLT_MATCH };
		int[] beginOps = { GDInvade.OP_REVENGE, GDInvade.OP_SUPPRESS, GDInvade.OP_REVOLT };
		for (int i = 0; i < modes.Length; i++)
		{
			int from = m_Server.Requests.Length;
			battle = Prepare(modes[i]);
			Click(battle.m_BattleAction);
			Assert.NotNull(WaitFor(Protocol.CW_PVP, matchOps[i], 5000, from));
			Send(Match(matchOps[i]));
			GUIFindOpponet opponent = (GUIFindOpponet)Object.FindObjectOfType(typeof(GUIFindOpponet));
			Click(opponent.m_Attack);
			Assert.NotNull(WaitFor(Protocol.CW_PVP, beginOps[i], 5000, from));
			Send(Reply(Protocol.WC_PVP_RES, beginOps[i], 0));
		}
	}

	// A bounty as WantedInfo.Unpack reads it (posted by "Liubei" on "Caocao", uid 7).
	static void PutWanted(NetEvent evt, long id, int type)
	{
		evt.putLong(id);
		foreach (int v in new int[] { type + 1, 0, 2, 0, 5 })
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
		GUIWanted wanted = Open<GUIWanted>("GUIWanted");
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_LIST));

		// Others' bounties: one suppress bounty on Caocao; taking it prepares a suppress battle for the bounty.
		NetEvent list = new NetEvent(Protocol.WC_PVP_RES);
		list.putInt(GDWanted.OP_REWARD_LIST, 8);
		list.putInt(1, 2);
		list.putInt(1, 8);
		list.putLong(77);
		PutWanted(list, 5, GDWanted.WANTED_SUPPRESS);
		Send(list);
		Assert.Equal(1, GameData.Wanted.wantedCount[GDWanted.WANTED_SUPPRESS]);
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
		NetEvent bag = new NetEvent(Protocol.WC_ITEM_RES);
		bag.putInt(ActionItemData.OP_LIST, 8);
		bag.putInt(1, 1);
		bag.putInt(1, 10);
		bag.putInt(0, 10);
		bag.putInt(1, 1);
		bag.putInt(900, 32);
		bag.putInt(100008, 20);
		bag.putInt(1, 10);
		Send(bag);
		Click(select.m_Confirm);
		GameServerStub.Request publish = WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_SEND);
		Assert.Equal(GDWanted.WANTED_REVENGE + 1, publish.Event.getInt(4));
		Assert.Equal(1, publish.Event.getInt(4));
		Send(Reply(Protocol.WC_PVP_RES, GDWanted.OP_REWARD_SEND, 1));
		Assert.Equal(37, GameData.Message._MessageID);
	}
}
