/*
 * Guides the player, step by step, through placing a first hero into a tactic formation. The task
 * counts as done once a byte read at refresh reaches 1. ResetGuideObj runs at task start and on
 * every state change. It picks the current screen (main view, embattle selector layer or tactic
 * level) and builds that screen's guide markers through callbacks. Each callback calls a check
 * method, which sets GuideState once all of that screen's markers exist; onTickTask then reads
 * GuideState each tick and shows the marker and label text for the player's progress.
 * isGuideLoading pauses ticking while a marker is built, and IsEndGuide stops it after the final
 * population hint.
 */
using UnityEngine;
using System;

public class Task_8 : Task
{
	/// <summary>
	/// Read from getByte(0) on refresh; the task finishes at 1 and the notice shows it as "n/1".
	/// </summary>
	private int heroSize;

	private GameObject ExtendGuide;
	private GameObject EmbattleButtonGuide;
	private TweenRotation ExtendTween;
	private GameObject HeroSlotGuide;
	private GameObject EnterInwallGuide;
	private GameObject SelectFirstHeroGuide;
	private GameObject ArmyIconGuide;
	private GameObject MatrixGuide;

	private GUIEmBattle EmbattleUI;

	/// <summary>
	/// Set only in the population text guide callback, and nothing here clears it, so guidance
	/// stops for good after that point.
	/// </summary>
	private bool IsEndGuide;
	/// <summary>
	/// True while a guide object is being built in a callback; ticks return early until the
	/// callback clears it.
	/// </summary>
	private bool isGuideLoading;

	private int CurrentTextIndex = -1;

	private GameObject TacticTextGuide;
	private GameObject WindowPopulationGuide;
	private GameObject LabelGuide;
	private GameObject TextGuide;
	/// <summary>
	/// Last index given to SetText, with -1 meaning none; it lets SetText skip work when the same
	/// text is already shown.
	/// </summary>
	private int CurrentText = -1;

	/// <summary>
	/// "1" means the current screen's markers are still being built and no tick branch matches. An
	/// empty string marks the main view as ready, and "GUIEmbattleSelector" or "Tactic" mark the
	/// other screens; only the check methods set these ready values.
	/// </summary>
	private string GuideState = "1";


	public Task_8 ()
	{
	}

	protected override void BeginTask ()
	{
		// Markers are built only when a "Main" or "System" object exists; otherwise the first
		// build waits for a state change.
		if(GameObject.Find("Main")!= null || GameObject.Find("System")!= null)
		{
			ResetGuideObj();
		}
	}

	protected override void onChangeState ()
	{
		ResetGuideObj();
	}

	protected override void onRefreshTask ()
	{
		heroSize = getByte(0);

		CheckSubmit ();
	}

	protected override void onTickTask ()
	{
		// Nothing is shown while a marker is being built or after the final hint.
		if(IsEndGuide || isGuideLoading)
		{
			return;
		}

		// At tween factor 1 the embattle button marker is shown, and at 0 the extend button
		// marker. While the tween is between those values neither runs, and the later state checks
		// do not match.
		if(GuideState == string.Empty)
		{
			if(ExtendTween.tweenFactor == 1)
			{
				ShowGuideIcon(EmbattleButtonGuide);
				return;
			}
			else if(ExtendTween.tweenFactor == 0)
			{
				ShowGuideIcon(ExtendGuide);
				return;
			}
		}

		if(GuideState == "GUIEmbattleSelector")
		{
			// The label is created once under the selector caption; if the caption is not found
			// yet, the tick returns and tries again next tick.
			if(LabelGuide == null)
			{
				GameObject window = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIEmbattleSelector(Clone)/GUIEmbattle_Caption");
				if(window == null)
				{
					return;
				}
				GUISystem.Open("LabelGuide", delegate(GameObject objUI) {
					LabelGuide = objUI;
				});
				LabelGuide.transform.parent = window.transform;
				LabelGuide.transform.localScale = Vector3.one;
				LabelGuide.transform.localPosition = new Vector3(-140, -300, -500);
			}

			// Empty first slot of tactic 0: if the hero list window (three parents above the
			// marker) is active, point at the first hero (text 0), otherwise at the slot (text 1).
			// Once the slot is filled, point at the in-wall button (text 2).
			if(GameData.Tactic.GetTacticInfo(0).units[0] == null)
			{
				if(SelectFirstHeroGuide.transform.parent.parent.parent.gameObject.activeSelf)
				{
					SetText(0);
					ShowGuideIcon(SelectFirstHeroGuide);						
				}
				else
				{
					SetText(1);
					ShowGuideIcon(HeroSlotGuide);
				}
			}
			else
			{
				SetText(2);
				ShowGuideIcon(EnterInwallGuide);
			}
		}


		if(GuideState == "Tactic")
		{
			if(LabelGuide == null)
			{
				GameObject window = GameObject.Find("GUISystem(Clone)/GameCamera/GUITacticInLevel(Clone)/GUIEmBattleBar/GUIWarriorSelectBar"); 
				if(window == null)
				{
					return;
				}
				GUISystem.Open("LabelGuide", delegate(GameObject objUI) {
					LabelGuide = objUI;
				});
				LabelGuide.transform.parent = window.transform;
				LabelGuide.transform.localScale = Vector3.one;
				LabelGuide.transform.localPosition = new Vector3(207, 50, -500);
			}

			// The null check only covers a missing level.
			GameLevel_Tactic tactic = (GameLevel_Tactic)MainProcedure.GetGameLevel();
			if(tactic == null)
			{
				return;
			}
			MatrixObject obj = tactic.getSelectMatrix();
			// Until a matrix cell in adapter state is selected, the else branch shows text 3 and
			// the matrix marker.
			if(obj != null && obj.getTacticCell().state == TacticCell.Cell_Adapter)
			{
				TacticInfo temp = tactic.GetTacticTemp();
				if(temp.GetArmNum() >= 1)
				{
					// Any of the first three units present with a count of 0 triggers the last
					// hint. For example, units[1].num == 0 with at least one army qualifies even
					// if units[0] is full.
					if((temp.units[0] != null && temp.units[0].num == 0) 
					   || (temp.units[1] != null && temp.units[1].num == 0)
					   || (temp.units[2] != null && temp.units[2].num == 0))
					{
						// Hides the label and blocks ticks until the callback wires the Mask_right
						// button to CloseText, shows the population marker and ends guidance.
						isGuideLoading = true;
						SetText(-1);

						GameObject window = GameObject.Find("GUISystem(Clone)/GameCamera/GUITacticInLevel(Clone)/GUIEmBattleBar/GUIWarriorArrangeBar/GUIWarriorArrange"); 
						Task.GenTextGuide(window, Dic.get("MSG_help_19"),new Vector3(-36,-118,-500), delegate(GameObject obj1) {
							TextGuide = obj1;
							UIButton button = TextGuide.transform.FindChild("Mask_right").GetComponent<UIButton>();
							button.onClick = CloseText;
							button.onClickArg = TextGuide;
							ShowGuideIcon(WindowPopulationGuide);
							IsEndGuide = true;
							isGuideLoading = false;
						});
						return;
					}					
				}

				// The army icon marker is built once from unit view 0; if that view is not there
				// yet, the tick returns and retries.
				if(ArmyIconGuide == null)
				{
					Transform viewobj = EmbattleUI.GetUnitTransfrom(0);
					if(viewobj == null)
					{
						return;
					}
					ArmyIconGuide = viewobj.gameObject;
					if(ArmyIconGuide != null)
					{
						isGuideLoading = true;
						Task.GenGuide(ArmyIconGuide, 0,0, 45f, delegate(GameObject obj1) {
						ArmyIconGuide = obj1;
						isGuideLoading = false;
						SetText(4);
						ShowGuideIcon(ArmyIconGuide);
						});
					}
				}
			}
			else
			{
				SetText(3);
				ShowGuideIcon(MatrixGuide);
			}
		}
	}

	protected override void EndTask ()
	{
		DestroyGuide();
	}


	/// <summary>
	/// Met once the refreshed byte is 1 or more.
	/// </summary>
	public override bool IsTaskFinish ()
	{
		return heroSize >= 1;
	}

	public override string GetNotice ()
	{
		string notice = "";

		// With heroSize 0, "[T0]" becomes "[FFFF00]0/1[-]".
		notice = this.notice.Replace("[T0]", "[FFFF00]" + heroSize + "/1[-]");		
		
		return notice;
	}

	/// <summary>
	/// Removes the text guide passed as the button argument, together with the population marker it
	/// points at.
	/// </summary>
	private void CloseText(object arg)
	{
		GameObject obj = (GameObject)arg;
		if(obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
		if(WindowPopulationGuide != null)
		{
			UnityEngine.Object.Destroy(WindowPopulationGuide);
		}
	}

	private void ResetGuideObj()
	{
		// Resetting to "1" halts every tick branch until the matching check method confirms the
		// new screen's markers.
		GuideState = "1";
		if(LabelGuide != null)
		{
			GameObject.Destroy(LabelGuide);
		}
		CurrentText = -1;

				
		GameObject Obj = null;

		// Main view: no GUI layer is open and the level is Pro_Main.
		if(GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main))
		{
			// Called up front as well as in the callbacks, so markers kept from an earlier visit
			// set the state at once.
			checkMainGuide();

			if(ExtendTween == null)
			{
				ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>(); 
			}

			if(ExtendGuide == null)
			{
				Obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				Task.GenGuide(Obj,0,0, 50f, delegate(GameObject obj1) {
				ExtendGuide = obj1;
				checkMainGuide();
				});
			}

			if(EmbattleButtonGuide == null)
			{
				Obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				Obj = Obj.transform.FindChild("GUIAffairs_2_Embattle/GUIMain_Button_Icon").gameObject;
				Task.GenGuide(Obj,0,0, 50f, delegate(GameObject obj1) {
				EmbattleButtonGuide = obj1;
				checkMainGuide();
				});
			}
		}
		else if(GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUIEmbattleSelector")
		{
			// Selector screen: the current layer is GUIEmbattleSelector.
			checkEmbattleSelectGuide();

			Obj = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIEmbattleSelector(Clone)"); 
			if(HeroSlotGuide == null)
			{
				// The field first holds the found slot, then the callback replaces it with the
				// created marker; the next two blocks follow the same pattern.
				HeroSlotGuide = Obj.transform.FindChild("GUIEmbattle_Selector_InWall/GUIEmbattle_Slot_0").gameObject;
				Task.GenGuide(HeroSlotGuide,0,0, 40f, delegate(GameObject obj1) {
				HeroSlotGuide = obj1;
				checkEmbattleSelectGuide();
				});
			}

			if(EnterInwallGuide == null)
			{
				EnterInwallGuide = Obj.transform.FindChild("GUIEmbattle_Selector_InWall/GUIembattle_Selector_Icon_Panel").gameObject;
				Task.GenGuide(EnterInwallGuide,0,0, 50f ,delegate(GameObject obj1) {
				EnterInwallGuide = obj1;
				checkEmbattleSelectGuide();
				});
			}

			if(SelectFirstHeroGuide == null)
			{
				SelectFirstHeroGuide = Obj.transform.FindChild("GUIEmbattle_HeroListWindow/GUIEmbattle_Hero/GUIEmbattle_HeroList/GUIEmbattle_HeroList_0").gameObject;
				Task.GenGuide(SelectFirstHeroGuide,1,-170, 0,delegate(GameObject obj1) {
				SelectFirstHeroGuide = obj1;
				checkEmbattleSelectGuide();
				});
			}
		}
		else if(GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(GameLevel_Tactic))
		{
			// Tactic level with no GUI layer open.
			checkTacticGuide();

			if(MatrixGuide == null)
			{
				// The marker is placed on cell Matrix_12, set to layer 0, nudged 0.2 along local z
				// and rotated 90 degrees about x.
				Obj = GameObject.Find("GameLevel_Tactic/MatirxContainer/Matrix_12");
				GUISystem.Open("GuidePoint", delegate(GameObject objUI) {
					MatrixGuide = objUI;
					MatrixGuide.layer = 0;
					MatrixGuide.transform.parent = Obj.transform;
					MatrixGuide.transform.localPosition = new Vector3(0, 0, 0.2f);
					MatrixGuide.transform.localEulerAngles = new Vector3(90, 0, 0);
					checkTacticGuide();
				});

			}
						
			Obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUITacticInLevel(Clone)/GUIEmBattleBar");
			if(EmbattleUI == null)
			{
				// Cached so the tick can ask it for unit view 0.
				EmbattleUI = Obj.GetComponent<GUIEmBattle>();
			}
			if(TacticTextGuide == null)
			{
				TacticTextGuide = Obj.transform.FindChild("GUIEmbattleTactics_Return").gameObject;
				Task.GenTextGuide(TacticTextGuide,string.Empty,Vector3.zero, delegate(GameObject obj1) {
				TacticTextGuide = obj1;
				checkTacticGuide();
				});
			}
			if(WindowPopulationGuide == null)
			{
				WindowPopulationGuide = Obj.transform.FindChild("GUIWarriorArrangeBar/GUIWarriorArrange/GUIWarriorArrange_Num").gameObject;
				Task.GenGuide(WindowPopulationGuide,2f,0, -20, delegate(GameObject obj1) {
				WindowPopulationGuide = obj1;
				checkTacticGuide();
				});
			}
		}
	}

	private void checkMainGuide()
	{
		// The state changes only when both main view markers exist.
		if(ExtendGuide != null && EmbattleButtonGuide != null)
		{
			GuideState = string.Empty;
		}
	}

	private void checkEmbattleSelectGuide()
	{
		// All three selector markers must exist before the selector state is set.
		if(HeroSlotGuide != null && EnterInwallGuide != null && SelectFirstHeroGuide != null)
		{
			GuideState = "GUIEmbattleSelector";
		}
	}

	private void checkTacticGuide()
	{
		// The tactic state needs the matrix, text and population guides.
		if(MatrixGuide != null && TacticTextGuide != null && WindowPopulationGuide != null)
		{
			GuideState = "Tactic";
		}
	}

	private void SetText(int index)
	{
		// Does nothing until the label has been created by the tick.
		if(LabelGuide == null)
		{
			return;
		}
		
		// Skips repeats only while the label is visible, so a hidden label is re-shown even for
		// the same index.
		if(CurrentText == index && LabelGuide.activeSelf)
		{
			return;
		}
		CurrentText = index;
		UILabel label = LabelGuide.transform.FindChild("Label").GetComponent<UILabel>();
		string MessageText = string.Empty;
		switch(index)
		{
		// Index -1 hides the label and leaves the text empty. Indexes 0 and 1 share a message, and
		// any index outside -1 to 7 empties the text without changing visibility.
		case -1:
			LabelGuide.SetActive(false);
			break;
		case 0:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_12");
			break;
		case 1:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_12");
			break;
		case 2:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_13");
			break;
		case 3:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_14");
			break;
		case 4:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_15");
			break;
		case 5:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_16");
			break;
		case 6:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_18");
			break;
		case 7:
			LabelGuide.SetActive(true);
			MessageText = Dic.get("MSG_help_17");
			break;
		}	
		// Escaped "\n" sequences in dictionary text become real line breaks.
		MessageText = MessageText.Replace("\\n","\n");
		label.text = MessageText;
	}

	/// <summary>
	/// Called from EndTask to remove every guide object that still exists; EmbattleUI is a
	/// component of existing UI and is left alone.
	/// </summary>
	private void DestroyGuide()
	{
		if(ExtendGuide != null)
		{
			GameObject.Destroy(ExtendGuide);
		}
		if(EmbattleButtonGuide != null)
		{
			GameObject.Destroy(EmbattleButtonGuide);
		}
		if(HeroSlotGuide != null)
		{
			GameObject.Destroy(HeroSlotGuide);
		}
		if(EnterInwallGuide != null)
		{
			GameObject.Destroy(EnterInwallGuide);
		}
		if(MatrixGuide != null)
		{
			GameObject.Destroy(MatrixGuide);
		}
		if(ArmyIconGuide != null)
		{
			GameObject.Destroy(ArmyIconGuide);
		}
		if(SelectFirstHeroGuide != null)
		{
			GameObject.Destroy(SelectFirstHeroGuide);
		}
		if(TacticTextGuide != null)
		{
			GameObject.Destroy(TacticTextGuide);
		}
		if(WindowPopulationGuide != null)
		{
			GameObject.Destroy(WindowPopulationGuide);
		}
		if(LabelGuide != null)
		{
			GameObject.Destroy(LabelGuide);
		}
	}

	public override void GoOn()
	{
		// Opens the selector screen, which the guide starts from.
		GUISystem.Open("GUIEmbattleSelector");
	}
}
