// The host example: does Unity's part and no more. It sets the settings folder, makes sure Game.cfg points the game
// at the game server stand-in on 127.0.0.1, registers each scene's root objects, gives scenes and prefabs the little
// of their content that the code shows (which Login popups start hidden, the GUI system's layers, a level's formation
// kind and its grid cells, how many buttons and rows a screen holds), loads the first scene ("Login") and
// ticks frames, 30 per second. Being the engine, it is also the screen and
// the pointer: between frames it reads commands on standard input:
//   screen               the active UI: each active UILabel's path and text, each active UIButton's and UIInput's path,
//                        each popup list's choice and items, each UISlider's path and value, each grid cell of the
//                        level, each building of the main city to tap ("house"), each control the last OnGUI pass drew
//                        ("OnGUI/<n>" and its text: developer tools)
//                        (a path is "root/child/..."; "name#2" is the second sibling of that name)
//   click <path>         sends "OnClick" to the object at that path, or, when it holds no collider, to the nearest one
//                        above it that holds one, as NGUI's ray finds (an OnGUI control: a click at its middle)
//   press <path>         sends "OnPress" (down, then up) to it, as NGUI does for a finger on it (a battle's troop rows)
//   drag <from> <to>     the pointer on a level: pressed at the first object's screen point, moved to the second's, let
//                        go (a tap when they are one); `screen` lists the level's cells ("cell") to tap; from a
//                        screen's button: pressed on it, held, moved and dropped on the second (NGUI's OnPress,
//                        OnDrag, OnDrop: a hero card onto a slot, a war soul onto a hero); from a panel's contents
//                        (UIDragPanelContents): its panel dragged by the offset between the two (a list, a page swiped)
//   type <path> <text>   types into the UIInput at that path as keys do (its OnInput): what it holds deleted, the text
//   submit <path>        presses Enter on that UIInput (a new line typed: it submits)
//   choose <path> <item> chooses that item of the popup list at that path, as a tap on it and on the item does
//   slide <path> <value> sets the UISlider at that path to the value (0..1), as a drag of its thumb does
//   key <name>           presses the key (Escape, Home) for one frame
//   scroll <amount>      turns the mouse wheel by the amount for one frame (Input's "Mouse ScrollWheel": the city zooms)
//   platform <msg> [arg] sends the message to MainBehaviour with its string argument, as the phone's platform code does
//                        (onAddictionQueryCallBack, onQuitGame, onEnterLogin)
//   scene <name>         loads the scene, as the Unity editor opens one (the developer tools: Editor_Copy,
//                        Editor_Character)
//   frames <n>           lets n frames pass before the next command
//   (the pointer's commands refuse an object whose colliders are all turned off, as NGUI's ray passes it by; `screen`
//   leaves out such buttons, inputs, lists and sliders)
//   quit                 (also at the end of the input)
//
//   dotnet run --project host -- [httpPort of the stand-in, default 18080 or GAME_SERVER_PORT] [settings folder]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static partial class HostMain
{
	public const float FrameTime = 1f / 30f;
	const string Commands = "screen, click <path>, press <path>, drag <path> <path>, type <path> <text>, submit <path>, choose <path> <item>, "
		+ "slide <path> <value>, key <name>, scroll <amount>, platform <message> [text], scene <name>, frames <n>, quit";

	// scene -> its roots (name, the game's script); each scene also holds MainBehaviour, which the game's
	// MainProcedure prefab would carry (Pro_Base.Start and GameLevel.Start instantiate it in every scene)
	static readonly string[][] s_Scenes = {
		new[] { "Login", "Pro_Login", "Pro_Login" },
		new[] { "Main", "Main", "Pro_Main" },
		new[] { "Level_Tactic", "GameLevel_Tactic", "GameLevel_Tactic" },
		new[] { "Level_OtherTactic", "GameLevel_OtherTactic", "GameLevel_OtherTactic" },
		new[] { "Level_Copy", "GameLevel_Copy", "GameLevel_Copy" },
		new[] { "Level_Invade", "GameLevel_Invade", "GameLevel_Invade" },
		new[] { "Level_Experience", "GameLevel_Experience", "GameLevel_Experience" },
		new[] { "Level_PersonalBoss", "GameLevel_PersonalBoss", "GameLevel_PersonalBoss" },
		new[] { "Level_WorldBoss", "GameLevel_WorldBoss", "GameLevel_WorldBoss" },
		new[] { "Level_Defend", "GameLevel_Defend", "GameLevel_Defend" },
		new[] { "Level_LeagueStrike", "GameLevel_LeagueStrike", "GameLevel_LeagueStrike" },
		new[] { "Level_LeagueTactic", "GameLevel_LeagueTactic", "GameLevel_LeagueTactic" },
		new[] { "Level_LeagueSiege", "GameLevel_LeagueSiege", "GameLevel_LeagueSiege" },
		new[] { "Level_ViewLeagueTactic", "GameLevel_ViewLeagueTactic", "GameLevel_ViewLeagueTactic" },
		new[] { "Editor_Copy", "Editor_Copy", "Editor_Copy" },
		new[] { "Editor_Character", "Editor_Character", "Editor_Character" },
	};

	// what the Login scene holds hidden until the code shows it: the popups and the PC login panel
	static readonly string[] s_LoginHidden = { "_ServerList", "_QuitPanel", "_WaitFightEnd", "_PCLogin", "_LoginMessageBox" };

	public static int Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "18080";
		if (args.Length > 1)
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.GetFullPath(args[1]));
		WriteConfig("http://127.0.0.1:" + int.Parse(port) + "/miletix/worlds.xml");
		System.Console.WriteLine("host: settings in " + Application.persistentDataPath + ", commands: " + Commands);
		RegisterScenes();
		LoadLogin();

		Queue<string> commands = new Queue<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = System.Console.ReadLine()) != null)
				lock (commands)
					commands.Enqueue(line);
			lock (commands)
				commands.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		int wait = 0;
		while (!Engine.QuitRequested)
		{
			DateTime next = DateTime.UtcNow.AddSeconds(FrameTime);
			string command = null;
			if (wait == 0)
				lock (commands)
					command = commands.Count > 0 ? commands.Dequeue() : null;
			if (command != null)
			{
				string[] word = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (word.Length == 0)
					continue;
				if (word[0] == "quit")
					break;
				if (word[0] == "frames" && word.Length > 1)
					wait = int.Parse(word[1]);
				else
					System.Console.Write(Command(word));
				continue;
			}
			Frame();
			if (wait > 0)
				wait--;
			TimeSpan left = next - DateTime.UtcNow;
			if (left > TimeSpan.Zero)
				Thread.Sleep(left);
		}
		return 0;
	}

	// the kind of formation container each level's scene holds (MatrixContainer.matrixType, serialized in the scene)
	static readonly Dictionary<string, MT_TYPE> s_Matrix = new Dictionary<string, MT_TYPE> {
		{ "Pro_Main", MT_TYPE.MT_MAIN }, { "GameLevel_Tactic", MT_TYPE.MT_SELF }, { "GameLevel_Invade", MT_TYPE.MT_OTHER },
		{ "GameLevel_Copy", MT_TYPE.MT_COPY }, { "Editor_Copy", MT_TYPE.MT_COPYEDITOR }, { "GameLevel_Experience", MT_TYPE.MT_EXPERIENCE },
		{ "GameLevel_PersonalBoss", MT_TYPE.MT_PERSONALBOSS }, { "GameLevel_WorldBoss", MT_TYPE.MT_WORLDBOSS },
		{ "GameLevel_OtherTactic", MT_TYPE.MT_OTHERTACTIC }, { "GameLevel_Defend", MT_TYPE.MT_DEFEND },
		{ "GameLevel_LeagueTactic", MT_TYPE.MT_LEAGUETACTIC }, { "GameLevel_ViewLeagueTactic", MT_TYPE.MT_LEAGUETACTICVIEW },
		{ "GameLevel_LeagueStrike", MT_TYPE.MT_LEAGUEINVADE }, { "GameLevel_LeagueSiege", MT_TYPE.MT_LEAGUESIEGE },
	};

	// the formation scenes' (and the copy editor's) grid: the 5 x 5 cells a Tactic row's code marks (TacticInfo.calculateCellType)
	const int TacticGrid = 25;

	// one frame
	public static void Frame()
	{
		Engine.Tick(FrameTime);
	}

	// what a scene holds when it loads: the Login scene its hidden parts; a level its formation kind and its grid
	static void SceneLoaded(string scene)
	{
		if (scene == "Login")
			HideLogin();
		string[] roots = s_Scenes.FirstOrDefault(s => s[0] == scene);
		GameObject root = roots == null ? null : Resolve(roots[1]);
		GameLevel level = root == null ? null : root.GetComponent<GameLevel>();
		MT_TYPE type;
		if (level != null && level.m_MatrixContainer != null && s_Matrix.TryGetValue(roots[2], out type))
			Cells(level, type);
		// the tutorial's screen takes its troop rows (SelectBase) from the level: its OnBattleInExperience
		if (level is GameLevel_Experience)
			Prefab("GUI/GUIExperienceInLevel").GetComponent<GUIExperienceInLevel>().SelectBase = ((GameLevel_Experience)level).m_OnBattle.gameObject;
	}

	// a level's grid cells Matrix_NN, as its scene holds them: box colliders on layer 11, in rows of 5, 2 apart, facing the
	// camera around the point it looks at (the defence's on the ground, its 9 x 11 map 5 apart, as GSDefendMission.m_MapCell
	// numbers it); the camera follows no target (the placeholder's is empty)
	static void Cells(GameLevel level, MT_TYPE type)
	{
		MatrixContainer grid = level.m_MatrixContainer;
		grid.matrixType = type;
		// the formation scene names its container "MatirxContainer" (the guide's Task_8 finds "GameLevel_Tactic/MatirxContainer/Matrix_12")
		if (type == MT_TYPE.MT_SELF)
			grid.name = "MatirxContainer";
		// the camps: the attackers "c0", the defenders "c1"; the level's is the player's side (AtkHeroAi, DefHeroAi: "c0" is one's own)
		level.m_AtkContainer.mCamp = "c0";
		level.m_DefContainer.mCamp = "c1";
		level.mCamp = type == MT_TYPE.MT_DEFEND ? "c1" : "c0";
		if (type == MT_TYPE.MT_MAIN)
			return;
		grid.matrixSize = type == MT_TYPE.MT_SELF || type == MT_TYPE.MT_OTHERTACTIC || type == MT_TYPE.MT_COPYEDITOR
			|| type == MT_TYPE.MT_LEAGUETACTIC || type == MT_TYPE.MT_LEAGUETACTICVIEW ? TacticGrid
			: type == MT_TYPE.MT_DEFEND ? TacticInfo.MaxDefendCellNum : TacticInfo.MaxTacticCellNum;
		CameraMain camera = level.m_Camera.GetComponent<CameraMain>();
		camera.m_Target = null;
		int[,] map = GameData.Mission.DefendMission.m_MapCell;
		for (int i = 0; i < grid.matrixSize; i++)
		{
			Transform cell = grid.transform.Find("Matrix_" + i.ToString("00"));
			cell.position = type == MT_TYPE.MT_DEFEND ? new Vector3(5 * (map[i, 0] - 4), 0, 5 * (map[i, 1] - 5))
				: camera.m_LookAt + camera.transform.rotation * new Vector3(i % 5 * 2 - 4, i / 5 * 2 - 4, 0);
			cell.rotation = type == MT_TYPE.MT_DEFEND ? Quaternion.identity : camera.transform.rotation;
			cell.gameObject.layer = 11;
			cell.gameObject.AddComponent<BoxCollider>().size = type == MT_TYPE.MT_DEFEND ? new Vector3(4, 0.1f, 4) : new Vector3(1.8f, 1.8f, 0.1f);
		}
	}

	// the player's finger on a level: pressed at one object's screen point, moved to another's and let go (a tap when
	// they are one), a frame each
	public static void Drag(GameObject from, GameObject to)
	{
		Camera camera = MainProcedure.GetGameLevel().m_Camera;
		Engine.SetMouse(camera.WorldToScreenPoint(from.transform.position));
		Engine.SetMouseButton(0, true);
		Frame();
		Engine.SetMouse(camera.WorldToScreenPoint(to.transform.position));
		Frame();
		Engine.SetMouseButton(0, false);
		Frame();
	}

	// the player's finger on a screen, as NGUI gives it: pressed on a button and held two thirds of a second (a bag starts
	// dragging after half a second), moved (OnDrag to the pressed one), let go over the other: OnPress false to the pressed
	// one, then OnDrop with it to the one under the finger; a frame after each
	public static void DragOnScreen(GameObject from, GameObject to)
	{
		from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < 20; i++)
			Frame();
		from.SendMessage("OnDrag", (Vector2)(to.transform.position - from.transform.position), SendMessageOptions.DontRequireReceiver);
		Frame();
		from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		Frame();
	}

	// Game.cfg under persistentDataPath: the game reaches the server only through Config_UseServerUrl/Config_ServerUrl
	public static void WriteConfig(string serverUrl)
	{
		string file = Path.Combine(Application.persistentDataPath, "Game.cfg");
		List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
		lines.RemoveAll(l => l.StartsWith("Config_UseServerUrl=") || l.StartsWith("Config_ServerUrl="));
		lines.Add("Config_UseServerUrl=1");
		lines.Add("Config_ServerUrl=" + serverUrl);
		File.WriteAllLines(file, lines);
	}

	// the scenes whose scripts are in the game assembly; the cities the levels load additively (City_<id>) hold a City
	public static void RegisterScenes()
	{
		for (int id = 0; id < 10; id++)
			Engine.AddSceneRoot("City_" + id, "City_" + id, GameType("City"));
		Engine.SceneLoaded = SceneLoaded;
		// the project's script execution order: a level's formation makes its cells before the level starts (the defence's
		// onCreate reads them)
		Engine.ExecutionOrder[GameType("MatrixContainer")] = -1;
		Type main = GameType("MainBehaviour");
		foreach (string[] s in s_Scenes)
		{
			Type level = GameType(s[2]);
			if (level == null)
				continue;
			Engine.AddSceneRoot(s[0], s[1], level);
			if (main != null)
				Engine.AddSceneRoot(s[0], "MainBehaviour", main);
		}
	}

	// the first scene
	public static void LoadLogin()
	{
		ShapePrefabs();
		Engine.LoadScene("Login");
	}

	static void HideLogin()
	{
		GameObject login = Resolve("Pro_Login");
		if (login == null)
			return;
		// the splash states and the resource slider are parts of the splash (Splash(4) hides only _SplashPro)
		Transform splash = login.transform.Find("_SplashPro");
		foreach (Transform t in Children(login.transform).Where(t => t.name.StartsWith("_SplashStates") || t.name == "_ResourceSlider"))
			t.parent = splash;
		foreach (Transform t in Children(login.transform).Where(t => s_LoginHidden.Any(h => t.name.StartsWith(h))))
			t.gameObject.SetActive(false);
	}

	static Transform[] Children(Transform t)
	{
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
	}

	// the prefabs as far as the code shows them: the GUI system's game panel is its "GameCamera" (Task_3 finds
	// "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/..."); its back and base panels sit under a camera
	// of their own, "UICamera", the layer GUISystem hides and shows (BasePanel.transform.parent, getUICamera; the guide
	// tasks find "GUISystem(Clone)/UICamera/BasePanel/GUIHeroList(Clone)"...); the main city's screen
	// holds its hub bar GUIMainBar with GUIMain; a level's story (GUIStory) holds one player per story state, in the
	// order Story_BaseInfo.Gen numbers them
	static void ShapePrefabs()
	{
		Transform gui = Prefab("GUI/Logic/GUISystem");
		Transform camera = gui.Find("UICamera");
		camera.GetComponent<Camera>();
		gui.Find("BackPanel").parent = camera;
		gui.Find("BasePanel").parent = camera;
		gui.Find("GamePanel").name = "GameCamera";
		// the main city's bar: 24 system buttons (one per place SelectGame has), 3 tweens, 3 resources, 2 battle labels; its
		// task notice one row per task it notices (NoticeTasks: 3)
		foreach (string field in new[] { "GUIMain.m_SystemButton:24", "GUIMain.m_HorizonButtons:0", "GUIMain.m_VerticalButtons:0",
			"GUIMain.m_TopRightButtons:0", "GUIMain.m_ButtonTween:3", "GUIMain.m_Resource:3", "GUIMain.m_BattleOpenLabels:2",
			"GUITaskNotice.NoticeActions:3", "GUITaskNotice.NoticeDescs:3" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		GUIMain bar = Prefab("GUI/GUIMainInLevel").Find("GUIMainBar").GetComponent<GUIMain>();
		// its rows and its mail button are system buttons, in the order CheckGUISwich shows them by their GUISwitch: across
		// hero 0, army 2, formations 3, league 8, gacha 5, combine 1, souls 4, resource 6, bag 7; down ranks 10, friends 19;
		// top right mall 13, events 14, rewards 17; the mail 20. Places 9, 11 and 22 are empty (Start skips an empty one)
		bar.m_HorizonButtons = new[] { 0, 2, 3, 8, 5, 1, 4, 6, 7 }.Select(i => bar.m_SystemButton[i]).ToArray();
		bar.m_VerticalButtons = new[] { 10, 19 }.Select(i => bar.m_SystemButton[i]).ToArray();
		bar.m_TopRightButtons = new[] { 13, 14, 17 }.Select(i => bar.m_SystemButton[i]).ToArray();
		UnityEngine.Object.Destroy(bar.m_Mail.gameObject);
		bar.m_Mail = bar.m_SystemButton[20];
		foreach (int i in new[] { 9, 11, 22 })
		{
			UnityEngine.Object.Destroy(bar.m_SystemButton[i].gameObject);
			bar.m_SystemButton[i] = null;
		}
		// the guide tasks find the bar's parts by path: bottom right its extend button, which turns (m_ExtendTween), and the row
		// of its horizontal buttons, each "GUIAffairs_<place>_<system>" with its icon (Task_0 "GUIAffairs_0_Hero", Task_3
		// "GUIAffairs_1_Army/GUIMain_Button_Icon", Task_8 2_Embattle, Task_16 4_Gacha, Task_22 5_Combine, Task_7 7_Resource,
		// Task_10 8_Bag; places 3 and 6, the league and the souls, no guide names); top right the mall's button with its icon
		// (Task_97 "GUIMain_TopRight/GUIMain_Shop/GUIMain_Button_Icon"); bottom left the battle button (Task_1
		// "GUIMain_ButtomLeft/GUIMain_ButtomLeft/GUIMain_Battle"), in the centre the battle choice (Task_1 "GUIMain_SelectBattle")
		Transform corner = bar.transform.Find("GUIMain_ButtomRight");
		UnityEngine.Object.Destroy(bar.m_ExtendTween.gameObject);
		bar.m_ExtendTween = bar.m_Extend.gameObject.AddComponent<TweenRotation>();
		bar.m_Extend.name = "GUIaffairs_Extend";
		bar.m_Extend.transform.parent = corner;
		Transform row = corner.Find("GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
		string[] systems = { "Hero", "Army", "Embattle", "League", "Gacha", "Combine", "Soul", "Resource", "Bag" };
		for (int i = 0; i < bar.m_HorizonButtons.Length; i++)
		{
			bar.m_HorizonButtons[i].name = "GUIAffairs_" + i + "_" + systems[i];
			bar.m_HorizonButtons[i].transform.parent = row;
			bar.m_HorizonButtons[i].transform.Find("GUIMain_Button_Icon").GetComponent<UISprite>();
		}
		Under(bar.transform.Find("GUIMain_TopRight"), bar.m_TopRightButtons);
		bar.m_SystemButton[13].name = "GUIMain_Shop";
		bar.m_SystemButton[13].transform.Find("GUIMain_Button_Icon").GetComponent<UISprite>();
		bar.m_Battle.name = "GUIMain_Battle";
		bar.m_Battle.transform.parent = bar.transform.Find("GUIMain_ButtomLeft/GUIMain_ButtomLeft");
		bar.m_BattleSelect.name = "GUIMain_SelectBattle";
		bar.m_BattleSelect.transform.parent = bar.transform.Find("GUIMain_Center");
		// the battle choice, hidden until the battle button shows it, holds its options, the PVP, campaign and bounty buttons
		// (15, 16, 18: SelectGame; Task_1 "GUIMain_SelectBattle_OP/GUIMain_SelectBattle_PVE"), and its close button; the PVP's
		// and the bounty's "opens at level" label (UI_Limit 31, 33) each on its button
		Under(bar.m_BattleSelect.transform.Find("GUIMain_SelectBattle_OP"), bar.m_SystemButton[15], bar.m_SystemButton[16], bar.m_SystemButton[18]);
		bar.m_SystemButton[16].name = "GUIMain_SelectBattle_PVE";
		Under(bar.m_BattleSelect.transform, bar.m_CloseBattleSelect);
		Under(bar.m_SystemButton[15], bar.m_BattleOpenLabels[0]);
		Under(bar.m_SystemButton[18], bar.m_BattleOpenLabels[1]);
		bar.m_BattleOpenLabels[0].text = "Opens at level " + DBCManager.getDBC("UI_Limit").getRecord(31).get("level").strVal();
		bar.m_BattleOpenLabels[1].text = "Opens at level " + DBCManager.getDBC("UI_Limit").getRecord(33).get("level").strVal();
		bar.m_BattleSelect.SetActive(false);
		// each task row's text sits on its button (a row not shown hides its text)
		GUITaskNotice notice = Prefab("GUI/GUIMainInLevel").Find("GUIMainBar").GetComponent<GUIMain>().m_TaskNotice;
		for (int i = 0; i < notice.NoticeActions.Length; i++)
			notice.NoticeDescs[i].transform.parent = notice.NoticeActions[i].transform;
		// the formation editor's screen holds its bar GUIEmBattle (Task_8 finds ".../GUITacticInLevel(Clone)/GUIEmBattleBar"):
		// 4 rows of a grid cell, the 8 tactics a hero learns, a main and 2 vice tactics, the troop counts of Arm1..Arm4;
		// each tactic's name and attribute sit in a row of their own, the trap list in a panel of its own (the bar hides those)
		foreach (string field in new[] { "GUIEmBattle.m_ArrangeUnits:4", "GUIEmBattle.m_Tactics:8", "GUIEmBattle.m_TacticsName:3",
			"GUIEmBattle.m_TacticsAttribute:3", "GUIEmBattle.m_ArmNumCount:4" })
			Engine.PlaceholderArrayLengths[field.Split(':')[0]] = int.Parse(field.Split(':')[1]);
		Transform emBattleBar = Prefab("GUI/GUITacticInLevel").Find("GUIEmBattleBar");
		GUIEmBattle emBattle = emBattleBar.GetComponent<GUIEmBattle>();
		for (int i = 0; i < emBattle.m_TacticsName.Length; i++)
		{
			emBattle.m_TacticsName[i].transform.parent = emBattleBar.Find("Tactics_" + i);
			emBattle.m_TacticsAttribute[i].transform.parent = emBattleBar.Find("Tactics_" + i);
		}
		emBattle.m_BombContrainer.parent = emBattleBar.Find("BombPanel");
		// the troops' bar holding the troop rows, where the guide (Task_8) hangs its label; the arrange bar (its slide) holding
		// the arrange window, where it hangs its text, and in it the cell's population, where it points; the return button
		emBattle.m_WarriorContainer.parent = emBattleBar.Find("GUIWarriorSelectBar");
		emBattle.m_SliderWindow.name = "GUIWarriorArrangeBar";
		emBattle.m_PopulationLabel.name = "GUIWarriorArrange_Num";
		emBattle.m_PopulationLabel.transform.parent = emBattle.m_SliderWindow.transform.Find("GUIWarriorArrange");
		emBattle.m_Return.name = "GUIEmbattleTactics_Return";
		// the register and first-hero screens hold one icon per Hero_Show row
		Engine.PlaceholderArrayLengths["GUIRegister._RegisterIcons"] = 8;
		Engine.PlaceholderArrayLengths["GUISelectHero._HeroIcons"] = 8;
		foreach (string level in new[] { "GUI/GUIExperienceInLevel", "GUI/GUICopyInLevel" })
		{
			Transform story = Prefab(level).Find("Story");
			story.GetComponent<GUIStory>().m_StoryList = new Story_Base[] { story.Find("Intrada").GetComponent<Story_Intrada>(),
				story.Find("Dailogue").GetComponent<Story_Dailogue>(), story.Find("Game").GetComponent<Story_Game>(),
				story.Find("Animation").GetComponent<Story_Animation>() };
			foreach (Story_Base panel in story.GetComponent<GUIStory>().m_StoryList)
				panel.gameObject.SetActive(false);
		}
		// each area's screens, as their prefabs hold them (one file each)
		ShapeCityScreens();
		ShapeBattleScreens();
		ShapeItemScreens();
		ShapeLeagueScreens();
	}

	static Transform Prefab(string path)
	{
		return ((GameObject)Resources.Load(path, typeof(GameObject))).transform;
	}

	static Type GameType(string name)
	{
		return typeof(UILabel).Assembly.GetType(name);
	}

	// screen, click, type: what it prints
	public static string Command(string[] word)
	{
		if (s_Pointer.Contains(word[0]) && word.Length > 1 && !Touchable(word[1]) || word[0] == "drag" && word.Length > 2 && !Touchable(word[2].Split(' ')[0]))
			return "it takes no pointer (its collider is off, or its panel faded or clips it)\n";
		switch (word[0])
		{
		case "screen":
			return Screen();
		case "click":
			// an OnGUI control (the developer tools): a click at its middle, answered in the next frame's OnGUI pass
			int control;
			Rect[] controls = Engine.GUIRects;
			if (word.Length > 1 && word[1].StartsWith("OnGUI/") && int.TryParse(word[1].Substring(6), out control) && control >= 0 && control < controls.Length)
			{
				Rect place = controls[control];
				Engine.ClickGUI(new Vector2(place.x + place.width / 2, place.y + place.height / 2));
				return "";
			}
			if (word.Length < 2 || Resolve(word[1]) == null)
				return "no such object\n";
			GameObject tapped = Tapped(Resolve(word[1]));
			if (!Touchable(tapped))
				return "it takes no pointer (its collider is off, or its panel faded or clips it)\n";
			tapped.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return "";
		case "press":
			if (word.Length < 2 || Resolve(word[1]) == null)
				return "no such object\n";
			Resolve(word[1]).SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Resolve(word[1]).SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			return "";
		case "drag":
			string[] ends = word.Length < 3 ? new[] { "" } : word[2].Split(' ');
			if (word.Length < 2 || Resolve(word[1]) == null || Resolve(ends[0]) == null)
				return "no such object\n";
			GameObject held = Resolve(word[1]);
			if (held.GetComponents<UIDragPanelContents>().Length > 0)
			{
				// a panel's contents: pressed, moved by the offset between the two objects, let go (NGUI's OnPress, OnDrag,
				// OnPress false, which its UIDragPanelContents hands to its panel), a frame after each
				Vector2 offset = (Vector2)(Resolve(ends[0]).transform.position - held.transform.position);
				held.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				Frame();
				held.SendMessage("OnDrag", offset, SendMessageOptions.DontRequireReceiver);
				Frame();
				held.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				Frame();
			}
			else if (held.GetComponents<UIButton>().Length > 0)
				DragOnScreen(held, Resolve(ends[0]));
			else if (MainProcedure.GetGameLevel() == null)
				return "no such object\n";
			else
				Drag(held, Resolve(ends[0]));
			return "";
		case "type":
		case "submit":
			UIInput[] input = word.Length < 2 || Resolve(word[1]) == null ? new UIInput[0] : Resolve(word[1]).GetComponents<UIInput>();
			if (input.Length == 0)
				return "no such input\n";
			input[0].SendMessage("OnInput", word[0] == "submit" ? "\n" : new string('\b', input[0].text.Length) + (word.Length > 2 ? word[2] : ""),
				SendMessageOptions.RequireReceiver);
			return "";
		case "choose":
			UIPopupList list = word.Length < 3 || Resolve(word[1]) == null ? null : Resolve(word[1]).GetComponents<UIPopupList>().FirstOrDefault();
			if (list == null || !list.items.Contains(word[2]))
				return "no such item\n";
			list.selection = word[2];
			return "";
		case "slide":
			float value;
			UISlider[] slider = word.Length < 3 || Resolve(word[1]) == null ? new UISlider[0] : Resolve(word[1]).GetComponents<UISlider>();
			if (slider.Length == 0 || !float.TryParse(word[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return "no such slider or value\n";
			slider[0].sliderValue = value;
			return "";
		case "key":
			KeyCode key;
			if (word.Length < 2 || !Enum.TryParse(word[1], out key))
				return "no such key\n";
			Engine.SetKey(key, true);
			Frame();
			Engine.SetKey(key, false);
			return "";
		case "scroll":
			float amount;
			if (word.Length < 2 || !float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
				return "no such amount\n";
			Engine.SetAxis("Mouse ScrollWheel", amount);
			Frame();
			Engine.SetAxis("Mouse ScrollWheel", 0f);
			return "";
		case "platform":
			if (word.Length < 2 || Resolve("MainBehaviour") == null)
				return "no such object\n";
			Resolve("MainBehaviour").SendMessage(word[1], word.Length > 2 ? word[2] : "", SendMessageOptions.RequireReceiver);
			return "";
		case "scene":
			if (word.Length < 2 || !s_Scenes.Any(s => s[0] == word[1]))
				return "no such scene\n";
			Engine.LoadScene(word[1]);
			return "";
		}
		return Commands + "\n";
	}

	// the commands of the pointer (a finger on an object)
	static readonly string[] s_Pointer = { "click", "press", "drag", "type", "submit", "choose", "slide" };

	// whether the pointer reaches the object at that path: not when it has colliders and all are turned off (NGUI's ray
	// passes it by) or it lies in a faded panel; one with none, or none there, is left to the command
	static bool Touchable(string path)
	{
		GameObject go = Resolve(path);
		return go == null || Touchable(go);
	}
	static bool Touchable(GameObject go)
	{
		Collider[] colliders = go.GetComponents<Collider>();
		return (colliders.Length == 0 || colliders.Any(c => c.enabled)) && Drawn(go.transform);
	}

	// whether NGUI draws it: not in a panel faded out (alpha 0, as a faded tab) nor outside the view of a panel that clips
	// (clipRange: centre and size in the panel's space; a view slid away), which its ray passes by too
	static bool Drawn(Transform t)
	{
		for (Transform p = t; p != null; p = p.parent)
			foreach (UIPanel panel in p.GetComponents<UIPanel>())
			{
				Vector4 clip = panel.clipRange;
				Vector3 at = panel.PositionOf(t);
				if (panel.alpha <= 0f || p != t && clip.z > 0f && clip.w > 0f && (Mathf.Abs(at.x - clip.x) > clip.z / 2f || Mathf.Abs(at.y - clip.y) > clip.w / 2f))
					return false;
			}
		return true;
	}

	// what a tap on the object reaches: the object, or, when it holds no collider, the nearest one above it that holds one
	// (NGUI's ray hits colliders only: a tap on a mall row's Buy, which the game never wires, is the row's); a button the
	// game wires holds its own in its prefab (a hero row's Rankup, a mail row's Delete)
	static GameObject Tapped(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.GetComponents<Collider>().Length > 0
				|| t.GetComponents<UIButton>().Any(b => b.onClick != null || b.onPress != null || b.onDrag != null || b.onDrop != null))
				return t.gameObject;
		return go;
	}

	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (UILabel l in root.transform.GetComponentsInChildren<UILabel>().Where(x => Drawn(x.transform)))
				sb.Append("label  " + PathOf(l.transform) + "  " + l.text + "\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (UIInput i in root.transform.GetComponentsInChildren<UIInput>().Where(x => Touchable(x.gameObject)))
				sb.Append("input  " + PathOf(i.transform) + "  " + i.text + "\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (UIPopupList p in root.transform.GetComponentsInChildren<UIPopupList>().Where(x => Touchable(x.gameObject)))
				sb.Append("popup  " + PathOf(p.transform) + "  " + p.selection + "  (" + string.Join(" | ", p.items) + ")\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (UIButton b in root.transform.GetComponentsInChildren<UIButton>().Where(x => Touchable(x.gameObject) && Tapped(x.gameObject) == x.gameObject))
				sb.Append("button " + PathOf(b.transform) + "\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (MatrixObject c in root.transform.GetComponentsInChildren<MatrixObject>().Where(c => c.GetComponents<BoxCollider>().Length > 0))
				sb.Append("cell   " + PathOf(c.transform) + "\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (UISlider s in root.transform.GetComponentsInChildren<UISlider>().Where(x => Touchable(x.gameObject)))
				sb.Append("slider " + PathOf(s.transform) + "  " + s.sliderValue + "\n");
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf))
			foreach (MainProOperate p in root.transform.GetComponentsInChildren<MainProOperate>())
				foreach (Transform b in Children(p.transform).Where(b => b.gameObject.activeSelf))
					sb.Append("house  " + PathOf(b) + "\n");
		string[] gui = Engine.GUIText;
		for (int i = 0; i < gui.Length; i++)
			sb.Append("gui    OnGUI/" + i + "  " + gui[i] + "\n");
		return sb.ToString();
	}

	// "root/child/..."; a child named like an earlier sibling gets "#2", "#3"...
	public static string PathOf(Transform t)
	{
		if (t.parent == null)
			return t.name;
		int n = 1;
		for (int c = 0; t.parent.GetChild(c) != t; c++)
			if (t.parent.GetChild(c).name == t.name)
				n++;
		return PathOf(t.parent) + "/" + t.name + (n > 1 ? "#" + n : "");
	}

	// the active object at "root/child/...", without making any
	public static GameObject Resolve(string path)
	{
		string[] part = path.Trim('/').Split('/');
		foreach (GameObject root in Engine.Roots().Where(r => r.activeSelf && r.name == part[0]))
		{
			Transform t = root.transform;
			for (int i = 1; t != null && i < part.Length; i++)
			{
				string[] name = part[i].Split('#');
				int n = name.Length > 1 ? int.Parse(name[1]) : 1;
				Transform next = null;
				for (int c = 0; c < t.childCount && next == null; c++)
					if (t.GetChild(c).name == name[0] && --n == 0)
						next = t.GetChild(c).gameObject.activeSelf ? t.GetChild(c) : null;
				t = next;
			}
			if (t != null)
				return t.gameObject;
		}
		return null;
	}
}
