/*
 * Guides the player from the main level screen to the friend gacha button on the gacha screen by
 * placing guide markers on UI objects. Each state change runs ResetGuideObj, which checks which
 * screen is showing, finds the target objects by hierarchy path and asks Task.GenGuide for
 * markers; the callbacks store each marker and update GuideState. onTickTask then shows the marker
 * that fits GuideState. Completion comes from task flag 0, and EndTask destroys whatever markers
 * exist.
 */
using System;
using UnityEngine;

public class Task_16 : Task {
	GameObject ExtendGuide;
	GameObject GachaButtonGuide;
	GameObject FriendGachaGuide;
	TweenRotation ExtendTween;
	/// <summary>
	/// "1" means markers are not ready, empty means both main-screen markers exist, and "GUIGacha"
	/// means the friend gacha marker exists.
	/// </summary>
	string GuideState = "1";
	
	public Task_16 () : base() {}

	protected override void BeginTask()
	{
		
	}

	protected override void onChangeState ()
	{
		ResetGuideObj();
	}

	protected override void onRefreshTask ()
	{
		CheckSubmit();
	}

	protected override void onTickTask ()
	{
		if (GuideState == string.Empty) {
			// Only the tween's end points pick a marker; while the tween is between 0 and 1, no
			// marker is shown on this tick.
			if (ExtendTween.tweenFactor == 1) {
				ShowGuideIcon(GachaButtonGuide);
			} else if (ExtendTween.tweenFactor == 0) {
				ShowGuideIcon(ExtendGuide);
			}
		} else if (GuideState == "GUIGacha") {
			ShowGuideIcon(FriendGachaGuide);
		}
	}

	protected override void EndTask()
	{
		DestroyGuide();
	}

	public override bool IsTaskFinish ()
	{
		return getBool(0);
	}

	void ResetGuideObj()
	{
		// Reset first so onTickTask shows nothing until a check confirms the markers for the
		// current screen.
		GuideState = "1";
		GameObject _Obj = null;
		if (GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main)) {
			// Markers kept from an earlier state restore GuideState at once, without waiting for
			// GenGuide callbacks.
			checkMainGuide();
			if (ExtendTween == null) {
				string str = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend";
				_Obj = GameObject.Find(str);
				ExtendTween = _Obj.GetComponent<TweenRotation>();
			}
			if (ExtendGuide == null) {
				string str = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend";
				_Obj = GameObject.Find(str);
				Task.GenGuide(_Obj, 0, 0, 50, delegate(GameObject obj1){
					ExtendGuide = obj1;
					checkMainGuide();
				});
			}
			if (GachaButtonGuide == null) {
				string str = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons";
				_Obj = GameObject.Find(str);
				_Obj = _Obj.transform.Find("GUIAffairs_4_Gacha/GUIMain_Button_Icon").gameObject;
				Task.GenGuide(_Obj, 0, 0, 50, delegate(GameObject obj1){
					GachaButtonGuide = obj1;
					checkMainGuide();
				});
			}
		} else if (GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUIGacha") {
			checkGachaGuide();
			string str = "GUISystem(Clone)/UICamera/BasePanel/GUIGacha(Clone)";
			_Obj = GameObject.Find(str);
			if (FriendGachaGuide == null) {
				// The button itself is stored first, so a later call skips GenGuide; the callback
				// then replaces it with the marker.
				FriendGachaGuide = _Obj.transform.Find("GUIGacha_Buttons/GUIGacha_FriendOnce").gameObject;
				Task.GenGuide(FriendGachaGuide, 1, -80, 0, delegate(GameObject obj1){
					FriendGachaGuide = obj1;
					checkGachaGuide();
				});
			}
		}
	}

	void checkMainGuide()
	{
		if (ExtendGuide != null && GachaButtonGuide != null) {
			GuideState =  string.Empty;
		}
	}

	void checkGachaGuide()
	{
		if (FriendGachaGuide != null) {
			GuideState =  "GUIGacha";
		}
	}

	void DestroyGuide()
	{
		if (ExtendGuide != null) {
			UnityEngine.Object.Destroy(ExtendGuide);
		}
		if (GachaButtonGuide != null) {
			UnityEngine.Object.Destroy(GachaButtonGuide);
		}
		if (FriendGachaGuide != null) {
			UnityEngine.Object.Destroy(FriendGachaGuide);
		}
	}

	public override void GoOn() {
		GUISystem.Open("GUIGacha");
	}
}
