/*
 * Finishes once all three flag slots are set. While the first flag is clear, it guides the player
 * through the battle screen's friend-support window. ResetGuideObj builds guide markers through
 * Task.GenGuide, and their callbacks call checkBattleGuide, which switches GuideState to GUIBattle
 * once both markers exist.
 */
using System;
using System.Collections;
using UnityEngine;

public class Task_9 : Task
{
	private GameObject FriendWindow;
	private GameObject FriendGuide;
	private GameObject ConfirmGuide;
	private GUIFriendSupport FriendUI;


	private byte city_0;
	
	private byte city_1;
	
	private byte city_2;
	
	private bool isEndGuide;

	/// <summary>
	/// A value of "1" means the markers are not ready. onTickTask acts only on "GUIBattle".
	/// </summary>
	private string GuideState = "1";
	
	public Task_9 ()
	{
	}
	
	protected override void BeginTask ()
	{
		// Guide setup at start happens only when a Main or System object exists in the scene.
		if(GameObject.Find("Main")!= null || GameObject.Find("System")!= null)
		{
			ResetGuideObj();
		}
	}

	protected override void onChangeState ()
	{
		ResetGuideObj();
	}

	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish ()
	{
		return city_0 >= 1 && city_1 >= 1 && city_2 >= 1;
	}
	
	public override string GetNotice ()
	{
		string notice = "";
		
		notice = this.notice.Replace("[T0]", "[FFFF00]" + city_0 + "/1[-]");
		notice = notice.Replace("[T1]", "[FFFF00]" + city_1 + "/1[-]");
		notice = notice.Replace("[T2]", "[FFFF00]" + city_2 + "/1[-]");
		
		return notice;
	}
	
	protected override void onRefreshTask ()
	{
		city_0 =  (getBool(0)) ? (byte)1 : (byte)0;
		
		city_1 =  (getBool(1)) ? (byte)1 : (byte)0;
		
		city_2 =  (getBool(2)) ? (byte)1 : (byte)0;
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
		// Guidance stops once the first flag is set.
		if(city_0 > 0)
		{
			return;
		}

		if(isEndGuide)
		{
			return;
		}

		if(GuideState == "GUIBattle")
		{
			if(FriendWindow == null)
			{
				return;				
			}
			if(FriendWindow.activeSelf)
			{
				// When a friend is selected, the confirm marker is shown. Otherwise the
				// friend-list marker is shown.
				if(FriendUI.IsSelect())
				{
					ShowGuideIcon(ConfirmGuide);	
				}
				else
				{
					ShowGuideIcon(FriendGuide);
				}
			}
		}
	}


	private void ResetGuideObj()
	{
		// Resetting to "1" first keeps onTickTask idle until both markers are present again.
		GuideState = "1";

		if(GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUIBattle")
		{
			// This is called early so markers kept from an earlier reset restore the GUIBattle
			// state at once.
			checkBattleGuide();

			GameObject Obj = GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIBattle(Clone)"); 
			if(FriendWindow == null)
			{
				FriendWindow = Obj.transform.FindChild("GUIBattle_FriendSupport/GUIBattle_FriendSupport_Window").gameObject;
			}
			if(FriendUI == null)
			{
				FriendUI = FriendWindow.transform.parent.GetComponent<GUIFriendSupport>();
			}

			if(FriendGuide == null)
			{
				Task.GenGuide(FriendWindow.transform.FindChild("GUIBattle_FriendSupport_HeroList").gameObject, 1,-380, 270,delegate(GameObject obj1) {
					FriendGuide = obj1;
					checkBattleGuide();
				});
			}

			if(ConfirmGuide == null)
			{
				// ConfirmGuide first holds the confirm button itself. It is then replaced by the
				// marker that GenGuide passes to the callback.
				ConfirmGuide = FriendWindow.transform.FindChild("GUIBattle_FriendSupport_Comfirm").gameObject;
				Task.GenGuide(ConfirmGuide, 0,0, 60, delegate(GameObject obj1) {
					ConfirmGuide = obj1;
					checkBattleGuide();
				});
			}
		}
	}

	private void checkBattleGuide()
	{
		if(FriendGuide != null && ConfirmGuide != null)
		{
			GuideState = "GUIBattle";
		}
	}
	
	public override void GoOn ()
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		
		ArrayList options = new ArrayList();
		{
			options.Add(0);
			options.Add(0);
		}
		
		GameData.SceneSkip.Skip("GUICopy", options);
	}
}
