using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class NetTests
{
	class RecordAction : Action
	{
		public List<int> values = new List<int>();
		public override bool execute(Session session, NetEvent evt)
		{
			evt.getInt(NetEvent.Byte);
			values.Add(evt.getInt(NetEvent.Int_F32));
			return true;
		}
	}

	static byte[] Frame(int value)
	{
		NetEvent evt = new NetEvent(Protocol.WC_HERO_RES);
		evt.putInt((int)ACTION_HERO_OP.OP_LIST, NetEvent.Byte);
		evt.putInt(value, NetEvent.Int_F32);
		evt.flip();
		return evt.toFrame();
	}

	static void Tick(Session session)
	{
		Thread.Sleep(50);
		session.tick();
	}

	[Fact]
	public void FrameSplitAcrossReadsIsDispatchedOnceWhole()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Session session = new Session();
		RecordAction action = new RecordAction();
		session.register(Protocol.WC_HERO_RES, action);
		session.connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		Socket server = listener.AcceptSocket();
		Tick(session);
		Assert.True(session.isConnected());

		byte[] frame = Frame(-7);
		server.Send(frame, 0, 5, SocketFlags.None);
		Tick(session);
		Assert.Empty(action.values);
		byte[] rest = new byte[frame.Length - 5 + frame.Length];
		System.Array.Copy(frame, 5, rest, 0, frame.Length - 5);
		Frame(8).CopyTo(rest, frame.Length - 5);
		server.Send(rest);
		Tick(session);
		Assert.Equal(new List<int> { -7, 8 }, action.values);

		server.Close();
		listener.Stop();
		Tick(session);
		Assert.False(session.isConnected());
	}
}
