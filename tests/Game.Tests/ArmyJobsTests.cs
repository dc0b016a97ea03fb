// Jobs J23-J28 (army and formations): the game's screens and GameData against the server stand-in on loopback.
using UnityEngine;
using Xunit;

public class ArmyJobsTests : JobsTestBase
{
	// the player's troops (WC_TACTIC_RES OP_UNIT, as GDUnit.ResSelfArmInfo reads it): id, level, number
	void Arms(params int[] idLevelNum)
	{
		NetEvent evt = new NetEvent(Protocol.WC_TACTIC_RES);
		evt.putInt(ActionTacticRes.OP_UNIT, 8);
		evt.putInt(idLevelNum.Length / 3, 8);
		for (int i = 0; i < idLevelNum.Length; i += 3)
		{
			evt.putInt(idLevelNum[i], GDUnit.Bit_ArmID);
			evt.putInt(idLevelNum[i + 1], GDUnit.Bit_ArmSKILL);
			evt.putInt(idLevelNum[i + 2], GDUnit.Bit_ArmNum);
		}
		Reply(evt);
	}

	[Fact]
	public void J23_ATroopTypeIsResearchedToItsNextLevel()
	{
		UserInfo(GDUserInfo.IDX_level, 10, GDUserInfo.IDX_gold, 5000, GDUserInfo.IDX_jade, 500);
		Arms(101, 1, 20, 102, 0, 0);
		GUIArmy army = Open("GUIArmy").GetComponent<GUIArmy>();
		Click(army.m_ToResearch);
		GUIArmyResearch research = army.m_ArmyResearch;
		Click(research.m_CampContainer.GetChild(1));
		Assert.Equal("Lv.0", research.m_Level.text);

		Click(research.m_LevelUp);
		Assert.Equal(102, m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_RESEARCH).Event.getInt(14));
		NetEvent res = new NetEvent(Protocol.WC_BARRACK_RES);
		res.putInt((int)BARRACK_OP.RESEARCH, 8);
		res.putInt(1, 1);
		res.putInt(102, 14);
		res.putInt(1, 6);
		Reply(res);
		Assert.Equal("Lv.1", research.m_Level.text);
		NoErrors();
	}

	// the production queue (WC_BARRACK_RES, as GDBarrack.ResList reads it): population, then id and number
	void Queue(int op, int population, params int[] idNum)
	{
		NetEvent evt = new NetEvent(Protocol.WC_BARRACK_RES);
		evt.putInt(op, 8);
		evt.putInt(1, 1);
		evt.putInt(population, 16);
		evt.putInt(0, 32);
		evt.putInt(idNum.Length / 2, 7);
		for (int i = 0; i < idNum.Length; i += 2)
		{
			evt.putInt(idNum[i], 14);
			evt.putInt(idNum[i + 1], 16);
		}
		Reply(evt);
	}

	static void Press(Transform button)
	{
		button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void J24_TroopsAreQueuedTakenOffAndAllFinished()
	{
		UserInfo(GDUserInfo.IDX_level, 10, GDUserInfo.IDX_gold, 5000, GDUserInfo.IDX_jade, 500);
		Arms(101, 1, 20, 104, 2, 0);
		GUIArmyProduce produce = Open("GUIArmy").GetComponent<GUIArmy>().m_Army;
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_PRODUCE_LIST));
		Queue((int)BARRACK_OP.PRODUCELIST, 0);

		Assert.Equal(2, produce.m_CampContainer.childCount);
		Press(produce.m_CampContainer.GetChild(1));
		GameServerStub.Request add = m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_ADD_PRODUCE);
		Assert.Equal(104, add.Event.getInt(14));
		Assert.Equal(1, add.Event.getInt(10));
		Queue((int)BARRACK_OP.PRODUCE, 1, 104, 1);
		Assert.Equal("x1", produce.m_SoldierContainer.GetChild(0).Find("GUISoliderList_Num").GetComponent<UILabel>().text);

		Press(produce.m_SoldierContainer.GetChild(0));
		Assert.Equal(104, m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_SUB_PRODUCE).Event.getInt(14));
		Queue((int)BARRACK_OP.PRODUCECLEAR, 0);
		Assert.Equal(0, GameData.Barrack.getBarrackCount());

		Queue((int)BARRACK_OP.PRODUCE, 2, 101, 2);
		Click(produce.m_FinishAll);
		GameData.Message.MessageOK();
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_FINISH_ALL));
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
		Assert.NotNull(m_Server.WaitFor(Protocol.CW_TACTIC, GDTactic.OP_UNIT));
		Arms(101, 1, 20, 104, 1, 5);
		GUIArmyManager manager = army.m_ArmyManager;
		Transform camp = manager.m_CampContainer.GetChild(0);
		Assert.Equal("x20", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);

		Press(camp);
		Press(camp);
		Assert.Equal("x18", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);
		Click(manager.m_Disband);
		GameData.Message.MessageOK();
		NetEvent remove = m_Server.WaitFor(Protocol.CW_BARRACK, GDBarrack.OP_REMOVE).Event;
		Assert.Equal(1, remove.getInt(8));
		Assert.Equal(101, remove.getInt(14));
		Assert.Equal(2, remove.getInt(16));
		Arms(101, 1, 18, 104, 1, 5);	// no reply of its own: the troops come again
		Assert.Equal("x18", camp.Find("GUISoliderList_Num").GetComponent<UILabel>().text);
		NoErrors();
	}
}
