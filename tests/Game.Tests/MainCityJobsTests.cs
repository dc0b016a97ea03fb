// Jobs J08-J12, J75-J77 (issue 10): main city, player data, messages, notices, settings,
// anti-addiction, log out and quit; from the program's start, through the game's own classes, against the server stand-in.
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class MainCityJobsTests : SignedInTests
{
	public override void Dispose()
	{
		// A test that ends outside the main city, as the log-out one ends on Login, skips
		// GoBackToMain and the base's clean-up; only the game itself is released.
		if (Application.loadedLevelName != "Main")
		{
			m_Game.Dispose();	// the world left (J77 log out): no player data to put back
			return;
		}
		// Layers a test left open are closed first, so the next test starts from the bare main
		// city.
		GUISystem.GoBackToMain();
		base.Dispose();
	}

	// WC_USER_INFO_RES as the server sends a change: the dirty bits of the 37 attributes, then the changed ones
	// (pairs of GDUserInfo.IDX_* and value: the nickname a string, the others ints), and no daily counters
	static NetEvent Changes(params object[] changes)
	{
		NetEvent evt = new NetEvent(Protocol.WC_USER_INFO_RES);
		// The first bit says an attribute part follows; J09's daily-only event sends 0 here
		// instead.
		evt.putInt(1, 1);
		// Indexed by IDX_*: an index given twice keeps its last value, and every slot left null
		// sends a clear dirty bit.
		object[] values = new object[GDUserInfo.IDX_MAX_NUM];
		for (int j = 0; j < changes.Length; j += 2)
			values[(int)changes[j]] = changes[j + 1];
		// All dirty bits go before any value, and values follow in index order, not the order
		// given. For example, Changes(IDX_level, 4) is 1 bit, IDX_MAX_NUM bits with one set, 4 in
		// 32 bits, then a 0 bit.
		foreach (object v in values)
			evt.putInt(v != null ? 1 : 0, 1);
		// A string carries its own length. Everything else is cast to int and written in 32 bits,
		// so any other type throws at the cast.
		foreach (object v in values)
			if (v is string)
				evt.putString((string)v);
			else if (v != null)
				evt.putInt((int)v, 32);
		// No daily part follows.
		evt.putInt(0, 1);
		return evt;
	}

	static void Tick()
	{
		// The condition never holds, so only the count ends the pump: one frame.
		Pump(() => false, 1);
	}

	static void Click(GameObject button)
	{
		Click(button, "");
	}

	[Fact]
	public void J10_ServerMessageOpensItsDialogAndYesNoDialogsCallTheAnswerGiven()
	{
		NetEvent evt = new NetEvent(Protocol.WC_RESPONSE);
		// Message 4 in 16 bits, then 2 parameters as strings. The first, "100", is the money
		// shown; with the second, "0", its money slot stays hidden.
		evt.putInt(4, 16);
		evt.putInt(2, 4);
		evt.putString("100");
		evt.putString("0");
		Send(evt);
		Assert.Equal(4, GameData.Message._MessageID);
		GUIMessage4 box = UnityEngine.Object.FindObjectOfType(typeof(GUIMessage4)) as GUIMessage4;
		Assert.NotNull(box);
		Assert.Equal("Message 4", box.m_Message.text);
		Assert.Equal("100", box.m_Moneys[0].transform.FindChild("Num").GetComponent<UILabel>().text);
		Assert.False(box.m_Moneys[1].activeSelf);
		Click(box.m_OK.gameObject);
		// Unity's overloaded == reports a destroyed object as null, so this proves the box was
		// destroyed, not only hidden.
		Assert.True(box == null);

		// a yes/no dialog: cancel calls the caller's cancel and not its OK
		string answer = null;
		// Given a cancel callback, the dialog is yes/no: its single OK is hidden, and the answer
		// comes from m_OK2 or m_Cancel.
		GameData.Message.OpenMessage(4, null, () => answer = "ok", () => answer = "cancel");
		// One frame runs before the opened box is looked up.
		Tick();
		box = UnityEngine.Object.FindObjectOfType(typeof(GUIMessage4)) as GUIMessage4;
		Assert.False(box.m_OK.gameObject.activeSelf);
		Click(box.m_Cancel.gameObject);
		Assert.Equal("cancel", answer);
		Assert.True(box == null);
		GameData.Message.OpenMessage(4, null, () => answer = "ok", () => answer = "cancel");
		Tick();
		Click(((GUIMessage4)UnityEngine.Object.FindObjectOfType(typeof(GUIMessage4))).m_OK2.gameObject);
		Assert.Equal("ok", answer);
	}

	static NetEvent Notice(int type, int priority, string text)
	{
		NetEvent evt = new NetEvent(Protocol.WC_NOTICE);
		// The type fits 4 bits (0-15) and the priority 3 bits (0-7).
		evt.putInt(type, 4);
		evt.putInt(priority, 3);
		evt.putString(text);
		return evt;
	}

	[Fact]
	public void J11_PinnedNoticeGivesWayToAHigherOneAndARollingOneEndsByItself()
	{
		GUISystem.Open("GUIConfiguration");
		Tick();
		Send(Notice(GDNotice.TYPE_WORLD_ALWAYS, 1, "天下太平"));
		GUINotice notice = UnityEngine.Object.FindObjectOfType(typeof(GUINotice)) as GUINotice;
		Assert.Equal("天下太平", notice._CenterNotice.text);

		// a lucky-draw broadcast of higher priority takes the place and stays
		Send(Notice(GDNotice.TYPE_TURNTABLE, 2, "张飞抽中赤兔"));
		// The old GUINotice is destroyed and a new one is made. The first reference then compares
		// equal to null, so it is looked up again.
		for (int i = 0; i < 5; i++)
			Tick();
		Assert.True(notice == null);
		notice = UnityEngine.Object.FindObjectOfType(typeof(GUINotice)) as GUINotice;
		Assert.Equal("张飞抽中赤兔", notice._CenterNotice.text);
		Assert.Contains("张飞抽中赤兔", GameData.Event.Shake.buff);

		NetEvent roll = Notice(GDNotice.TYPE_WORLD_ROLL, 3, "董卓进京");
		// Sent without Send and flipped by hand. The position check below needs the roll's first
		// frames, so the wait ends as soon as the text shows.
		roll.flip();
		m_Server.Send(roll);
		Pump(() => (notice = UnityEngine.Object.FindObjectOfType(typeof(GUINotice)) as GUINotice) != null && notice._RollNotice.text == "董卓进京");
		Assert.Equal("董卓进京", notice._RollNotice.text);
		Assert.False(notice._CenterNotice.gameObject.activeSelf);
		// it rolls from the clipped panel's right edge across it, 50 a second, and ends once past its left edge
		Assert.InRange(notice._RollNotice.transform.localPosition.x, notice._Panel.clipRange.z / 2 - 5, notice._Panel.clipRange.z / 2);
		// Ten 1-second frames move it 500 and it still shows. After 20 seconds (1000) it is gone,
		// so the clip width plus the text's width lies between 500 and 1000.
		Engine.Run(10, 1f);
		Assert.True(notice != null && OnScreen(notice._RollNotice));
		Engine.Run(10, 1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GUINotice)));

		// a shake broadcast rolls too and goes into the shake event's list
		Send(Notice(GDNotice.TYPE_SHAKE, 3, "关羽摇中元宝"));
		Assert.Contains("关羽摇中元宝", GameData.Event.Shake.buff);

		// world boss start and end come as type 3 "0" / "1"
		Send(Notice(GDNotice.TYPE_WORLDBOSS, 0, "1"));
		Assert.True(GameData.Event.WorldBoss.IsEnd());
		Send(Notice(GDNotice.TYPE_WORLDBOSS, 0, "0"));
		Assert.False(GameData.Event.WorldBoss.IsEnd());
	}

	// the desktop Device shows nothing (its _PushNotification is empty): what it is handed is the job's result
	[Fact]
	public void J12_PushMessagesAreHandedToTheDeviceAsOneScheduleText()
	{
		NetEvent evt = new NetEvent(Protocol.WC_PUSH_MESSAGE);
		// Two entries: title, message, time and repeat interval each (the second repeats every
		// 86400 seconds).
		evt.putInt(2, 32);
		evt.putString("体力");
		evt.putString("体力已满");
		evt.putLong(1000);
		evt.putLong(0);
		evt.putString("午餐");
		evt.putString("领取体力");
		evt.putLong(2000);
		evt.putLong(86400);
		Send(evt);
		// Entries are joined by '#' and fields by '&', in the order they arrived.
		Assert.Equal("tittle=体力&message=体力已满&time=1000&space=0#tittle=午餐&message=领取体力&time=2000&space=86400",
			typeof(GDNotification).GetField("notice_info", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameData.Notification));
	}

	[Fact]
	public void J09_PlayerDataArrivesAsDeltasAndTheBarsShowIt()
	{
		// Found before the change, so the same bar has to update in place.
		GUIPlayerInfoBar bar = (GUIPlayerInfoBar)UnityEngine.Object.FindObjectOfType(typeof(GUIPlayerInfoBar));	// the city's
		Send(Changes(GDUserInfo.IDX_nickname, "刘备", GDUserInfo.IDX_level, 4, GDUserInfo.IDX_power, 1200, GDUserInfo.IDX_energy, 30,
			GDUserInfo.IDX_maxenergy, 60));
		Assert.Equal("4", bar.m_Level.text);
		Assert.Equal("1200", bar.m_Cup.text);
		// 30 of 60 energy gives the slider 0.5.
		Assert.Equal(0.5f, bar.m_StaminaSlider.sliderValue);

		// only the changed attributes come: the level rises, the rest stays
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_exp, 50);
		Assert.Equal("5", bar.m_Level.text);
		Assert.Equal("1200", bar.m_Cup.text);
		Assert.Equal("刘备", GameData.UserInfo.getString(GDUserInfo.IDX_nickname));
		Assert.True(GameData.NewEvent.CheckNewEvent(2));	// level 5 opens new functions

		// daily counters: marks, bytes and ints behind their own dirty bits
		NetEvent evt = new NetEvent(Protocol.WC_USER_INFO_RES);
		// No attribute part (0), then a daily part (1). Then DIRTY_NUM dirty bits with two set:
		// the VIP prize mark and the win counter, which sits past INT_OFFSET.
		evt.putInt(0, 1);
		evt.putInt(1, 1);
		for (int i = 0; i < GDUserInfo.DIRTY_NUM; i++)
			evt.putInt(i == GDUserInfo.VIP_PRIZE_GETED_START || i == GDUserInfo.INT_OFFSET + GDUserInfo.DAILY_NUM_WIN ? 1 : 0, 1);
		// Values go in dirty-bit order: the mark as 1 bit, the int counter in 32.
		evt.putInt(1, 1);
		evt.putInt(3, 32);
		Send(evt);
		Assert.True(GameData.UserInfo.checkDaily(GDUserInfo.VIP_PRIZE_GETED_START));
		Assert.Equal(3, GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_WIN));

		// the head leads to the player's own page (J73)
		Click(bar.m_PlayerHeadAction.gameObject);
		// The situation query's first 32-bit int is the player's own UID.
		Assert.Equal(GameData.Login.mUID, Request(Protocol.CW_SNS, GDPersonalInfo.OP_SITUATION_QUERY).getInt(32));
		NoErrors();
	}

	// the server's anti-addiction info: whether to check, and the time already online
	void Addiction(int noCheck, int seconds)
	{
		NetEvent evt = new NetEvent(Protocol.WC_ANTI_ADDICTION_RES);
		evt.putInt((int)ADDICTION_ACTION_OP.INFO, 8);
		evt.putInt(noCheck, 1);
		// The online time is only sent when the check is on.
		if (noCheck == 0)
			evt.putInt(seconds, 32);
		Send(evt);
		// Over a second of real time passes, so 3599 seconds online crosses the hour (3600) before
		// the frame that warns.
		Thread.Sleep(1200);
		Tick();
	}

	[Fact]
	public void J76_OnlineTimeWarnsOnTheHourHalfHourAndQuarterAndThePlatformQueryIsAnswered()
	{
		GUIBuff buff = (GUIBuff)UnityEngine.Object.FindObjectOfType(typeof(GUIBuff));	// the city's reduced-revenue icons
		// No reduced-revenue icon shows before the first warning.
		Assert.False(buff.m_Buffs[1].gameObject.activeSelf);
		Addiction(0, 3599);	// a second short of the first hour
		Assert.True(GameData.Addiction.isCheck);
		// The warning is shown and also queued as a system notice with the same id.
		Assert.Equal(2102, GameData.Message._MessageID);
		Assert.Equal(2102, GameData.SysNotice.noticeList[0].args[0]);

		// the warning waits as an icon in the system notices; tapped, it is gone
		Click(buff.m_Buffs[1].gameObject);
		Assert.Equal(2100, GameData.Message._MessageID);
		GUISysNotice notices = (GUISysNotice)UnityEngine.Object.FindObjectOfType(typeof(GUISysNotice));
		Transform icon = notices.m_Contrainer.GetChild(0);
		Click(icon.gameObject);
		Assert.Empty(GameData.SysNotice.noticeList);
		Assert.False(icon.gameObject.activeSelf);

		// past 3.5 hours, each half hour warns; past 5 hours, each quarter
		Addiction(0, 7 * 1800 - 1);
		Assert.Equal(2104, GameData.Message._MessageID);
		// 20 × 900 − 1 = 17999, a second short of 5 hours (18000).
		Addiction(0, 20 * 900 - 1);
		Assert.Equal(2105, GameData.Message._MessageID);

		// the platform's query goes to the Device; the platform answers through the host's callback
		NetEvent evt = new NetEvent(Protocol.WC_ANTI_ADDICTION_RES);
		evt.putInt((int)ADDICTION_ACTION_OP.QUERY, 8);
		evt.putString("uid=1");
		Send(evt);
		// The host answers the query with "2", which goes back to the server in 2 bits.
		GameDriver.Platform("onAddictionQueryCallBack", "2");
		Assert.Equal(2, Request(Protocol.CW_ANTI_ADDICTION, GDAddiction.OP_CHECK_AA).getInt(2));

		// no check needed: the timers stop
		Addiction(1, 0);
		Assert.False(GameData.Addiction.isCheck);
		GameData.SysNotice.noticeList.Clear();	// the warnings are not left for the next test's main city
		NoErrors();
	}

	static void BackKey()
	{
		GameDriver.Key("Escape");
		Tick();
	}

	[Fact]
	public void J77_TheBackKeyAsksToQuitInTheCityToRetreatInABattleAndElsewhereToGoBackToTheCity()
	{
		BackKey();
		GUIMessage1 box = UnityEngine.Object.FindObjectOfType(typeof(GUIMessage1)) as GUIMessage1;
		Assert.Equal("Message 0", box.m_Message.text);
		Click(box.m_OK.gameObject);
		Assert.True(box == null);

		// elsewhere (the formation scene, from the city's formation button; one formation open)
		UserInfo(GDUserInfo.IDX_nTactic, 1);
		// One formation is open, so the formation scene has something to show.
		m_FirstTactic = 1;
		HeroList(701, 5);
		Formation(0, 7, 102);
		Click(City<GUIEmbattleSelector>(3).m_SceneSelect[0]);
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Tactic && GameObject.Find("GUIEmBattleBar") != null));
		// Thirty more frames run before the key is read.
		m_Game.Until(() => false, 30);
		BackKey();
		Assert.Equal(1, GameData.Message._MessageID);
		Click(((GUIMessage1)UnityEngine.Object.FindObjectOfType(typeof(GUIMessage1))).m_OK.gameObject);
		Pump(() => Application.loadedLevelName == "Main" && GameObject.Find("Main") != null);
		Assert.Equal("Main", Application.loadedLevelName);
		// Put back to no formation before the battle part.
		UserInfo(GDUserInfo.IDX_nTactic, 0);

		// in a battle (a campaign stage): confirmed, the stage is lost
		UserInfo(GDUserInfo.IDX_level, 1);
		GameLevel level = StartStage();
		BackKey();
		Assert.Equal(14, GameData.Message._MessageID);
		// Confirms the retreat the way the dialog's OK would.
		GameData.Message.MessageOK();
		Assert.False(level.IsGameRunning());
		NoErrors();
	}

	[Fact]
	public void J77_LogOutGoesToLoginWhereTheBackKeyShowsItsQuitPanelAndTheHostsQuitLeavesTheWorld()
	{
		Click(City<GUIConfiguration>(12).m_ToInterface[3].gameObject);
		Tick();
		Assert.Equal("Login", Application.loadedLevelName);
		GameObject quit = ((Pro_Login)UnityEngine.Object.FindObjectOfType(typeof(Pro_Login)))._QuitPanel;
		Assert.False(quit.activeSelf);
		BackKey();
		Assert.True(quit.activeSelf);
		// The child is looked up by its name as spelled in the scene.
		Click(quit.transform.Find("Canel").gameObject);
		Assert.False(quit.activeSelf);

		GameDriver.Platform("onQuitGame", "");
		// -1 takes CW_QUIT whatever its op.
		Assert.NotNull(WaitFor(Protocol.CW_QUIT, -1));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J75_SettingsSaveAndApplyTheVolumesAndOpenHelpAndTheAnnouncement()
	{
		MusicControl music = (MusicControl)UnityEngine.Object.FindObjectOfType(typeof(MusicControl));	// the city's music
		GUISystem.Open("GUIConfiguration");
		Tick();
		GUIConfiguration settings = (GUIConfiguration)GUISystem.getCurrentLayer();
		Assert.Equal(7, settings.m_ToInterface.Length);	// one per ToInterface case
		Click(settings.m_ToInterface[0].gameObject);
		GameDriver.Slide(GameDriver.PathOf("_MusicSlider"), "0.25");
		GameDriver.Slide(GameDriver.PathOf("_SoundSlider"), "0.4");
		GameDriver.Slide(GameDriver.PathOf("_UISlider"), "0.75");
		Assert.Equal(0.25f, music.Music.volume);
		Assert.Equal(0.75f, UIButtonSound.volume);
		// The file is written as each slider moves, so it is read with the screen still open.
		string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "Game.cfg"));
		Assert.Contains("Config_MusicVolume=0.25", saved);
		Assert.Contains("Config_SoundVolume=0.4", saved);
		Assert.Contains("Config_UIVolume=0.75", saved);

		GUISystem.Return();
		Tick();
		Click(settings.m_ToInterface[2].gameObject);
		Assert.Equal("GUIHelp", GUISystem.getCurrentLayer().LayerName);
		GUISystem.Return();
		Tick();
		Click(settings.m_ToInterface[4].gameObject);
		Assert.Equal(13, GameData.Message._MessageID);	// not open yet

		// the day's announcement (fetched at login) again; closed
		Click(settings.m_ToInterface[1].gameObject);
		GUIAnnouncement announcement = (GUIAnnouncement)UnityEngine.Object.FindObjectOfType(typeof(GUIAnnouncement));
		Assert.NotEmpty(announcement.m_Announce.text);
		Assert.Equal(GameData.Login.getAnnounce(), announcement.m_Announce.text);
		Click(announcement.m_Close.gameObject);
		Assert.True(announcement == null);
	}

	[Fact]
	public void J08_MainCityButtonsLeadToTheirSystemsOnceTheLevelOpensThem()
	{
		GUIMain main = (GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain));	// the main city's hub bar
		Assert.NotNull(WaitFor(Protocol.CW_PVP, GDWanted.OP_REWARD_CHECK));	// asked for as it shows
		// each button of the bar is a system's (its rows are system buttons): none that nothing handles
		Assert.DoesNotMatch(@"GUIMainBar/(m_\w+Buttons_\d|m_SystemButton_(9|11|22)|m_Mail)\n", GameDriver.Screen());
		// the battle button (open at level 1) shows the battle choice, its PVP, campaign and bounty buttons hidden until then
		UserInfo(GDUserInfo.IDX_level, 1);
		Assert.False(OnScreen(main.m_SystemButton[15]));
		Click(main.m_Battle.gameObject);
		Assert.True(OnScreen(main.m_SystemButton[15]) && OnScreen(main.m_SystemButton[16]) && OnScreen(main.m_SystemButton[18]));
		// The level goes back to 0 so the PVP part below starts locked. The gold is set in the
		// same change.
		UserInfo(GDUserInfo.IDX_level, 0, GDUserInfo.IDX_gold, 1234);
		Assert.Equal("1234", main.m_Resource[0].text);
		Click(main.m_SystemButton[13].gameObject);
		Assert.Equal("GUIMall", GUISystem.getCurrentLayer().LayerName);
		GUISystem.Return();
		Tick();
		Click(main.m_SystemButton[6].gameObject);
		Assert.NotNull(WaitFor(Protocol.CW_MISSION, GDResource.OP_HARVEST_INFO));

		// PVP opens at level 1: before, its button says so
		Assert.Equal(new[] { "Opens at level 1" }, Shown("m_BattleOpenLabels_0"));
		Click(main.m_SystemButton[15].gameObject);
		Assert.Equal(38, GameData.Message._MessageID);
		Assert.Equal("1", GameData.Message.getParam(0));
		UserInfo(GDUserInfo.IDX_level, 1);
		// Switch 31 opens at level 1, and each newly opened system queues an icon.
		Assert.True(GameData.GUISwitch.CheckSwitch(31));
		// each system the level opens waits as a "function opened" icon; tapped, it shows the system's name
		GUISysNotice notices = (GUISysNotice)UnityEngine.Object.FindObjectOfType(typeof(GUISysNotice));	// the city's
		Assert.False(OnScreen(notices.m_NewSystem));
		Click(notices.m_Contrainer.GetChild(0).gameObject);
		Assert.Equal(Dic.get("ui_limit_dic_name_0"), notices.m_NewSystem.m_SysName.text);
		// a tap sends its icon to the system's button on the bar and closes it; so the last system's (36)
		Click(notices.m_NewSystem.m_Mask.gameObject);
		// The icon flies to its button before the panel closes, so the next tap waits for it.
		Pump(() => !notices.m_NewSystem.gameObject.activeSelf);
		Click(notices.m_Contrainer.GetChild(GameData.SysNotice.noticeList.Count - 1).gameObject);
		Assert.Equal(Dic.get("ui_limit_dic_name_36"), notices.m_NewSystem.m_SysName.text);
		Click(notices.m_NewSystem.m_Mask.gameObject);
		Pump(() => !notices.m_NewSystem.gameObject.activeSelf);
		Assert.False(notices.m_NewSystem.gameObject.activeSelf);

		// the tips: a random one, and shortcuts to the systems open at this level (here to combining)
		Click(main.m_ShowAdvice.gameObject);
		GUIAdvice advice = (GUIAdvice)UnityEngine.Object.FindObjectOfType(typeof(GUIAdvice));
		Assert.StartsWith(Dic.get("help_head") + Dic.get("help_"), advice.m_Tip.text);
		Assert.DoesNotContain("GUIAdvice(Clone)/m_Buttons_8", GameDriver.Screen());	// its 8 shortcuts, no blank one
		Click(advice.m_Buttons[5].gameObject);
		Assert.Equal("GUICombine", GUISystem.getCurrentLayer().LayerName);
		GUISystem.Return();
		Tick();
		Click(main.m_SystemButton[15].gameObject);
		Assert.Equal("GUIBattle", GUISystem.getCurrentLayer().LayerName);
	}

	[Fact]
	public void J08_TappedBuildingsOpenTheirSystemsAndRedDotsComeAndGo()
	{
		// the alchemy stove is ready (user info 28 = 4): a dot lights on the main city's button, and goes when it is not
		GUIMain main = (GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain));
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_stove, 4);
		Assert.True(main.m_Events[3].gameObject.activeSelf);
		UserInfo(GDUserInfo.IDX_stove, 0);
		Assert.False(main.m_Events[3].gameObject.activeSelf);

		// a tap on the ground between the buildings hits nothing; on the battle building it shows the bar's battle choice;
		// on the army's, the army screen
		GameDriver.Drag("Ground", "Ground");
		Assert.False(OnScreen(main.m_CloseBattleSelect));
		GameDriver.Drag(GameDriver.PathOf("BattlePro"), GameDriver.PathOf("BattlePro"));
		Assert.True(OnScreen(main.m_SystemButton[16]));
		Click(main.m_CloseBattleSelect.gameObject);
		Assert.False(main.m_BattleSelect.activeSelf);
		GameDriver.Drag(GameDriver.PathOf("ArmPro"), GameDriver.PathOf("ArmPro"));
		// The army screen is current only a frame after the tap.
		Tick();
		Assert.Equal("GUIArmy", GUISystem.getCurrentLayer().LayerName);
		// the resource building asks for the harvest first, as the bar's button does (the screen reads the reply)
		GUISystem.GoBackToMain();
		GameDriver.Drag(GameDriver.PathOf("ResourcePro"), GameDriver.PathOf("ResourcePro"));
		WaitFor(Protocol.CW_MISSION, GDResource.OP_HARVEST_INFO);
		NoErrors();
	}

	[Fact]
	public void J08_TheCityCameraZoomsWithinTheCitysLimitsAndIsDraggedOverTheGround()
	{
		Pro_Main city = (Pro_Main)UnityEngine.Object.FindObjectOfType(typeof(Pro_Main));
		CameraMain camera = city.m_Camera.GetComponent<CameraMain>();

		// the wheel: out by 10, then far in, stopped at the city's nearest (13)
		float distance = camera.m_Distance;
		// −0.5 moves 10 out, so one wheel unit is 20 and the reverse sign; 5 would move 100 in,
		// far past the nearest limit.
		GameDriver.Scroll("-0.5");
		Assert.Equal(distance + 10f, camera.m_Distance, 3);
		GameDriver.Scroll("5");
		Assert.InRange(camera.m_Distance, 13f, 13.1f);	// then eased back a frame's step toward 15

		// a drag over the ground moves the point looked at
		Vector3 look = camera.m_LookAt;
		// The drag is 100 to the left at mid-height, so only x of the point looked at may change.
		Engine.SetMouse(new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0f));
		Engine.SetMouseButton(0, true);
		Tick();
		Engine.SetMouse(new Vector3(UnityEngine.Screen.width / 2 - 100, UnityEngine.Screen.height / 2, 0f));
		Tick();
		Engine.SetMouseButton(0, false);
		Tick();
		Assert.NotEqual(look.x, camera.m_LookAt.x, 3);
		Assert.Equal(look.y, camera.m_LookAt.y, 3);
	}
}

// J11, the day's announcement: shown by the main city's bar on the run's first entry to the city (GUIMain.Start)
public class AnnouncementJobsTests : SignedInTests
{
	// before the start (the base constructor) runs: as on the run's first entry
	static AnnouncementJobsTests()
	{
		// A static constructor runs once in the whole run, so only one test in this class can rely
		// on the first entry.
		GUIMain.IsShowNotice = false;
	}

	public override void Dispose()
	{
		GUISystem.GoBackToMain();	// the lucky draw not left in GUISystem's queue (a static)
		base.Dispose();
	}

	[Fact]
	public void J11_TheDaysAnnouncementShowsOnTheFirstEntryToTheCityAndClosedOffersTheFreeLuckyDraw()
	{
		GUIAnnouncement announcement = (GUIAnnouncement)UnityEngine.Object.FindObjectOfType(typeof(GUIAnnouncement));
		Assert.Equal(GameData.Login.getAnnounce(), announcement.m_Announce.text);
		// The level is set before closing, so the lucky draw is open when the announcement closes.
		UserInfo(GDUserInfo.IDX_level, 1);	// the lucky draw open
		Click(announcement.m_Close.gameObject, "");
		Assert.True(announcement == null);
		GUITurnTable table = (GUITurnTable)UnityEngine.Object.FindObjectOfType(typeof(GUITurnTable));
		Assert.NotNull(table);
		Pump(() => false, 40);
		Assert.False(table.m_TweenAngle.enabled);	// the wheel still until a spin
		NoErrors();
	}
}
