// Battle core: AIObject (targets by the AI's type table, death) and GSMission (result of a copy battle).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a reset engine, no mission and no main procedure. Dispose then reloads the
/// Unit table, because these tests add rows to it.
/// </summary>
public class BattleTests : System.IDisposable
{
	CharacterContainer m_Atk;
	CharacterContainer m_Def;

	public BattleTests()
	{
		// The reset comes first so that no scene root or level from an earlier test is left when
		// this test's containers are made.
		Engine.Reset();
		GameData.Mission.Now = null;
		MainProcedure.singleton = null;
		// A null skill system means units made before a later Skill.reset carry no skills.
		Skill.reset(null, Skill.s_SkillConfig);
		// The model must be in ModelHash before any unit is made. Otherwise GeneratorAI would have
		// to wait for a load.
		ModelLoaded();
		m_Atk = new GameObject("Atk").AddComponent<CharacterContainer>();
		m_Def = new GameObject("Def").AddComponent<CharacterContainer>();
		AIObject.reset(m_Atk, m_Def);
	}

	// the units these tests add go again (the army's research lists every unit of the table)
	public void Dispose()
	{
		// Dropped from the hash and loaded again from its file, so the rows added by AddRow are
		// gone for the next test.
		DBCManager.getSingleton().mDBCHash.Remove("Unit");
		DBCManager.getSingleton().load("Unit", "Config/public/World/unit");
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
		// The key is the table's first column. copyOf must name an existing row.
		DBCRecord rec = table.getRecord((string)table.mName[0], copyOf);
		string[] cells = new string[table.mName.Count];
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i] = rec.get((string)table.mName[i]).strVal();
			// changes are column/value pairs, so their count must be even. A column that is not in
			// the table changes nothing. If a column is named twice, the later value wins.
			for (int j = 0; j < changes.Length; j += 2)
			{
				if (changes[j] == (string)table.mName[i])
					cells[i] = changes[j + 1];
			}
		}
		// The record is written tab-joined, in the table's column order.
		table.addRecord(string.Join("\t", cells));
	}

	// An arm unit (Unit table) of the given arm type, whose AI (AI table, id (id+200000)*100+level) is the given class.
	static BaseInfo Arm(int id, int armType, string aiClass)
	{
		AddRow("Unit", "101", "id", id.ToString(), "type", armType.ToString());
		// For id 901 the AI row id is (901 + 200000) * 100 + 1 = 20090101. The copied row 20010101
		// is unit 101 at level 1. AtkRadius 10 sets the reach these tests rely on.
		AddRow("AI", "20010101", "id", ((id + 200000) * 100 + 1).ToString(), "AtkType", aiClass, "DefType", aiClass, "AtkRadius", "10");
		return BaseInfo.Gen(BaseInfo.TYPE_ARM, id, 1);
	}

	// Copy 1 entered as GDCopy.ResCopyPlay does (loadCopy, StartMission -> scene 400), its formation set, its battle started.
	static GameLevel StartCopy(GSCopyMission mission)
	{
		Engine.AddSceneRoot("Level_Copy", "GameLevel_Copy", typeof(GameLevel_Copy));
		Assert.True(GameData.Copy.loadCopy(1));
		mission.StartMission();
		// Ten ticks of 0.1 s, so that the copy scene has loaded before its level is read.
		Engine.Run(10, 0.1f);
		GameLevel level = MainProcedure.GetGameLevel();
		Assert.IsType<GameLevel_Copy>(level);
		// What the level's MatrixLoader does with the scene's copy formation: the stage's tactic, the mission's path grid.
		level.m_MatrixContainer.matrixType = MT_TYPE.MT_COPY;
		level.m_MatrixContainer.changeTactic(0);
		level.StartGame();

		return level;
	}

	AIObject Gen(CharacterContainer c, BaseInfo info, float x)
	{
		AIObject ai = null;
		// GeneratorAI hands the object to a callback. The non-null check shows the callback ran
		// before the call returned, which needs the loaded model.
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
		// x = 30 is beyond the archer's AtkRadius of 10. The near soldier at x = 3 is within it.
		Gen(m_Def, soldier, 30);
		Assert.IsType<AI_0013>(archer);

		// AI_0013 ranks a defending soldier (0) before a bunker (5), though the bunker is nearer; the far soldier is out of reach.
		Assert.Same(near, archer.findNextTarget());

		// The soldier dies: it no longer counts, the bunker is next.
		near.getAtt().HP = 0;
		// HP is set to 0 first, so this hit is the one that brings the death.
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
		// Waits at most 10 × 50 ms for the stub to see the first request, pumping the network each
		// round.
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
		// getWin holds while the battle runs. It turns false only once the copy is lost.
		Assert.True(mission.getWin());

		// Nothing more to send and nobody left: the copy is lost, and 3 seconds later its score goes out.
		level.endDispatch(true);
		// 40 ticks of 0.1 s is 4 s, which covers the 3 s before the score is sent.
		Engine.Run(40, 0.1f);
		Assert.False(level.IsGameRunning());
		Assert.False(mission.getWin());

		NetEvent score = server.WaitFor(Protocol.CW_COPY, 6).Event;
		Assert.Equal(GameData.Copy.GetCopyID(), score.getInt(32));
		// The score is read in the order it was written: the copy id in 32 bits, then the win flag
		// in 1 bit.
		Assert.Equal(0, score.getInt(1));
		NetWork.onQuitWorld();
		server.Stop();
	}

	[Fact]
	public void ThrownSoldierBeatsTheDefenderAndTakesTheCity()
	{
		GSCopyMission mission = GameData.Mission.CopyMission;
		GameLevel level = StartCopy(mission);
		ModelLoaded();
		// The units' skill: Skill_0002 (action 1, fires after 0.5 s) with impact Impact_0039 (40 physical damage at once).
		AddRow("Skill_Level", "2", "id", "902", "param0", "1", "param1", "0.5", "param2", "903");
		AddRow("Impact_Level", "3", "id", "903", "classId", "Impact_0039", "isBuff", "1", "param0", "-40", "param1", "0",
			"param2", "0.1", "param3", "0", "param4", "1", "param5", "0", "param6", "0", "param7", "-1");
		SkillSystem skills = Skill.s_SkillSystem;
		// (the AI table has no defaultSkill_0 column yet, which BaseInfo.GetDefaultSkill(0) reads: skills come after)
		Skill.reset(null, Skill.s_SkillConfig);

		// The city stands in the formation's city cell; a defender before it; a soldier is thrown in further on.
		AddRow("AI", "40000100", "id", "40000900", "DefType", "AI_0040");
		TacticCell cityCell = new TacticCell(0);
		cityCell.upDateUnit(0, BaseInfo.Gen(BaseInfo.TYPE_CITY, 9, 1), 1);
		level.m_MatrixContainer.getMatrixCity().RefreshMatrix(cityCell);
		AIObject defender = Gen(level.m_DefContainer, Arm(908, (int)ArmType.eArmATK, "AI_0002"), 8);
		level.GenUnit(new RaycastHit { point = new Vector3(12, 0, 0) }, Arm(909, (int)ArmType.eArmATK, "AI_0001"));
		AIObject soldier = ((GameObject)level.m_AtkContainer.findObject(new Vector2(12, 0), 1)[0]).GetComponent<AIObject>();
		// The skill system saved at 156 comes back only after both units are made. addSkill is
		// then called by hand.
		Skill.reset(skills, Skill.s_SkillConfig);
		soldier.addSkill(902, 1);
		defender.addSkill(902, 1);

		// It walks up, beats the defender (who dies and leaves the field), goes on to the city and takes it: the stage is won.
		Engine.Run(100, 0.1f);
		Assert.True(defender.getDeath());
		// Unity's == reports a destroyed object as null, so this shows the defender left the
		// field.
		Assert.True(defender == null);
		Assert.False(soldier.getDeath());
		Assert.False(level.IsGameRunning());
		Assert.True(mission.getWin());
		Assert.Equal(2, mission.getKillPopu());
	}

	// A formation: the city at (0,0), cells 5 apart in rows z -20..20 and columns x 0..20; one bunker in each cell of column x=5.
	MatrixContainer WalledCity(BaseInfo bunker)
	{
		GameObject root = new GameObject("MatrixContainer");
		MatrixContainer container = root.AddComponent<MatrixContainer>();
		container.matrixSize = 44;
		new GameObject("MatrixCity").AddComponent<Renderer>().transform.parent = root.transform;
		for (int i = 0; i < container.matrixSize; i++)
		{
			GameObject cell = new GameObject("Matrix_" + i.ToString("00"));
			cell.transform.parent = root.transform;
			// For i < 36 the cell is at x = 5 + 5 * (i / 9), z = -20 + 5 * (i % 9). For example, i
			// = 4 gives (5, 0, 0). Cells 36..39 are at x = 0, z = -20..-5, and cells 40..43 at x =
			// 0, z = 5..20. The city's own spot is skipped.
			cell.transform.position = i < 36 ? new Vector3(5 + 5 * (i / 9), 0, -20 + 5 * (i % 9)) : new Vector3(0, 0, i < 40 ? 5 * (i - 40) : 5 * (i - 39));
			cell.AddComponent<Renderer>();
		}
		foreach (Transform t in root.transform)
			t.gameObject.AddComponent<MatrixObject>();
		Engine.Tick(0.1f);
		// Set before RefreshMatrix, so the bunkers made by the cells belong to the defending
		// container.
		MatrixObject.s_MatrixContainer = m_Def;
		// Cells 0..8 are the column x = 5, a wall from z = -20 to z = 20.
		for (int i = 0; i < 9; i++)
		{
			TacticCell cell = new TacticCell(0);
			cell.upDateUnit(0, bunker, 1);
			container.getMatrixObject(i).RefreshMatrix(cell);
		}
		return container;
	}

	[Fact]
	public void AttackerWhoseWayIsWalledOffTakesTheBunkerInItsWay()
	{
		MatrixContainer container = WalledCity(Arm(905, (int)ArmType.Type_Pre, "DefNormalAi"));
		GSCopyMission mission = GameData.Mission.CopyMission;
		Assert.True(GameData.Copy.loadCopy(1));
		mission.StartMission();
		mission.onMissionStart(container);
		AIObject city = Gen(m_Def, Arm(906, (int)ArmType.eArmATK, "DefNormalAi"), 0);
		AIObject soldier = Gen(m_Atk, Arm(907, (int)ArmType.eArmATK, "AtkNormalAi"), 20);

		// The bunker on the straight way (x=5, z=0) stands between the soldier and the city.
		Assert.Same(container.getMatrixObject(4).getAI(0), soldier.GetHinder(city));

		// The bunker at the wall's end falls: there is a way round, the city itself is the target.
		AIObject end = container.getMatrixObject(8).getAI(0);
		end.getAtt().HP = 0;
		end.onBeHit(soldier);
		Assert.Same(city, soldier.GetHinder(city));
	}

	// From the start: a registered account in the main city, then the server's answer to the copy request.
	static GameDriver InMainCity()
	{
		GameDriver game = new GameDriver();
		string name = GameDriver.NewName();
		game.SignIn(name, "pw");
		Assert.True(game.Until(() => GameData.Login.mUID > 0));
		GameData.UserInfo.RequestRegisterUser(name, 0);
		GameData.UserInfo.RequestSelectHero(1);
		Assert.True(game.Until(() => Application.loadedLevelName == "Main" && GameObject.Find("Main") != null));
		return game;
	}

	// Ticks until the battle ends; each time a level (re)loads and runs, the attackers are thrown in.
	static List<GameLevel> PlayUntil(GameDriver game, System.Func<bool> end, System.Action<GameLevel> attack)
	{
		List<GameLevel> played = new List<GameLevel>();
		Assert.True(game.Until(() =>
		{
			GameLevel level = MainProcedure.GetGameLevel();
			// A level is attacked once per instance. Each stage loads a new level, so each is
			// attacked again.
			if (level != null && level.IsGameRunning() && !played.Contains(level))
			{
				played.Add(level);
				attack(level);
			}
			return end();
		}, 9000), string.Join("\n", Engine.Errors.Skip(Engine.Errors.Count - 20).Distinct().Take(4)));
		return played;
	}

	[Fact]
	public void CopyStagePlaysFromTheServersAnswerToItsScore()
	{
		using (GameDriver game = InMainCity())
		{
			NetEvent play = new NetEvent(Protocol.WC_COPY_RES);
			// The fields go in the order and widths the client reads them. Copy 1 is the id that
			// the score is checked against below.
			play.putInt(4, 8);
			play.putInt(1, 1);
			play.putInt(1, 32);
			play.putInt(0, 1);		// no support hero
			play.flip();
			GameDriver.Server.Send(play);
			GSCopyMission mission = GameData.Mission.CopyMission;

			// In each of the copy's three stages eight soldiers are thrown in; they beat its defenders and take the city.
			List<GameLevel> stages = PlayUntil(game, () => game.Got(Protocol.CW_COPY, 6), delegate(GameLevel level)
			{
				for (int i = 0; i < 8; i++)
					level.GenUnit(new RaycastHit { point = new Vector3(20, 0, i) }, BaseInfo.Gen(BaseInfo.TYPE_ARM, 101 + i % 2, 1));
				// Once dispatch has ended, the stage is lost as soon as no attacker is left.
				level.endDispatch(true);
			});
			Assert.Equal(3, stages.Count);
			Assert.True(mission.getWin());
			NetEvent score = game.Requests().Last(r => r.Protocol == Protocol.CW_COPY && r.Op == 6).Event;
			Assert.Equal(1, score.getInt(32));
			// The flag sent must match the mission's own result, whichever it is.
			Assert.Equal(mission.getWin() ? 1 : 0, score.getInt(1));
		}
	}

	[Fact]
	public void TutorialBattleOfANewAccountRunsToItsEnd()
	{
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(GameDriver.NewName(), "pw");
			// One stage (Copy_1000.xml): its six troops pressed and thrown on a cell of the player's side; when the city falls
			// or the last troop dies, its story "Game" ends with Story_Register, the register screen.
			List<GameLevel> stages = PlayUntil(game, () => GameObject.Find("GUIRegister(Clone)") != null, delegate(GameLevel level)
			{
				for (int i = 0; i < 6; i++)
				{
					GameDriver.Press(GameDriver.PathOf("m_WarriorBase(Clone)"));
					// A drag that starts and ends on the same cell is a tap on it.
					GameDriver.Drag(GameDriver.PathOf("Matrix_27"), GameDriver.PathOf("Matrix_27"));
				}
			});
			Assert.IsType<GameLevel_Experience>(Assert.Single(stages));
			Assert.Empty(Engine.Errors);
		}
	}
}
