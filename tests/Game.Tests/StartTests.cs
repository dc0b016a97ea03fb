/*
 * Each test walks the game's start as a player would and checks the result both on screen and in
 * the requests the server recorded. Every test in StartTests opens its own GameDriver in a using
 * block, which boots the game to the login screen and is disposed before the next test. The test
 * then clicks, types or signs in, and polls with Until, because replies and scene loads arrive
 * over later frames. Assertions read GameData state, Message IDs and the server's requests (Got,
 * Requests). SecondSignInTests instead inherits an account that is already signed in, through
 * m_Game.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J01-J07: the start as a player goes through it (the login screen, clicks, typing), through the game's own classes,
// against the game server stand-in on loopback.
public class StartTests
{
	/// <summary>
	/// Checks both the scene name and the Main object, so a test waiting on it passes only when the
	/// scene is loaded and its root object exists.
	/// </summary>
	static bool InMain()
	{
		return Application.loadedLevelName == "Main" && GameObject.Find("Main") != null;
	}

	[Fact]
	public void J01_BootShowsTheRecommendedWorldOfTheServerList()
	{
		using (GameDriver game = new GameDriver())
		{
			Assert.Equal("Local 1", GameDriver.Find("Pro_Login/_SelectedWorldName").GetComponent<UILabel>().text);
			Assert.Equal(2, GameData.Login.getWorldSize());
			Assert.StartsWith("Welcome", GameData.Login.getAnnounce());
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Res", "Config.data")));
		}
	}

	[Fact]
	public void J01_ABundleMissingFromTheDeviceIsFetchedAgainAndTheStartGoesOn()
	{
		// A first boot that is disposed at once, so the bundles and their recorded versions are
		// already on the device before one of them is deleted.
		new GameDriver().Dispose();
		string bundle = Path.Combine(Application.persistentDataPath, "Res", "ui_icon_1.data");
		File.Delete(bundle);	// its version is still recorded: the start loads it from the device, fails, fetches it
		// The field is private and static, so reflection is the only way to clear it; without this
		// the second boot would skip the resource check.
		typeof(Pro_Login).GetField("_IsResDownLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);	// as a new process
		using (GameDriver game = new GameDriver())
		{
			Assert.Null(GameDriver.Find("Pro_Login/_SplashPro"));
			Assert.True(File.Exists(bundle));
		}
	}

	[Fact]
	public void J02_ChosenWorldIsKeptAndAWorldInMaintenanceIsRefused()
	{
		using (GameDriver game = new GameDriver())
		{
			GameDriver.Click("Pro_Login/_OpenWorldList");
			// The world list fills in over frames, so the test waits until the Local 2 row is
			// drawn before clicking it.
			Assert.True(game.Until(() => GameDriver.Screen().Contains("  Local 2\n")));
			GameDriver.Click(GameDriver.RowOf("Local 2"));
			Assert.Equal("Local 2", GameDriver.Find("Pro_Login/_SelectedWorldName").GetComponent<UILabel>().text);
			Assert.Equal("Local 2", GameData.Config.getString("Config_LastServer"));

			game.SignIn(GameDriver.NewName(), "pw");
			// Signing in to the maintenance world is stopped on the client with Message 389, and
			// the later check shows that no CW_AUTH leaves.
			Assert.Equal(389, GameData.Message._MessageID);
			game.Until(() => false, 10);
			Assert.False(game.Got(Protocol.CW_AUTH));
			GameDriver.Click("Pro_Login/_OpenWorldList");
			// Puts Local 1 back as the last world in the saved config, because J01 expects a boot
			// to show Local 1.
			GameDriver.Click(GameDriver.RowOf("Local 1"));
		}
	}

	[Fact]
	public void J03_SignInAuthenticatesWithNameAndPasswordAndAWrongPasswordIsRefused()
	{
		string name = GameDriver.NewName();
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(name, "pw");
			Assert.True(game.Until(() => GameData.Login.mUID > 0));
			GameServerStub.Request auth = game.Requests().Single(r => r.Protocol == Protocol.CW_AUTH);
			// The auth body is one query string, with merchant and device before the typed name
			// and password.
			Assert.Equal("merchant=0&device=0&name=" + name + "&password=pw", auth.Event.getString());
		}
		// Same name as the first block, whose sign-in created the account; the wrong password is
		// refused with 1016 and mUID stays -1.
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(name, "wrong");
			Assert.True(game.Until(() => GameData.Message._MessageID == 1016));
			Assert.Equal(-1, GameData.Login.mUID);
		}
	}

	[Fact]
	public void J04_NewAccountGoesIntoTheTutorialBattleAndThrowsTroopsOnItsCells()
	{
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(GameDriver.NewName(), "pw");
			Assert.True(game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Experience && MainProcedure.GetGameLevel().IsGameRunning()));
			// Counts the drawn troop rows by their name label; the tutorial battle starts with 4.
			Assert.Equal(4, GameDriver.Screen().Split('\n').Count(l => l.Contains("/GUIWarrior_Name  x")));
			Assert.Same(GameData.Mission.ExperienceMission, GameData.Mission.Now);
			// the first troop pressed, a cell of the player's side tapped: it is thrown there, its row goes
			GameDriver.Press(GameDriver.PathOf("m_WarriorBase(Clone)"));
			GameDriver.Drag(GameDriver.PathOf("Matrix_27"), GameDriver.PathOf("Matrix_27"));
			Assert.Equal(1, MainProcedure.GetGameLevel().m_AtkContainer.GetCount());
			Assert.Equal(3, GameDriver.Screen().Split('\n').Count(l => l.Contains("/GUIWarrior_Name  x")));	// of 4 rows
			Assert.False(game.Got(Protocol.CW_SETTING) || game.Got(Protocol.CW_ENTER));		// the tutorial is the client's own
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void J05_RegisterRefusesABannedWordThenSendsTheNickname()
	{
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(GameDriver.NewName(), "pw");
			Assert.True(game.Until(() => GameData.Login.mUID > 0));
			GameData.Login.EnterRegister();		// what the tutorial's last story does
			Assert.True(game.Until(() => GameDriver.Screen().Contains("/_RegisterAction\n")));
			GameDriver.Type(GameDriver.PathOf("_RegisterName"), "a badword");
			GameDriver.Click(GameDriver.PathOf("_RegisterAction"));
			Assert.Equal(49, GameData.Message._MessageID);
			GameDriver.Type(GameDriver.PathOf("_RegisterName"), "Guan Yu");
			GameDriver.Click(GameDriver.PathOf("_RegisterAction"));
			Assert.True(game.Until(() => GameDriver.Screen().Contains("/_SelectHeroButton\n")));
			GameServerStub.Request nickname = game.Requests().Single(r => r.Protocol == Protocol.CW_SETTING);
			Assert.Equal(2, nickname.Op);
			Assert.Equal("Guan Yu", nickname.Event.getString());
		}
	}

	[Fact]
	public void J06_FirstHeroIsSentAndTheWorldEntered()
	{
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(GameDriver.NewName(), "pw");
			Assert.True(game.Until(() => GameData.Login.mUID > 0));
			GameData.Login.EnterSelectHero();		// what ResWorldAuth does for an account without a hero
			Assert.True(game.Until(() => GameDriver.Screen().Contains("/_SelectHeroButton\n")));
			GameDriver.Click(GameDriver.PathOf("_SelectHeroButton"));
			Assert.True(game.Until(InMain));
			GameServerStub.Request hero = game.Requests().Single(r => r.Protocol == Protocol.CW_SETTING);
			Assert.Equal(5, hero.Op);
			Assert.Equal(1, hero.Event.getInt(NetEvent.Int_F32));
		}
	}

	[Fact]
	public void J07_WaitFormShowsUntilTheServerSignalsTheBattleSettled()
	{
		using (GameDriver game = new GameDriver())
		{
			// While this predicate is set, the server leaves CW_AUTH unanswered, so the test can
			// send its own reply; it is cleared at once so later requests get normal answers.
			GameDriver.Server.LeaveToCaller = r => r.Protocol == Protocol.CW_AUTH;
			game.SignIn(GameDriver.NewName(), "pw");
			Assert.True(game.Until(() => game.Got(Protocol.CW_AUTH)));
			GameDriver.Server.LeaveToCaller = null;
			// The fields are written in the order the client reads the auth reply, and flip
			// readies the event for sending.
			NetEvent auth = new NetEvent(Protocol.WC_AUTH_RES);
			auth.putInt(1, NetEvent.Int_F1);
			auth.putInt(7, NetEvent.RoleID);
			auth.putString("passport");
			auth.putLong(0L);
			auth.putInt(1, NetEvent.Int_F1);		// tutorial done
			auth.putInt(1, NetEvent.Int_F1);		// registered
			auth.putInt(1, NetEvent.Bool);			// a battle still being settled
			auth.flip();
			GameDriver.Server.Send(auth);
			Assert.True(game.Until(() => GameDriver.Find("Pro_Login/_WaitFightEnd") != null));
			// While the wait form is shown, the client holds back from entering the world.
			Assert.False(game.Got(Protocol.CW_ENTER));

			// An empty WC_SIGNAL is enough to end the wait and let the start go on into the main
			// city.
			NetEvent signal = new NetEvent(Protocol.WC_SIGNAL);
			signal.flip();
			GameDriver.Server.Send(signal);
			Assert.True(game.Until(InMain));
		}
	}
}

// J07: a second sign-in of a registered account (SignedInTests' start) goes straight to the main city, loading its state.
public class SecondSignInTests : SignedInTests
{
	[Fact]
	public void J07_ARegisteredAccountLoadsItsStateAndEntersTheMainCity()
	{
		Assert.False(m_Game.Got(Protocol.CW_SETTING));
		// The op arguments restrict each check to requests of that protocol with that op.
		Assert.True(m_Game.Got(Protocol.CW_USER_INFO) && m_Game.Got(Protocol.CW_HERO, 0) && m_Game.Got(Protocol.CW_ITEM, 0) && m_Game.Got(Protocol.CW_TACTIC, 2));
		Assert.Equal(MainProcedure.STATEFLAG_MAIN, MainProcedure.GetStateFlag());
	}
}
