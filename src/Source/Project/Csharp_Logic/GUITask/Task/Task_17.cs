/*
 * Points on-screen guides at the main screen's extend and hero buttons, the hero list's bag
 * button, a hero in the bag and the hero tooltip's ActiveAction button. ResetGuideObj reads the
 * open layer, requests guides from Task.GenGuide and sets GuideState. onTickTask then shows the
 * guide that matches that state on each tick. Completion comes only from bool slot 0 of the task
 * data.
 */
using System;
using UnityEngine;

public class Task_17 : Task {
	GameObject ExtendGuide;
	GameObject HeroButtonGuide;
	TweenRotation ExtendTween;
	GameObject EnterActiveGuide;
	GameObject HeroGuide;
	GameObject TipGuide;
	/// <summary>
	/// An empty string means both main-screen guides are ready, "GUIHeroList" or "GUIHeroBag"
	/// selects that layer's guide, and "1" matches no tick branch, so nothing is shown.
	/// </summary>
	string GuideState = "1";
	/// <summary>
	/// Page, position within the page and unit slot of the first hero found in the bag; -1 means
	/// none has been located yet.
	/// </summary>
	int HeroPageNum = -1;
	int HeroPos = -1;
	int HeroSlotPos = -1;
	bool isEndGuide = false;
	/// <summary>
	/// Set while a GenGuide callback is pending, so ticks return early and do not request a second
	/// guide.
	/// </summary>
	bool isGuideLoading = false;
	GUIHeroBag BagUI;
	
	public Task_17 () : base() {}

	protected override void BeginTask()
	{
		if (GameObject.Find("Main") != null || GameObject.Find("System")!= null) {
			ResetGuideObj();
		}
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
		if (isGuideLoading) {
			return;
		}
		if (GuideState == string.Empty) {
			// Only the tween's end values pick a guide: at 1 the hero button guide is shown, at 0
			// the extend button guide; mid-rotation neither is shown.
			if (ExtendTween.tweenFactor == 1) {
				ShowGuideIcon(HeroButtonGuide);
			} else if (ExtendTween.tweenFactor == 0) {
				ShowGuideIcon(ExtendGuide);
			}
		} else if (GuideState == "GUIHeroBag") {
			if (TipGuide != null) {
				return;
			}
			if (HeroPageNum == -1) {
				return;
			}
			Transform _trans = null;
			GameObject _tip = GUISystem.getPopupPanel();
			if (_tip == null) {
				return;
			}
			// If the hero tooltip is open, its ActiveAction button gets a guide in preference to
			// the bag item.
			_trans = _tip.transform.Find("GUITooltip_Hero(Clone)");
			if (_trans != null) {
				isGuideLoading = true;
				_tip = _trans.Find("GUITipInfo/Action/ActiveAction").gameObject;
				Task.GenGuide(_tip, 0, 0, 35, delegate(GameObject obj1){
					isGuideLoading = false;
					if (obj1 == null) {
						return;
					}
					TipGuide = obj1;
					ShowGuideIcon(TipGuide);
				});
				return;
			}
			/// 当从GUIHeroBag转到具体的英雄tip时，底层图层转到到20页，发生数据处理错误
			/// 需要提前处理
			if (BagUI.GetCurrentPage () - HeroPageNum >= -1 &&
				HeroGuide == null) {
				_trans = BagUI.GetCurrentPageItemTrans (HeroPageNum, HeroPos);
				if (_trans != null) {
					isGuideLoading = true;
					Task.GenGuide(_trans.gameObject, 0, 0, 45, delegate(GameObject obj1){
						isGuideLoading = false;
						if (obj1 == null) {
							return;
						}
						HeroGuide = obj1;
						ShowGuideIcon(HeroGuide);
					});
					return;
				}
			}
			if (HeroGuide != null) {
				// When the hero has left its slot, the guide is destroyed and the bag is rescanned
				// for the next occupied slot, so a later tick can build a new HeroGuide.
				if (GameData.Unit.GetSelfHeroInfoBySlot (HeroSlotPos) != null) {
					ShowGuideIcon(HeroGuide);
				} else {
					HeroPageNum = -1;
					HeroPos = -1;
					HeroSlotPos = -1;
					UnityEngine.Object.Destroy(HeroGuide);
					int count = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard);
					// Hero cards start at unit slot 9 with 15 per page; i = 17, for example, gives
					// page 1, position 2 and slot 26.
					for (int i = 0; i < count; i ++) {
						if (GameData.Unit.GetSelfHeroInfoBySlot(9 + i) != null) {
							HeroPageNum = i / 15;
							HeroPos = i % 15;
							HeroSlotPos = i + 9;
							break;
						}
					}
				}
			}
		} else if (GuideState == "GUIHeroList") {
			ShowGuideIcon(EnterActiveGuide);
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

	/// <summary>
	/// GuideState starts at "1", and only the GenGuide callbacks, through checkMainGuide or
	/// checkHeroListGuide, move it to a state that onTickTask can show.
	/// </summary>
	void ResetGuideObj()
	{
		GuideState = "1";
		GameObject _Obj = null;
		// The main screen case is no open layer while the level is Pro_Main; the tween is cached
		// so onTickTask can read the extend button's rotation.
		if (GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main)) {
			checkMainGuide();
			if (ExtendTween == null) {
				string str1 = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend";
				_Obj = GameObject.Find(str1);
				ExtendTween = _Obj.GetComponent<TweenRotation>();
			}
			if (ExtendGuide == null) {
				string str1 = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend";
				_Obj = GameObject.Find(str1);
				Task.GenGuide(_Obj, 0, 0, 50, delegate(GameObject obj1){
					ExtendGuide = obj1;
					checkMainGuide();
				});
			}
			if (HeroButtonGuide == null) {
				string str1 = "GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons";
				_Obj = GameObject.Find(str1);
				_Obj = _Obj.transform.Find ("GUIAffairs_0_Hero").gameObject;
				Task.GenGuide(_Obj, 0, 0, 50, delegate(GameObject obj1){
					HeroButtonGuide = obj1;
					checkMainGuide();
				});
			}
		} else if (GUISystem.getCurrentLayer()!= null && GUISystem.getCurrentLayer().LayerName == "GUIHeroList") {
			checkHeroListGuide();
			string str = "GUISystem(Clone)/UICamera/BasePanel/GUIHeroList(Clone)";
			_Obj = GameObject.Find(str);
			if (EnterActiveGuide == null) {
				// EnterActiveGuide holds the button itself until the callback stores the generated
				// guide, which also stops a repeated reset from requesting another guide.
				EnterActiveGuide = _Obj.transform.Find ("GUIHeroList_Right/GUIHeroList_ToHeroBag").gameObject;
				Task.GenGuide(EnterActiveGuide, 2f, 0, -60, delegate(GameObject obj1){
					EnterActiveGuide = obj1;
					checkHeroListGuide();
				});
			}
		} else if (GUISystem.getCurrentLayer()!= null && GUISystem.getCurrentLayer().LayerName == "GUIHeroBag") {
			string str = "GUISystem(Clone)/UICamera/BasePanel/GUIHeroBag(Clone)";
			_Obj = GameObject.Find(str);
			if (BagUI == null) {
				BagUI = _Obj.GetComponent<GUIHeroBag>();
			}
			int count = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard);
			for (int i = 0; i < count; i ++) {
				if (GameData.Unit.GetSelfHeroInfoBySlot(9 + i) != null) {
					HeroPageNum = i / 15;
					HeroPos = i % 15;
					HeroSlotPos = i + 9;
					break;
				}
			}
			GuideState = "GUIHeroBag";
		} else {
			GuideState = "1";
		}
	}

	void checkMainGuide()
	{
		if (ExtendGuide != null && HeroButtonGuide != null) {
			GuideState =  string.Empty;
		}
	}

	void checkHeroListGuide()
	{
		if (EnterActiveGuide != null) {
			GuideState =  "GUIHeroList";
		}
	}

	void DestroyGuide()
	{
		if (HeroGuide != null) {
			UnityEngine.Object.Destroy(HeroGuide);
		}
		if (ExtendGuide != null) {
			UnityEngine.Object.Destroy(ExtendGuide);
		}
		if (HeroButtonGuide != null) {
			UnityEngine.Object.Destroy(HeroButtonGuide);
		}
		if (EnterActiveGuide != null) {
			UnityEngine.Object.Destroy(EnterActiveGuide);
		}
	}

	public override void GoOn() {
		GUISystem.Open("GUIHeroList");
	}
}
