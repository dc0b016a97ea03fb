/*
 * Leads the player to the combine screen. On each state change, ResetGuideObj builds pointer
 * guides for whichever screen is showing. Each tick then switches between the main-screen guides
 * as the extend button's rotation tween reaches an end, and EndTask destroys the guides.
 * guideState is "1" while guides are missing, empty once both main-screen guides exist, and
 * "GUICombine" once the text guide exists. The task finishes on flag 0.
 */
using UnityEngine;

public class Task_22 : Task
{
	private GameObject ExtendGuide = null;
	private GameObject CombineButtonGuide = null;
	private TweenRotation ExtendTween = null;
	private GameObject CombineGuide = null;
    private string guideState = "1";
	private bool isGuide = false;

    protected override void BeginTask()
    {
    }

    protected override void onChangeState()
    {
		this.ResetGuideObj();
    }

    protected override void onRefreshTask()
    {
		CheckSubmit();
    }

    protected override void onTickTask()
    {
		// Acts only in the empty state. The exact 1 and 0 checks mean nothing changes mid-tween.
		// At 1 the combine button guide is shown, and at 0 the extend button guide is shown.
		if (guideState == string.Empty) {
			if (ExtendTween.tweenFactor == 1) {
				ShowGuideIcon(CombineButtonGuide);
			} else if (ExtendTween.tweenFactor == 0) {
				ShowGuideIcon(ExtendGuide);
			}
		}
    }

    protected override void EndTask()
    {
		DestroyGuide();
    }

    public override bool IsTaskFinish()
    {
        return getBool(0);
    }

    public override void GoOn()
    {
		GUISystem.Open("GUICombine");
    }
	
	public void ResetGuideObj()
	{
		// Starts from the not-ready state. The check calls below restore the state at once if the
		// guides already exist from an earlier call.
		guideState = "1";
		GameObject tran = null;
		
		if (GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main)) {
			this.checkMainGuide();
			if (ExtendTween == null) {
				// Looked up once and cached for onTickTask.
				ExtendTween = GameObject.Find ("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend").GetComponent<TweenRotation> ();
			}
			
			if (ExtendGuide == null) {
				tran = GameObject.Find ("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				// GenGuide hands over the created object through this callback, which stores it
				// and rechecks readiness.
				Task.GenGuide(tran, 0f, 0f, 50f, delegate(GameObject obj1) {
					this.ExtendGuide = obj1;
					this.checkMainGuide();
				});
			}
			
			if (CombineButtonGuide == null) {
				tran = GameObject.Find ("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				tran = tran.transform.Find ("GUIAffairs_5_Combine/GUIMain_Button_Icon").gameObject;
				Task.GenGuide (tran, 0f, 0f, 50f, delegate(GameObject obj1) {
					this.CombineButtonGuide = obj1;
					this.checkMainGuide ();
				});
			}
		} else if (GUISystem.getCurrentLayer() != null && GUISystem.getCurrentLayer().LayerName == "GUICombine"){
			this.checkCombineGuide();
			tran = GameObject.Find ("GUISystem(Clone)/UICamera/BasePanel/GUICombine(Clone)");
			if (CombineGuide == null) {
				CombineGuide = tran.transform.Find("GUICombine_Caption/Background").gameObject;
				// CombineGuide holds the caption background until the callback replaces it with
				// the created guide and wires Mask_right to HideSelf, passing that guide as the
				// argument.
				Task.GenTextGuide(CombineGuide, Dic.get ("GuideCombine"), new Vector3(0f,-300f,-700f),
				delegate (GameObject obj1){
					this.CombineGuide = obj1;
					UIButton btn = CombineGuide.transform.Find("Mask_right").GetComponent<UIButton>();
					btn.onClick = HideSelf;
					btn.onClickArg = CombineGuide;
					this.checkCombineGuide();
				});
			}
		}
	}
	
	private void checkMainGuide()
	{
		if (ExtendGuide != null && CombineButtonGuide != null ) {
			guideState = string.Empty;
		}
	}
	
	private void checkCombineGuide()
	{
		if (CombineGuide != null) {
			guideState = "GUICombine";
		}
	}
	
	private void HideSelf(object arg)
	{
		GameObject obj = (GameObject)arg;
		this.HideGuideIcon(obj);
	}

	private void DestroyGuide()
	{
		if (CombineGuide != null) {
			GameObject.Destroy(CombineGuide);
		}
		if (ExtendGuide != null) {
			GameObject.Destroy(ExtendGuide);
		}
		if (CombineButtonGuide != null) {
			GameObject.Destroy(CombineButtonGuide);
		}
	}
}
