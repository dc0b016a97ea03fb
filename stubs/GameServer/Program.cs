// Stand-in for the game's servers: the program. dotnet run --project stubs/GameServer -- [httpPort] [tcpPort]
// GAME_SERVER_TIME=HH:MM in its environment: the world's time of day at sign-in (GameServerStub.WorldTime).
// Serves until Ctrl+C; prints a line per request; sends each reply typed on its standard input
// ("send <Protocol> <field>...", see GameServerStub.Typed).
using System;
using System.Threading;

public static class GameServerMain
{
	public static int Main(string[] args)
	{
		GameServerStub server = new GameServerStub();
		string time = Environment.GetEnvironmentVariable("GAME_SERVER_TIME");
		if (!string.IsNullOrEmpty(time))
			server.WorldTime = TimeSpan.Parse(time);
		server.Start(args.Length > 0 ? int.Parse(args[0]) : 18080, args.Length > 1 ? int.Parse(args[1]) : 18090);
		System.Console.WriteLine("game server stand-in (plain, no game rules) on 127.0.0.1");
		System.Console.WriteLine("  server list: " + server.ServerListUrl);
		System.Console.WriteLine("  world:       127.0.0.1:" + server.TcpPort);
		System.Console.WriteLine("  Game.cfg:    Config_UseServerUrl=1 and Config_ServerUrl=" + server.ServerListUrl);
		string line;
		while ((line = System.Console.ReadLine()) != null)
		{
			try
			{
				System.Console.WriteLine(server.Typed(line));
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
		}
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
