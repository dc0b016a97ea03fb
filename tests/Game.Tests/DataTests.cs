using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class DataTests
{
	[Fact]
	public void EveryTableLoadsWithParsedCellsAndOneRowPerKey()
	{
		DBCManager manager = new DBCManager();
		Assert.True(manager.initialize());
		Assert.Equal(82, manager.mDBCHash.Count);
		foreach (DictionaryEntry e in manager.mDBCHash)
		{
			DBCItem item = (DBCItem)e.Value;
			Assert.True(item.getRecordCount() > 0, (string)e.Key);
			for (int r = 0; r < item.getRecordCount(); r++)
			{
				Assert.True(item.findIndex(0, item.getValue(0, r)) == r, e.Key + " key " + item.getValue(0, r).strVal() + " twice");
				for (int c = 0; c < item.mName.Count; c++)
				{
					Assert.True(item.getValue(c, r) != DBCCell.Null, e.Key + " row " + r + " " + item.mName[c]);
				}
			}
		}
	}

	[Fact]
	public void ScenesCopiesTextsAndValuesTheJobsReadResolve()
	{
		Assert.Equal("Level_Copy", DBCManager.getDBC("Scene").findValue("level", "id", "400").strVal());
		GDCopy copy = new GDCopy();
		UnityEngine.Engine.Errors.Clear();
		Assert.True(copy.loadCopy(1000), string.Join("\n", UnityEngine.Engine.Errors));
		Assert.Equal(3, copy.getTacticCount());
		Assert.False(copy.loadCopy(999));
		Assert.Equal(4, DBCManager.getDBC("VIP").findValue("buy_energy", "vip_lv", "3").intVal());
		Assert.Equal("Message 1006", Dic.get(DBCManager.getDBC("Message").getRecord("id", "1006").get("desc").strVal()));
		Assert.Equal(string.Empty, Dic.get("no_such_key"));
	}

	[Fact]
	public void GUISystemOpensAScreenByItsRow()
	{
		UnityEngine.Engine.Reset();
		UnityEngine.GameObject screen = null;
		GUISystem.Open("GUIConfiguration", (UnityEngine.GameObject go) => { screen = go; });
		Assert.NotNull(screen.GetComponent<GUIConfiguration>());
		Assert.Equal("GUIConfiguration", GUISystem.getCurrentLayer().LayerName);
		GUISystem.Open("NoSuchScreen", (UnityEngine.GameObject go) => { screen = go; });
		Assert.Null(screen);
	}

	[Fact]
	public void EveryScreenAndSceneThatSrcOpensHasARow()
	{
		string src = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../src"));
		foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
		{
			string text = File.ReadAllText(file);
			foreach (Match m in Regex.Matches(text, "GUISystem\\.Open\\s*\\(\\s*\"(\\w+)\"\\s*[,)]"))
			{
				Assert.True(DBCManager.getDBC("UI").getRecord("name", m.Groups[1].Value) != null, m.Value + " in " + file);
			}
			foreach (Match m in Regex.Matches(text, "EnterLevel\\((\\d+)\\)"))
			{
				Assert.True(DBCManager.getDBC("Scene").findValue("level", "id", m.Groups[1].Value) != null, m.Value + " in " + file);
			}
		}
	}
}
