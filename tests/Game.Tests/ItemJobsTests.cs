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
		// the reset goes through user info and an item list, the same way the tests set them, so
		// the next test starts from none
		UserInfo(GDUserInfo.IDX_rmb, 0, GDUserInfo.IDX_rechargeAmount, 0, GDUserInfo.IDX_nItemMain, 0);
		// OP_LIST: op in 8 bits, a 1 bit, five entries in 10 bits, then per entry its position in
		// 10 bits and a 0 bit for no item; positions 0-4 cover every slot these tests fill
		NetEvent empty = new NetEvent(Protocol.WC_ITEM_RES);	// and the bag's first slots empty
		empty.putInt(GDBag.OP_LIST, 8);
		empty.putInt(1, 1);
		empty.putInt(5, 10);
		for (int pos = 0; pos < 5; pos++)
		{
			empty.putInt(pos, 10);
			empty.putInt(0, 1);
		}
		Send(empty);
		base.Dispose();
	}

	// clicked, and a frame run
	new static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
		// the predicate never holds, so Pump always runs the full count of frames
		Pump(() => false, 1);
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	// no request of that protocol after the given one
	void NoneAfter(GameServerStub.Request request)
	{
		// the search starts just after the given request; if it is not in Requests, IndexOf gives
		// -1 and the search starts at 0
		Assert.Null(WaitFor(request.Protocol, -1, 200, Array.IndexOf(m_Server.Requests, request) + 1));
	}

	[Fact]
	public void J57_HarvestInfoOpensTheScreenAFullJadeTreeIsPickedAndAnExtraGoldPickIsPaid()
	{
		UserInfo(GDUserInfo.IDX_level, 0);	// a tree fills in (1 + level) minutes
		City<GUIMain>(6);
		Request(Protocol.CW_MISSION, GDResource.OP_HARVEST_INFO);
		NetEvent evt = new NetEvent(Protocol.WC_MISSION_RES);
		evt.putInt(ActionAward.OP_HARVEST_INFO, 8);
		// two 32-bit values; with these the jade event shows and the gold one does not
		evt.putInt(30, 32);
		evt.putInt(60, 32);
		Send(evt);
		GUIResource screen = Find<GUIResource>();
		Assert.True(screen.m_EventJade.gameObject.activeSelf);
		Assert.False(screen.m_EventGold.gameObject.activeSelf);
		UILabel jade = screen.m_ResA[0].FindChild("GUIResource_List_Value").GetComponent<UILabel>();
		Assert.Equal("1", jade.text);

		Click(screen.m_ResA[0]);
		// the pick request carries its kind in 3 bits: 1 for jade here, 2 for gold below
		Assert.Equal(1, Request(Protocol.CW_MISSION, GDResource.OP_HARVEST_JADE).getInt(3));
		evt = new NetEvent(Protocol.WC_MISSION_RES);
		evt.putInt(ActionAward.OP_HARVEST_JADE, 8);
		// a success bit, then the same 3-bit kind the request carried
		evt.putInt(1, 1);
		evt.putInt(1, 3);
		Send(evt);
		Engine.Run(20, 0.05f);
		Assert.False(screen.m_EventJade.gameObject.activeSelf);
		Assert.Equal("0", jade.text);

		Click(screen.m_ResB[4]);	// the first extra gold pick of the day, for 5 yuanbao
		Assert.Equal(8, GameData.Message._MessageID);
		Click(Find<GUIMessage4>().m_OK2);
		Assert.Equal(2, Request(Protocol.CW_MISSION, GDResource.OP_HARVEST_GOLD).getInt(3));
		Transform flying = screen.m_FlyTemplate.transform.parent;
		int coins = flying.GetChildCount();
		Reply(Protocol.WC_MISSION_RES, e => { Ok(e, ActionAward.OP_HARVEST_GOLD); e.putInt(2, 3); });
		Assert.Equal(coins + 1, flying.GetChildCount());	// the gold flies to the purse
		NoErrors();
	}

	// a failed reply: op, the 1-bit failure and the 10-bit Message id; the dialog shows that Message
	void ReplyFailure(Protocol protocol, int op, int message)
	{
		Reply(protocol, e => Fail(e, op, message));
		// a Message dialog's text reads "Message " and the id
		Assert.Equal(message, GameData.Message._MessageID);
		Assert.Equal("Message " + message, Find<GUIMessage5>().m_Message.text);
	}

	[Fact]
	public void J53_MallBuysTheChosenNumberOfAnItemShowsItHadAndARefusal()
	{
		GUIMall mall = City<GUIMall>(13);
		Click(mall.m_ToItem);
		Transform row = mall.m_ListItem.transform.GetChild(2);	// after the tween's blank receiver: row 2
		GameDriver.Click(HostMain.PathOf(row.FindChild("GUIMallList_Buy")));	// a tap on its Buy is the row's
		Pump(() => false, 1);
		GUINumSelect select = Find<GUINumSelect>();
		Assert.Equal("10", select.m_PriceTotal.text);
		Click(select.m_Plus);
		Assert.Equal("20", select.m_PriceTotal.text);
		Click(select.m_Confirm);
		NetEvent request = Request(Protocol.CW_MALL, GDMall.OP_MALL_BUY);
		// each getInt reads on from the last, so these check two successive 8-bit fields, both 2
		// after one Plus
		Assert.Equal(2, request.getInt(8));
		Assert.Equal(2, request.getInt(8));
		// a destroyed Unity object compares equal to null, so this checks the select dialog was
		// closed
		Assert.True(select == null);
		Reply(Protocol.WC_MALL_RES, e => Ok(e, (int)ACTION_MALL_OP.BUY));
		SendSlot(0, 601, 100002, 2);	// the bought items come as a bag push, the price as user info
		UserInfo(GDUserInfo.IDX_rmb, 30);
		// the 2 is the count pushed by SendSlot above
		Assert.Equal("Mall have2/99", row.FindChild("GUIMallList_Num").GetComponent<UILabel>().text);

		Click(row.GetComponent<UIButton>());
		Click(Find<GUINumSelect>().m_Confirm);
		Request(Protocol.CW_MALL, GDMall.OP_MALL_BUY);
		ReplyFailure(Protocol.WC_MALL_RES, (int)ACTION_MALL_OP.BUY, 41);
		NoErrors();
	}

	[Fact]
	public void J56_VipGetsItsDailyGiftOnceAndTheSecondClaimShowsTheRefusal()
	{
		UserInfo(GDUserInfo.IDX_vip, 11, GDUserInfo.IDX_rechargeAmount, 1100);
		GUIVIP vip = City<GUIVIP>(23);
		Assert.True(vip.m_MaxLevel.gameObject.activeSelf);
		Click(vip.m_GetReward);
		// the claimed level goes in 4 bits
		Assert.Equal(11, Request(Protocol.CW_BONUS, GDBonus.OP_VIP).getInt(4));
		Reply(Protocol.WC_BONUS_RES, e => Ok(e, GDBonus.OP_VIP));
		Assert.Equal("Message 801", Find<GUIMessage5>().m_Message.text);
		Click(Find<GUIMessage5>().m_OK);
		Click(vip.m_GetReward);
		ReplyFailure(Protocol.WC_BONUS_RES, GDBonus.OP_VIP, 46);
		Click(vip.m_Pay);
		Assert.NotNull(Find<GUIPay>());
		NoErrors();
	}

	[Fact]
	public void J56_TheVipScreenSwipedBackFromTheNextLevelsPageClaimsOnesOwnGift()
	{
		UserInfo(GDUserInfo.IDX_vip, 3, GDUserInfo.IDX_rechargeAmount, 300);
		GUIVIP vip = City<GUIVIP>(23);
		Click(vip.m_GetReward);	// level 4's gift: not to be claimed
		Assert.False(m_Game.Got(Protocol.CW_BONUS));
		// from the first dragger to the last turns the page back to the player's own level
		GameDriver.Drag(HostMain.PathOf(vip.m_Draggers[0].transform), HostMain.PathOf(vip.m_Draggers[vip.m_Draggers.Length - 1].transform));
		Pump(() => false, 60);	// the page turns
		Click(vip.m_GetReward);
		Assert.Equal(3, Request(Protocol.CW_BONUS, GDBonus.OP_VIP).getInt(4));
		NoErrors();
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
	public void J58_RecruitOnceAndTenWithTokensOrFriendPointsAndTenTokensShortOffersToBuy()
	{
		HeroList(701, 3, 702, 5);
		ItemList(0, 100009, 10);
		GUIGacha gacha = City<GUIGacha>(5);
		Click(gacha.GachaTen);
		Assert.Equal("Message 325", Find<GUIMessage5>().m_Message.text);
		Assert.Equal("890", Find<GUINumSelect>().m_PriceTotal.text);	// the 89 tokens short, at 10 yuanbao
		Assert.Null(WaitFor(Protocol.CW_LOTTERY, GDGacha.OP_HERO_10, 100));

		Click(gacha.GachaOnce);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HERO_1);
		Send(Drawn(GDGacha.OP_HERO_1, 1));	// the hero of slot 1 (702)
		string card = "/GUIGacha_HeroList/m_MoveAll/_HeroListModel(Clone)/GUICombine_Name  " + GameData.Unit.GetSelfHeroInfoByID(702).GetName() + "\n";
		// Pump stops when the card shows or after 100 frames, so the assert below still fails if
		// it never showed
		Pump(() => GameDriver.Screen().Contains(card), 100);
		Assert.Contains(card, GameDriver.Screen());	// the drawn card shown in the list, after its flash
		GUIGacha_HeroList shown = Find<GUIGacha_HeroList>();
		Assert.Equal("Hero Show 0", shown.m_Desc.text);	// its code's detail (Hero_Show)
		Click(gacha.GachaFriendTen);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HEROFRIEND_ten);
		Send(Drawn(GDGacha.OP_HEROFRIEND_ten, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1));
		Click(gacha.GachaFriendOnce);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HEROFRIEND_one);
		Send(Drawn(GDGacha.OP_HEROFRIEND_one, 0));
		// 99 tokens in slot 0, enough for the ten that was short above
		SendSlot(0, 900, 100009, 99);
		Click(gacha.GachaTen);
		Request(Protocol.CW_LOTTERY, GDGacha.OP_HERO_10);
		Send(Drawn(GDGacha.OP_HERO_10, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1));
		// 1 + 10 + 1 + 10 = 22 heroes drawn, of which 20 stay
		Assert.Equal(20, GameData.Gacha.heroList.Count);	// the last 20 are kept
		Assert.DoesNotContain(null, GameData.Gacha.heroList);
		NoErrors();
	}

	[Fact]
	public void J59_TurntableSpinsOnceAndTenShowsTheWinAndOthersWinsAndWaitsForTheReply()
	{
		GUIEvent hub = City<GUIEvent>(14);	// the events' turntable tab shows it
		Click(hub._EventButtons[3]);
		Click(((GUIEvent_TurnTable)hub._EventItems[3]).m_Show);
		Pump(() => false, 5);
		GUITurnTable table = Find<GUITurnTable>();
		Assert.True(table.m_CostOnceFree.gameObject.activeSelf);
		Engine.Run(30, 0.05f);
		Assert.False(table.m_TweenAngle.enabled);	// the wheel still until a spin
		NoErrors();
		Click(table.m_TurnOnce);
		Click(table.m_TurnOnce);	// locked until the reply
		GameServerStub.Request spin = WaitFor(Protocol.CW_LOTTERY, GDGacha.OP_TURNTABLE_1);
		// the spin's kind in 2 bits: 0 here, 1 after m_ToType1
		Assert.Equal(0, spin.Event.getInt(2));
		NoneAfter(spin);

		Send(Spun(GDGacha.OP_TURNTABLE_1, 0, 1, 1));
		Engine.Run(60, 0.05f);
		Assert.True(table.m_Reward.gameObject.activeSelf);	// the win's award window
		Assert.Equal("Turntable rewardRes 1x500\n", table.m_Message.text);
		Assert.False(table.m_CostOnceFree.gameObject.activeSelf);
		Assert.Equal("10", table.m_CostOnce.text);

		NetEvent notice = new NetEvent(Protocol.WC_NOTICE);
		// type in 4 bits, a 3-bit 0, then the text
		notice.putInt(GDNotice.TYPE_TURNTABLE, 4);
		notice.putInt(0, 3);
		notice.putString("张飞抽中赤兔");
		Send(notice);
		Assert.EndsWith("张飞抽中赤兔\n", table.m_Message.text);

		Click(table.m_Reward.m_Close);	// the won spin's window closed, the other kind of spin
		Engine.Run(30, 0.05f);
		Click(table.m_ToType1);
		Assert.Equal(new[] { "20", "180" }, new[] { table.m_CostOnce.text, table.m_CostTen.text });
		Click(table.m_TurnTen);
		Assert.Equal(1, Request(Protocol.CW_LOTTERY, GDGacha.OP_TURNTABLE_10).getInt(2));
		Send(Spun(GDGacha.OP_TURNTABLE_10, 1, 1, 4));
		Assert.Equal("Turntable left6", table.m_LeftChance.text);	// 10 a day, 4 spun
		Engine.Run(60, 0.05f);
		Assert.EndsWith("张飞抽中赤兔\nTurntable rewardRes 1x500\n", table.m_Message.text);	// the first of the ten wins
		NoErrors();
	}

	// WC_LOTTERY_RES of a turntable spin: type, free and all spins used today, each win (its slot, 500 gold)
	static NetEvent Spun(int op, int type, int free, int total)
	{
		NetEvent evt = new NetEvent(Protocol.WC_LOTTERY_RES);
		evt.putInt(op, 8);
		evt.putInt(1, 1);
		evt.putInt(type, 2);
		evt.putInt(free, 8);
		evt.putInt(total, 8);
		for (int i = 0; i < (op == GDGacha.OP_TURNTABLE_1 ? 1 : 10); i++)
		{
			// each win's slot in 4 bits, then its Bonus packed into the same data after it
			evt.putInt(3, 4);
			Bonus gold = new Bonus();
			gold.type(Bonus.TYPE_RESOURCE);
			gold.resType(Bonus.RESOURCE_GOLD);
			gold.resVal(500);
			gold.pack(evt.getData());
		}
		return evt;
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
		// 90 yuanbao for 9 leadership is more than the 50 held, so the confirm below gives Message
		// 302 and no request
		Assert.Equal("90", leadership.m_GoldValue.text);
		Click(leadership.m_Confirm);
		Assert.Equal(302, GameData.Message._MessageID);
		Click(Find<GUIMessage5>().m_OK);
		for (int i = 0; i < 5; i++)
			Click(leadership.m_Substract);
		Click(leadership.m_Confirm);
		// after five more steps 4 are asked for, 40 within the 50; the count goes in 32 bits
		Assert.Equal(4, Request(Protocol.CW_MALL, GDMall.OP_HUFU_BUY).getInt(32));
		Reply(Protocol.WC_MALL_RES, e => Ok(e, (int)ACTION_MALL_OP.BUY_HU_FU));
		// the same 804 as the stamina buy
		Assert.Equal(804, GameData.Message._MessageID);
		NoErrors();
	}

	// only up to the pay request: the order id goes to the desktop Device, whose StartPay does nothing
	[Fact]
	public void J55_RechargeAsksForAnOrderOnceAndTheFirstRechargeGiftIsRefusedBeforeAnyPayment()
	{
		UserInfo(GDUserInfo.IDX_rmb, 50);
		GUIPay pay = City<GUIPay>(21);
		Assert.Equal("60", pay.m_Money[1].text);
		Assert.Equal("6", pay.m_RMB[1].text);
		Click(pay.m_Pay[1]);
		Click(pay.m_Pay[1]);	// a second tap within 2 seconds asks for no second order
		GameServerStub.Request order = WaitFor(Protocol.CW_RECHARGE, GDRecharge.OP_COMMIT_ORDER);
		// the chosen tier's index in 32 bits
		Assert.Equal(1, order.Event.getInt(32));
		NoneAfter(order);

		NetEvent evt = new NetEvent(Protocol.WC_RECHARGE_RES);
		evt.putInt(GDRecharge.OP_COMMIT_ORDER, 8);
		evt.putString("order-1");
		Send(evt);
		// the order alone leaves the yuanbao at 50; nothing is credited before a payment
		Assert.Equal(50, GameData.UserInfo.getInt(GDUserInfo.IDX_rmb));

		Click(pay.m_GetFirstPay);
		Request(Protocol.CW_RECHARGE, GDRecharge.OP_GET_FIRST_RECHARGE_PRIZE);
		ReplyFailure(Protocol.WC_RECHARGE_RES, GDRecharge.OP_GET_FIRST_RECHARGE_PRIZE, 47);
		NoErrors();
	}

	// the bag with a count of open slots (IDX_nItemMain) and its items (position, code, count)
	GUIItemBag Bag(int open, params int[] slots)
	{
		// each slot is three numbers: position, code, count
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_nItemMain, open);
		ItemList(slots);
		return City<GUIItemBag>(7);
	}

	// a slot pressed and let go: the item's tip
	static void Press(Transform slot)
	{
		Pump(() => false, 6);	// the bag waits 0.2 s after a tip
		// RequireReceiver makes Unity log an error if nothing handles OnPress, so a missing
		// handler shows up
		slot.gameObject.SendMessage("OnPress", true, SendMessageOptions.RequireReceiver);
		slot.gameObject.SendMessage("OnPress", false, SendMessageOptions.RequireReceiver);
		Pump(() => false, 1);
	}

	// WC_ITEM_RES OP_UPDATE: a slot's item now
	void SendSlot(int pos, int id, int code, int tile)
	{
		// op in 8 bits, position in 10, a present bit, id in 32, code in 20, count in 10
		Reply(Protocol.WC_ITEM_RES, e => { e.putInt(ActionItemData.OP_UPDATE, 8); e.putInt(pos, 10); e.putInt(1, 1); e.putInt(id, 32); e.putInt(code, 20); e.putInt(tile, 10); });
	}

	static UILabel Suffix(GUIItemBag bag, int slot)
	{
		return bag.GetCurrentPageItemTrans(0, slot).FindChild("GUIBag_Suffix").GetComponent<UILabel>();
	}

	[Fact]
	public void J52_BagShowsItsItemsSortsAndALockedSlotIsOpenedFromItsLevelOn()
	{
		// two items over 20 open slots: "2 / 20"
		GUIItemBag bag = Bag(20, 0, 150001, 5, 3, 100001, 3);
		Assert.Equal("2 / 20", bag.m_BagNum.text);
		Assert.Equal("x5", Suffix(bag, 0).text);

		Click(bag.m_Sort);
		Assert.Equal(0, Request(Protocol.CW_ITEM, GDBag.OP_SORT).getInt(2));
		NetEvent evt = new NetEvent(Protocol.WC_ITEM_RES);
		evt.putInt(GDBag.OP_SORT, 8);
		// after a 2-bit 0 and a 16-bit 2, one move in 10-bit positions: the item at 3 goes to 1,
		// leaving 3 empty
		evt.putInt(0, 2);
		evt.putInt(2, 16);
		evt.putInt(3, 10);
		evt.putInt(1, 10);
		Send(evt);
		Assert.Equal(100001, GameData.Bag.getMain(1).code);
		Assert.Null(GameData.Bag.getMain(3));
		Reply(Protocol.WC_ITEM_RES, e => { e.putInt(ActionItemData.OP_SWAP, 8); e.putInt(1, 10); e.putInt(3, 10); });	// moved into an empty slot
		// after the swap slot 1 is empty and its suffix hidden
		Assert.Equal(new[] { false, true }, new[] { Suffix(bag, 1).gameObject.activeSelf, Suffix(bag, 3).gameObject.activeSelf });
		Assert.Equal("x3", Suffix(bag, 3).text);
		Assert.Equal("2 / 20", bag.m_BagNum.text);

		// the slots past the 20 open ones are locked; opening the next five needs level 10 and its price
		Click(bag.GetCurrentPageItemTrans(0, 20).GetComponent<UIButton>());
		// below level 10 only Message 9, and no CW_LIMIT request
		Assert.Equal(9, GameData.Message._MessageID);
		Assert.Null(WaitFor(Protocol.CW_LIMIT, -1, 100));
		UserInfo(GDUserInfo.IDX_level, 10);
		Engine.Run(40, 0.05f);	// a locked slot answers once in 2 s
		Click(bag.GetCurrentPageItemTrans(0, 20).GetComponent<UIButton>());
		Assert.Equal(10, GameData.Message._MessageID);
		Click(Find<GUIMessage4>().m_OK2);
		Assert.Equal(0, Request(Protocol.CW_LIMIT).getInt(0));
		UserInfo(GDUserInfo.IDX_nItemMain, 25);
		Assert.Equal("2 / 25", bag.m_BagNum.text);
		Assert.NotNull(bag.GetCurrentPageItemTrans(1, 3));	// the five slots open over a new page
		NoErrors();
	}

	[Fact]
	public void J52_ItemsAreSoldAndUsedFromTheirTipsAndOneWithoutAScriptHasNoUse()
	{
		GUIItemBag bag = Bag(20, 0, 150004, 5, 1, 140000, 1, 2, 100001, 3);
		Press(bag.GetCurrentPageItemTrans(0, 2));
		GUIToolTip_ItemNormal normal = Find<GUIToolTip_ItemNormal>();
		// 100001 has no script: it can be sold but not used
		Assert.True(normal.m_Sell.gameObject.activeSelf);
		Assert.False(normal.m_Use.gameObject.activeSelf);
		Click(normal.m_Close);
		Assert.True(normal == null);

		Press(bag.GetCurrentPageItemTrans(0, 0));
		GUIToolTip_ItemRes tip = Find<GUIToolTip_ItemRes>();
		Assert.Equal("[02fe19]Item Res 150004[-]", tip.m_Name.text);
		Click(tip.m_Sell);
		GUINumSelect select = Find<GUINumSelect>();
		Assert.Equal("25", select.m_PriceTotal.text);	// all five at 5 gold
		// one Sub leaves 4 of the 5
		Click(select.m_Sub);
		Click(select.m_Confirm);
		NetEvent sale = Request(Protocol.CW_ITEM, GDBag.OP_SALE);
		// the sale carries position 0 and count 4 in 10 bits each
		Assert.Equal(new[] { 0, 4 }, new[] { sale.getInt(10), sale.getInt(10) });
		// 20 gold in 32 bits: 4 at 5 each
		Reply(Protocol.WC_ITEM_RES, e => { e.putInt(GDBag.OP_SALE, 8); e.putInt(0, 10); e.putInt(20, 32); });
		Transform flying = bag.m_FlyTemplate.transform.parent;	// the earned gold flies off the slot
		Assert.Equal("+20", flying.GetChild(flying.GetChildCount() - 1).GetComponentInChildren<UILabel>().text);
		SendSlot(0, 501, 150004, 1);
		Assert.Equal("x1", Suffix(bag, 0).text);

		Press(bag.GetCurrentPageItemTrans(0, 0));
		Click(Find<GUIToolTip_ItemRes>().m_Use);
		Assert.Equal("100", Find<GUINumSelect>().m_PriceTotal.text);	// its gold
		Click(Find<GUINumSelect>().m_Confirm);
		NetEvent use = Request(Protocol.CW_ITEM, GDBag.OP_USE);
		Assert.Equal(new[] { 0, 1 }, new[] { use.getInt(10), use.getInt(10) });
		// a success bit, then position 0; three items less one leaves "2 / 20"
		Reply(Protocol.WC_ITEM_RES, e => { e.putInt(ActionItemData.OP_REMOVE, 8); e.putInt(1, 1); e.putInt(0, 10); });
		Assert.Equal("2 / 20", bag.m_BagNum.text);

		Press(bag.GetCurrentPageItemTrans(0, 1));	// a box is used one at a time
		Click(Find<GUIToolTip_ItemBox>().m_Use);
		NetEvent box = Request(Protocol.CW_ITEM, GDBag.OP_USE);
		// position 1, count 1, sent without a number select
		Assert.Equal(new[] { 1, 1 }, new[] { box.getInt(10), box.getInt(10) });
		Assert.Null(Find<GUIToolTip_ItemBox>());

		global::Item.Gen(0, 150004, 1).tooltip(GDToolTip.NoSale | GDToolTip.NoAction);	// a reward's tip, as GUICopy shows it
		GUIToolTip_ItemRes reward = Find<GUIToolTip_ItemRes>();
		Assert.False(reward.m_Sell.gameObject.activeSelf || reward.m_Use.gameObject.activeSelf);
		NoErrors();
	}
}
