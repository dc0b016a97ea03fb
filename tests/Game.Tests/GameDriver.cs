using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine is one world per process: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the real start in one process, as the host does: the game server stand-in on loopback, the settings folder
// (a temp folder with Game.cfg pointing at the stand-in), the scene roots, frames ticked until a condition holds.
// The game keeps its state in statics (GameData, MainProcedure, NetWork), so one server and one folder serve the run.
public class GameDriver : IDisposable
{
	public const float Frame = 1f / 30f;
	/// <summary>
	/// The server is started once at type init, and every driver of the run shares it.
	/// </summary>
	public static readonly GameServerStub Server = StartServer();

	// before any test: the settings folder of the whole run is a temp folder (the game reads it once, in statics)
	[ModuleInitializer]
	internal static void SettingsFolder()
	{
		// This runs before any test code touches the game, whose statics read the folder once. A
		// fresh Guid keeps separate runs apart.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
	}

	static GameServerStub StartServer()
	{
		GameServerStub server = new GameServerStub();
		server.Start();
		HostMain.WriteConfig(server.ServerListUrl);
		GameData.Config.create("Game");		// read again, should an earlier test have made GameData
		return server;
	}

	public readonly int FirstRequest;

	// the Login scene loaded, the server list, notice and resources fetched: the screen ready to sign in
	public GameDriver()
	{
		// Requests made before this driver started are skipped, so each test sees only its own.
		FirstRequest = Server.Requests.Length;
		// The engine is reset and the scenes registered before the login scene is loaded.
		Engine.Reset();
		HostMain.RegisterScenes();
		HostMain.LoadLogin();
		HostMain.Frame();
		Until(() => Find("Pro_Login/_SplashPro") == null);
	}

	public void Dispose()
	{
		// A hook set by one test must not reach the next one, which shares this server.
		Server.LeaveToCaller = null;
		NetWork.onQuitWorld();
		Engine.Reset();
	}

	// ticks frames (letting the network and downloads run) until the condition holds; false after maxFrames
	public bool Until(Func<bool> condition, int maxFrames = 300)
	{
		// The condition is checked before each frame and once more after the last, so it is
		// checked maxFrames + 1 times.
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
				return true;
			HostMain.Frame();
			Thread.Sleep(2);
		}
		return condition();
	}

	public static GameObject Find(string path) { return HostMain.Resolve(path); }
	public static string Screen() { return HostMain.Screen(); }
	public static void Click(string path) { Assert(Command("click", path)); }
	public static void Type(string path, string text) { Assert(Command("type", path, text)); }
	public static void Submit(string path) { Assert(Command("submit", path)); }
	public static void Choose(string path, string item) { Assert(Command("choose", path, item)); }
	public static void Press(string path) { Assert(Command("press", path)); }
	public static void Drag(string from, string to) { Assert(Command("drag", from, to)); }
	public static void Slide(string path, string value) { Assert(Command("slide", path, value)); }
	public static void Key(string key) { Assert(Command("key", key)); }
	public static void Scroll(string amount) { Assert(Command("scroll", amount)); }
	public static void Platform(string message, string text) { Assert(Command("platform", message, text)); }
	public static void Scene(string name) { Assert(Command("scene", name)); }

	// the path of the first object shown whose name is name
	public static string PathOf(string name)
	{
		// Each line has a 7-column kind prefix, then the path, then two spaces. Lines of 7 or
		// fewer characters never match, and First throws when nothing does.
		return Screen().Split('\n').Select(l => l.Length > 7 ? l.Substring(7).Split(new[] { "  " }, StringSplitOptions.None)[0] : "")
			.First(p => p.EndsWith("/" + name));
	}

	// the path of a list row: the button that holds the label reading text
	public static string RowOf(string text)
	{
		string line = Screen().Split('\n').First(l => l.StartsWith("label ") && l.EndsWith("  " + text));
		// Take "label  A/B/C  Gold", which is 18 characters. 18 - 9 - 4 = 5 gives "A/B/C", and the
		// row returned is "A/B".
		string path = line.Substring(7, line.Length - 9 - text.Length);
		return path.Substring(0, path.LastIndexOf('/'));
	}

	static string Command(params string[] word) { return HostMain.Command(word); }
	static void Assert(string printed)
	{
		// The host prints nothing on success. Any text is its failure, and it is thrown with that
		// message.
		if (printed != "")
			throw new InvalidOperationException(printed);
	}

	// types the name and password on the login screen and clicks the login button (GDLogin.Login waits SIGNOP_TIME)
	public void SignIn(string name, string password)
	{
		Engine.Tick(GDLogin.SIGNOP_TIME + Frame);	// GDLogin.Login takes no sign-in within SIGNOP_TIME of the last sign-in or out
		GameData.Login.mUID = -1;		// as at the start: the game's state outlives a test in this process
		Type("Pro_Login/_PCAccount", name);
		Type("Pro_Login/_PCPassword", password);
		Click("Pro_Login/_Login");
	}

	// the requests the stand-in got since this driver started
	public GameServerStub.Request[] Requests()
	{
		return Server.Requests.Skip(FirstRequest).ToArray();
	}

	public bool Got(Protocol protocol, int op = -1)
	{
		// A negative op matches every op of the protocol.
		return Requests().Any(r => r.Protocol == protocol && (op < 0 || r.Op == op));
	}

	public static string NewName()
	{
		return "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
	}
}
