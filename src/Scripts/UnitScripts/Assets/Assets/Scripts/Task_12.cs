/*
 * Guides the player through the hero screen's skill panel; the task counts as done once its first
 * stored bool is true. A state change rebuilds the guide, but only while the current GUI layer is
 * named GUIHero. Each tick then points at the level-up button when skill 1 is selected, or
 * otherwise at the second skill slot. A finished refresh hides the guide, and ending the task
 * destroys both stored targets.
 */
using UnityEngine;
using System.Collections;

public class Task_12 : Task {

	GameObject SkillLevelUp=null;
	GUIHero HeroUI = null;
	GUISkill SkillUI = null;
	GameObject SecondSkill=null;
	bool isEndGuide=false;
	/// <summary>
	/// "1" means the guide targets are not ready; only "GUIHero" lets onTickTask show anything.
	/// </summary>
	string GuideState = "1";

	// 侠侣提升
	//<id>12</id>
	//<level>2</level>
	//<icon type="int">1</icon>
	//<page type="int">3</page>
	//<leixing type="int">0</leixing>
	//<expiration>90</expiration>
	//<teacher>158</teacher>
	//<teacher2>267</teacher2>
	//<solvejump type="int">0</solvejump>
	//<parameterCode type="int">140001</parameterCode>
	//<parameterIndex type="int">0</parameterIndex>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">1</iconpanel>
	//<icontext>1xx</icontext>
	//<picture type="int">1</picture>
	//<solve>神将侠侣</solve>
	//<problem>神将侠侣</problem>
	//<startText></startText>
	//<client_finishscript></client_finishscript>
	//<notice>1xx</notice>

	public Task_12() : base() {


		
	}

	protected override void BeginTask() {

	}
	
	protected override void onChangeState() {
		
		ResetGuideObj();
	}
	
	protected override void onRefreshTask() {
		
		CheckSubmit();
		
		if (IsTaskFinish()){
			
			HideGuideIcon(CurrentGuide);
			
			isEndGuide = true;
		}
		
	}
	
	protected override void onTickTask() {

		
        if(GuideState=="GUIHero" && HeroUI.gameObject.activeSelf && HeroUI.GetCurrentInterface()==0)
		{
			// Skill 1 is already selected, so point at its level-up button; otherwise point at the
			// slot so the player selects it first.
			if(SkillUI.GetCurrentSkill()==1)
			{				
				ShowGuideIcon(SkillLevelUp);
				
				return;
			}
		
			ShowGuideIcon(SecondSkill);
			
			return;
		}
		
	}



	protected override void EndTask() {

		DestroyGuide();

	}

	public override bool IsTaskFinish () {
		
		return getBool (0);
	}
		
	void ResetGuideObj()
	{
		// Resetting first means that, outside the hero screen, ticks stop pointing until this
		// method runs there again.
		GuideState = "1";
		
		GameObject obj = null;
		
		if(GUISystem.getCurrentLayer()!=null)
			if(GUISystem.getCurrentLayer().LayerName=="GUIHero")
			{
				// Targets kept from an earlier visit restore the "GUIHero" state at once; on a
				// first visit both are still null, so nothing changes.
				checkHeroGuide();
		
				obj=GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIHero(Clone)");
																								
				if(HeroUI==null)
				{						

					HeroUI = obj.GetComponent<GUIHero>();
					
				}
							
				if(SkillUI==null)
				{						

					SkillUI = obj.transform.Find("GUIHero_Right/GUIHero_0_Skill").gameObject.GetComponent<GUISkill>();
					
				}
									
				if(SkillLevelUp==null)
				{
					SkillLevelUp = obj.transform.Find("GUIHero_Right/GUIHero_0_Skill/GUISKill_Info/GUISKill_Need/GUISKill_LevelUp").gameObject;
					
					// The callback replaces the stored target with the object GenGuide hands back,
					// so later show, hide and destroy calls use that object.
					GenGuide(SkillLevelUp,0,0,30,(obj1)=>{ SkillLevelUp=obj1;
						
						checkHeroGuide();
						
					});
				}

				if(SecondSkill==null)
				{
					SecondSkill = obj.transform.Find("GUIHero_Right/GUIHero_0_Skill/GUISKill_SkillList/GUISkill_1").gameObject;
					
					GenGuide(SecondSkill,0,0,50,(obj1)=>{ 
						
						SecondSkill=obj1;
						
						checkHeroGuide();
						
					});
				}	
				
				return;
			}
	}
	
	void checkHeroGuide()
	{
		if(SkillLevelUp!=null && SecondSkill!=null)
		{
			GuideState="GUIHero";
		}
	}
	
	void DestroyGuide()
	{
		if(SkillLevelUp!=null)
		{
			UnityEngine.Object.Destroy(SkillLevelUp);
		}
		
		
		if(SecondSkill!=null)
		{
			UnityEngine.Object.Destroy(SecondSkill);
		}		
	}

	public override void GoOn ()
	{
		ArrayList parameters;
		
		parameters = new ArrayList ();
		
		parameters.Add (0);

		parameters.Add (0);

		GameData.SceneSkip.Skip ("GUIHero", parameters);
	}

}
