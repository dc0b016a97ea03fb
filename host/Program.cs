// The host example: does Unity's part and no more. Filled in by the issue about the start.
public static class HostMain
{
	public static int Main(string[] args)
	{
		System.Console.WriteLine("host: the game cannot start yet");
		return 0;
	}
}
