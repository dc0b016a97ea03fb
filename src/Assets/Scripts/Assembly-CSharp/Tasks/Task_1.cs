using System.Collections;
using UnityEngine;

public class Task_1 : Task
{
	/// <summary>
	/// Guide phase: "1" until the current screen's pointers are ready, then empty for the main
	/// screen, "GUICopy" for the map or "GUIBattle" for the battle screen; onTickTask picks which
	/// pointer to show from it on every tick.
	/// </summary>
	private string GuideState="1";

	/// <summary>
	/// Each pointer field first holds the UI element found by its path, and the GenGuide callback
	/// later replaces it with the object that callback receives; DestroyGuide removes whatever the
	/// fields hold when the task ends.
	/// </summary>
	private GameObject CityGuide;
	private GameObject HardGuide;
	private GameObject EnterCopyGuide;
	/// <summary>
	/// CitySelect, SelectObj and InvadeUI get no pointers of their own; they are only read through
	/// activeSelf to choose a pointer.
	/// </summary>
	private GameObject CitySelect;
	private GameObject HeroInvadeGuide;

	private GameObject InvadeGuide;
	private GameObject CopyButtonGuide;
	private GameObject	InvadeUI;
	private GameObject SelectObj;
	private GameObject EnterBattleGuide;

	override protected void BeginTask()
	{
		// Pointers are built only when a Main or System object exists in the scene.
		if (GameObject.Find ("Main") != null || GameObject.Find ("System") != null) {	
			ResetGuideObj ();			
		}
	}

	override protected void onChangeState()
	{
		// Any state change rebuilds the pointers for whichever screen is current at that moment.
		ResetGuideObj();

	}

	override protected void onRefreshTask()
	{
		CheckSubmit();
	}

	override protected void onTickTask()
	{
		if (GuideState == string.Empty) {
			if(InvadeUI==null)return;

			// In the main-screen phase, an open battle-select panel means the PVE button's pointer
			// is shown; otherwise the battle button's pointer is shown.
			if(InvadeUI.activeSelf)
			{	//PVE选择界面展开状态
				ShowGuideIcon(CopyButtonGuide);
			}else
			{
				ShowGuideIcon(InvadeGuide);
			}

		} 
		else if (GuideState == "GUICopy") 
		{
			if(CitySelect.activeSelf)
			{	//选中城池后,指向进攻按钮
				if(SelectObj.activeSelf)
				{//进攻按钮为可用状态
					ShowGuideIcon(EnterBattleGuide);
				}else
				{//进攻按钮为不可用状态(无可进攻城池)
					ShowGuideIcon(HardGuide);
				}
			}else
			{//指向任意城池
				ShowGuideIcon(CityGuide);
			}

		} 
		else if (GuideState == "GUIBattle") 
		{
			// In battle, a pointer shows only in copy mode while city 0's selected marker is
			// active; the hero in slot 0 decides between deploying and attacking, and a null hero
			// shows nothing.
			if(GameData.Invade.battleMode == GDInvade.modeCopy && CitySelect != null && CitySelect.activeSelf)
			{//当前是攻关
				HeroInfo hinfo= GameData.Unit.GetSelfHeroInfoBySlot(0);
				if(hinfo!=null && hinfo.isInvade())
				{//已上阵,进攻
					ShowGuideIcon(EnterCopyGuide);

				}else if(hinfo!=null && hinfo.isInvade()==false)
				{//未上阵,上阵
					ShowGuideIcon(HeroInvadeGuide);
				}
			}
		}
	}
	
	override protected void EndTask()
	{
		DestroyGuide ();

	}

	public override bool IsTaskFinish()
	{
		return getBool(0);
	}

	void ResetGuideObj()
	{
		// The phase is reset first, so ticks show nothing until the check method for the new
		// screen finds all of its pointers set.
		GuideState = "1";

		GameObject obj2 = null;
		
		// A null current layer is treated as the main screen.
		if(GUISystem.getCurrentLayer()==null)
		{	//主界面
			checkMainGuide();
			
			// The main-screen paths are looked up only while the game level is Pro_Main; any other
			// level returns here with the phase left at "1".
			if(MainProcedure.GetGameLevel().GetType()!=typeof(Pro_Main))
				return;


			obj2 = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)");
			// The null checks keep fields set by an earlier call, so calling this again on the
			// same screen creates no duplicate pointers.
			if(InvadeUI == null)InvadeUI=obj2.transform.Find ("GUIMainBar/GUIMain_Center/GUIMain_SelectBattle").gameObject;

			if(InvadeGuide == null)
			{
				InvadeGuide = obj2.transform.Find("GUIMainBar/GUIMain_ButtomLeft/GUIMain_ButtomLeft/GUIMain_Battle").gameObject;
				// Each GenGuide call gets a callback that stores the created object and rechecks
				// the phase, so the phase switches once the last needed pointer is stored.
				Task.GenGuide(InvadeGuide, 3, 60, 0, delegate (GameObject obj1)
				          {
					InvadeGuide = obj1;
					checkMainGuide();	
				});
			}
			if(CopyButtonGuide == null)
			{
				CopyButtonGuide = obj2.transform.Find("GUIMainBar/GUIMain_Center/GUIMain_SelectBattle/GUIMain_SelectBattle_OP/GUIMain_SelectBattle_PVE").gameObject;
				Task.GenGuide(CopyButtonGuide, 0, 0, 110, delegate (GameObject obj1)
				          {
					CopyButtonGuide = obj1;	
					checkMainGuide();
				});
			}
			return;
		}

		if(GUISystem.getCurrentLayer().LayerName=="GUICopy")	
		{	//副本
			checkCopyGuide();
			
			obj2 = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUICopy(Clone)");

			if(CitySelect==null)
			{
				// Only city 0 is used: its selected marker, the Select child of its info bar's
				// attack-camp entry, and the city itself.
				CitySelect = obj2.transform.Find("GUICopyLayerDowner/GUICopy_Center/GUICopy_Map/GUICopy_CityList/GUICopy_City_0/GUICopy_City_BeSelected").gameObject;
			}
			if(SelectObj==null)
			{
				SelectObj = obj2.transform.Find("GUICopyLayerUpper/GUICopy_Bottom/GUICopy_InfomationBar_0/GUICopy_City_AtkCamp/Select").gameObject;
			}

			if(CityGuide == null)
			{
				CityGuide = obj2.transform.Find("GUICopyLayerDowner/GUICopy_Center/GUICopy_Map/GUICopy_CityList/GUICopy_City_0").gameObject;
				Task.GenGuide(CityGuide, 0, 0, 25, delegate (GameObject obj1)
				          {
					CityGuide = obj1;	
					CityGuide.transform.parent = CityGuide.transform.parent.parent;//不然选中后指引会消失
					checkCopyGuide();
				});
			}
			if(HardGuide == null)
			{
				HardGuide = obj2.transform.Find("GUICopyLayerUpper/GUICopy_Bottom/GUICopy_InfomationBar_0/GUICopy_City_AtkCamp").gameObject;
				Task.GenGuide(HardGuide, 0, 0, 30, delegate (GameObject obj1)
				          {
					HardGuide = obj1;	
					checkCopyGuide();
				});
			}
			if(EnterBattleGuide == null)
			{
				EnterBattleGuide = obj2.transform.Find("GUICopyLayerUpper/GUICopy_ButtomRight/GUICopy_StartBattle").gameObject;
				Task.GenGuide(EnterBattleGuide, 0, 0, 90, delegate (GameObject obj1)
				          {
					EnterBattleGuide = obj1;	
					// After creation, the battle-start pointer is moved to a fixed local position.
					EnterBattleGuide.transform.localPosition = new Vector3(0, 26, -800);
					checkCopyGuide();
				});
			}

			return;
		}

		if(GUISystem.getCurrentLayer().LayerName=="GUIBattle")
		{	//战斗
			checkBattleGuide ();

			obj2 = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIBattle(Clone)");
			if(HeroInvadeGuide == null)
			{
				HeroInvadeGuide = obj2.transform.Find("GUIBattle_HeroList_View/GUIBattle_HeroList/GUIHeroList_0").gameObject;
				Task.GenGuide(HeroInvadeGuide, 3, 140, 0, delegate (GameObject obj1)
				          {
					HeroInvadeGuide = obj1;
					checkBattleGuide();
				});
			}

			if(EnterCopyGuide == null)
			{
				EnterCopyGuide = obj2.transform.Find("GUIBattle_Buttons/GUIBattle_Action").gameObject;
				Task.GenGuide(EnterCopyGuide, 0, 0, 25, delegate (GameObject obj1)
				{
					EnterCopyGuide = obj1;	
					checkBattleGuide();
				});
			}

			return;
		}

		// Layers other than the main screen, the map and the battle screen leave the phase at "1",
		// so ticks show nothing there.
		GuideState = "1";

	}

	void checkMainGuide()
	{
		// Both main-screen pointers must be set before that phase begins.
		if (InvadeGuide != null && CopyButtonGuide != null) {
			GuideState = string.Empty;			
		}
	}

	void checkCopyGuide()
	{
		if (EnterBattleGuide != null && HardGuide != null && CityGuide != null) {
			GuideState = "GUICopy";				
		}
	}

	void checkBattleGuide()
	{
		if (EnterCopyGuide != null && HeroInvadeGuide != null) {
			GuideState = "GUIBattle";				
		}
	}

	void DestroyGuide()
	{
		// Unity's bool test on a GameObject is false for null and for already destroyed objects,
		// so each Destroy call skips those.
		if (InvadeGuide) {
			GameObject.Destroy (InvadeGuide);		
		}
		if (CopyButtonGuide) {
			GameObject.Destroy (CopyButtonGuide);		
		}
		if (CityGuide) {
			GameObject.Destroy (CityGuide);		
		}
		if (HardGuide) {
			GameObject.Destroy (HardGuide);		
		}
		if (HeroInvadeGuide) {
			GameObject.Destroy (HeroInvadeGuide);		
		}
		if (EnterCopyGuide) {
			GameObject.Destroy (EnterCopyGuide);		
		}
		if (EnterBattleGuide) {
			GameObject.Destroy (EnterBattleGuide);		
		}

	}

	public override void GoOn()
	{
		// Copy mode is set first, so the battle-screen branch of onTickTask later finds modeCopy;
		// then the game jumps to the GUICopy screen with two zero arguments.
		GameData.Invade.battleMode = GDInvade.modeCopy;

		ArrayList arrayList = new ArrayList();
		arrayList.Add(0);
		arrayList.Add(0);
		
		GameData.SceneSkip.Skip ("GUICopy", arrayList);

	}

}
