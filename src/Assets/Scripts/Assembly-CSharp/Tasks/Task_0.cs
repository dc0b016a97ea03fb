/*
 * Runs an on-screen guide across the main bar, the hero list and the hero skill screen. On each
 * state change, ResetGuideObj finds widgets by hierarchy path for the GUI layer that is open and
 * calls Task.GenGuide on them. Each GenGuide callback stores the object it receives and re-runs a
 * check method. When all objects for a screen are present, that check sets guideState. onTickTask
 * then shows the guide icon on the widget that fits the screen's current state, until the task is
 * finished.
 */
using UnityEngine;

public class Task_0 : Task
{
	private GameObject Extend;
	private GameObject HeroButton;
	private UIButton _MainExtend;
	private TweenRotation ExtendTween;
	/// <summary>
	/// "1" means no screen is ready. string.Empty marks the main bar as ready, and the layer names
	/// mark the hero list or hero screen as ready; onTickTask has no branch for "1".
	/// </summary>
	private string guideState = "1";

	private GameObject Hero0;
	private GameObject HeroSlot;
	private GUIHero HeroUI;
	private GUISkill SkillUI;
	private GameObject SkillLevelUp;
	private GameObject SkillInterface;
	private GameObject firstSkill;
	/// <summary>
	/// Latched when the task finishes, so onTickTask stops changing the guide icon.
	/// </summary>
	private bool isEndGuide = false;

	override protected void BeginTask()
	{
	}

	override protected void onChangeState()
	{
		ResetGuideObj();

	}

	void ResetGuideObj()
	{
		// Reset first so readiness from a previously shown screen is not carried over.
		guideState = "1";

		GameObject obj2 = null;
		if(GUISystem.getCurrentLayer()==null)
		{	//主界面
			// With no layer open but a level other than Pro_Main, no guide is set up.
			if(MainProcedure.GetGameLevel().GetType()!=typeof(Pro_Main))
			{
				guideState = "1";
				return;
			}

			checkMainGuide ();
			
			if(ExtendTween==null)
			{
				// Looked up only once; checkHeroListGuide here can switch to the hero list state
				// if those objects are already known.
				ExtendTween = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation>();
				
				checkHeroListGuide ();
			}

			if(Extend == null)
			{
				obj2 = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				// The callback stores the object it receives and re-checks, so the main bar state
				// can become ready only after both callbacks have run.
				Task.GenGuide(obj2, 0, 0, 50, delegate (GameObject obj1)
				          {
					Extend = obj1;
					checkMainGuide();	
				});
			}
			if(HeroButton == null)
			{
				obj2 = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				// obj2 is dereferenced without a check, so this throws if the button panel path is
				// not found.
				obj2 = obj2.transform.Find("GUIAffairs_0_Hero").gameObject;
				
				Task.GenGuide(obj2, 0, 0, 50, delegate (GameObject obj1)
				          {
					HeroButton = obj1;	
					checkMainGuide();
				});
			}
			return;
		}

		if(GUISystem.getCurrentLayer().LayerName=="GUIHeroList")
		{	//武将列表
			checkHeroListGuide ();

			obj2 = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIHeroList(Clone)");

			if(Hero0==null)
			{
				Hero0 = obj2.transform.Find("GUIHeroList/GUIHeroList_View/GUIHeroList_HeroList_0").gameObject;

				Task.GenGuide(Hero0, 3, 80, 0, delegate (GameObject obj1)
				          {
					Hero0 = obj1;
					checkHeroListGuide();	
				});
			}

			if(HeroSlot==null)
			{
				// Depends on Hero0 already being set, so this block must stay after the Hero0
				// block.
				HeroSlot = Hero0.transform.parent.FindChild("GUIHeroList_HeroList_0/GUIHeroList_Slot").gameObject;
				checkHeroListGuide ();
			}

		}

		if(GUISystem.getCurrentLayer().LayerName=="GUIHero")
		{	//武将界面
			checkHeroGuide ();

			obj2 = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIHero(Clone)");

			if(HeroUI==null)HeroUI = obj2.GetComponent<GUIHero>();

			if(SkillUI==null)SkillUI = obj2.transform.Find("GUIHero_Right/GUIHero_0_Skill").gameObject.GetComponent<GUISkill>();

			// Each of the three hero screen guides is generated once, and checkHeroGuide switches
			// state only after all three callbacks have stored their objects.
			if(SkillLevelUp == null)
			{
				SkillLevelUp = obj2.transform.Find("GUIHero_Right/GUIHero_0_Skill/GUISKill_Info/GUISKill_Need/GUISKill_LevelUp").gameObject;
				Task.GenGuide(SkillLevelUp, 0, 0, 30, delegate (GameObject obj1)
				          {
					SkillLevelUp = obj1;
					checkHeroGuide();	
				});
			}

			if(SkillInterface == null)
			{
				SkillInterface = obj2.transform.Find("GUIHero_BackImage/GUIHero_Switches/GUIHero_Switch_1_Skill").gameObject;
				Task.GenGuide(SkillInterface, 1, -30, 0, delegate (GameObject obj1)
				{
					SkillInterface = obj1;
					checkHeroGuide();	
				});
			}

			if(firstSkill == null)
			{
				firstSkill = obj2.transform.Find("GUIHero_Right/GUIHero_0_Skill/GUISKill_SkillList/GUISkill_0").gameObject;
				Task.GenGuide(firstSkill, 0, 0, 50, delegate (GameObject obj1)
				          {
					firstSkill = obj1;
					checkHeroGuide();	
				});
			}
			return;

		}
	}

	void checkMainGuide()
	{
		// ExtendTween is required as well because onTickTask reads its tweenFactor in this state.
		if (Extend != null && HeroButton != null && ExtendTween != null) {
			guideState = string.Empty;				
		}
	}

	void checkHeroListGuide ()
	{
		// HeroSlot is required because onTickTask reads its activeSelf in this state.
		if (Hero0 != null && HeroSlot != null) {
			guideState = "GUIHeroList";				
		}
	}

	void checkHeroGuide()
	{
		if (SkillLevelUp != null && SkillInterface != null && firstSkill != null)
		{
			guideState = "GUIHero";	
		}
	}

	void DestroyGuide()
	{
		// Unity's bool conversion of a GameObject skips fields that are unset or already
		// destroyed.
		if (Extend) {
			GameObject.Destroy (Extend);		
		}
		if (HeroButton) {
			GameObject.Destroy (HeroButton);		
		}
		if (Hero0) {
			GameObject.Destroy (Hero0);		
		}
		if (SkillLevelUp) {
			GameObject.Destroy (SkillLevelUp);		
		}
		if (SkillInterface) {
			GameObject.Destroy (SkillInterface);		
		}
		if (firstSkill) {
			GameObject.Destroy (firstSkill);		
		}
	}

	override protected void onRefreshTask()
	{
		CheckSubmit();

		// Hides the current icon and latches isEndGuide so ticking stops.
		if( IsTaskFinish() )
		{
			HideGuideIcon(CurrentGuide);
			isEndGuide = true;
		}
	}

	override protected void onTickTask()
	{
		if (isEndGuide) 
		{
			return;
		}

		if (guideState == string.Empty) 
		{
			// These are exact comparisons: the hero button is shown only at factor 1 and the
			// extend button only at 0; in between, no icon call is made.
			if(ExtendTween.tweenFactor == 1)
			{
				ShowGuideIcon(HeroButton);	
			}
			else if(ExtendTween.tweenFactor == 0)
			{
				ShowGuideIcon(Extend);	

			}

		}
		else if (guideState == "GUIHeroList") 
		{
			// An inactive slot means no icon call is made this tick.
			if(HeroSlot.activeSelf == false)
			{ //没有武将
				return;
			}

			ShowGuideIcon(Hero0);

		} 
		else if (guideState == "GUIHero") 
		{
			// If another interface is open, point to the skill tab. Otherwise, skill 0 points to
			// the level-up button, and any other skill points to the first skill entry.
			if( HeroUI.GetCurrentInterface() != 0 )
			{ //当前不是技能界面
				ShowGuideIcon(SkillInterface);
			}
			else if (SkillUI.GetCurrentSkill() == 0) 
			{//第一个技能
				ShowGuideIcon(SkillLevelUp);
			} 
			else 
			{
				ShowGuideIcon(firstSkill);
			}

		}
			
	}
	
	override protected void EndTask()
	{
		// Hides the icon before destroying every stored guide object.
		HideGuideIcon(CurrentGuide);
		DestroyGuide ();

	}

	public override bool IsTaskFinish()
	{
		// Finished state is read from the first stored bool flag.
		return getBool(0);
	}

	public override void GoOn()
	{
		// Resuming the task opens the hero list, where the guide continues.
		GUISystem.Open ("GUIHeroList");
	}
	

}
