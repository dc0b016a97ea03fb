// Battle core: AIObject (targets by the AI's type table, death) and GSMission (result of a copy battle).
using UnityEngine;
using Xunit;

public class BattleTests
{
	CharacterContainer m_Atk;
	CharacterContainer m_Def;

	public BattleTests()
	{
		Engine.Reset();
		GameData.Mission.Now = null;
		MainProcedure.singleton = null;
		Skill.reset(null, Skill.s_SkillConfig);
		ModelLoaded();
		m_Atk = new GameObject("Atk").AddComponent<CharacterContainer>();
		m_Def = new GameObject("Def").AddComponent<CharacterContainer>();
		AIObject.reset(m_Atk, m_Def);
	}

	// The model is already loaded (the game's own model cache), so units are made at once.
	static void ModelLoaded()
	{
		GameObject model = new GameObject("Model_1");
		model.AddComponent<Animation>();
		model.AddComponent<CharacterController>();
		model.SetActive(false);
		CharacterContainer.ModelHash[1] = model;
	}

	// A table row copied from another one, with some columns changed (name, value, ...).
	static void AddRow(string dbc, string copyOf, params string[] changes)
	{
		DBCItem table = DBCManager.getDBC(dbc);
		DBCRecord rec = table.getRecord((string)table.mName[0], copyOf);
		string[] cells = new string[table.mName.Count];
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i] = rec.get((string)table.mName[i]).strVal();
			for (int j = 0; j < changes.Length; j += 2)
			{
				if (changes[j] == (string)table.mName[i])
					cells[i] = changes[j + 1];
			}
		}
		table.addRecord(string.Join("\t", cells));
	}

	// An arm unit (Unit table) of the given arm type, whose AI (AI table, id (id+200000)*100+level) is the given class.
	static BaseInfo Arm(int id, int armType, string aiClass)
	{
		AddRow("Unit", "101", "id", id.ToString(), "type", armType.ToString());
		AddRow("AI", "20010101", "id", ((id + 200000) * 100 + 1).ToString(), "AtkType", aiClass, "DefType", aiClass, "AtkRadius", "10");
		return BaseInfo.Gen(BaseInfo.TYPE_ARM, id, 1);
	}

	// Copy 1 entered as GDCopy.ResCopyPlay does (loadCopy, StartMission -> scene 400), its battle started.
	static GameLevel StartCopy(GSCopyMission mission)
	{
		Engine.AddSceneRoot("Level_Copy", "GameLevel_Copy", typeof(GameLevel_Copy));
		// The rows that the copy's hero needs (AttType ids 0..38, Train tids 0..34), where the tables lack them.
		for (int i = 0; i < HeroInfo.MaxAttributeNum; i++)
		{
			if (DBCManager.getDBC("AttType").getRecord("id", i.ToString()) == null)
				AddRow("AttType", "1", "id", i.ToString());
		}
		for (int i = 0; i < HeroInfo.MaxTrainNum; i++)
		{
			if (DBCManager.getDBC("Train").getRecord("tid", i.ToString()) == null)
				AddRow("Train", "0", "tid", i.ToString());
		}
		Assert.True(GameData.Copy.loadCopy(1));
		mission.StartMission();
		Engine.Run(10, 0.1f);
		GameLevel level = MainProcedure.GetGameLevel();
		Assert.IsType<GameLevel_Copy>(level);
		level.StartGame();

		return level;
	}

	AIObject Gen(CharacterContainer c, BaseInfo info, float x)
	{
		AIObject ai = null;
		AIObject.GeneratorAI(c, info, new Vector2(x, 0), delegate(GameObject obj) { ai = obj.GetComponent<AIObject>(); });
		Assert.NotNull(ai);
		return ai;
	}

	[Fact]
	public void AttackerChoosesItsTargetByItsTypeTable()
	{
		AIObject archer = Gen(m_Atk, Arm(901, (int)ArmType.eArmATK, "AI_0013"), 0);
		AIObject bunker = Gen(m_Def, Arm(902, (int)ArmType.Type_Pre, "DefNormalAi"), 1);
		BaseInfo soldier = Arm(903, (int)ArmType.eArmATK, "DefNormalAi");
		AIObject near = Gen(m_Def, soldier, 3);
		Gen(m_Def, soldier, 30);
		Assert.IsType<AI_0013>(archer);

		// AI_0013 ranks a defending soldier (0) before a bunker (5), though the bunker is nearer; the far soldier is out of reach.
		Assert.Same(near, archer.findNextTarget());

		// The soldier dies: it no longer counts, the bunker is next.
		near.getAtt().HP = 0;
		near.onBeHit(archer);
		Assert.True(near.getDeath());
		Assert.Same(bunker, archer.findNextTarget());
	}

	[Fact]
	public void CopyBattleIsLostWhenNoAttackersAreLeftAndTheScoreSaysSo()
	{
		GameServerStub server = new GameServerStub();
		server.Start();
		NetWork.World_Conect("127.0.0.1", server.TcpPort);
		for (int i = 0; i < 10 && server.Requests.Length == 0; i++)
		{
			System.Threading.Thread.Sleep(50);
			NetWork.onTick();
		}
		GSCopyMission mission = GameData.Mission.CopyMission;
		GameLevel level = StartCopy(mission);

		// No attackers on the field, but more may still be sent: the battle goes on.
		Engine.Run(5, 0.1f);
		Assert.True(level.IsGameRunning());
		Assert.True(mission.getWin());

		// Nothing more to send and nobody left: the copy is lost, and 3 seconds later its score goes out.
		level.endDispatch(true);
		Engine.Run(40, 0.1f);
		Assert.False(level.IsGameRunning());
		Assert.False(mission.getWin());

		NetEvent score = server.WaitFor(Protocol.CW_COPY, 6).Event;
		Assert.Equal(GameData.Copy.GetCopyID(), score.getInt(32));
		Assert.Equal(0, score.getInt(1));
		NetWork.onQuitWorld();
		server.Stop();
	}

	[Fact]
	public void CopyStageIsWonWhenTheCityFalls()
	{
		GSCopyMission mission = GameData.Mission.CopyMission;
		GameLevel level = StartCopy(mission);
		ModelLoaded();
		// No skills: the AI table has no defaultSkill_0 column yet (BaseInfo.GetDefaultSkill(0) reads it).
		Skill.reset(null, Skill.s_SkillConfig);
		AddRow("AI", "40000100", "id", "40000900", "DefType", "AI_0040");
		AIObject city = Gen(level.m_DefContainer, BaseInfo.Gen(BaseInfo.TYPE_CITY, 9, 1), 0);

		city.getAtt().HP = 0;
		city.onBeHit(city);
		Assert.False(level.IsGameRunning());
		Assert.True(mission.getWin());
		Assert.True(mission.getDestroyRate() > 0);
	}
}
