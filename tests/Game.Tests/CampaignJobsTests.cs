// Campaign jobs (J29-J32, J39-J41): stages, cities, sweep, stories, battle controls, results, preparation.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// What the campaign, PVP and event battle job tests add to the signed-in start: heroes, troops and screens of a battle.
public abstract class BattleJobsTests : SignedInTests
{
	/// <summary>
	/// An empty army is sent back, so the next test starts without troops.
	/// </summary>
	public override void Dispose()
	{
		SendArms(0);
		base.Dispose();
	}

	// Rows that a copy's heroes need (AttType ids 0..38, Train tids 0..34), copied from one that is there.
	protected static void HeroRows()
	{
		AddRows("AttType", "id", "1", HeroInfo.MaxAttributeNum);
		AddRows("Train", "tid", "0", HeroInfo.MaxTrainNum);
	}

	static void AddRows(string dbc, string key, string copyOf, int count)
	{
		DBCItem table = DBCManager.getDBC(dbc);
		DBCRecord rec = table.getRecord(key, copyOf);
		for (int id = 0; id < count; id++)
		{
			// Ids that are already present are kept. Calling this again adds nothing.
			if (table.getRecord(key, id.ToString()) != null)
				continue;
			string[] cells = new string[table.mName.Count];
			for (int i = 0; i < cells.Length; i++)
				cells[i] = (string)table.mName[i] == key ? id.ToString() : rec.get((string)table.mName[i]).strVal();
			table.addRecord(string.Join("\t", cells));
		}
	}

	// The army reply (ActionTacticRes OP_UNIT): `count` of arm 101, or no troops.
	protected void SendArms(int count)
	{
		NetEvent arms = new NetEvent(Protocol.WC_TACTIC_RES);
		arms.putInt(ActionTacticRes.OP_UNIT, 8);
		// The list size is one entry when count > 0, otherwise none.
		arms.putInt(count > 0 ? 1 : 0, 8);
		arms.putInt(101, GDUnit.Bit_ArmID);
		arms.putInt(1, GDUnit.Bit_ArmSKILL);
		arms.putInt(count, GDUnit.Bit_ArmNum);
		Send(arms);
	}

	// Frames until `end` holds: each time a level of type T (re)loads and runs, by the pointer as a player plays it, the
	// first troop row is pressed and thrown onto a cell of the player's side, `throws` times while a row is left.
	protected void PlayByPointer<T>(Func<bool> end, int throws = 3, int maxFrames = 9000) where T : GameLevel
	{
		GameLevel played = null;
		Assert.True(m_Game.Until(() =>
		{
			GameLevel level = MainProcedure.GetGameLevel();
			// Throws onto cells 27, 28, 29, … in one frame. They stop when the row is gone or
			// `throws` is reached.
			for (int i = 0; level is T && level.IsGameRunning() && level != played && i < throws && GameDriver.Screen().Contains("/m_WarriorBase(Clone)\n"); i++)
			{
				GameDriver.Press(GameDriver.PathOf("m_WarriorBase(Clone)"));
				GameDriver.Drag(GameDriver.PathOf("Matrix_" + (27 + i)), GameDriver.PathOf("Matrix_" + (27 + i)));
			}
			if (level is T && level.IsGameRunning())
				played = level;
			return end();
		}, maxFrames), string.Join("\n", Engine.Errors));
	}

	// The active hero list (ActionHeroData OP_LIST): one level-1 hero (AI 10001) in slot 0, with the fighting
	// attributes a server gives it (HeroInfo.unpack: 431 bits before them), none unless given.
	protected void SendHero(Func<int, int> attribute = null)
	{
		HeroRows();
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt((int)ACTION_HERO_OP.OP_LIST, 8);
		evt.putInt(1, 1);
		evt.putInt(1, 1);
		evt.putInt(7001, GDUnit.Bit_ServerID);
		evt.putInt(1, GDUnit.Bit_HeroID);
		evt.putInt(10001, GDUnit.Bit_AiID);
		evt.putInt(0, GDUnit.Bit_WeaponID);
		evt.putInt(0, 8);
		evt.putInt(1, 8);
		// 431 zero bits fill the fields that come before the attributes.
		for (int i = 0; i < 431; i++)
			evt.putInt(0, 1);
		// One 32-bit value per attribute index. With no function, every value is 0.
		for (int i = 0; i < HeroInfo.MaxAttributeNum; i++)
			evt.putInt(attribute == null ? 0 : attribute(i), 32);
		evt.putString("");
		Send(evt);
	}
}

public class CampaignJobsTests : BattleJobsTests
{
	// The first city goes back to not taken (a taken current city would skip the stories of the next tutorial).
	public override void Dispose()
	{
		// The city is sent back before the base disposal sends the empty army.
		SendCity(CopyCity.STATE_DEFAULT);
		base.Dispose();
	}

	// The city list reply (GDCity.ResCityList): the first city in that state and harvested `hours` ago, taken by "Caocao" (uid 7).
	CopyCity SendCity(int state, int hours = 1)
	{
		CopyCity city = GameData.City.getByIndex(0);
		NetEvent list = new NetEvent(Protocol.WC_COPY_RES);
		list.putInt(GDCity.OP_LIST, 8);
		// A list of one city, given in 6 bits.
		list.putInt(1, 6);
		list.putInt(city.cityID, 10);
		list.putInt(state, 3);
		list.putInt(0, 2 + 4 * 3);
		// Seconds from ConvertTime(0) to the server time less `hours`. hours = 0 means harvested
		// now.
		int hourAgo = (int)((MainProcedure.getServerTime().AddHours(-hours) - MainProcedure.ConvertTime(0)).TotalSeconds);
		list.putInt(hourAgo, 32);
		list.putInt(hourAgo, 32);
		list.putInt(7, 32);
		list.putString("Caocao");
		list.putInt(1, 4);
		Send(list);
		return city;
	}

	// The campaign map as GUIMain.SelectGame(16) opens it.
	GUICopy Map()
	{
		return Open<GUICopy>("GUICopy");
	}

	[Fact]
	public void CopyStageIsPreparedStartedAndScored()
	{
		// On the campaign map (first city taken), the second city's first stage without the stamina it costs: Message 923 and the stamina purchase.
		SendCity(CopyCity.STATE_CAPTURE);
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_energy, 0);
		GUICopy map = Map();
		Assert.False(OnScreen(map.m_StartBattle) || OnScreen(map.m_DescName) || OnScreen(map.m_Ransom));	// no city chosen: no bars
		map.m_CityList.Find("GUICopy_City_1").gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Assert.True(OnScreen(map.m_StartBattle) && OnScreen(map.m_DescName) && !OnScreen(map.m_Ransom));
		Assert.Single(map.m_StageSelect, mark => mark.gameObject.activeSelf);	// of its 3 stages, the chosen one marked
		Click(map.m_StartBattle);
		Assert.Equal(923, GameData.Message._MessageID);
		// Three frames for the stamina purchase screen to open.
		Pump(() => false, 3);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GUIBuyStamina)));

		// With it, the same start prepares that city's stage (GDCopy.GoCopy).
		HeroRows();
		UserInfo(GDUserInfo.IDX_leadership, 20, GDUserInfo.IDX_energy, 10);
		Click(map.m_StartBattle);
		Pump(() => false, 10);
		GUIBattle battle = (GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle));
		GUIFriendSupport support = battle.transform.Find("GUIBattle_FriendSupport").GetComponent<GUIFriendSupport>();
		// The preparation screen asks for the army first. The test's replies answer that request.
		Assert.NotNull(WaitFor(Protocol.CW_TACTIC, ActionTacticRes.OP_UNIT));

		// No hero and no troops to send: Message 16, nothing leaves.
		SendArms(0);
		Click(battle.m_BattleAction);
		// With a 200 limit, WaitFor gives null when nothing arrives in time.
		Assert.Null(WaitFor(Protocol.CW_RELATION, ActionFriend.OP_PUSH_HERO, 200));

		// The army reply (10 of arm 101); the friends' support heroes are asked for (the window shown with them), none is chosen.
		SendArms(10);
		Assert.False(support.m_Window.activeSelf);
		Click(battle.m_BattleAction);
		Assert.NotNull(WaitFor(Protocol.CW_RELATION, ActionFriend.OP_PUSH_HERO));
		NetEvent heroes = new NetEvent(Protocol.WC_RELATION_RES);
		heroes.putInt(ActionFriend.OP_PUSH_HERO, 8);
		heroes.putInt(0, 8);
		Send(heroes);
		Assert.True(support.m_Window.activeSelf);
		Click(support.m_Comfirm);
		GameServerStub.Request play = WaitFor(Protocol.CW_COPY, GDCopy.OP_COPY_PLAY);
		CopyCity city = GameData.City.getByIndex(1);
		// The request carries the city id in 8 bits, then the support choice in 3 bits as 0.
		Assert.Equal(city.cityID, play.Event.getInt(8));
		Assert.Equal(0, play.Event.getInt(3));

		// The server lets that city's first copy start (no support hero): scene 400.
		int copy = city.cityCopys[0].get("id").intVal();
		NetEvent res = Reply(Protocol.WC_COPY_RES, GDCopy.OP_COPY_PLAY, 1);
		res.putInt(copy, 32);
		res.putInt(0, 1);
		Send(res);
		Engine.Run(10, 0.1f);
		GameLevel level = MainProcedure.GetGameLevel();
		Assert.IsType<GameLevel_Copy>(level);

		// The stage's score goes out (CW_COPY 6, that copy); the won reply shows the score form of the in-battle screen.
		OnBattleInCopy onBattle = (OnBattleInCopy)UnityEngine.Object.FindObjectOfType(typeof(OnBattleInCopy));
		GameData.Mission.CopyMission.SendScoreEvent();
		Assert.Equal(copy, WaitFor(Protocol.CW_COPY, GDCopy.OP_COPY_SCORE).Event.getInt(32));
		NetEvent score = new NetEvent(Protocol.WC_COPY_RES);
		score.putInt(GDCopy.OP_COPY_SCORE, 8);
		score.putInt(1, 32);
		score.putInt(1, 1);
		score.putInt(60, 32);
		score.putString("");
		for (int i = 0; i < 4; i++)
			score.putInt(100 + i, 32);
		score.putInt(0, 3);
		Send(score);
		// fightTime holds the 60 s read from the reply.
		Assert.Equal(60, GameData.Mission.CopyMission.fightTime);
		Assert.True(onBattle.m_ScoreForm.activeSelf);
		NoErrors();
	}

	[Fact]
	public void ClearedStageIsSweptForItsRewards()
	{
		// The map opened by Task_81's "go on" (a skip to city 10's first stage) shows that city's bar; a city of ours chosen
		// then, its mark alone shown: its sweep asks for the cool-down (CW_COPY 7); the reply (10 minutes left) opens the
		// sweep screen of its first stage with it.
		CopyCity city = SendCity(CopyCity.STATE_CAPTURE);
		GameData.SceneSkip.Skip("GUICopy", new System.Collections.ArrayList { 10, 0 });
		GUICopy map = Map();
		Assert.Equal(Dic.get("city_city") + GameData.City.getByIndex(10).GetName(), map.m_InfoName.text);
		map.m_CityList.Find("GUICopy_City_0").gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Assert.Single(map.m_CityList.Cast<Transform>(), c => c.Find("GUICopy_City_BeSelected").gameObject.activeSelf);
		Click(map.m_Rush);
		Assert.NotNull(WaitFor(Protocol.CW_COPY, GDCopy.OP_RUSH));
		Reply(Protocol.WC_COPY_RES, e =>
		{
			Ok(e, GDCopy.OP_RUSH);
			// The server's present time in ms, followed by the cool-down.
			e.putLong((long)(MainProcedure.getServerTime() - MainProcedure.ConvertTime(0)).TotalMilliseconds);
			// 600500 ms is 10 minutes and half a second, shown as "10:0".
			e.putInt(600500, 32);
		});
		GUIRush rush = (GUIRush)UnityEngine.Object.FindObjectOfType(typeof(GUIRush));
		Assert.Equal(Dic.get("city_rushcd") + "10:0", rush.m_CD.text);

		// No stamina: Message 60, nothing leaves.
		UserInfo(GDUserInfo.IDX_energy, 0, GDUserInfo.IDX_maxenergy, 100);
		Click(rush.m_Rush);
		Assert.Equal(60, GameData.Message._MessageID);

		// Enough for one sweep: the cool-down is to be cleared first (Message 59); once confirmed, CW_COPY 8 for the
		// stage's copy, once; the two rewards come one after the other.
		UserInfo(GDUserInfo.IDX_energy, city.GetStaminaCost(0));
		Click(rush.m_Rush);
		Assert.Equal(59, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		GameServerStub.Request req = WaitFor(Protocol.CW_COPY, GDCopy.OP_RUSH_INFO);
		Assert.Equal(city.cityCopys[0].get("id").intVal(), req.Event.getInt(32));
		// One sweep asked for, in 8 bits.
		Assert.Equal(1, req.Event.getInt(8));
		NetEvent res = Reply(Protocol.WC_COPY_RES, GDCopy.OP_RUSH_INFO, 1);
		// Two rewards. Each is four 32-bit values and a 3-bit item count of 0.
		res.putInt(2, 8);
		for (int i = 0; i < 2; i++)
		{
			foreach (int v in new int[] { 10, 0, 100, 5 })
				res.putInt(v, 32);
			res.putInt(0, 3);
		}
		Send(res);
		Assert.Equal("City leftbattle 1", rush.m_BattleLeft.text);	// the stage's battles left today
		// the first shows once the bar has filled; when its caption has faded in, the second follows
		string caption = "/GUIRush_Reward_Caption";
		Pump(() => Shown(caption).Length > 0, 30);
		Assert.Equal(new[] { "City reward 1" }, Shown(caption));
		Pump(() => Shown(caption).Length > 1, 100);
		Assert.Equal(new[] { "City reward 1", "City reward 2" }, Shown(caption));
		NoErrors();
	}

	[Fact]
	public void InBattleTroopsAreSentSpeedIsGatedAndRetreatLosesTheStage()
	{
		UserInfo(GDUserInfo.IDX_level, 1, GDUserInfo.IDX_vip, 0);
		SendArms(10);
		GameLevel level = StartStage();
		// the first tap ends the camera's opening path
		HostMain.Drag(level.gameObject, level.gameObject);
		OnBattleInCopy onBattle = (OnBattleInCopy)UnityEngine.Object.FindObjectOfType(typeof(OnBattleInCopy));

		// The troops to send (10 of arm 101) are listed; pressed, they are chosen; a tap on a cell of the player's side
		// throws one in, 9 are left.
		Transform row = Item(onBattle.m_WarriorContainer, "m_WarriorBase", 0);
		Assert.Equal("x10", row.Find("GUIWarrior_Name").GetComponent<UILabel>().text);
		row.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		// Pressed, the row is red.
		Assert.Equal(Color.red, row.Find("GUIWarrior_Background1").GetComponent<UISprite>().color);
		HostMain.Drag(level.getMatrixObject(27).gameObject, level.getMatrixObject(27).gameObject);
		Pump(() => false, 2);
		Assert.Equal("x9", row.Find("GUIWarrior_Name").GetComponent<UILabel>().text);

		// Faster play needs VIP 1 or level 10: Message 38 until then; then normal, fast, super fast, normal.
		Click(onBattle.m_ChangeSpeed);
		Assert.Equal((int)MessageData.OT_COMINGSOON, GameData.Message._MessageID);
		Assert.Equal("UI_ICON_jiasu01", onBattle.m_SpeedIcon.spriteName);
		UserInfo(GDUserInfo.IDX_level, 10, GDUserInfo.IDX_vip, 1);
		// The cycle after normal.
		string[] icons = { "UI_ICON_jiasu02", "UI_ICON_jiasu03", "UI_ICON_jiasu01" };
		foreach (string icon in icons)
		{
			Click(onBattle.m_ChangeSpeed);
			Assert.Equal(icon, onBattle.m_SpeedIcon.spriteName);
		}

		// Retreat asks first (Message 14), from the screen's button as from the back key: cancelled, the battle goes on;
		// confirmed, the stage is lost.
		Click(onBattle.m_Retreat);
		Assert.Equal(14, GameData.Message._MessageID);
		GameData.Message.MessageCancel();
		Pump(() => false, 2);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GUIMessage)));
		Assert.True(level.IsGameRunning());
		// The back key goes the same way as the Retreat button, to Message 14.
		GameDriver.Key("Escape");
		Pump(() => false, 2);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GUIMessage)));
		Assert.Equal(14, GameData.Message._MessageID);
		GameData.Message.MessageOK();
		Assert.False(level.IsGameRunning());
		Assert.False(GameData.Mission.CopyMission.getWin());
		NoErrors();
	}

	[Fact]
	public void CityIncomeIsCollectedAndATakenCityRansomed()
	{
		// The city list asked for at sign-in (CW_COPY 0); its reply: the first city taken by "Caocao" (uid 7) an hour ago.
		Assert.NotNull(WaitFor(Protocol.CW_COPY, GDCity.OP_LIST));
		CopyCity city = SendCity(CopyCity.STATE_LOSE);
		Assert.Equal(CopyCity.STATE_LOSE, city.cityState);
		Assert.Equal("Caocao", city.cityAtkerName);

		// On the campaign map the city's ransom time (its "ransom" seconds) is over: the map tells the server (CW_COPY 10).
		GUICopy map = Map();
		Assert.Equal(city.cityID, WaitFor(Protocol.CW_COPY, GDCopy.OP_RANSOM_TIME_UP).Event.getInt(8));

		// Income of all cities (CW_COPY 2).
		Click(map.m_GetResourceOneKey);
		Assert.NotNull(WaitFor(Protocol.CW_COPY, GDCity.OP_HARVEST_ONEKEY));

		// The city chosen shows who took it; its ransom (CW_COPY 9) is refused with its Message.
		map.m_CityList.Find("GUICopy_City_0").gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(Dic.get("copy_atker") + "Caocao", map.m_InfoName1.text);
		Assert.True(OnScreen(map.m_Ransom) && !OnScreen(map.m_Stage[0]));	// the lost city's bar, not the stages
		Click(map.m_Ransom);
		Assert.Equal(city.cityID, WaitFor(Protocol.CW_COPY, GDCopy.OP_RANSOM).Event.getInt(8));
		NetEvent refused = Reply(Protocol.WC_COPY_RES, GDCopy.OP_RANSOM, 0);
		// The refusal's Message id, in 10 bits.
		refused.putInt(923, 10);
		Send(refused);
		Assert.Equal(923, GameData.Message._MessageID);

		// Taken back, harvested an hour ago: its bar holds its most (100 gold, its "lmt"); pressed, it collects (CW_COPY 1)
		// and the city list that follows (harvested now) empties it.
		SendCity(CopyCity.STATE_CAPTURE);
		Transform bar = map.m_CityList.Find("GUICopy_City_0/GUICopy_City_ResourceBar");
		Assert.Equal("100", Label(bar.gameObject, "GUICopy_City_Resource"));
		bar.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(city.cityID, WaitFor(Protocol.CW_COPY, GDCity.OP_HARVEST).Event.getInt(10));
		// hours = 0: harvested now, so the bar is empty.
		SendCity(CopyCity.STATE_CAPTURE, 0);
		Assert.Equal("0", Label(bar.gameObject, "GUICopy_City_Resource"));
		NoErrors();
	}

	[Fact]
	public void StageStoriesShowTheirLinesLetTheBattleGoOnAndEndTheCopy()
	{
		// Copy 2 asked for and let start; its first stage opens with a dialogue of two lines (Copy_2.xml).
		GameData.Copy.GoCopy(2, 0);
		GameData.Copy.RequestCopyPlay();
		Assert.Equal(2, Request(Protocol.CW_COPY, GDCopy.OP_COPY_PLAY).getInt(8));
		NetEvent res = Reply(Protocol.WC_COPY_RES, GDCopy.OP_COPY_PLAY, 1);
		res.putInt(2, 32);
		res.putInt(0, 1);
		Send(res);
		GUIStory story = Story(null);
		Story_Dailogue dialogue = (Story_Dailogue)story.m_StoryList[1];
		// Waits for the first line, then one more frame.
		Pump(() => dialogue.m_DialogueLabel.text != "", 200);
		Pump(() => false, 1);	// the panel, shown with its first line, starts
		GameLevel level = MainProcedure.GetGameLevel();

		// The lines come one click after the other; the battle waits.
		Assert.Equal("The city gate is shut. Send in the soldiers!", dialogue.m_DialogueLabel.text);
		Assert.False(level.IsGameRunning());
		Click(dialogue.m_DialogueBack);
		Assert.Equal("Who dares to come to my city?", dialogue.m_DialogueLabel.text);
		Assert.Equal("UI_ICON_jutuan_wei", dialogue.m_DialogueSpeeker.spriteNameEx);
		Assert.False(level.IsGameRunning());

		// The last click ends the dialogue: its panel goes, the stage's "Game" story starts the battle.
		Click(dialogue.m_DialogueBack);
		Pump(() => false, 2);
		Assert.False(dialogue.gameObject.activeSelf);
		Assert.True(level.IsGameRunning());

		// The stages won go on to the next (GSCopyMission.PlayNextMission); the last opens with its own "Game" story.
		for (int scene = 1; scene < 3; scene++)
		{
			GameData.Mission.CopyMission.PlayNextMission();
			story = Story(story);
			// Waits for a new level instance that is running, not the previous stage's.
			Pump(() => !ReferenceEquals(MainProcedure.GetGameLevel(), level) && MainProcedure.GetGameLevel().IsGameRunning(), 200);
			level = MainProcedure.GetGameLevel();
		}
		Assert.True(level.IsGameRunning());
		// Its city taken, the story ends (Story_FinishCopyMission): the story goes and the copy's score goes out, won.
		level.onBuildDestroy(level.gameObject);
		Assert.True(m_Game.Until(() => m_Game.Got(Protocol.CW_COPY, GDCopy.OP_COPY_SCORE)));
		Assert.False(story.gameObject.activeSelf);
		NetEvent score = Request(Protocol.CW_COPY, GDCopy.OP_COPY_SCORE);
		Assert.Equal(2, score.getInt(32));
		Assert.Equal(1, score.getInt(1));
		NoErrors();
	}

	// The story screen of the next level loaded.
	static GUIStory Story(GUIStory last)
	{
		GUIStory story = null;
		// The search must find a story other than `last`. With a null `last`, any story counts.
		Pump(() => (story = (GUIStory)UnityEngine.Object.FindObjectOfType(typeof(GUIStory))) != null && !ReferenceEquals(story, last), 200);
		return story;
	}

	[Fact]
	public void ScoredStageShowsItsScoreThenItsReport()
	{
		// From the campaign map (screens opened before cleared), copy 1 in copy mode (as GDCopy.GoCopy sets it),
		// entered on the server's answer (scene 400).
		GUISystem.GoBackToMain();
		Map();
		GameData.Invade.battleMode = GDInvade.modeCopy;
		NetEvent play = Reply(Protocol.WC_COPY_RES, GDCopy.OP_COPY_PLAY, 1);
		play.putInt(1, 32);
		play.putInt(0, 1);
		Send(play);
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Copy));
		// The in-battle screen's score form holds the score screen, hidden until the score comes.
		OnBattleInCopy onBattle = (OnBattleInCopy)UnityEngine.Object.FindObjectOfType(typeof(OnBattleInCopy));
		Assert.False(onBattle.m_ScoreForm.activeSelf);

		// The won stage's score (CW_COPY 6): 75 s, the four gains in the reply's order, one item.
		GameData.Mission.CopyMission.SendScoreEvent();
		Request(Protocol.CW_COPY, GDCopy.OP_COPY_SCORE);
		Reply(Protocol.WC_COPY_RES, e =>
		{
			e.putInt(GDCopy.OP_COPY_SCORE, 8);
			e.putInt(1, 32);
			e.putInt(1, 1);
			e.putInt(75, 32);
			e.putString("S");
			foreach (int gain in new int[] { 30, 40, 10, 20 })
				e.putInt(gain, 32);
			e.putInt(1, 3);
			e.putInt(100001, 32);
		});
		// The score screen: the time, all of it left (S); nothing killed or taken, so the total grade is D.
		Assert.True(onBattle.m_ScoreForm.activeSelf);
		GUIBattleScore score = (GUIBattleScore)UnityEngine.Object.FindObjectOfType(typeof(GUIBattleScore));
		// 75 s shows as "01:15".
		Assert.Equal(new[] { "01:15", "0", "0%", "0" }, Shown("/GUIBattleScore/m_ScoreList"));	// its 4 parts, each filled
		Assert.Equal("UI_jiangli_s", score.m_ScoreIcon[0].spriteName);
		Assert.Equal("UI_jiangli_D", score.m_ScoreIcon[3].spriteName);
		// Its parts come one after the other; then its confirm opens the report, in its copy form.
		Pump(() => score.m_Dap.isEnabled, 200);
		Assert.True(score.m_Confirm.activeSelf);
		Click(score.m_Dap);
		GUIBattleReport report = null;
		Pump(() => (report = (GUIBattleReport)UnityEngine.Object.FindObjectOfType(typeof(GUIBattleReport))) != null && report.CopyReport.activeSelf);
		Assert.True(report.CopyReport.activeSelf);
		Assert.False(report.BattleLucky.activeSelf);
		Assert.False(report.BattleReport.activeSelf);

		// The copy report that it holds counts the gains up and shows the grade and the one item.
		GUICopyReport copy = report.CopyReport.GetComponentInChildren<GUICopyReport>();
		// The gains come in reply order 30, 40, 10, 20 and are shown as 10, 20, 30, 40. The wait
		// ends once the last reaches 40.
		Pump(() => copy.m_Gain[3].text == "40", 100);
		Assert.Equal(new[] { "10", "20", "30", "40" }, Shown("/GUICopyReport/m_Gain"));
		Assert.Equal("UI_jiangli_D", copy.m_valucation.spriteName);
		Assert.Equal("[ffffff]" + Dic.get("item_normal_dic_name_100001") + "[-]", copy.m_ItemName[0].text);
		Assert.False(copy.m_item[1].gameObject.activeSelf);
		Pump(() => GameDriver.Screen().Contains("/m_ItemTip_0"), 30);	// then its button, the only one
		// Only the buttons on screen are kept: tip 0 alone.
		Assert.Equal(new[] { "/m_ItemTip_0" }, new[] { "/m_ItemTip_0", "/m_ItemTip_1" }.Where(GameDriver.Screen().Contains));

		// Its return button goes back past the battle to the campaign map.
		Assert.IsNotType<GUICopy>(GUISystem.getCurrentLayer());
		Assert.True(OnScreen(report.CopyReturn));
		Click(report.CopyReturn);
		Pump(() => false, 3);
		Assert.IsType<GUICopy>(GUISystem.getCurrentLayer());
		NoErrors();
	}

	[Fact]
	public void HeroIsSentToBattleAndHisLeadershipChecked()
	{
		// One hero and no leadership; the copy's preparation screen lists him.
		UserInfo(GDUserInfo.IDX_level, 5, GDUserInfo.IDX_leadership, 0, GDUserInfo.IDX_energy, 10);
		SendHero();
		GameData.Copy.GoCopy(1, 0);
		Pump(() => false, 10);
		GUIBattle battle = (GUIBattle)UnityEngine.Object.FindObjectOfType(typeof(GUIBattle));
		HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(7001);

		// A click on his row sends him to battle (CW_TACTIC 7, hero 7001, one); the reply marks him so.
		Click(battle.m_HeroList[0].GetComponent<UIButton>());
		NetEvent req = Request(Protocol.CW_TACTIC, GDInvade.OP_TO_BATTLE);
		Assert.Equal(BaseInfo.TYPE_HERO, req.getInt(2));
		Assert.Equal(7001, req.getInt(32));
		Assert.Equal(1, req.getInt(16));
		Reply(Protocol.WC_TACTIC_RES, e =>
		{
			Ok(e, GDInvade.OP_TO_BATTLE);
			e.putInt(BaseInfo.TYPE_HERO, 2);
			e.putInt(7001, 32);
			e.putInt(HeroInfo.FLAG_BATTLE, 32);
		});
		Assert.True(hero.isInvade());
		// Red, because his cost is over a leadership of 0.
		Assert.Equal("[ff0000]" + hero.getLeaderShip() + "/0", battle.m_CurrentCost.text);

		// His cost is over the leadership: to battle opens the leadership purchase instead.
		Click(battle.m_BattleAction);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GUIBuyLeaderShip)));
		Assert.Null(WaitFor(Protocol.CW_RELATION, ActionFriend.OP_PUSH_HERO, 200));

		// Clicked again, he goes home (CW_TACTIC 8); the reply marks him so.
		Click(battle.m_HeroList[0].GetComponent<UIButton>());
		NetEvent home = Request(Protocol.CW_TACTIC, GDInvade.OP_TO_HOME);
		// The type field is read and dropped, to reach the id.
		home.getInt(2);
		Assert.Equal(7001, home.getInt(32));
		Reply(Protocol.WC_TACTIC_RES, e =>
		{
			Ok(e, GDInvade.OP_TO_HOME);
			e.putInt(BaseInfo.TYPE_HERO, 2);
			e.putInt(7001, 32);
			e.putInt(0, 32);
		});
		Assert.False(hero.isInvade());
		// Green once the cost is back to 0.
		Assert.Equal("[48eb57]0/0", battle.m_CurrentCost.text);
		NoErrors();
	}

	[Fact]
	public void HeroInBattleFiresHisFinalSkillWithEnoughAnger()
	{
		// Attribute index 4 is the hero's HP.
		SendHero(i => i == 4 ? 1000 : 0);	// HP 1000
		GameLevel level = StartStage();
		GUIExSkill exSkill = (GUIExSkill)UnityEngine.Object.FindObjectOfType(typeof(GUIExSkill));

		// The hero thrown in (where ThrowAI's ray hit): his final skill's button comes to the bar.
		level.GenUnit(new RaycastHit { point = new Vector3(20, 0, 0) }, GameData.Unit.GetSelfHeroInfoByID(7001));
		Pump(() => false, 5);
		Transform button = Item(exSkill.m_HeroList, "m_HeroBaseUnit", 0);
		Assert.NotNull(button);

		// Not enough anger (500): nothing. With it: the skill fires, the anger is spent, the button goes, the game slows.
		Click(button.GetComponent<UIButton>());
		Assert.NotNull(Item(exSkill.m_HeroList, "m_HeroBaseUnit", 0));
		GameData.Mission.Now.AngryIncrease(500);
		Click(button.GetComponent<UIButton>());
		Assert.True(GameData.Mission.Now.GetAngryValue() < 500);
		// The final skill slows the game to 0.3 of normal speed.
		Assert.Equal(0.3f, Time.timeScale);
		Pump(() => false, 2);
		Assert.Null(Item(exSkill.m_HeroList, "m_HeroBaseUnit", 0));
		NoErrors();
	}
}
