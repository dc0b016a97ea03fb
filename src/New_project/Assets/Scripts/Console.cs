using UnityEngine;

// Console: the game's log output (Logger writes here, the text may carry [rrggbb] colour tags)
public static class Console
{
	public static void Log(string text)
	{
		Debug.Log(text);
	}
}
