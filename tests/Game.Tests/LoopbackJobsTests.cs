// What the loopback job tests share: the managers made as on entering the world, signed in to the server stand-in.
using System;
using System.Threading;
using UnityEngine;

public abstract class LoopbackJobsTests : IDisposable
{
	protected GameServerStub m_Server = new GameServerStub();

	protected LoopbackJobsTests(string user)
	{
		Engine.Reset();
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GameData).TypeHandle);
		GDBase.Init();	// the managers made and initialized, as on entering the world
		m_Server.Start();
		Device.SetUserInfo("merchant=0&device=0&name=" + user + "&password=pw");
		NetWork.World_Conect("127.0.0.1", m_Server.TcpPort);
		for (int i = 0; i < 100 && m_Server.WaitFor(Protocol.CW_AUTH, -1, 0) == null; i++)
			Tick();
		Tick();
	}

	public void Dispose()
	{
		NetWork.onQuitWorld();
		m_Server.Stop();
		foreach (GameObject go in Engine.Roots())
			UnityEngine.Object.Destroy(go);
		Engine.Tick(0.05f);	// their OnDestroy unhooks their events, as leaving a scene does
	}

	protected static void Tick()
	{
		Thread.Sleep(20);
		NetWork.onTick();
		Engine.Tick(0.05f);
	}

	protected void Reply(NetEvent evt)
	{
		evt.flip();
		m_Server.Send(evt);
		for (int i = 0; i < 5; i++)
			Tick();
	}
}
