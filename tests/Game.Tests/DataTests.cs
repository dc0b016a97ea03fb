/*
 * Checks that every screen name, level number and message id written literally in the calls of
 * each .cs file under src has a row in the UI, Scene or Message table; the assertion message names
 * the call and its file.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class DataTests
{
	[Fact]
	public void EveryScreenSceneAndMessageThatSrcOpensHasARow()
	{
		// Climbs five folders up from the test's output folder to reach src.
		string src = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../src"));
		foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
		{
			string text = File.ReadAllText(file);
			// Only a quoted word name followed by "," or ")" matches, so names held in variables
			// go unchecked.
			foreach (Match m in Regex.Matches(text, "GUISystem\\.Open\\s*\\(\\s*\"(\\w+)\"\\s*[,)]"))
			{
				Assert.True(DBCManager.getDBC("UI").getRecord("name", m.Groups[1].Value) != null, m.Value + " in " + file);
			}
			foreach (Match m in Regex.Matches(text, "EnterLevel\\((\\d+)\\)"))
			{
				// The number is looked up in the Scene table's level column.
				Assert.True(DBCManager.getDBC("Scene").findValue("level", "id", m.Groups[1].Value) != null, m.Value + " in " + file);
			}
			// GDMessage.OpenMessage throws on an id the Message table lacks
			foreach (Match m in Regex.Matches(text, "OpenMessage\\(\\s*\"?(\\d+)\"?\\s*[,)]"))
			{
				Assert.True(DBCManager.getDBC("Message").getRecord("id", m.Groups[1].Value) != null, m.Value + " in " + file);
			}
		}
	}
}
