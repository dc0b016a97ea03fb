using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// What the job tests share: from the program's start (the shared driver, the server stand-in on loopback), a newly
// registered player signed in and in the main city; the requests the stand-in got and the replies built as the
// Res* handlers read them, the screens opened as the game opens them.
public abstract class SignedInTests : IDisposable
{
	protected GameServerStub m_Server = GameDriver.Server;
	protected GameDriver m_Game;

	protected SignedInTests()
	{
		// A throwaway session registers a fresh name and picks the hero. The test's own session
		// then signs in as a known player and lands in the main city.
		string name = GameDriver.NewName();
		using (GameDriver game = new GameDriver())
		{
			game.SignIn(name, "pw");
			Assert.True(game.Until(() => GameData.Login.mUID > 0, 3000));	// a cold first start takes longer
			GameData.UserInfo.RequestRegisterUser(name, 0);
			GameData.UserInfo.RequestSelectHero(1);
			Assert.True(game.Until(() => game.Got(Protocol.CW_ENTER), 3000));
		}
		m_Game = new GameDriver();
		m_Game.SignIn(name, "pw");
		Assert.True(m_Game.Until(() => Application.loadedLevelName == "Main" && GameObject.Find("Main") != null, 1000));
		// The condition never holds: five plain ticks let the city finish opening.
		Pump(() => false, 5);
		GUISystem.GoBackToMain();	// GUISystem keeps its queue of screens in a static: none left from an earlier test
	}

	// The player's data these tests set goes back to none (the game keeps it in statics for the next tests).
	public virtual void Dispose()
	{
		// Sent as a server push, so the statics go back to zero the same way the game would set
		// them.
		UserInfo(GDUserInfo.IDX_level, 0, GDUserInfo.IDX_leadership, 0, GDUserInfo.IDX_energy, 0, GDUserInfo.IDX_maxenergy, 0, GDUserInfo.IDX_vip, 0);
		GameData.SysNotice.noticeList.Clear();	// the systems a level opened wait there as icons
		m_Game.Dispose();
	}

	// The first request of that protocol and op this test made.
	protected GameServerStub.Request WaitFor(Protocol protocol, int op, int timeoutMs = 5000, int from = -1)
	{
		// A negative `from` means this session's first request, so a request from an earlier test
		// never matches.
		return m_Server.WaitFor(protocol, op, timeoutMs, from < 0 ? m_Game.FirstRequest : from);
	}

	// copy 1's first stage started as GDCopy.ResCopyPlay starts it (scene 400), its battle begun
	protected GameLevel StartStage()
	{
		Assert.True(GameData.Copy.loadCopy(1));
		GameData.Mission.CopyMission.StartMission();
		Assert.True(m_Game.Until(() => MainProcedure.GetGameLevel() is GameLevel_Copy));
		GameLevel level = MainProcedure.GetGameLevel();
		// The condition never holds, so this only lets the timeout run before the battle starts.
		m_Game.Until(() => false, 30);
		level.StartGame();
		return level;
	}

	// Frames and network ticks until the condition holds (or `times` ticks have passed).
	protected static void Pump(Func<bool> until, int times = 50)
	{
		// The condition is checked before each tick: one that already holds, or times 0, ticks
		// nothing. Each tick sleeps 20 ms, so the default of 50 waits at most about a second.
		for (int i = 0; i < times && !until(); i++)
		{
			Thread.Sleep(20);
			NetWork.onTick();
			Engine.Tick(0.05f);
		}
	}

	// The server's user info push (ActionUserInfoRes): the given (index, value) pairs, no daily part.
	protected void UserInfo(params int[] pairs)
	{
		// Indexed by IDX_*, so an index of IDX_MAX_NUM or more throws, and an odd count of
		// arguments throws at pairs[i + 1]. A repeated index keeps its last value.
		int?[] values = new int?[GDUserInfo.IDX_MAX_NUM];
		for (int i = 0; i < pairs.Length; i += 2)
			values[pairs[i]] = pairs[i + 1];
		NetEvent evt = new NetEvent(Protocol.WC_USER_INFO_RES);
		evt.putInt(1, 1);
		// One presence bit per index in index order, then 32 bits for each present value in the
		// same order. For example (IDX_level, 5) gives one set bit and a single value of 5.
		foreach (int? v in values)
			evt.putInt(v.HasValue ? 1 : 0, 1);
		foreach (int? v in values)
		{
			if (v.HasValue)
				evt.putInt(v.Value, 32);
		}
		evt.putInt(0, 1);
		Send(evt);
	}

	// a matched opponent as GDInvade reads it (ResInvadeMatchInfo, the hero list, ResInvadeTacticList, the cells): his uid,
	// name, level 9, gold, how many formations he shows, of 1200, 1300, 1400 power, no heroes or troops
	protected static void Opponent(NetEvent e, int uid, string name, int gold, int formations)
	{
		e.putInt(uid, 32);
		e.putString(name);
		e.putInt(1, 4);
		e.putString("sign");
		e.putInt(9, 7);
		// The gold, then three fixed values, 32 bits each.
		foreach (int v in new int[] { gold, 60, 70, 3000 })
			e.putInt(v, 32);
		e.putInt(formations, 3);
		// One bit per active hero slot, all clear: no heroes.
		e.putInt(0, GDUnit.MaxActiveHero);
		for (int i = 0; i < 3; i++)
		{
			e.putInt(0, 8);
			// The three formations' power: i 0, 1, 2 gives 1200, 1300, 1400.
			e.putInt(1200 + 100 * i, 32);
			e.putInt(0, 3);
		}
		e.putInt(0, 8);
		for (int i = 0; i < 3; i++)
		{
			e.putInt(0, 3);
			// 8 + 4 + 1 + 7 = 20 clear bits per cell, written as one put.
			e.putInt(0, 8 + 4 + 1 + 7);
		}
	}

	/// <summary>
	/// The same op (8 bits) and result bit as Ok, but the event comes back unsent, so the caller
	/// can add fields and Send it.
	/// </summary>
	protected static NetEvent Reply(Protocol protocol, int op, int result)
	{
		NetEvent evt = new NetEvent(protocol);
		evt.putInt(op, 8);
		evt.putInt(result, 1);
		return evt;
	}

	protected void Send(NetEvent evt)
	{
		// Flipped after the last put. The sleep and ten ticks give the game time to read the
		// reply, so an assert right after Send sees its effect.
		evt.flip();
		m_Server.Send(evt);
		Thread.Sleep(50);
		Pump(() => false, 10);
	}

	// the screen a button of the main city opens (GUIMain.SelectGame)
	protected static T City<T>(int button) where T : Component
	{
		// The cast and FindObjectOfType give null when the screen hasn't opened within the ten
		// ticks.
		Click(((GUIMain)UnityEngine.Object.FindObjectOfType(typeof(GUIMain))).m_SystemButton[button]);
		Pump(() => false, 10);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	protected static T Open<T>(string name) where T : Component
	{
		GUISystem.Open(name);
		Pump(() => false, 10);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// The n-th copy of a list's template among its children.
	protected static Transform Item(Transform list, string template, int n)
	{
		for (int i = 0; i < list.GetChildCount(); i++)
		{
			// n is compared before it counts down: n 0 is the first match, n 1 the second. A
			// negative n never matches, and the result is null.
			if (list.GetChild(i).name.StartsWith(template) && n-- == 0)
				return list.GetChild(i);
		}
		return null;
	}

	protected static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
	}

	protected void Reply(Protocol protocol, Action<NetEvent> body)
	{
		NetEvent evt = new NetEvent(protocol);
		body(evt);
		Send(evt);
	}

	/// <summary>
	/// Index just past the request Request last returned; -1 until the first one.
	/// </summary>
	int m_Seen = -1;

	// the next request of this protocol and op that the stand-in got
	protected NetEvent Request(Protocol protocol, int op = -1)
	{
		// Math.Max keeps the search inside this session, and past whatever Request has already
		// returned. In order, no request is returned twice.
		GameServerStub.Request r = WaitFor(protocol, op, 5000, Math.Max(m_Seen, m_Game.FirstRequest));
		Assert.NotNull(r);
		m_Seen = Array.IndexOf(m_Server.Requests, r) + 1;
		return r.Event;
	}

	protected static void Ok(NetEvent e, int op)
	{
		e.putInt(op, 8);
		e.putInt(1, 1);
	}

	protected static void Fail(NetEvent e, int op, int message)
	{
		e.putInt(op, 8);
		e.putInt(0, 1);
		// The message id takes 10 bits, so 0..1023.
		e.putInt(message, 10);
	}

	protected static GameObject Open(string name)
	{
		GameObject ui = null;
		// ui stays null if the screen hasn't opened within three ticks.
		GUISystem.Open(name, o => ui = o);
		Pump(() => false, 3);
		return ui;
	}

	protected static void Click(GameObject root, string path)
	{
		// An empty path clicks the root itself.
		Transform t = path == "" ? root.transform : root.transform.Find(path);
		Assert.NotNull(t);
		// DontRequireReceiver: an object without an OnClick handler logs no error here, unlike
		// Click(Component), so NoErrors still holds.
		t.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Pump(() => false, 3);
	}

	protected static GameObject Prefab(string name)
	{
		// Null when there is no such prefab under Resources/GUI.
		return (GameObject)Resources.Load("GUI/" + name, typeof(GameObject));
	}

	protected static string Label(GameObject root, string path)
	{
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	// the part and every object it sits in active: shown on the screen
	protected static bool OnScreen(Component part)
	{
		// activeSelf is checked up to the root. Only active flags count, not alpha or position.
		for (Transform t = part.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.activeSelf)
				return false;
		}
		return true;
	}

	// the texts of the labels the screen shows whose path holds that part
	protected static string[] Shown(string part)
	{
		// Each screen line holds a path and a text split at the first double space. The limit of 2
		// keeps any double spaces inside the text.
		return GameDriver.Screen().Split('\n').Where(l => l.StartsWith("label ")).Select(l => l.Substring(7).Split(new[] { "  " }, 2, StringSplitOptions.None))
			.Where(l => l[0].Contains(part)).Select(l => l[1]).ToArray();
	}

	// no exception or error logged
	protected static void NoErrors()
	{
		// The failure message lists every logged error.
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	// the level of the first tactic and the training points spent on the first training item of a hero PutHero writes
	protected int m_FirstTactic, m_FirstTrain, m_Combat = 1000;

	// one hero card as ResSelfHeroInfoList and unpackCard read it: its quality, combat and times rebuilt
	protected void PutCard(NetEvent evt, int sid, int level, int quality, int rebuilt)
	{
		evt.putInt(sid, GDUnit.Bit_ServerID);
		evt.putInt(1, GDUnit.Bit_HeroID);
		evt.putInt(10001, GDUnit.Bit_AiID);
		evt.putInt(0, GDUnit.Bit_WeaponID);
		evt.putInt(0, 8);
		evt.putInt(level, 8);
		evt.putInt(quality, 4);
		evt.putInt(m_Combat, 32);	// combat (a change shows the power effect)
		evt.putInt(rebuilt, 32);
		for (int i = 0; i < 8; i++)
			evt.putInt(10, 16);
	}

	// one active hero as HeroInfo.unpack reads it (quality 0)
	protected void PutHero(NetEvent evt, int sid, int level)
	{
		PutCard(evt, sid, level, 0, 0);
		evt.putInt(5, 16);
		for (int i = 0; i < 4; i++)
			evt.putInt(1, 7);
		for (int i = 0; i < HeroInfo.MaxTacticNum; i++)
			evt.putInt(i == 0 ? m_FirstTactic : 0, 4);
		evt.putInt(10, 9);
		for (int i = 0; i < HeroInfo.MaxTrainNum; i++)
			evt.putInt(i == 0 ? m_FirstTrain : 0, 4);
		for (int i = 0; i < HeroInfo.MaxItemNum; i++)
			evt.putInt(0, 1);
		for (int i = 0; i < HeroInfo.MaxAttributeNum; i++)
			evt.putInt(1, 32);
		evt.putString("");
	}

	// the bag's items (WC_ITEM_RES OP_LIST, as GDBag.ResBagList reads them): position, code and count of each (item id 900 + position)
	protected void ItemList(params int[] slots)
	{
		NetEvent evt = new NetEvent(Protocol.WC_ITEM_RES);
		evt.putInt(GDBag.OP_LIST, 8);
		evt.putInt(1, 1);
		// slots must come in threes, or the loop throws at slots[i + 1] or slots[i + 2]. Position
		// and count take 10 bits each (0..1023), the code 20.
		evt.putInt(slots.Length / 3, 10);
		for (int i = 0; i < slots.Length; i += 3)
		{
			evt.putInt(slots[i], 10);
			evt.putInt(1, 1);
			evt.putInt(900 + slots[i], 32);
			evt.putInt(slots[i + 1], 20);
			evt.putInt(slots[i + 2], 10);
		}
		Send(evt);
	}

	// WC_HERO_RES OP_LIST of the bag: hero cards (sid, level) in slots 9, 10... as ResSelfHeroInfoList and unpackCard read them
	protected void HeroCards(params int[] sidLevel)
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt(ActionHeroData.OP_LIST, 8);
		// Clear here where HeroList sets it: the bag's cards, not the active heroes.
		evt.putInt(0, 1);
		// Bag slots run from MaxActiveHero to MaxHeroCount - 1; slot MaxActiveHero + k takes
		// sidLevel[2k] and [2k + 1]. For example (5, 3, 6, 4) fills the first two slots; pairs
		// past the last slot are dropped. An odd count throws.
		for (int i = GDUnit.MaxActiveHero; i < GDUnit.MaxHeroCount; i++)
		{
			int n = (i - GDUnit.MaxActiveHero) * 2;
			evt.putInt(n < sidLevel.Length ? 1 : 0, 1);
			if (n < sidLevel.Length)
				PutCard(evt, sidLevel[n], sidLevel[n + 1], 1, 0);
		}
		Send(evt);
	}

	// the player's active heroes (WC_HERO_RES OP_LIST): server id and level of each
	protected void HeroList(params int[] sidLevel)
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt(ActionHeroData.OP_LIST, 8);
		evt.putInt(1, 1);
		// Up to MaxActiveHero heroes; pairs beyond that are dropped.
		for (int i = 0; i < GDUnit.MaxActiveHero; i++)
		{
			evt.putInt(i * 2 < sidLevel.Length ? 1 : 0, 1);
			if (i * 2 < sidLevel.Length)
				PutHero(evt, sidLevel[i * 2], sidLevel[i * 2 + 1]);
		}
		Send(evt);
	}

	// a formation as GDTactic.ResSelfTacticCells reads it: hero 701 its main, tactic 0 (not reversed), one troop in a cell
	protected void Formation(int scene, int cell, int arm)
	{
		Reply(Protocol.WC_TACTIC_RES, e =>
		{
			e.putInt(ActionTacticRes.OP_REQUEST, 8);
			// The scene takes 3 bits: 0..7.
			e.putInt(scene, 3);
			e.putInt(1500, 32);
			e.putInt(1, 1);
			e.putInt(BaseInfo.TYPE_HERO, 2);
			e.putInt(701, 32);
			e.putInt(1, TacticInfo.FLAG_REVERSE);
			e.putInt(0, 1);
			e.putInt(0, 1);
			e.putInt(TacticInfo.FLAG_ACTIVE_MAIN, 8);
			e.putInt(0, 4);
			e.putInt(0, 1);
			e.putInt(1, 7);
			e.putInt(cell, 7);
			e.putInt(1, 3);
			e.putInt(BaseInfo.TYPE_ARM, 2);
			e.putInt(arm, 14);
			e.putInt(1, 4);
		});
	}
}
