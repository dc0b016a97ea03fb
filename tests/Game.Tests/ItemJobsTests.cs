// Jobs J52-J59 (issue 17): items, shop, payment, gacha; from the program's start, signed in and in the main city.
// Payment goes only as far as the pay request: the desktop Device's StartPay does nothing.
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class ItemJobsTests : SignedInTests
{
	// the player's data these tests set goes back to none
	public override void Dispose()
	{
		UserInfo(GDUserInfo.IDX_rmb, 0, GDUserInfo.IDX_rechargeAmount, 0, GDUserInfo.IDX_nItemMain, 0);
		base.Dispose();
	}

	// clicked, and a frame run
	static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
		Pump(() => false, 1);
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	// no request of that protocol after the given one
	void NoneAfter(GameServerStub.Request request)
	{
		Assert.Null(WaitFor(request.Protocol, -1, 200, Array.IndexOf(m_Server.Requests, request) + 1));
	}

	// WC_ITEM_RES OP_LIST: bag slots (pos, id, code, tile)
	static NetEvent BagList(params int[] slots)
	{
		NetEvent evt = new NetEvent(Protocol.WC_ITEM_RES);
		evt.putInt(GDBag.OP_LIST, 8);
		evt.putInt(1, 1);
		evt.putInt(slots.Length / 4, 10);
		for (int i = 0; i < slots.Length; i += 4)
		{
			evt.putInt(slots[i], 10);
			evt.putInt(1, 1);
			evt.putInt(slots[i + 1], 32);
			evt.putInt(slots[i + 2], 20);
			evt.putInt(slots[i + 3], 10);
		}
		return evt;
	}

	// the screen's prefab as GUISystem loads it, for a layout the placeholder cannot know
	static T Prefab<T>() where T : Component
	{
		return ((GameObject)Resources.Load("GUI/" + typeof(T).Name, typeof(GameObject))).GetComponent<T>();
	}

	[Fact]
	public void J57_HarvestInfoOpensTheScreenAndAFullJadeTreeIsPicked()
	{
		UserInfo(GDUserInfo.IDX_level, 0);	// a tree fills in (1 + level) minutes
		GameData.Resource.RequestResourceInfo();
		Request(Protocol.CW_MISSION, GDResource.OP_HARVEST_INFO);
		NetEvent evt = new NetEvent(Protocol.WC_MISSION_RES);
		evt.putInt(ActionAward.OP_HARVEST_INFO, 8);
		evt.putInt(30, 32);
		evt.putInt(60, 32);
		Send(evt);
		GUIResource screen = Find<GUIResource>();
		Assert.True(screen.m_EventJade.gameObject.activeSelf);
		Assert.False(screen.m_EventGold.gameObject.activeSelf);
		UILabel jade = screen.m_ResA[0].FindChild("GUIResource_List_Value").GetComponent<UILabel>();
		Assert.Equal("1", jade.text);

		Click(screen.m_ResA[0]);
		Assert.Equal(1, Request(Protocol.CW_MISSION, GDResource.OP_HARVEST_JADE).getInt(3));
		evt = new NetEvent(Protocol.WC_MISSION_RES);
		evt.putInt(ActionAward.OP_HARVEST_JADE, 8);
		evt.putInt(1, 1);
		evt.putInt(1, 3);
		Send(evt);
		Engine.Run(20, 0.05f);
		Assert.False(screen.m_EventJade.gameObject.activeSelf);
		Assert.Equal("0", jade.text);
	}

	// a failed reply: op, the 1-bit failure and the 10-bit Message id; the dialog shows that Message
	void ReplyFailure(Protocol protocol, int op, int message)
	{
		Reply(protocol, e => Fail(e, op, message));
		Assert.Equal(message, GameData.Message._MessageID);
		Assert.Equal("Message " + message, Find<GUIMessage5>().m_Message.text);
	}

	[Fact]
	public void J53_MallBuysTheChosenNumberOfAnItemAndShowsARefusal()
	{
		GUIMall mall = Open<GUIMall>("GUIMall");
		Click(mall.m_ToItem);
		Click(mall.m_ListItem.transform.GetChild(2).GetComponent<UIButton>());	// after the tween's blank receiver: row 2
		GUINumSelect select = Find<GUINumSelect>();
		Assert.Equal("10", select.m_PriceTotal.text);
		Click(select.m_Plus);
		Assert.Equal("20", select.m_PriceTotal.text);
		Click(select.m_Confirm);
		NetEvent request = Request(Protocol.CW_MALL, GDMall.OP_MALL_BUY);
		Assert.Equal(2, request.getInt(8));
		Assert.Equal(2, request.getInt(8));
		Assert.True(select == null);
		ReplyFailure(Protocol.WC_MALL_RES, (int)ACTION_MALL_OP.BUY, 41);
	}

	[Fact]
	public void J56_VipGetsItsDailyGiftOnceAndTheSecondClaimShowsTheRefusal()
	{
		UserInfo(GDUserInfo.IDX_vip, 11, GDUserInfo.IDX_rechargeAmount, 1100);
		Engine.PlaceholderArrayLengths["GUIVIP.m_RewardItems"] = 4;	// the gifts bonus0..bonus3 of a VIP row
		GUIVIP prefab = Prefab<GUIVIP>();
		prefab.m_NextCost.transform.parent = prefab.m_NextLevelBar.transform;	// hidden with the bar at the top level
		GUIVIP vip = Open<GUIVIP>("GUIVIP");
		Assert.True(vip.m_MaxLevel.gameObject.activeSelf);
		Click(vip.m_GetReward);
		Assert.Equal(11, Request(Protocol.CW_BONUS, GDBonus.OP_VIP).getInt(4));
		Reply(Protocol.WC_BONUS_RES, e => Ok(e, GDBonus.OP_VIP));
		Assert.Equal("Message 801", Find<GUIMessage5>().m_Message.text);
		Click(Find<GUIMessage5>().m_OK);
		Click(vip.m_GetReward);
		ReplyFailure(Protocol.WC_BONUS_RES, GDBonus.OP_VIP, 46);
	}

	static NetEvent Drawn(int op, params int[] slots)
	{
		NetEvent evt = new NetEvent(Protocol.WC_LOTTERY_RES);
		evt.putInt(op, 8);
		evt.putInt(1, 1);
		foreach (int slot in slots)
			evt.putInt(slot, 8);
		return evt;
	}

	[Fact]
	public void J58_RecruitOnceWithTokensTenWithFriendPointsAndTenTokensShortOffersToBuy()
	{
		Send(BagList(0, 501, 100009, 10));
		GUIGacha gacha = Open<GUIGacha>("GUIGacha");
		Click(gacha.GachaTen);
		Assert.Equal("Message 325", Find<GUIMessage5>().m_Message.text);
		Assert.Equal("890", Find<GUINumSelect>().m_PriceTotal.text);	// the 89 tokens short, at 10 yuanbao
		Assert.Null(WaitFor(Protocol.CW_LOTTERY, GDGacha.OP_HERO_10, 100));

		Click(gacha.GachaOnce);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HERO_1);
		Send(Drawn(GDGacha.OP_HERO_1, 3));
		Assert.Single(GameData.Gacha.heroList);
		Click(gacha.GachaFriendTen);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HEROFRIEND_ten);
		Send(Drawn(GDGacha.OP_HEROFRIEND_ten, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13));
		Assert.Equal(11, GameData.Gacha.heroList.Count);
	}

	[Fact]
	public void J59_TurntableSpinsOnceShowsTheWinAndOthersWinsAndWaitsForTheReplyBeforeAnotherSpin()
	{
		Engine.PlaceholderArrayLengths["GUITurnTable.m_TurnPanels"] = 8;	// a slot each 45 degrees
		GUITurnTable table = Open<GUITurnTable>("GUITurnTable");
		Assert.True(table.m_CostOnceFree.gameObject.activeSelf);
		Click(table.m_TurnOnce);
		Click(table.m_TurnOnce);	// locked until the reply
		GameServerStub.Request spin = WaitFor(Protocol.CW_LOTTERY, GDGacha.OP_TURNTABLE_1);
		Assert.Equal(0, spin.Event.getInt(2));
		NoneAfter(spin);

		NetEvent evt = new NetEvent(Protocol.WC_LOTTERY_RES);
		evt.putInt(GDGacha.OP_TURNTABLE_1, 8);
		evt.putInt(1, 1);
		evt.putInt(0, 2);
		evt.putInt(1, 8);	// free spins used
		evt.putInt(1, 8);	// spins used
		evt.putInt(3, 4);	// the slot it stops at
		Bonus gold = new Bonus();
		gold.type(Bonus.TYPE_RESOURCE);
		gold.resType(Bonus.RESOURCE_GOLD);
		gold.resVal(500);
		gold.pack(evt.getData());
		Send(evt);
		Engine.Run(60, 0.05f);
		Assert.Equal("Turntable rewardRes 1x500\n", table.m_Message.text);
		Assert.False(table.m_CostOnceFree.gameObject.activeSelf);
		Assert.Equal("10", table.m_CostOnce.text);

		NetEvent notice = new NetEvent(Protocol.WC_NOTICE);
		notice.putInt(GDNotice.TYPE_TURNTABLE, 4);
		notice.putInt(0, 3);
		notice.putString("张飞抽中赤兔");
		Send(notice);
		Assert.EndsWith("张飞抽中赤兔\n", table.m_Message.text);
	}

	[Fact]
	public void J54_StaminaAndLeadershipAreBoughtAndTooMuchLeadershipForTheYuanbaoIsRefused()
	{
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_rmb, 50, GDUserInfo.IDX_leadership, 5,
			GDUserInfo.IDX_energy, 5, GDUserInfo.IDX_maxenergy, 60);
		GUIBuyStamina stamina = Open<GUIBuyStamina>("GUIBuyStamina");
		Assert.EndsWith("5/60", stamina.m_CurrentStamina.text);
		Assert.Equal("10", stamina.m_Cost.text);
		Click(stamina.m_Buy);
		Request(Protocol.CW_MALL, GDMall.OP_STAMINA_BUY);
		Reply(Protocol.WC_MALL_RES, e => Ok(e, (int)ACTION_MALL_OP.BUY_STAMINA));
		Assert.Equal("Message 804", Find<GUIMessage5>().m_Message.text);
		Click(Find<GUIMessage5>().m_OK);

		GUIBuyLeaderShip leadership = Open<GUIBuyLeaderShip>("GUIBuyLeaderShip");
		Assert.Equal("10", leadership.m_TokenValue.text);	// up to the level's 15
		Click(leadership.m_Substract);
		Assert.Equal("90", leadership.m_GoldValue.text);
		Click(leadership.m_Confirm);
		Assert.Equal(302, GameData.Message._MessageID);
		Click(Find<GUIMessage5>().m_OK);
		for (int i = 0; i < 5; i++)
			Click(leadership.m_Substract);
		Click(leadership.m_Confirm);
		Assert.Equal(4, Request(Protocol.CW_MALL, GDMall.OP_HUFU_BUY).getInt(32));
		Reply(Protocol.WC_MALL_RES, e => Ok(e, (int)ACTION_MALL_OP.BUY_HU_FU));
		Assert.Equal(804, GameData.Message._MessageID);
	}

	// only up to the pay request: the order id goes to the desktop Device, whose StartPay does nothing
	[Fact]
	public void J55_RechargeAsksForAnOrderOnceAndTheFirstRechargeGiftIsRefusedBeforeAnyPayment()
	{
		UserInfo(GDUserInfo.IDX_rmb, 50);
		foreach (string field in new[] { "m_Money", "m_RMB", "m_Pay" })
			Engine.PlaceholderArrayLengths["GUIPay." + field] = 8;	// the 8 packages of the Money table
		GUIPay pay = Open<GUIPay>("GUIPay");
		Assert.Equal("60", pay.m_Money[1].text);
		Assert.Equal("6", pay.m_RMB[1].text);
		Click(pay.m_Pay[1]);
		Click(pay.m_Pay[1]);	// a second tap within 2 seconds asks for no second order
		GameServerStub.Request order = WaitFor(Protocol.CW_RECHARGE, GDRecharge.OP_COMMIT_ORDER);
		Assert.Equal(1, order.Event.getInt(32));
		NoneAfter(order);

		NetEvent evt = new NetEvent(Protocol.WC_RECHARGE_RES);
		evt.putInt(GDRecharge.OP_COMMIT_ORDER, 8);
		evt.putString("order-1");
		Send(evt);
		Assert.Equal(50, GameData.UserInfo.getInt(GDUserInfo.IDX_rmb));

		Click(pay.m_GetFirstPay);
		Request(Protocol.CW_RECHARGE, GDRecharge.OP_GET_FIRST_RECHARGE_PRIZE);
		ReplyFailure(Protocol.WC_RECHARGE_RES, GDRecharge.OP_GET_FIRST_RECHARGE_PRIZE, 47);
	}

	[Fact]
	public void J52_BagShowsItsItemsSortsAndALockedSlotWantsAHigherLevel()
	{
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_nItemMain, 20);
		Send(BagList(0, 501, 150001, 5, 3, 502, 100001, 3));
		GameObject page = Prefab<GUIItemBag>()._BagItemModel;	// a page of 21 slots; it and each slot hold their index
		page.AddComponent<ExtendData>().intData = new int[1];
		for (int i = 0; i < 21; i++)
			page.transform.FindChild("GUIBag_" + i).gameObject.AddComponent<ExtendData>().intData = new int[1];
		GUIItemBag bag = Open<GUIItemBag>("GUIItemBag");
		Assert.Equal("2 / 20", bag.m_BagNum.text);
		Assert.Equal("x5", bag.GetCurrentPageItemTrans(0, 0).FindChild("GUIBag_Suffix").GetComponent<UILabel>().text);

		Click(bag.m_Sort);
		Assert.Equal(0, Request(Protocol.CW_ITEM, GDBag.OP_SORT).getInt(2));
		NetEvent evt = new NetEvent(Protocol.WC_ITEM_RES);
		evt.putInt(GDBag.OP_SORT, 8);
		evt.putInt(0, 2);
		evt.putInt(2, 16);
		evt.putInt(3, 10);
		evt.putInt(1, 10);
		Send(evt);
		Assert.Equal(100001, GameData.Bag.getMain(1).code);
		Assert.Null(GameData.Bag.getMain(3));

		// the slots past the 20 open ones are locked; opening the next five needs level 10
		Click(bag.GetCurrentPageItemTrans(0, 20).GetComponent<UIButton>());
		Assert.Equal(9, GameData.Message._MessageID);
		Assert.Null(WaitFor(Protocol.CW_LIMIT, -1, 100));
	}
}
