// Jobs J60-J66, events and rewards: the screens as the game opens them, the requests the stand-in gets, the replies
// built as the Res* handlers read them.
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class EventJobsTests : IDisposable
{
	GameServerStub _server = new GameServerStub();

	// Signed in: the world connection is up and the game has entered the world (GDLogin.onEnterWorld).
	public EventJobsTests()
	{
		Engine.Reset();
		_server.Start();
		Device.SetUserInfo("merchant=0&device=0&name=events&password=pw");
		NetWork.World_Conect("127.0.0.1", _server.TcpPort);
		Tick(_server.WaitFor(Protocol.CW_AUTH));
		GameData.Login.onEnterWorld();
		Tick(_server.WaitFor(Protocol.CW_ENTER));
	}

	public void Dispose()
	{
		NetWork.onQuitWorld();
		_server.Stop();
	}

	static void Tick(object _ = null)
	{
		for (int i = 0; i < 3; i++)
		{
			Thread.Sleep(20);
			NetWork.onTick();
			Engine.Tick(0.05f);
		}
	}

	void Reply(Protocol protocol, Action<NetEvent> body)
	{
		NetEvent evt = new NetEvent(protocol);
		body(evt);
		evt.flip();
		_server.Send(evt);
		Tick();
	}

	NetEvent Request(Protocol protocol, int op)
	{
		GameServerStub.Request r = _server.WaitFor(protocol, op);
		Assert.NotNull(r);
		return r.Event;
	}

	// WC_USER_INFO_RES with one user-info value (GDUserInfo.IDX_*) or one daily mark set.
	void UserInfo(int idx, int value, int dailyMark = -1)
	{
		Reply(Protocol.WC_USER_INFO_RES, e =>
		{
			e.putInt(idx < 0 ? 0 : 1, 1);
			for (int i = 0; idx >= 0 && i < GDUserInfo.IDX_MAX_NUM; i++)
				e.putInt(i == idx ? 1 : 0, 1);
			if (idx >= 0)
				e.putInt(value, 32);
			e.putInt(dailyMark < 0 ? 0 : 1, 1);
			for (int i = 0; dailyMark >= 0 && i < 198; i++)
				e.putInt(i == dailyMark ? 1 : 0, 1);
			if (dailyMark >= 0)
				e.putInt(1, 1);
		});
	}

	static void Click(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		Assert.NotNull(t);
		t.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Tick();
	}

	static GameObject Prefab(string name)
	{
		return (GameObject)Resources.Load("GUI/" + name, typeof(GameObject));
	}

	static GameObject Open(string name)
	{
		GameObject ui = null;
		GUISystem.Open(name, o => ui = o);
		Tick();
		return ui;
	}

	// The events hub with its tabs (a real GUIEvent prefab holds them, inactive, in the order of switches 23..30).
	static GameObject OpenEvents(int tab)
	{
		GUIEvent hub = Prefab("GUIEvent").GetComponent<GUIEvent>();
		string[] tabs = { "GUIEvent_DailyReward", "GUIEvent_Shake", "GUIEvent_Energy", "GUIEvent_TurnTable", "GUIEvent_DailyTask" };
		hub._EventItems = new GUIEvent_Base[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			GameObject t = Prefab(tabs[i]);
			t.transform.parent = hub.transform;
			t.SetActive(false);
			hub._EventItems[i] = t.GetComponent<GUIEvent_Base>();
		}
		GameData.Event.lastInterface = 0;
		GameObject ui = Open("GUIEvent");
		if (tab != 0)
			Click(ui, "_EventButtons_" + tab);
		return ui;
	}

	static string Label(GameObject root, string path)
	{
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void EventsHubOpensTheTabOfAButtonAndGivesTheLevelOfAClosedOne()
	{
		GameObject ui = OpenEvents(1);
		Assert.Equal(1, GameData.Event.lastInterface);
		Assert.True(ui.GetComponent<GUIEvent>()._EventItems[1].gameObject.activeSelf);

		// the turntable needs level 10 (UI_Limit 26): at level 5 its button says so (Message 38)
		DBCItem limit = DBCManager.getDBC("UI_Limit");
		int cell = limit.mName.Count * 26 + (int)limit.mIndex["level"];
		object level = limit.mData[cell];
		limit.mData[cell] = DBCCell.create("10", DBCCell.INT);
		try
		{
			UserInfo(GDUserInfo.IDX_level, 5);
			Click(ui, "_EventButtons_3");
			Assert.Equal(38, GameData.Message._MessageID);
			Assert.Equal("10", GameData.Message.getParam(0));
			Assert.Equal(1, GameData.Event.lastInterface);
		}
		finally
		{
			limit.mData[cell] = level;
			GameData.GUISwitch.RefreshSwitchByLevel();
		}
	}
}
