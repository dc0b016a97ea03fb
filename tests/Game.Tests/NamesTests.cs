/*
 * Starts a stub game server, connects the game's world client to it and ticks the network until
 * the auth request arrives. It then asks the mail data for all mail and checks that both report
 * list requests, attack and defence, reach the server.
 */
using System.Threading;
using Xunit;

public class NamesTests
{
	[Fact]
	public void ReportListRequestsLeaveWithTheOpsTheirReplyHandlersRead()
	{
		GameServerStub server = new GameServerStub();
		server.Start();
		try
		{
			Device.SetUserInfo("merchant=0&device=0&name=names&password=pw");
			NetWork.World_Conect("127.0.0.1", server.TcpPort);
			// Up to 100 passes of 20 ms, about 2 s, each ticking the network so the connection can
			// progress.
			for (int i = 0; i < 100 && server.WaitFor(Protocol.CW_AUTH, -1, 0) == null; i++)
			{
				Thread.Sleep(20);
				NetWork.onTick();
			}

			GameData.Mail.Initialize();
			GameData.Mail.RequestAllMail();

			Assert.NotNull(server.WaitFor(Protocol.CW_REPORT, (int)ACTION_REPORT_OP.LISTATK));
			Assert.NotNull(server.WaitFor(Protocol.CW_REPORT, (int)ACTION_REPORT_OP.LISTDEF));
		}
		finally
		{
			NetWork.onQuitWorld();
			server.Stop();
		}
	}
}
