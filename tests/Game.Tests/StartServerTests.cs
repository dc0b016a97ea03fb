using System.Net.Sockets;
using Xunit;

public class StartServerTests
{
	[Fact]
	public void AuthFrameOfTheGameGetsAuthReplyOverLoopback()
	{
		GameServerStub server = new GameServerStub();
		server.Start();
		try
		{
			using (TcpClient client = new TcpClient("127.0.0.1", server.TcpPort))
			{
				NetEvent evt = new NetEvent(Protocol.CW_AUTH);
				evt.putString("merchant=0&device=0&name=liubei&password=pw");
				evt.flip();
				client.GetStream().Write(evt.toFrame());

				byte[] buffer = new byte[256];
				int length = 0, used;
				NetEvent res = null;
				while (res == null)
				{
					length += client.GetStream().Read(buffer, length, buffer.Length - length);
					res = NetEvent.fromFrame(buffer, 0, length, out used);
				}
				Assert.Equal(Protocol.WC_AUTH_RES, res.getProtocol());
				Assert.Equal(1, res.getInt(NetEvent.Int_F1));
				Assert.Equal(1, res.getInt(NetEvent.RoleID));
				Assert.Equal(Protocol.CW_AUTH, server.WaitFor(Protocol.CW_AUTH).Protocol);
			}
		}
		finally
		{
			server.Stop();
		}
	}
}
