// The host: the army's, the formations', the campaign's and the battles' screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeBattleScreens()
	{
		// the formations' screen: 3 formations, each a panel (the first "GUIEmbattle_Selector_InWall", Task_8) holding its
		// scene button in its icon panel (a formation not yet open hides its panel, the button's parent's parent)
		Engine.PlaceholderArrayLengths["GUIEmbattleSelector.m_SceneSelect"] = 3;
		Transform selector = Prefab("GUI/GUIEmbattleSelector");
		UIButton[] scenes = selector.GetComponent<GUIEmbattleSelector>().m_SceneSelect;
		for (int i = 0; i < scenes.Length; i++)
			scenes[i].transform.parent = selector.Find((i == 0 ? "GUIEmbattle_Selector_InWall" : "GUIEmbattle_Selector_" + i) + "/GUIembattle_Selector_Icon_Panel");
		// another player's formation scene holds the switch between his 3 formations
		Engine.PlaceholderArrayLengths["GUIOtherTactic.m_EmbattleList"] = 3;
		Prefab("GUI/GUIOtherTacticInLevel").Find("GUIOtherTactic").GetComponent<GUIOtherTactic>();
		// the campaign map: one row per city (the City table's 3); the captured/lost counts in a panel of their own (the
		// map hides it while a city is chosen)
		Transform map = Prefab("GUI/GUICopy");
		GUICopy copy = map.GetComponent<GUICopy>();
		for (int i = 0; i < 3; i++)
			copy.m_CityList.Find("GUICopy_City_" + i);
		copy.m_GetCount.transform.parent = map.Find("GUICopy_Count");
		copy.m_LostCount.transform.parent = copy.m_GetCount.transform.parent;
		// the battle preparation holds the friends' support window (the path Task_9 finds), hidden until the list comes
		GUIFriendSupport support = Prefab("GUI/GUIBattle").Find("GUIBattle_FriendSupport").GetComponent<GUIFriendSupport>();
		support.m_Window.name = "GUIBattle_FriendSupport_Window";
		support.m_HeroList.parent = support.m_Window.transform;
		support.m_HeroList.name = "GUIBattle_FriendSupport_HeroList";
		// the window holds its confirm (the path Task_9 finds) and close buttons
		support.m_Comfirm.transform.parent = support.m_Window.transform;
		support.m_Comfirm.name = "GUIBattle_FriendSupport_Comfirm";
		support.m_Close.transform.parent = support.m_Window.transform;
		support.m_Window.SetActive(false);
		// a stage's screen: the troops' bar (its bombs in a panel of their own), the final skills' bar, and the score form
		// holding the score, hidden until the score comes; the battle report holds the stage's report, shown in its copy form
		Transform inLevel = Prefab("GUI/GUICopyInLevel");
		OnBattleInCopy onBattle = inLevel.Find("OnBattleInCopy").GetComponent<OnBattleInCopy>();
		onBattle.m_BombContrainer.parent = onBattle.transform.Find("BombPanel");
		onBattle.m_ScoreForm.transform.Find("GUIBattleScore").GetComponent<GUIBattleScore>();
		onBattle.m_ScoreForm.SetActive(false);
		inLevel.Find("GUIExSkill").GetComponent<GUIExSkill>();
		GameObject copyReport = Prefab("GUI/GUIBattleReport").GetComponent<GUIBattleReport>().CopyReport;
		copyReport.transform.Find("GUICopyReport").GetComponent<GUICopyReport>();
		copyReport.SetActive(false);
	}
}
