// Event battle jobs (J36-J38, J42): tower defence, personal boss, world boss, developer tools.
using UnityEngine;
using Xunit;

public class EventBattleJobsTests : BattleJobsTests
{
	[Fact]
	public void PersonalBossIsFoughtWithChosenHeroesAndScored()
	{
		Engine.AddSceneRoot("Level_PersonalBoss", "GameLevel_PersonalBoss", typeof(GameLevel_PersonalBoss));
		SendUserInfo(GDUserInfo.IDX_level, 50);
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
		int boss = m_Server.WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_PLAY).Event.getInt(8);
		NetEvent res = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_PLAY, 1);
		res.putInt(boss, 8);
		Send(res);
		Engine.Run(10, 0.1f);
		Assert.IsType<GameLevel_PersonalBoss>(MainProcedure.GetGameLevel());

		// The won fight's score goes out (CW_ACT_PBOSS 1); a refused score shows its Message.
		GameData.Mission.PersonalBossMission.SetWin(true);
		GameData.Mission.PersonalBossMission.SendScoreEvent();
		GameServerStub.Request score = m_Server.WaitFor(Protocol.CW_ACT_PBOSS, Event_PersonalBoss.OP_SCORE);
		Assert.Equal(boss, score.Event.getInt(8));
		Assert.Equal(1, score.Event.getInt(1));
		NetEvent refused = Reply(Protocol.WC_ACT_PBOSS_RES, Event_PersonalBoss.OP_SCORE, 0);
		refused.putInt(923, 10);
		Send(refused);
		Assert.Equal(923, GameData.Message._MessageID);
	}
}
