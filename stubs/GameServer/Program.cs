// Stand-in for the game's servers: filled in by the issue about the start.
public static class GameServerMain
{
	public static int Main(string[] args)
	{
		System.Console.WriteLine("game server stand-in: not serving yet");
		return 0;
	}
}
