/*
 * Runs a one-step army task that counts as done once byte slot 0 reaches 1, and guides the player
 * there until then. The guide leads from the main screen's expand and army buttons into the
 * "GUIArmy" layer's tab, soldier slot and finish-all button. ResetGuideObj runs on each state
 * change and finds the current layer's UI objects. It passes them to Task.GenGuide, whose
 * callbacks store the returned objects and let checkMainGuide or checkArmyGuide set GuideState
 * once a full set exists. onTickTask reads GuideState each tick to pick one icon, and EndTask
 * hides it and destroys the guides.
 */
using System;
using UnityEngine;

public class Task_3:Task{

	/// <summary>
	/// Progress read from byte slot 0 on each refresh; the task is finished at 1 or more.
	/// </summary>
	private int finishIndex;
	/// <summary>
	/// "1" means the current layer's guides are not all built, so onTickTask does nothing; an empty
	/// string selects main-screen guides; "GUIArmy" selects army-layer guides.
	/// </summary>
	private string GuideState = "1";
	private GameObject Extend;
	private GameObject ArmyButton;
	/// <summary>
	/// Rotation tween of the expand button; onTickTask reads its tweenFactor to choose between the
	/// two main-screen guides.
	/// </summary>
	private TweenRotation ExtendTween;

	private GameObject soldierButton;
	private GameObject CompleteButton;
	private GUIArmyProduce ArmyUI;
	private GDBarrack.BarrackItem Barrack;

	private UISprite TabBack;
	private GameObject TabGuide;

	/// <summary>
	/// Set when a refresh finds the task finished; after that onTickTask returns at once.
	/// </summary>
	private bool isEndGuide = false;

	public Task_3()
	{
	}

	protected override void BeginTask()
	{
	}

	protected override void onChangeState()
	{
		// Each state change rebuilds the guide references for whichever layer is now open.
		ResetGuideObj();
	}

	protected override void onRefreshTask()
	{
		// Progress is stored before CheckSubmit so the finish check sees the new value.
		finishIndex = getByte(0);
		this.CheckSubmit();

		if(this.IsTaskFinish())
		{
			HideGuideIcon(CurrentGuide);
			isEndGuide = true;
		}
	}

	protected override void onTickTask()
	{
		if(isEndGuide)return;

		// Main screen: a factor of exactly 1 shows ArmyButton and exactly 0 shows Extend, while
		// values in between leave the icon as is. The CurrentGuide tests keep the icon already
		// shown from being shown again.
		if(GuideState == string.Empty)
		{

			if(ExtendTween.tweenFactor == 1.0f && CurrentGuide != ArmyButton)
			{
				ShowGuideIcon(ArmyButton);
			}
			else if(ExtendTween.tweenFactor == 0.0f && CurrentGuide != Extend)
			{
				ShowGuideIcon(Extend);
			}
			return;
		}

		if(GuideState == "GUIArmy")
		{
			// The tab guide comes first whenever the tab background is not using that sprite.
			if(TabBack.spriteName != "UI_CTRL_junying01")
			{
				ShowGuideIcon(TabGuide);
				return;
			}

			if(finishIndex >= 1)
			{
				ShowGuideIcon(CompleteButton);
				return;
			}
			
			// Looks up the barrack item with id 101 each tick. With num 1 and finishIndex 0 the
			// sum is 1, so the finish-all button shows. A missing item or a sum of 0 points to the
			// soldier slot instead.
			Barrack = getBarrackItem();
			if(Barrack != null && (Barrack.num + finishIndex >= 1))
			{
				ShowGuideIcon(CompleteButton);
				return;
			}
			else
			{
				ShowGuideIcon(soldierButton);
				return;
			}


		}
	}

	protected override void EndTask()
	{
		// Hide whatever icon is shown, then destroy every guide object this task built.
		HideGuideIcon(CurrentGuide);
		DestroyGuide();
	}
	
	
	public override bool IsTaskFinish()
	{
		return finishIndex >= 1;
	}
	
	public override string GetNotice()
	{
		string name = string.Empty;
		// With finishIndex 0 the [T0] placeholder becomes "[FFFF00]0/1[-]".
		name = notice.Replace("[T0]","[FFFF00]"+finishIndex+"/1[-]");
		return name;
	}
	
	public void ResetGuideObj()
	{
		// Reset to "1" so onTickTask stays idle until a check helper confirms a full set of guides
		// for this layer.
		GuideState = "1";
		GameObject go = null;
		// With no layer open, guides are built only in the Pro_Main game level; in any other level
		// GuideState stays "1".
		if(GUISystem.getCurrentLayer() == null)
		{
			if(MainProcedure.GetGameLevel().GetType() != typeof(Pro_Main))
			{
				return;
			}

			// Checked before the lookups so guides kept from an earlier call switch GuideState
			// straight away.
			checkMainGuide();

			if(ExtendTween == null)
			{
				ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>();
			}

			// Each reference is looked up only while null, so repeat calls reuse guides already
			// built.
			if(Extend == null)
			{
				go = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				// The callback swaps in the object GenGuide returns and rechecks whether both
				// main-screen guides now exist.
				Task.GenGuide(go,0f,0f,50.0f,delegate(GameObject obj1){
					Extend = obj1;
				checkMainGuide();
				});
			}
			
			if(ArmyButton == null)
			{
				go = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				go = go.transform.Find("GUIAffairs_1_Army/GUIMain_Button_Icon").gameObject;
				Task.GenGuide(go,0f,0f,50.0f,delegate(GameObject obj1){
					ArmyButton = obj1;
				checkMainGuide();
				});
			}
		}
		else if(GUISystem.getCurrentLayer().LayerName == "GUIArmy")
		{
			checkArmyGuide();

			go = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIArmy(Clone)");
			if(ArmyUI == null)
			{
				ArmyUI = go.transform.Find("GUIArmy_Center/GUIArmy_Produce").GetComponent<GUIArmyProduce>();
			}

			// Barrack is refreshed here as well as on each tick.
			Barrack = getBarrackItem();
		
			if(TabBack == null)
			{
				Transform t = go.transform.Find("GUIBackBorder/GUIArmy_Page/GUIWindow_ToProduce/Background");
				// If the path is not found TabBack stays null.
				if(t != null)
					TabBack = t.GetComponent<UISprite>();
			}

			if(soldierButton == null)
			{
				// The soldier guide targets camp position 0 of the produce panel.
				soldierButton = ArmyUI.GetCampPosition(0).gameObject;
				Task.GenGuide(soldierButton,0f,0f,50.0f,delegate(GameObject obj1){
					soldierButton = obj1;
				checkArmyGuide();
				});
			}
			
			if(TabGuide == null)
			{
				Task.GenGuide(TabBack.transform.parent.gameObject,1f,-40f,0.0f,delegate(GameObject obj1){
					TabGuide = obj1;
					// After creation the tab guide is moved -500 along z.
					TabGuide.transform.Translate(new Vector3(0f,0f,-500f));
					checkArmyGuide();
				});
			}
			
			if(CompleteButton == null)
			{
				CompleteButton = go.transform.Find("GUIArmy_Center/GUIArmy_Produce/GUIArmy_FinishAll").gameObject;
				Task.GenGuide(CompleteButton,0f,0f,25.0f,delegate(GameObject obj1){
					CompleteButton = obj1;
				checkArmyGuide();
				});
			}
		}
	}

	private void checkMainGuide()
	{
		if(Extend != null && ArmyButton != null)
		{
			GuideState = string.Empty;
		}
	}

	private void checkArmyGuide()
	{
		// All three army guides must exist before GuideState becomes "GUIArmy".
		if(soldierButton != null && TabGuide != null && CompleteButton != null)
		{
			GuideState = "GUIArmy";
		}
	}
	
	void DestroyGuide()
	{
		if(Extend != null)
			GameObject.Destroy(Extend);
		if(ArmyButton != null)
			GameObject.Destroy(ArmyButton);
		if(soldierButton != null)
			GameObject.Destroy(soldierButton);
		if(CompleteButton != null)
			GameObject.Destroy(CompleteButton);
		if(TabGuide != null)
			GameObject.Destroy(TabGuide);
	}
	
	GDBarrack.BarrackItem getBarrackItem()
	{
		// Linear scan over the barracks, returning the first item whose info id is 101, or null
		// when none matches.
		int i = 0;
		GDBarrack.BarrackItem item = null;
		int size = GameData.Barrack.getBarrackCount();
		for(i = 0;i<size;++i)
		{
			
			item = GameData.Barrack.getBarrackItem(i);
			if(item.info.id == 101)
			{
				return item;
			}
		}
		return null;
	}

	public override void GoOn()
	{
		// Continuing the task opens the "GUIArmy" layer.
		GUISystem.Open("GUIArmy");
	}
}
