/*
 * Handles the main screen's clickable 3D buttons. The children of this object are shown or hidden
 * according to GameData.GUISwitch, both at Start and whenever GUI_GUISWITCH_REFRESH fires.
 * hitProOperate casts a ray from the given camera through the mouse position and opens the UI
 * matching the name of the object it hits.
 */
using UnityEngine;
using System.Collections;

// ========================================================================
public class MainProOperate : MonoBehaviour {

	// ----------------------------------------------------------------------
	void Start() {
		EventSystem.NotifyEvent("GUI_GUISWITCH_REFRESH", OnEvent);
		Refresh();
	}
	/// <summary>
	/// Removes the subscription added in Start so that a destroyed object no longer receives
	/// refreshes.
	/// </summary>
	void OnDestroy() {
		EventSystem.RemoveEvent("GUI_GUISWITCH_REFRESH", OnEvent);
	}
	void OnEvent(string evtStr, ArrayList args) {
		switch (evtStr) {
		case "GUI_GUISWITCH_REFRESH":
			Refresh();
			break;
		}
	}

	// ----------------------------------------------------------------------
	public void hitProOperate(Camera cam) {
		// A null camera means no click is handled.
		if (cam == null)
			return;

		Vector3 mousePosition = Input.mousePosition;
		Ray ray = cam.ScreenPointToRay(mousePosition);
		// 1 << 17 equals 131072, so only colliders on layer 17 are hit, and only within 100 units
		// of the camera.
		LayerMask mask = 1 << 17;
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray.origin, ray.direction, out hit, 100f, mask.value)) {
			GameObject go = hit.collider.gameObject;
			// Matching is by GameObject name, so renaming a child in the scene stops its click
			// from working. SoulPro and ChallengePro match but do nothing, and unmatched names are
			// ignored.
			switch (go.name) {
			case "ActivityPro":		GUISystem.Open("GUIEvent");			break;
			case "ArmPro":			GUISystem.Open("GUIArmy");			break;
			case "RankPro":			GUISystem.Open("GUIRank");			break;
			case "RewardPro":		GUISystem.Open("GUIReward");		break;
			case "BattlePro":		EventSystem.PushEvent("GUI_TOGGLEBATTLE");break;
			case "SoulPro":															break;
			case "ChallengePro":													break;
			case "CombinePro":		GUISystem.Open("GUICombine");		break;
			case "GachaPro":		GUISystem.Open("GUIGacha");			break;
			case "ResourcePro":		GameData.Resource.RequestResourceInfo();	break;
			}

			return;
		}
	}
	void Refresh() {
		// Each child is looked up by name on every refresh. FindChild returns null for a missing
		// child, and the SetActive call then throws.
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Event))		{transform.FindChild("ActivityPro").gameObject.SetActive(true);}			else	{transform.FindChild("ActivityPro").gameObject.SetActive(false);}
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Army))		{transform.FindChild("ArmPro").gameObject.SetActive(true);}					else	{transform.FindChild("ArmPro").gameObject.SetActive(false);}
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Rank))		{transform.FindChild("RankPro").gameObject.SetActive(true);}				else	{transform.FindChild("RankPro").gameObject.SetActive(false);}				
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Reward))		{transform.FindChild("RewardPro").gameObject.SetActive(true);}				else	{transform.FindChild("RewardPro").gameObject.SetActive(false);}				
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Battle))		{transform.FindChild("BattlePro").gameObject.SetActive(true);}				else	{transform.FindChild("BattlePro").gameObject.SetActive(false);}				
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Soul))		{transform.FindChild("SoulPro").gameObject.SetActive(true);}				else	{transform.FindChild("SoulPro").gameObject.SetActive(false);}				
																						
		// ChallengePro is hidden on every refresh, whatever the switches say.
		transform.FindChild("ChallengePro").gameObject.SetActive(false);
																						
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine))		{transform.FindChild("CombinePro").gameObject.SetActive(true);}				else	{transform.FindChild("CombinePro").gameObject.SetActive(false);}				
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Gacha))		{transform.FindChild("GachaPro").gameObject.SetActive(true);}				else	{transform.FindChild("GachaPro").gameObject.SetActive(false);}				
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Resource))		{transform.FindChild("ResourcePro").gameObject.SetActive(true);}			else	{transform.FindChild("ResourcePro").gameObject.SetActive(false);}				
	}
}
