// PVP jobs (J33-J35): plunder through the opponent screen, revenge/suppress/revolt, bounties and help.
using UnityEngine;
using Xunit;

public class PvpJobsTests : BattleJobsTests
{
	// The preparation screen of a battle mode, with 10 of arm 101 to send.
	GUIBattle Prepare(int mode)
	{
		SendUserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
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

	[Fact]
	public void PlunderFindsAnOpponentAttacksHimAndSendsTheScore()
	{
		Engine.AddSceneRoot("Level_Invade", "GameLevel_Invade", typeof(GameLevel_Invade));
		GUIBattle battle = Prepare(GDInvade.modeMatch);
		Click(battle.m_SearchAction);
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_MATCH));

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
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT));
		Send(Reply(Protocol.WC_PVP_RES, GDInvade.OP_LOOT, 1));
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_Invade>(MainProcedure.GetGameLevel());
		Assert.Equal(2, GameData.Invade.GetSceneID());

		// Its score goes out with the match state as op (18).
		GameData.Mission.InvadeMission.SendScoreEvent();
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_PVP, GDInvade.OP_LOOT_SCORE));
	}

	[Fact]
	public void RevengeSuppressAndRevoltMatchThenBeginWithTheirOwnOps()
	{
		// A failed match shows the server's Message and no opponent.
		GUIBattle battle = Prepare(GDInvade.modeRevenge);
		Click(battle.m_BattleAction);
		GameServerStub.Request revenge = m_Server.WaitFor(Protocol.CW_PVP, GDInvade.OP_REVENGE_MATCH);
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
			Assert.NotNull(m_Server.WaitFor(Protocol.CW_PVP, matchOps[i], 5000, from));
			Send(Match(matchOps[i]));
			GUIFindOpponet opponent = (GUIFindOpponet)Object.FindObjectOfType(typeof(GUIFindOpponet));
			Click(opponent.m_Attack);
			Assert.NotNull(m_Server.WaitFor(Protocol.CW_PVP, beginOps[i], 5000, from));
			Send(Reply(Protocol.WC_PVP_RES, beginOps[i], 0));
		}
	}
}
