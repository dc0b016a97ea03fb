// Event battle jobs (J36-J38, J42): tower defence, personal boss, world boss, developer tools.
using UnityEngine;
using Xunit;

public class EventBattleJobsTests : BattleJobsTests
{
	[Fact]
	public void PersonalBossIsFoughtWithChosenHeroesAndScored()
	{
		UserInfo(GDUserInfo.IDX_level, 50);
		// The events screen's personal boss tab, opened as GUIEvent.ChangeEvent does; the first boss's start button.
		GUIEvent_PersonalBoss bosses = Screen<GUIEvent_PersonalBoss>();
		bosses.gameObject.SetActive(true);
		bosses.Open();
		UIButton start = Item(bosses.m_AlphaList.transform, bosses.m_BossTemplate.name, 0).FindChild("PersonalBoss_StartBattle").GetComponent<UIButton>();

		// No hero to choose: Message 62, nothing leaves.
		Click(start);
		GUIEvent_HeroSelector selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Click(selector.m_StartBattle);
		Assert.Equal(62, GameData.Message._MessageID);

		// With a hero chosen, the boss starts (CW_ACT_PBOSS 0) and its reply enters scene 800.
		SendHero();
		Click(selector.m_Close);
		Pump(() => false, 2);
		Click(start);
		selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Click(selector.m_List.FindChild("HeroSelector_List_0").GetComponent<UIButton>());
		Click(selector.m_StartBattle);
		int boss = WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_PLAY).Event.getInt(8);
		NetEvent res = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_PLAY, 1);
		res.putInt(boss, 8);
		Send(res);
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_PersonalBoss>(MainProcedure.GetGameLevel());

		// The won fight's score goes out (CW_ACT_PBOSS 1); a refused score shows its Message.
		GameData.Mission.PersonalBossMission.SetWin(true);
		GameData.Mission.PersonalBossMission.SendScoreEvent();
		GameServerStub.Request score = WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_SCORE);
		Assert.Equal(boss, score.Event.getInt(8));
		Assert.Equal(1, score.Event.getInt(1));
		NetEvent refused = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_SCORE, 0);
		refused.putInt(923, 10);
		Send(refused);
		Assert.Equal(923, GameData.Message._MessageID);
	}

	[Fact]
	public void WorldBossRankIsListedAndTheBossIsFoughtAndScored()
	{
		UserInfo(GDUserInfo.IDX_level, 50);
		SendHero();
		GUIEvent_WorldBoss boss = Screen<GUIEvent_WorldBoss>();
		boss.gameObject.SetActive(true);
		boss.Open();

		// The ranking: its first page (CW_ACT_WBOSS 0, ranks 0..10).
		Click(boss.m_ShowRank);
		GameServerStub.Request rank = WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_LIST);
		Assert.Equal(10, rank.Event.getInt(8) + rank.Event.getInt(8));
		NetEvent list = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_LIST, 1);
		list.putInt(0, 8);
		list.putInt(2, 8);
		list.putString("Liubei");
		list.putInt(900, 32);
		list.putString("Caocao");
		list.putInt(800, 32);
		Send(list);
		Assert.Equal(2, GameData.Event.WorldBoss.rankList[1].rank);

		// Start as the tab confirms it (its three boss slots are more than a placeholder holds), choose a hero:
		// CW_ACT_WBOSS 2; the reply enters scene 900.
		GameData.Event.OpenHeroSelector(1, 0, 5, GameData.Event.WorldBoss.selectedHeros);
		Pump(() => false, 2);
		GUIEvent_HeroSelector selector = (GUIEvent_HeroSelector)Object.FindObjectOfType(typeof(GUIEvent_HeroSelector));
		Click(selector.m_List.FindChild("HeroSelector_List_0").GetComponent<UIButton>());
		Click(selector.m_StartBattle);
		Assert.NotNull(WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_PLAY));
		NetEvent start = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_PLAY, 1);
		start.putInt(0, 8);
		start.putInt(1000, 32);
		start.putInt(800, 32);
		Send(start);
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_WorldBoss>(MainProcedure.GetGameLevel());

		// The damage goes out (CW_ACT_WBOSS 3); the reply gives the player's rank.
		GameData.Mission.WorldBossMission.SendScoreEvent();
		Assert.NotNull(WaitFor(Protocol.CW_ACT_WBOSS, Event_WorldBoss.OP_SCORE));
		NetEvent score = Reply(Protocol.WC_ACT_WBOSS_RES, Event_WorldBoss.OP_SCORE, 1);
		score.putInt(5, 8);
		Send(score);
		Assert.Equal(5, GameData.Event.WorldBoss.myRank);
	}

	[Fact]
	public void DefenceBeginGiveUpAndFastPassRepliesReachTheirHandlers()
	{
		GUIEventDefend defend = Screen<GUIEventDefend>();
		UIButton[] buttons = { defend.m_BeginDefend, defend.m_GiveUp, defend.m_Rush };
		int[] ops = { GDDefend.OP_START, GDDefend.OP_END, GDDefend.OP_FAST_PASS };
		int[] messages = { 923, 60, 62 };
		for (int i = 0; i < ops.Length; i++)
		{
			// Each refused reply (CW_ACT_TOWER op -> WC_ACT_TOWER_RES same op) shows the server's Message.
			Click(buttons[i]);
			Assert.NotNull(WaitFor(Protocol.CW_ACT_TOWER, ops[i]));
			NetEvent res = Reply(Protocol.WC_ACT_TOWER_RES, ops[i], 0);
			res.putInt(messages[i], 10);
			Send(res);
			Assert.Equal(messages[i], GameData.Message._MessageID);
		}
	}

	[Fact]
	public void CopyEditorChangesACopyAndSavesItUnderTheSettingsFolder()
	{
		// What Editor_Copy's load, add-unit and save buttons do: a unit of the copy's list put in a new cell of scene 0.
		Assert.True(GameData.Copy.loadCopy(1));
		GameData.Copy.addInfoToXml(0, 60, 0);
		GameData.Copy.saveXml();
		string saved = System.IO.File.ReadAllText(Application.persistentDataPath + "/Resources/" + GameData.Copy.GetCode() + ".txt");
		Assert.Contains("<Cell id=\"60\">", saved.Replace(" />", "/>"));
	}
}
