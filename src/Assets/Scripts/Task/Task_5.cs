/*
 * Guides the player with pointer icons through opening the army screen and raising arms 102 and
 * 103 above level 0, finishing once the two flags read from slots 0 and 1 are both set.
 * ResetGuideObj runs on each state change and finds or creates the guide objects for whichever
 * screen is open. Creation finishes in callbacks, and each callback calls checkMainGuide or
 * checkArmyGuide, which advance GuideState only once every guide for that screen exists.
 * onTickTask then reads GuideState to choose which single guide to show. When onRefreshTask sees
 * the task finished, isEndGuide stops both ticking and resetting, and EndTask destroys the guides.
 */
using UnityEngine;

public class Task_5 : Task
{
	private bool armSize_0;
	private bool armSize_1;
	private GameObject ExtendGuide;
	private GameObject ArmyButtonGuide;
	private TweenRotation ExtendTween;
	private GameObject TotalSoliderGuide;
	private GameObject Solider_Guide1;
	private GameObject Solider_Guide2;
	private GameObject LevelUpGuide;
	private GUIArmyResearch ArmyUI;
	private ArmInfo Solider_1;
	private ArmInfo Solider_2;
	private bool isEndGuide;
	private UISprite TabBack;
	private GameObject TabGuide;
	/// <summary>
	/// "1" means no screen's guides are ready, so onTickTask shows nothing; string.Empty means both
	/// main-screen guides exist; "GUIArmy" means all five army-screen guides exist.
	/// </summary>
	private string GuideState = "1";

	public Task_5()
	{
	}

	protected override void BeginTask()
	{
	}

	protected override void onChangeState()
	{
		ResetGuideObj();
	}

	protected override void onRefreshTask()
	{
		armSize_0 = getBool(0);
		armSize_1 = getBool(1);
		CheckSubmit();
		// Setting isEndGuide makes onTickTask and ResetGuideObj return early from now on.
		if (IsTaskFinish())
		{
			HideGuideIcon(CurrentGuide);
			isEndGuide = true;
		}
	}

	protected override void onTickTask()
	{
		if (isEndGuide)
		{
			return;
		}
		Solider_1 = GameData.Unit.GetSelfArmInfo(102);
		Solider_2 = GameData.Unit.GetSelfArmInfo(103);
		if (GuideState == string.Empty)
		{
			// While the rotation tween is partway between 0 and 1, neither branch matches and the
			// current guide stays. The CurrentGuide checks stop the same guide being shown again
			// on every tick.
			if (ExtendTween.tweenFactor == 1f && CurrentGuide != ArmyButtonGuide)
			{
				ShowGuideIcon(ArmyButtonGuide);
				return;
			}
			if (ExtendTween.tweenFactor == 0f && CurrentGuide != ExtendGuide)
			{
				ShowGuideIcon(ExtendGuide);
				return;
			}
		}
		if (GuideState == "GUIArmy")
		{
			// Until the tab background shows this sprite, only the tab guide is shown.
			if (TabBack.spriteName != "UI_CTRL_junying01")
			{
				ShowGuideIcon(TabGuide);
				return;
			}
			BaseInfo current = ArmyUI.GetCurrentSolider();
			// If the selected arm is 102 or 103 and still at level 0, the level-up button is
			// pointed at instead of the overall guide.
			if (current != null && (current.id == 102 || current.id == 103) && current.level == 0)
			{
				ShowGuideIcon(LevelUpGuide);
				return;
			}
			ShowGuideIcon(TotalSoliderGuide);
			// The per-arm pointers are children of TotalSoliderGuide, so destroying them once
			// their arm passes level 0 leaves only the remaining pointer visible.
			if (Solider_1 != null && Solider_1.level > 0 && Solider_Guide1 != null)
			{
				Object.Destroy(Solider_Guide1);
			}
			if (Solider_2 != null && Solider_2.level > 0 && Solider_Guide2 != null)
			{
				Object.Destroy(Solider_Guide2);
			}
		}
	}

	protected override void EndTask()
	{
		HideGuideIcon(CurrentGuide);
		DestroyGuide();
	}

	public override bool IsTaskFinish()
	{
		return armSize_0 && armSize_1;
	}

	public override string GetNotice()
	{
		string text = notice.Replace("[T0]", "[FFFF00]" + (armSize_0 ? "1" : "0") + "/1[-]");
		text = text.Replace("[T1]", "[FFFF00]" + (armSize_1 ? "1" : "0") + "/1[-]");
		return text;
	}

	public void ResetGuideObj()
	{
		GameObject obj = null;
		if (isEndGuide)
		{
			return;
		}
		// Resetting first means onTickTask shows nothing until the new screen's guides are
		// confirmed again by the callbacks.
		GuideState = "1";
		if (GUISystem.getCurrentLayer() == null)
		{
			if (MainProcedure.GetGameLevel().GetType() != typeof(Pro_Main))
			{
				GuideState = "1";
				return;
			}
			checkMainGuide();
			// Each lookup or creation happens only while its field is null, so repeated state
			// changes reuse guides that already exist.
			if (ExtendTween == null)
			{
				ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>();
			}
			if (ExtendGuide == null)
			{
				obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				// Both main-screen guides are created through callbacks, and whichever callback
				// runs last flips GuideState to string.Empty in checkMainGuide.
				Task.GenGuide(obj, 0f, 0f, 50f, (GameObject guide) =>
				{
					ExtendGuide = guide;
					checkMainGuide();
				});
			}
			if (ArmyButtonGuide == null)
			{
				obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				obj = obj.transform.Find("GUIAffairs_1_Army/GUIMain_Button_Icon").gameObject;
				Task.GenGuide(obj, 0f, 0f, 50f, (GameObject guide) =>
				{
					ArmyButtonGuide = guide;
					checkMainGuide();
				});
			}
			return;
		}
		if (GUISystem.getCurrentLayer().LayerName == "GUIArmy")
		{
			checkArmyGuide();
			obj = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIArmy(Clone)");
			if (ArmyUI == null)
			{
				ArmyUI = obj.transform.Find("GUIArmy_Center/GUIArmy_Research").GetComponent<GUIArmyResearch>();
			}
			if (TabBack == null)
			{
				Transform background = obj.transform.Find("GUIBackBorder/GUIArmy_Page/GUIWindow_ToResearch/Background");
				if (background != null)
				{
					TabBack = background.GetComponent<UISprite>();
				}
			}
			if (TotalSoliderGuide == null)
			{
				// The overall guide is opened hidden under GUIArmy_Center, with its scale reset to
				// one after reparenting, and onTickTask shows it later.
				GUISystem.Open("TotalGuide", (GameObject objUI) =>
				{
					TotalSoliderGuide = objUI;
					TotalSoliderGuide.transform.parent = obj.transform.Find("GUIArmy_Center");
					TotalSoliderGuide.transform.localScale = Vector3.one;
					TotalSoliderGuide.gameObject.SetActive(false);
					checkArmyGuide();
				});
			}
			if (Solider_Guide1 == null)
			{
				Transform camp1 = ArmyUI.GetCampPosition(1);
				if (camp1 != null)
				{
					Task.GenGuide(camp1.gameObject, 0f, 0f, 60f, (GameObject guide) =>
					{
						Solider_Guide1 = guide;
						Solider_Guide1.transform.parent = TotalSoliderGuide.transform;
						Solider_Guide1.SetActive(true);
						checkArmyGuide();
					});
				}
			}
			if (Solider_Guide2 == null)
			{
				Transform camp2 = ArmyUI.GetCampPosition(2);
				if (camp2 != null)
				{
					Task.GenGuide(camp2.gameObject, 0f, 0f, 60f, (GameObject guide) =>
					{
						Solider_Guide2 = guide;
						Solider_Guide2.transform.parent = TotalSoliderGuide.transform;
						Solider_Guide2.SetActive(true);
						checkArmyGuide();
					});
				}
			}
			if (LevelUpGuide == null)
			{
				// The field first holds the level-up button itself, and the callback then replaces
				// it with the generated guide.
				LevelUpGuide = obj.transform.Find("GUIArmy_Center/GUIArmy_Research/LevelUp").gameObject;
				Task.GenGuide(LevelUpGuide, 2f, 0f, -40f, (GameObject guide) =>
				{
					LevelUpGuide = guide;
					checkArmyGuide();
				});
			}
			if (TabGuide == null)
			{
				Task.GenGuide(TabBack.transform.parent.gameObject, 1f, -40f, 0f, (GameObject guide) =>
				{
					TabGuide = guide;
					TabGuide.transform.Translate(new Vector3(0f, 0f, -500f));
					checkArmyGuide();
				});
			}
		}
	}

	/// <summary>
	/// Scans the barrack items in index order and returns the first whose info id matches, or null
	/// if none does.
	/// </summary>
	private GDBarrack.BarrackItem getBarrackItem(int id)
	{
		int count = GameData.Barrack.getBarrackCount();
		for (int i = 0; i < count; i++)
		{
			GDBarrack.BarrackItem item = GameData.Barrack.getBarrackItem(i);
			if (item.info.id == id)
			{
				return item;
			}
		}
		return null;
	}

	private void checkMainGuide()
	{
		if (ExtendGuide != null && ArmyButtonGuide != null)
		{
			GuideState = string.Empty;
		}
	}

	private void checkArmyGuide()
	{
		// All five army guides must exist before the state switches, so onTickTask never uses a
		// missing one.
		if (TotalSoliderGuide != null && LevelUpGuide != null && TabGuide != null && Solider_Guide1 != null && Solider_Guide2 != null)
		{
			GuideState = "GUIArmy";
		}
	}

	/// <summary>
	/// The two per-arm pointers are not destroyed here directly; as children of TotalSoliderGuide
	/// they go with it.
	/// </summary>
	private void DestroyGuide()
	{
		if (ExtendGuide != null)
		{
			Object.Destroy(ExtendGuide);
		}
		if (ArmyButtonGuide != null)
		{
			Object.Destroy(ArmyButtonGuide);
		}
		if (TotalSoliderGuide != null)
		{
			Object.Destroy(TotalSoliderGuide);
		}
		if (LevelUpGuide != null)
		{
			Object.Destroy(LevelUpGuide);
		}
		if (TabGuide != null)
		{
			Object.Destroy(TabGuide);
		}
	}

	#region goOn
	/// <summary>
	/// Opens the army screen so the player can continue the task there.
	/// </summary>
	public override void GoOn()
	{
		GUISystem.Open("GUIArmy");
	}
	#endregion
}
