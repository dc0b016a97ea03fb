/*
 * Binds a listener to a free loopback port, connects the game to it, accepts the socket and drains
 * what the login sent, so each test starts with an empty buffer. Tests write frames to the
 * accepted socket, or read the game's requests from it. Tick sleeps 50 ms and then runs
 * NetWork.onTick. Dispose quits the world before closing the socket and listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The world connection through the game's own NetWork and GameData, on a loopback socket that plays the server.
public class NetTests : System.IDisposable
{
	/// <summary>
	/// Port 0 lets the system choose a free port, read back in the constructor from LocalEndpoint.
	/// </summary>
	TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	Socket _server;

	public NetTests()
	{
		GDBase.Init();
		_listener.Start();
		NetWork.World_Conect("127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port);
		// Blocks until the connection from World_Conect arrives.
		_server = _listener.AcceptSocket();
		// Two ticks, about 100 ms, give the login time to be written before the drain below.
		Tick();
		Tick();
		while (_server.Available > 0)
		{
			_server.Receive(new byte[_server.Available]);	// what the login sends once connected
		}
	}

	public void Dispose()
	{
		NetWork.onQuitWorld();
		_server.Close();
		_listener.Stop();
	}

	static void Tick()
	{
		Thread.Sleep(50);
		NetWork.onTick();
	}

	[Fact]
	public void RequestLeavesAsOneFrameWithProtocolAndOp()
	{
		GameData.Unit.RequestSelfHeroInfo(true);
		byte[] recv = new byte[256];
		_server.ReceiveTimeout = 2000;
		int length = _server.Receive(recv);
		Thread.Sleep(50);
		int used;
		NetEvent evt = NetEvent.fromFrame(recv, 0, length, out used);
		// Used equal to length means the read held exactly one whole frame.
		Assert.Equal(length, used);
		// Checked after a 50 ms wait, so nothing arrived later as a second frame.
		Assert.Equal(0, _server.Available);
		Assert.Equal(Protocol.CW_HERO, evt.getProtocol());
		Assert.Equal(GDUnit.OP_LIST, evt.getInt(8));
		Assert.Equal(1, evt.getInt(NetEvent.Bool));
	}

	// WC_CHAT_RES: a world message from 曹操
	static byte[] ChatFrame(string content)
	{
		NetEvent evt = new NetEvent(Protocol.WC_CHAT_RES);
		evt.putInt(1, NetEvent.Bool);
		evt.putInt(0, NetEvent.Byte);
		evt.putLong(0);
		evt.putInt(42, NetEvent.Int_F32);
		evt.putString("曹操");
		evt.putInt(0, NetEvent.Int_F32);
		evt.putString(content);
		evt.flip();
		return evt.toFrame();
	}

	[Fact]
	public void FrameSplitAcrossReadsIsDispatchedOnceWhole()
	{
		byte[] frame = ChatFrame("天下英雄");
		// All but the last 4 bytes leave the frame incomplete, so no chat message may be
		// dispatched until the rest comes.
		_server.Send(frame, 0, frame.Length - 4, SocketFlags.None);
		Tick();
		Assert.Empty(GameData.Chat.messages);
		_server.Send(frame, frame.Length - 4, 4, SocketFlags.None);
		Tick();
		Assert.Single(GameData.Chat.messages);
		Assert.Equal("天下英雄", GameData.Chat.messages[0].context);
	}

	[Fact]
	public void FrameWithoutActionIsSkippedAndTheNextInTheSameReadStillRuns()
	{
		NetEvent sdk = new NetEvent(Protocol.WC_SDK);
		sdk.putInt(7, NetEvent.Byte);
		sdk.flip();
		byte[] first = sdk.toFrame();
		byte[] second = ChatFrame("ok");
		byte[] both = new byte[first.Length + second.Length];
		first.CopyTo(both, 0);
		second.CopyTo(both, first.Length);
		_server.Send(both);
		Tick();
		Assert.Equal("ok", GameData.Chat.messages[0].context);
	}
}
