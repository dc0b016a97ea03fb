/*
 * Guides the player from the main screen into a copy-mode battle, and counts as done once bool
 * slot 0 is set. On each state change ResetGuideObj checks the open layer: main screen, GUICopy or
 * GUIBattle. It finds that layer's UI objects and has Task.GenGuide build guides, whose callbacks
 * store them and let a check helper set GuideState once the set is complete. onTickTask then reads
 * GuideState and the active flags of the watched UI objects to choose one icon. EndTask destroys
 * the guides.
 */
using UnityEngine;
using System.Collections;

public class Task_4:Task{

	/// <summary>
	/// "1" means no full guide set for the open layer, so onTickTask shows nothing. An empty string
	/// selects the main screen, while "GUICopy" and "GUIBattle" select those layers.
	/// </summary>
	private string GuideState = "1";
	private GameObject CityGuide;
	private GameObject HardGuide;
	private GameObject EnterCopyGuide;
	/// <summary>
	/// Selection marker of city 0; only its active flag is read, and no guide is built on it.
	/// </summary>
	private GameObject CitySelect;
	private GameObject HeroInvadeGuide;
	private GameObject InvadeGuide;
	#region
	private GameObject CopyButtonGuide;
	/// <summary>
	/// Battle selection panel; its active flag decides between the two main-screen guides.
	/// </summary>
	private GameObject InvadeUI;
	/// <summary>
	/// Select marker on the gate entry; its active flag decides between HardGuide and
	/// EnterBattleGuide.
	/// </summary>
	private GameObject SelectObj;
	private GameObject EnterBattleGuide;
	#endregion

	public Task_4()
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
		this.CheckSubmit();
	}

	protected override void onTickTask()
	{
		if(GuideState == string.Empty)
		{
			// Nothing shows until the selection panel is found. While it is open the PVE button is
			// pointed at; otherwise the battle button that opens it is.
			if(InvadeUI == null)return;
			if(InvadeUI.activeSelf)
			{
				ShowGuideIcon(CopyButtonGuide);
			}
			else
			{
				ShowGuideIcon(InvadeGuide);
			}
		}
		else if(GuideState == "GUICopy")
		{
			// City 0 not selected shows CityGuide. Selected with the gate marker off shows
			// HardGuide, and with the marker on shows EnterBattleGuide.
			if(CitySelect.activeSelf)
			{
				if(SelectObj.activeSelf)
				{
					ShowGuideIcon(EnterBattleGuide);
				}
				else
				{
					ShowGuideIcon(HardGuide);
				}
			}
			else
			{
				ShowGuideIcon(CityGuide);
			}
		}
		else if(GuideState == "GUIBattle")
		{
			// Acts only in copy mode while CitySelect, kept from the copy layer, is active. A
			// slot-0 hero already invading points to the action button, one that is not points to
			// the hero list entry, and a null hero shows nothing.
			if(GameData.Invade.battleMode == GDInvade.modeCopy)
			{
				if(CitySelect != null && CitySelect.activeSelf)
				{
					HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(0);
					if(info != null && info.isInvade())
					{
						ShowGuideIcon(EnterCopyGuide);
					}
					else if(info != null && !info.isInvade())
					{
						ShowGuideIcon(HeroInvadeGuide);
					}
				}
			}
		}
	}

	protected override void EndTask()
	{
		// Destroy every guide object this task built.
		DestroyGuide();
	}
	
	
	public override bool IsTaskFinish()
	{
		// Reads bool slot 0 directly, so onRefreshTask has no field to update before CheckSubmit.
		return getBool(0);
	}
	
	
	private void ResetGuideObj()
	{
		// Reset to "1" so onTickTask stays idle until a check helper confirms this layer's guide
		// set.
		GuideState = "1";
		GameObject go = null;
		if(GUISystem.getCurrentLayer() == null)
		{
			if(MainProcedure.GetGameLevel().GetType() != typeof(Pro_Main))
			{
				GuideState = "1";
				return;
			}
			// Checked before the lookups so guides kept from an earlier call switch GuideState at
			// once.
			checkMainGuide();

			go = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)");
			// Each reference is looked up only while null, so repeat calls reuse what is already
			// built.
			if(InvadeUI == null)
			{
				InvadeUI = go.transform.Find("GUIMainBar/GUIMain_Center/GUIMain_SelectBattle").gameObject;
			}
			
			if(InvadeGuide == null)
			{
				InvadeGuide = go.transform.Find("GUIMainBar/GUIMain_ButtomLeft/GUIMain_ButtomLeft/GUIMain_Battle").gameObject;
				// The callback swaps in the object GenGuide returns and rechecks whether both
				// main-screen guides now exist.
				Task.GenGuide(InvadeGuide,3f,60f,0f,delegate(GameObject obj1){
					InvadeGuide = obj1;
					checkMainGuide();
				});
			}
			
			if(CopyButtonGuide == null)
			{
				CopyButtonGuide = go.transform.Find("GUIMainBar/GUIMain_Center/GUIMain_SelectBattle/GUIMain_SelectBattle_OP/GUIMain_SelectBattle_PVE").gameObject;
				Task.GenGuide(CopyButtonGuide,0f,0f,110f,delegate(GameObject obj1){
					CopyButtonGuide = obj1;
					checkMainGuide();
				});
			}
		}
		else if(GUISystem.getCurrentLayer().LayerName == "GUICopy")
		{
			// Checked first so guides kept from an earlier visit to this layer switch GuideState
			// at once.
			checkCopyGuide();

			go = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUICopy(Clone)");
			if(CitySelect == null)
			{
				CitySelect = go.transform.Find("GUICopyLayerDowner/GUICopy_Center/GUICopy_Map/GUICopy_CityList/GUICopy_City_0/GUICopy_City_BeSelected").gameObject;
			}
			
			if(SelectObj == null)
			{
				SelectObj = go.transform.Find("GUICopyLayerUpper/GUICopy_Bottom/GUICopy_InfomationBar_0/GUICopy_City_AtkGate/Select").gameObject;
			}
			
			if(CityGuide == null)
			{
				CityGuide = go.transform.Find("GUICopyLayerDowner/GUICopy_Center/GUICopy_Map/GUICopy_CityList/GUICopy_City_0").gameObject;
				Task.GenGuide(CityGuide,0f,0f,25f,delegate(GameObject obj1){
					CityGuide = obj1;
					// Once built, the city guide is moved up to its parent's parent.
					CityGuide.transform.parent = CityGuide.transform.parent.parent;
					checkCopyGuide();
				});
			}
			
			if(HardGuide == null)
			{
				HardGuide = go.transform.Find("GUICopyLayerUpper/GUICopy_Bottom/GUICopy_InfomationBar_0/GUICopy_City_AtkGate").gameObject;
				Task.GenGuide(HardGuide,0f,0f,30f,delegate(GameObject obj1){
					HardGuide = obj1;
					checkCopyGuide();
				});
			}
			
			if(EnterBattleGuide == null)
			{
				EnterBattleGuide = go.transform.Find("GUICopyLayerUpper/GUICopy_ButtomRight/GUICopy_StartBattle").gameObject;
				Task.GenGuide(EnterBattleGuide,0f,0f,90f,delegate(GameObject obj1){
					EnterBattleGuide = obj1;
				// Once built, the start-battle guide is placed at local position (0, 26, -800).
				EnterBattleGuide.transform.localPosition = new Vector3(0,26,-800);
					checkCopyGuide();
				});
			}
		}
		else if(GUISystem.getCurrentLayer().LayerName == "GUIBattle")
		{
			// Checked first so guides kept from an earlier visit to this layer switch GuideState
			// at once.
			checkBattleGuide();
			
			go = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIBattle(Clone)");
			if(HeroInvadeGuide == null)
			{
				HeroInvadeGuide = go.transform.Find("GUIBattle_HeroList_View/GUIBattle_HeroList/GUIHeroList_0").gameObject;
				Task.GenGuide(HeroInvadeGuide,3f,140f,0f,delegate(GameObject obj1){
					HeroInvadeGuide = obj1;
					checkBattleGuide();
				});
			}
			
			if(EnterCopyGuide == null)
			{
				EnterCopyGuide = go.transform.Find("GUIBattle_Buttons/GUIBattle_Action").gameObject;
				Task.GenGuide(EnterCopyGuide,0f,0f,25f,delegate(GameObject obj1){
					EnterCopyGuide = obj1;
					checkBattleGuide();
				});
			}
		} 
		
	}

	private void checkMainGuide()
	{
		if(InvadeGuide != null && CopyButtonGuide != null)
		{
			GuideState = string.Empty;
		}
	}

	private void checkCopyGuide()
	{
		// All three copy-layer guides must exist before GuideState becomes "GUICopy".
		if(CityGuide != null && HardGuide != null && EnterBattleGuide != null)
		{
			GuideState = "GUICopy";
		}
	}

	private void checkBattleGuide()
	{
		if(HeroInvadeGuide != null && EnterCopyGuide != null)
		{
			GuideState = "GUIBattle";
		}
	}
	
	private void DestroyGuide()
	{
		// Only guide objects are destroyed; InvadeUI, CitySelect and SelectObj are left alone.
		if(InvadeGuide != null)
			GameObject.Destroy(InvadeGuide);
		if(CopyButtonGuide != null)
			GameObject.Destroy(CopyButtonGuide);

		if(CityGuide != null)
			GameObject.Destroy(CityGuide);
		if(HardGuide != null)
			GameObject.Destroy(HardGuide);

		if(HeroInvadeGuide != null)
			GameObject.Destroy(HeroInvadeGuide);
		if(EnterCopyGuide != null)
			GameObject.Destroy(EnterCopyGuide);
		
		if(EnterBattleGuide != null)
			GameObject.Destroy(EnterBattleGuide);
	}

	public override void GoOn()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		// Sets copy battle mode and skips to the GUICopy scene with the arguments 0 and 1.
		ArrayList argv = new ArrayList(){0,1};
		GameData.SceneSkip.Skip("GUICopy",argv);
	}
}
