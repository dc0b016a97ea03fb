/*
 * Guides the player through the mall to the object at index 0 of the mall's mechanism list, and
 * completes once task slot 0 reports at least one. On each state change, ResetGuideObj finds the
 * button for the screen that is open and spawns a guide marker through Task.GenGuide. The marker's
 * callback replaces the field with the marker and moves guideState, which onTickTask reads to pick
 * the marker to show. EndTask destroys the markers.
 */
using UnityEngine;
using GameConfigure;
using System;

public class Task_97 : Task
{
	private int thunder = 0;
	
	public Task_97 ()
	{
	}
	
	protected override void BeginTask ()
	{
		
	}
	
	protected override void onChangeState()
	{
		ResetGuideObj();
	}
	
	protected override void onRefreshTask ()
	{	
		thunder = this.getByte(0);
		
		CheckSubmit ();
	}
	
	
	/*
	 * OnTickTask
	 */

	// GuideIcon
	private GameObject EnterMallGuide;
	private GUIMall MallUI;
	private GameObject MallInterfaceGuide;
	private GameObject thunderGuide;
	private bool isGuideLoading = false;
	
	/// <summary>
	/// "1" means no guided screen is active. ResetGuideObj sets it back to "1", and the check
	/// methods move it to empty (main screen) or "GUIMall" once a marker exists.
	/// </summary>
	private string guideState = "1";
	
	protected override void onTickTask ()
	{
		// While a marker is being generated, the tick is skipped so that no second GenGuide call
		// starts before the callback sets thunderGuide.
		if(isGuideLoading)
			return;
		
		// 在主界面上时引导点击进入商城
		if(guideState == string.Empty)
		{
			// OutGUImall
			ShowGuideIcon(EnterMallGuide);
		}
		if(guideState == "GUIMall"){
			// InGUImall
			//  1. 定位到装备商店界面
			if(MallUI.GetCurrentInterface() == 2){
				// The item marker is generated only once, when the mall shows interface 2. On
				// other interfaces the mechanism-button marker is shown instead.
				if(thunderGuide == null){
					GameObject _thunder = ((Component)MallUI.GetObjInMechanism(0)).gameObject;
					if(_thunder != null){
						isGuideLoading = true;
						Task.GenGuide(_thunder,3,80,0,delegate(GameObject obj1) {
							thunderGuide = obj1;
							thunderGuide.transform.parent = _thunder.transform;
							isGuideLoading = false;
							ShowGuideIcon(thunderGuide);
						});
					}
				}
			}else{// 2. 定位到神器按钮
				ShowGuideIcon(MallInterfaceGuide);
			}
		}
	}
	
	protected override void EndTask ()
	{
		DestroyGuide();
	}
	
	public override bool IsTaskFinish()
	{
		return (thunder >= 1);
	}
	
	
	public override string GetNotice()
	{
		string text = string.Empty;
		
		text = notice.Replace("[T0]", "[FFFF00]"+thunder.ToString()+"/1[-]");
		return text;
	}
	
	// Jump
	public override void GoOn ()
	{
		GUISystem.Open("GUIMall");
	}
	
	private void ResetGuideObj(){
		guideState = "1";
		
		GameObject currLayer = null;
		
		// The main-screen shop button is targeted only when no GUI layer is open and the level is
		// Pro_Main. The marker is created once and reused while EnterMallGuide is non-null.
		if(GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main))
		{
			checkMainGuide();
			
			if(EnterMallGuide == null){
				EnterMallGuide = GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_TopRight").gameObject;
				EnterMallGuide = EnterMallGuide.transform.Find("GUIMain_Shop/GUIMain_Button_Icon").gameObject;

				Task.GenGuide(EnterMallGuide,2,0,-60,delegate(GameObject obj1) {
					EnterMallGuide = obj1;
					checkMainGuide();
				});
			}
			
			return;
		}
		
		else if(GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUIMall")
		{
			checkMallGuide();
			
			
			currLayer = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIMall(Clone)");
			if(MallUI == null)
				MallUI = currLayer.GetComponent<GUIMall>();
			if(MallInterfaceGuide == null){
				MallInterfaceGuide = currLayer.transform.Find("GUIMall_Buttons/GUIWindow_ToMechanism").gameObject;
				
				Task.GenGuide(MallInterfaceGuide,2,0,-50,delegate(GameObject obj1) {
					MallInterfaceGuide = obj1;
					checkMallGuide();
				});
			}
			return;
		}
		
	}
	
	private void checkMainGuide(){
		if(EnterMallGuide != null)
			guideState = string.Empty;
	}
	
	private void checkMallGuide(){
		if(MallInterfaceGuide != null)
			guideState = "GUIMall";
	}
	
	private void DestroyGuide(){
		if(thunderGuide != null)
		{
			GameObject.Destroy(thunderGuide);
		}
		if(EnterMallGuide != null)
		{
			GameObject.Destroy(EnterMallGuide);
		}
		if(MallInterfaceGuide != null)
		{
			GameObject.Destroy(MallInterfaceGuide);
		}
	}
}
