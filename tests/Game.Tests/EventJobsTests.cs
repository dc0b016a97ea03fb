// Jobs J60-J66, events and rewards: the screens as the game opens them, the requests the stand-in gets, the replies
// built as the Res* handlers read them.
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class EventJobsTests : SignedInTests
{
	// WC_USER_INFO_RES with the daily counters: one daily mark set, one daily int (GDUserInfo.unpackDaily)
	void Daily(int mark, int intVar = -1, int value = 0)
	{
		// Lays out the reply as unpackDaily reads it: 198 one-bit flags, then a value for each set
		// flag. The daily ints start at flag 146, so Daily(-1, 3, 1) sets flag 149 and then writes
		// 1 in 32 bits.
		Reply(Protocol.WC_USER_INFO_RES, e =>
		{
			e.putInt(0, 1);
			e.putInt(1, 1);
			for (int i = 0; i < 198; i++)
				e.putInt(i == mark || i == 146 + intVar ? 1 : 0, 1);
			// This is the mark's own value, which follows the flags only when a mark was chosen.
			if (mark >= 0)
				e.putInt(1, 1);
			if (intVar >= 0)
				e.putInt(value, 32);
		});
	}

	// The events hub from the main city's button, at the tab of that button.
	static GameObject OpenEvents(int tab)
	{
		// The last tab outlives a test in these statics, so the hub is forced back to tab 0. The
		// assertions on lastInterface depend on that starting point.
		GameData.Event.lastInterface = 0;
		GameObject ui = City<GUIEvent>(14).gameObject;
		// The hub already opens on tab 0, so only other tabs need a click.
		if (tab != 0)
			Click(ui, "_EventButtons_" + tab);
		return ui;
	}

	[Fact]
	public void EventsHubOpensTheTabOfAButtonAndGivesTheLevelOfAClosedOne()
	{
		GameObject ui = OpenEvents(1);
		Assert.Equal(1, GameData.Event.lastInterface);
		Assert.True(ui.GetComponent<GUIEvent>()._EventItems[1].gameObject.activeSelf);

		// the turntable needs level 10 (UI_Limit 26): at level 5 its button says so (Message 38)
		DBCItem limit = DBCManager.getDBC("UI_Limit");
		// mData is one flat row-major array with mName.Count columns. With 5 columns and "level"
		// in column 2, row 26's cell is 5 * 26 + 2 = 132.
		int cell = limit.mName.Count * 26 + (int)limit.mIndex["level"];
		object level = limit.mData[cell];
		// The required level is pinned to 10, so the test does not depend on what the table ships
		// with.
		limit.mData[cell] = DBCCell.create("10", DBCCell.INT);
		try
		{
			UserInfo(GDUserInfo.IDX_level, 5);
			Click(ui, "_EventButtons_3");
			Assert.Equal(38, GameData.Message._MessageID);
			Assert.Equal("10", GameData.Message.getParam(0));
			// A tab refused for level leaves the last tab as it was.
			Assert.Equal(1, GameData.Event.lastInterface);
		}
		finally
		{
			// The finally block restores the shared table for later tests. The switches are then
			// recomputed from the restored value.
			limit.mData[cell] = level;
			GameData.GUISwitch.RefreshSwitchByLevel();
		}
		NoErrors();
	}

	[Fact]
	public void SignInTodayMakeUpADayAndClaimASignInPackage()
	{
		GameObject tab = OpenEvents(0).transform.Find("GUIEvent_DailyReward").gameObject;
		Click(tab, "m_Sign");
		Request(Protocol.CW_ACT_DAILYREWARD, Event_DailyReward.OP_SIGNIN);
		Reply(Protocol.WC_ACT_DAILYREWARD_RES, e => Ok(e, 0));
		Assert.Equal("Sign total1Day", Label(tab, "m_TotalSign"));
		Assert.Equal(1f / 34, tab.GetComponent<GUIEvent_DailyReward>().m_TotalSignBar.sliderValue, 4);	// a step of 34

		// a missed day costs money: confirm, the server signs day 3
		Click(tab, "m_AddSign");
		Assert.Equal(42, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Request(Protocol.CW_ACT_DAILYREWARD, Event_DailyReward.OP_ADDSIGN);
		// This is the success bit, then the signed day in 8 bits.
		Reply(Protocol.WC_ACT_DAILYREWARD_RES, e => { Ok(e, 2); e.putInt(3, 8); });
		Assert.Equal("Sign total2Day", Label(tab, "m_TotalSign"));

		// the second package: its description, then claim it; not reached yet, the server says so
		Click(tab, "m_RewardItems_1");
		GameObject desc = GameObject.Find("GUIDailyReward_ItemDesc(Clone)");
		Click(desc, "m_ItemGet");
		// The package index goes in 8 bits: 1 is the second package.
		Assert.Equal(1, Request(Protocol.CW_ACT_DAILYREWARD, Event_DailyReward.OP_REWARD).getInt(8));
		// A refusal carries the server's message id, which the game shows as is.
		Reply(Protocol.WC_ACT_DAILYREWARD_RES, e => Fail(e, 1, 50));
		Assert.Equal(50, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void DailyTasksAcceptAbandonAndClaim()
	{
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_vip, 0);
		GameObject tab = OpenEvents(4).transform.Find("GUIEvent_DailyTask").gameObject;
		Transform row = tab.transform.Find("m_AlphaList/m_DailyTemplate(Clone)");
		Assert.Equal("Task count0/5", Label(tab, "m_TaskCount"));
		Click(row.gameObject, "Task_Accept");
		// The row's task index goes in 8 bits.
		Assert.Equal(1, Request(Protocol.CW_ACT_DAILYTASK, Event_DailyTask.OP_ACCEPT).getInt(8));
		Reply(Protocol.WC_ACT_DAILYTASK_RES, e => Ok(e, 0));
		Daily(100);	// the first task's accept mark (Daily_Task target_accept)
		Assert.True(row.Find("Task_Abandon").gameObject.activeSelf);
		Click(row.gameObject, "Task_Abandon");
		Request(Protocol.CW_ACT_DAILYTASK, Event_DailyTask.OP_ABANDON);

		// done (daily count 3 reached the target): claim; a second claim is refused
		Daily(-1, 3, 1);
		Click(row.gameObject, "Task_Get");
		Assert.Equal(1, Request(Protocol.CW_ACT_DAILYTASK, Event_DailyTask.OP_SUBMIT).getInt(8));
		Reply(Protocol.WC_ACT_DAILYTASK_RES, e => Fail(e, 2, 50));
		Assert.Equal(50, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void FreeStaminaAtNoonUnlessStaminaIsFull()
	{
		// 12:30 today in local time, inside the noon window.
		MainProcedure.ResetServerTime(new DateTimeOffset(DateTime.Today.AddHours(12.5)).ToUnixTimeMilliseconds());
		GameObject tab = OpenEvents(2).transform.Find("GUIEvent_Energy").gameObject;
		UserInfo(GDUserInfo.IDX_energy, 100, GDUserInfo.IDX_maxenergy, 100);
		Click(tab, "_Request");
		// With stamina at its maximum, no request goes out; only message 929 is shown.
		Assert.Equal(929, GameData.Message._MessageID);

		UserInfo(GDUserInfo.IDX_energy, 40);
		Click(tab, "_Request");
		Request(Protocol.CW_ACT_ENERGY);
		// A single set bit is a success.
		Reply(Protocol.WC_ACT_ENERGY_RES, e => e.putInt(1, 1));
		Assert.Equal(801, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void ShakeForJadeAndAnItemAndSeeOthersWins()
	{
		GameObject tab = OpenEvents(1).transform.Find("GUIEvent_Shake").gameObject;
		Assert.Equal("0/5", Label(tab, "m_Count"));
		Click(tab, "m_Shake");
		Request(Protocol.CW_ACT_SHAKE);
		// The layout is: success bit, jade in 32 bits, an item flag bit, then the item id in 32
		// bits and its count in 8 bits.
		Reply(Protocol.WC_ACT_SHAKE_RES, e => { e.putInt(1, 1); e.putInt(200, 32); e.putInt(1, 1); e.putInt(100001, 32); e.putInt(2, 8); });
		Assert.Equal("Shake msg1 200 [ffffff]Item Normal 100001[-]x2", Label(tab, "m_Message"));	// the player's own line: the jade and the item won
		Assert.Equal(new[] { "200", "[ffffff]Item Normal 100001[-]", "x2" }, Shown("GUIEvent_Shake_Award(Clone)/"));
		// The notice type goes in 4 bits, then 3 bits, then the text. It is appended to the shake
		// log on its own line.
		Reply(Protocol.WC_NOTICE, e => { e.putInt(GDNotice.TYPE_SHAKE, 4); e.putInt(0, 3); e.putString("zhangfei won 500"); });
		Assert.EndsWith("\nzhangfei won 500", Label(tab, "m_Message"));
		// jade alone: the award shows its jade and no item slot
		GameDriver.Click(GameDriver.PathOf("GUIEvent_Shake_Award(Clone)/m_Close"));
		Click(tab, "m_Shake");
		Request(Protocol.CW_ACT_SHAKE);
		// With the item flag clear, no item fields follow.
		Reply(Protocol.WC_ACT_SHAKE_RES, e => { e.putInt(1, 1); e.putInt(300, 32); e.putInt(0, 1); });
		Assert.Equal(new[] { "300" }, Shown("GUIEvent_Shake_Award(Clone)/"));

		// the free shakes are used up: the next one costs money, after a confirmation
		Daily(-1, GDUserInfo.DAILY_NUM_SHAKETIME, 3);
		Click(tab, "m_Shake");
		Assert.Equal(EGUIMessage.MO_SHAKE_COST, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void RewardCentreClaimsALoginRewardOnce()
	{
		GUIRward screen = City<GUIRward>(17);
		Assert.Equal(2, screen.m_AwardList.Count);	// Bonus 10000 and 10001
		Assert.True(OnScreen(screen.m_AwardListForm));
		Assert.False(screen._ActivatePanel.activeSelf);	// no gift code beside the list
		Transform first = screen.m_AwardListForm.GetChild(0);
		Assert.Equal("Bonus 10000", first.Find("UnitName/Label").GetComponent<UILabel>().text);
		Click(first.gameObject, "GetRewardButton");
		// The claim carries the bonus id in 32 bits.
		NetEvent get = Request(Protocol.CW_BONUS, 1);
		Assert.Equal(10000, get.getInt(32));
		Reply(Protocol.WC_BONUS_RES, e => { e.putInt(1, 8); e.putInt(1, 1); e.putInt(10000, 32); });
		Assert.Equal(801, GameData.Message._MessageID);
		// A claimed row swaps its claim button for the received mark.
		Assert.False(first.Find("GetRewardButton").gameObject.activeSelf);
		Assert.True(first.Find("ReceiveAward").gameObject.activeSelf);

		// the other one: the server refuses
		Click(screen.m_AwardListForm.GetChild(1).gameObject, "GetRewardButton");
		Assert.Equal(10001, Request(Protocol.CW_BONUS, 1).getInt(32));
		Reply(Protocol.WC_BONUS_RES, e => Fail(e, 1, 50));
		Assert.Equal(50, GameData.Message._MessageID);
		NoErrors();
	}

	[Fact]
	public void GiftCodeGivesItsRewardsOrSaysWhyNot()
	{
		GameObject ui = City<GUIRward>(17).gameObject;
		// Tab 4 is the gift code panel.
		Click(ui, "m_TypeSelect_4");
		Assert.True(ui.transform.Find("_ActivatePanel").gameObject.activeSelf);
		Assert.False(OnScreen(ui.GetComponent<GUIRward>().m_AwardListForm));	// the list goes
		GameDriver.Type(GameDriver.PathOf("m_ActivateInput"), "GIFT-2026");
		GameDriver.Click(GameDriver.PathOf("m_ActivateButton"));
		Assert.Equal("GIFT-2026", Request(Protocol.CW_ACT_CODE).getString());
		Reply(Protocol.WC_ACT_CODE_RES, e => { e.putInt(1, 1); e.putInt(2, 4); e.putInt(0, 3); e.putInt(1, 5); e.putInt(5000, 32); e.putInt(1, 3); e.putInt(100001, 20); e.putInt(3, 10); e.putInt(0, 7); });
		GameObject reward = GameObject.Find("GUIGetReward(Clone)");	// 5000 of resource 1, 3 of item 100001
		Assert.Equal(new[] { "5000", "3" }, new[] { Label(reward, "_RewardResources/Resource_0/Value"), Label(reward, "_RewardItems/RewardItem_0/Num") });

		// The input still holds the code, so the same code goes again.
		GameDriver.Click(GameDriver.PathOf("m_ActivateButton"));
		// The fail bit is followed by a 10-bit message id, shown as is.
		Reply(Protocol.WC_ACT_CODE_RES, e => { e.putInt(0, 1); e.putInt(51, 10); });
		Assert.Equal(51, GameData.Message._MessageID);
		NoErrors();
	}
}
