// Job J74 (issue 20): the guide tasks, accepted, progressed and submitted through GDTask from the program's start,
// against the server stand-in.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class GuideJobsTests : SignedInTests
{
	public override void Dispose()
	{
		// The layers live in statics, so returning to the main city here gives the next test a
		// known screen.
		GUISystem.GoBackToMain();
		base.Dispose();
	}

	// the next CW_MISSION request of this op after the last one seen; returns the task id it carries
	int Requested(int op)
	{
		// The task id follows the op in 32 bits.
		return Request(Protocol.CW_MISSION, op).getInt(32);
	}

	// a task's id, flags and 8 data bytes as Task.DumpTask reads them; bit 0 of the data: the goal is reached
	static void Dump(NetEvent evt, int id, bool reached)
	{
		evt.putInt(id, 32);
		evt.putInt(0, 8);
		for (int i = 0; i < Task.MAX_DATA_SIZE; i++)
			evt.putInt(i == 0 && reached ? 1 : 0, 8);
	}

	static NetEvent Mission(int op)
	{
		NetEvent evt = new NetEvent(Protocol.WC_MISSION_RES);
		// The op goes in 8 bits, then the success bit.
		evt.putInt(op, 8);
		evt.putInt(1, 1);
		return evt;
	}

	// the server's progress: no accept or finish lists, one task's data
	void Progress(int id)
	{
		NetEvent evt = Mission(GDTask.OP_UPDATE);
		evt.putInt(0, 1);
		evt.putInt(0, 1);
		evt.putInt(1, 1);
		// The data list holds a count in 8 bits: one task follows.
		evt.putInt(1, 8);
		evt.putInt(1, 1);
		Dump(evt, id, true);
		Send(evt);
	}

	void Accept(int id)
	{
		Assert.Equal(id, Requested(GDTask.OP_ACCEPT));
		NetEvent evt = Mission(GDTask.OP_ACCEPT);
		Dump(evt, id, false);
		Send(evt);
	}

	void Submit(int id)
	{
		Assert.Equal(id, Requested(GDTask.OP_SUBMIT));
		NetEvent evt = Mission(GDTask.OP_SUBMIT);
		evt.putInt(id, 32);
		Send(evt);
	}

	[Fact]
	public void J74_TasksOfTheChainAreAcceptedProgressedAndSubmittedInTurn()
	{
		// The bar is taken once, and its NoticeActions rows are reused through the whole chain.
		GUITaskNotice bar = ((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_TaskNotice;
		UserInfo(GDUserInfo.IDX_level, 1);
		Task.GenTaskHash();
		GameData.Task.RequestUpdateTask(true);
		Assert.NotNull(WaitFor(Protocol.CW_MISSION, GDTask.OP_UPDATE));
		NetEvent evt = Mission(GDTask.OP_UPDATE);
		// This is an empty update: all three list flags are clear.
		evt.putInt(0, 1);
		evt.putInt(0, 1);
		evt.putInt(0, 1);
		Send(evt);

		// the first task (a hero's skill) is accepted and shown in the main city's task bar (three rows)
		Accept(0);
		Assert.Equal(new[] { "Mission notice 0" }, Shown("/m_TaskNotice/NoticeActions_"));	// the other rows hidden with their text

		// its row opens the task's card; "go on" leads to the hero list
		bar.NoticeActions[0].gameObject.SendMessage("OnClick");
		// The condition never holds, so Pump ticks exactly the given number of frames.
		Pump(() => false, 1);
		GUITaskInfomation card = UnityEngine.Object.FindObjectOfType(typeof(GUITaskInfomation)) as GUITaskInfomation;
		Assert.Equal("Mission name 0", card._TaskName.text);
		Assert.False(card.Submit.gameObject.activeSelf);
		card.GoOn.gameObject.SendMessage("OnClick");
		Pump(() => false, 1);
		Assert.Equal("GUIHeroList", GUISystem.getCurrentLayer().LayerName);
		// the guide's arrow stands beside the list's first row, where the guide finds it by path (none made there)
		GUIHeroList list = GUISystem.getCurrentLayer().GetComponent<GUIHeroList>();
		Assert.Contains(list.m_ListPanel.transform.Cast<Transform>(), t => t.name == "GUIGuide(Clone)");

		// reached: it is submitted, and the finish screen names it
		Progress(0);
		Submit(0);
		Assert.Equal(Task.STATE_FINISH, Task.GetTask(0).state);
		GUITaskFinish finish = UnityEngine.Object.FindObjectOfType(typeof(GUITaskFinish)) as GUITaskFinish;
		Assert.Equal("Mission name 0", finish._TaskName.text);
		// closed, and back in the main city (the hero list's back button): its row has left the bar, its text with it
		Click(finish._OK);
		// The back button of the hero list returns to the main city.
		GUISystem.Return();
		Pump(() => false, 3);
		Assert.NotEmpty(Shown("/GUIMainBar/"));
		Assert.Empty(Shown("/m_TaskNotice/"));

		// then the next: win a stage, then level a hero
		Accept(1);
		Assert.Equal(new[] { "Mission notice 1" }, Shown("/m_TaskNotice/NoticeActions_"));
		Progress(1);
		Submit(1);
		Accept(2);
		Assert.Equal(2, Task.GetAcceptTask(0).id);
		Assert.Equal(1, Task.GetAcceptSize());

		// a guide beyond the sixth: the task before it (96) finished, the mall's Task_97 is asked for and accepted, its
		// notice shows its count; "go on" opens the mall, where its guide leads to the mechanism tab and its first row
		evt = Mission(GDTask.OP_UPDATE);
		evt.putInt(0, 1);
		evt.putInt(1, 1);
		// The finished list is MAX_MISSION_NUM bits long. Only bit 96 is set.
		for (int i = 0; i < GDTask.MAX_MISSION_NUM; i++)
			evt.putInt(i == 96 ? 1 : 0, 1);
		evt.putInt(0, 1);
		Send(evt);
		Accept(97);
		Assert.Equal(new[] { "Mission notice 2", "Mission notice 97 [FFFF00]0/1[-]" }, Shown("/m_TaskNotice/NoticeActions_"));
		Click(bar.NoticeActions[1]);
		Pump(() => false, 1);
		Click(((GUITaskInfomation)UnityEngine.Object.FindObjectOfType(typeof(GUITaskInfomation))).GoOn);
		Pump(() => false, 10);
		GUIMall mall = (GUIMall)UnityEngine.Object.FindObjectOfType(typeof(GUIMall));
		Assert.Equal("GUIMall", GUISystem.getCurrentLayer().LayerName);
		Click(mall.m_ToMechanism);
		Pump(() => false, 10);
		Assert.Equal(2, mall.GetCurrentInterface());
		// its thunder bought: submitted, its guide taken down
		Progress(97);
		Submit(97);
		Accept(98);

		// Task_17 (16 finished): in the hero bag, a card tapped shows its tip, the guide's arrow on its activate action; a
		// tap on it activates that card (CW_HERO 48, its bag index) and hides the tip
		UserInfo(GDUserInfo.IDX_nHeroCard, 15);
		HeroCards(801, 4, 802, 7);
		evt = Mission(GDTask.OP_UPDATE);
		evt.putInt(0, 1);
		evt.putInt(1, 1);
		for (int i = 0; i < GDTask.MAX_MISSION_NUM; i++)
			evt.putInt(i == 16 || i == 96 ? 1 : 0, 1);
		evt.putInt(0, 1);
		Send(evt);
		Accept(17);
		// The bar rows belong to the main city, so the game returns there before a row is tapped.
		GUISystem.Return();
		Pump(() => false, 3);
		Click(bar.NoticeActions[2]);
		Pump(() => false, 1);
		Click(((GUITaskInfomation)UnityEngine.Object.FindObjectOfType(typeof(GUITaskInfomation))).GoOn);
		Pump(() => false, 10);
		GameDriver.Click("GUISystem(Clone)/UICamera/BasePanel/GUIHeroList(Clone)/GUIHeroList_Right/GUIHeroList_ToHeroBag");
		Pump(() => false, 10);
		GameDriver.Press("GUISystem(Clone)/UICamera/BasePanel/GUIHeroBag(Clone)/m_BagContainer/_HeroBagModel(Clone)/GUIBag_1");
		Pump(() => false, 10);
		string action = "GUISystem(Clone)/PopupPanel/GUITooltip_Hero(Clone)/GUITipInfo/Action/";
		Assert.NotNull(GameDriver.Find(action + "GUIGuide(Clone)"));
		GameDriver.Click(action + "ActiveAction");
		// GUIBag_1 is bag index 1, and that is what the 8-bit field carries.
		Assert.Equal(1, Request(Protocol.CW_HERO, GDUnit.OP_ACTIVE).getInt(8));
		Pump(() => false, 3);
		Assert.Null(GameDriver.Find("GUISystem(Clone)/PopupPanel/GUITooltip_Hero(Clone)"));
		NoErrors();
	}
}
