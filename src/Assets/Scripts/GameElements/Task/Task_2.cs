/*
 * Points a guide icon at objects on the main screen and the hero list, and finishes when the
 * boolean in task data slot 0 is true. Each state change rebuilds the guide objects for the screen
 * that is showing, and guideState records which screen is ready: "1" for none, empty for the main
 * screen, "GUIHeroList" for the hero list. Each tick then aims the icon, until a finishing refresh
 * stops the ticks and EndTask destroys the guides.
 */
using UnityEngine;

public class Task_2 : Task {

	bool heroLevel;

	GameObject Extend;

	GameObject HeroButton;

	GameObject LevelUpButton;

	GameObject HeroSlot;
	

	TweenRotation ExtendTween;
	
	bool isEndGuide;

	/// <summary>
	/// It starts as "1", a value the tick ignores, so no icon shows until a screen's guides are
	/// built.
	/// </summary>
	string guideState = "1";

	public Task_2 ():base(){
	
	}

	protected override void BeginTask( ) {
	}
	

	protected override void onChangeState( ) {

		ResetGuideObj ();
		
	}

	private void ResetGuideObj() {
	

		// It is reset first, so a screen that matches neither branch leaves the tick idle.
		guideState = "1";

		GameObject obj = null;
		if (GUISystem.getCurrentLayer ()==null) {
			if(MainProcedure.GetGameLevel().GetType()!=typeof(Pro_Main)){
				guideState = "1";
				return;
			}
			checkMainGuide();
			//主界面 指引
			if(ExtendTween == null)
			{
				ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>();
			}
			if(Extend == null)
			{
				obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				// The callback stores the object GenGuide passes back, and checkMainGuide marks
				// the main screen ready only once both Extend and HeroButton have been set this
				// way.
				Task.GenGuide(obj,0,0,50,delegate(GameObject obj1) {
					Extend = obj1;
					checkMainGuide();
				});			
			}
			
			if(HeroButton == null)
			{
				obj = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				obj = obj.transform.Find("GUIAffairs_0_Hero").gameObject;
				Task.GenGuide(obj,0,0,50,delegate(GameObject obj1) {
					HeroButton = obj1;
					checkMainGuide();
				});
			}
		
			return;
		}
		
		if (GUISystem.getCurrentLayer().LayerName == "GUIHeroList"){
			checkHeroListGuide();
			obj = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIHeroList(Clone)");
		
			if(HeroSlot == null)
			{
				HeroSlot = obj.transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0/GUIHeroList_Slot").gameObject;
			}
			if(LevelUpButton == null)
			{
				LevelUpButton = obj.transform.Find ("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0/GUIHeroPanel/GUIHeroLIst_Rankup").gameObject;
				// LevelUpButton first holds the button found by path, then the callback replaces
				// it with the object GenGuide passes in.
				Task.GenGuide(LevelUpButton,3,50,0,delegate(GameObject obj1) {
					LevelUpButton = obj1;
					checkHeroListGuide();					
				});
			}

			return;
		}
		
	}
	
	private void checkMainGuide()
	{
		if(Extend!=null && HeroButton!=null)
		{
			guideState = string.Empty;
		}
	}
	
	private void checkHeroListGuide()
	{
		if(LevelUpButton!=null)
		{
			guideState = "GUIHeroList";
		}
	}
	
	
	private void DestroyGuide()
	{
		if(Extend !=null)
		{
			GameObject.Destroy(Extend);
		}
		if(HeroButton!=null)
		{
			GameObject.Destroy(HeroButton);
		}
		if(LevelUpButton != null)
		{
			GameObject.Destroy(LevelUpButton);
		}
	}



	protected override void onRefreshTask( ) {

		heroLevel = getBool(0);		
		CheckSubmit();
		// Hiding the icon and setting isEndGuide keep the tick from showing the icon again.
		if (IsTaskFinish()) {
			HideGuideIcon(CurrentGuide);
			isEndGuide = true;
		}
	}

	protected override void onTickTask( ) {

		if(isEndGuide)
		{
			return;
		}

		if(guideState == string.Empty)
		{
				// A tweenFactor of 1 or 0 marks the two ends of the extend button's rotation; in
				// between, the icon stays where it is.
				if(ExtendTween!=null && ExtendTween.tweenFactor == 1 && CurrentGuide != HeroButton)
				{
					ShowGuideIcon(HeroButton);
				}
				else if(ExtendTween!=null && ExtendTween.tweenFactor == 0 && CurrentGuide != Extend)
				{
					ShowGuideIcon(Extend);
				}
			return;
		}

		if(guideState=="GUIHeroList")
		{
			// The icon does not move while the first hero slot is inactive.
			if(!HeroSlot.activeSelf)
			{
				return;
			}

			if(LevelUpButton!=null && CurrentGuide != LevelUpButton)
			{
				ShowGuideIcon(LevelUpButton);
			}
			return;
		}
	}

	protected override void EndTask( ) {
		HideGuideIcon (CurrentGuide);
		// This removes only Extend, HeroButton and LevelUpButton; HeroSlot and ExtendTween are
		// left in place.
		DestroyGuide ();
	}

	public override bool IsTaskFinish( ) {
		return heroLevel;
	}

	public override string GetNotice( ){
		return notice;
	}

	public override void GoOn( ){
		GUISystem.Open("GUIHeroList");
		
	}
}
