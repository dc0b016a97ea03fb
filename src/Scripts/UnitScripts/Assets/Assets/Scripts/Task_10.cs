/*
 * Guides the player to open the bag and use the item with code 140000. On each state change
 * ResetGuideObj does one of two things. On the main level with no GUI layer open, it builds
 * markers on the extend and bag buttons. With the item bag layer open, it locates the first
 * matching item and sets GuideState to "GUIItemBag". Each tick, onTickTask picks which marker to
 * show from GuideState, the extend tween and the open tooltip, until refresh finds flag 0 set.
 */
using UnityEngine;

public class Task_10 : Task {

	// 引导等级开放
	//<id>10</id>
	//<level>2</level>
	//<icon type="int">1</icon>
	//<page type="int">2</page>
	//<leixing type="int">3</leixing>
	//<parameterCode type="int">140000</parameterCode>
	//<expiration>90</expiration>
	//<teacher>158</teacher>
	//<teacher2>265</teacher2>
	//<icontext>2xx</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">1</iconpanel>
	//<solvejump>打开背包</solvejump>
	//<problem>神将侠侣</problem>
	//<solve>使用背包中的神将侠侣</solve>
	//<client_finishscript></client_finishscript>
	//<notice>2xx</notice>
	//<startText></startText>
	//<picture type="int">10</picture>

	GameObject ExtendGuide=null;
	GameObject BagButtonGuide=null;
	TweenRotation ExtendTween=null;
	GUIItemBag BagUI = null;
	GameObject ItemGuide = null;
	GameObject TipGuide = null;
	/// <summary>
	/// Where the target item is: its page, its slot on that page, and its main-bag index. -1 means
	/// it has not been found yet.
	/// </summary>
	int ItemPos = -1;
	int itemPage = -1;
	int ItemMainPos = -1;
	bool isEndGuide=false;
	/// <summary>
	/// Set while a GenGuide callback is pending, so later ticks don't ask for a second marker on
	/// the same target.
	/// </summary>
	bool isGuideLoading=false;
	/// <summary>
	/// "1" matches neither tick branch. Ticks do nothing until checkMainGuide sets this to empty or
	/// the bag branch sets it to "GUIItemBag".
	/// </summary>
	string GuideState = "1";

	public Task_10() : base() {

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

		if(isEndGuide || isGuideLoading)
            return;

        if(GuideState==string.Empty)
		{
			// A factor of 1 shows the bag-button marker and 0 shows the extend marker. While the
			// tween is mid-way, no marker is chosen this tick.
			if(ExtendTween.tweenFactor==1.0f)
			{
				ShowGuideIcon(BagButtonGuide);
				return;
			}
			if(ExtendTween.tweenFactor==0.0f)
			{
				ShowGuideIcon(ExtendGuide);
				return;
			}
		}
		
		if(GuideState=="GUIItemBag")
		{	
			if(TipGuide!=null)
				return;
			
			if(itemPage==-1)
			{			
				return;
			}
			
			Transform go=null;
			
			GameObject obj=GUISystem.getPopupPanel();
			
			if(obj==null)
			{
				return;
			}
			
			// When the tooltip for code 140000 is open, the marker goes on its UseButton. The
			// return skips the slot-marker steps for this tick.
			go=obj.transform.Find("GUITooltip_ItemBox(Clone)");
			
			if(go!=null)
			{
				Item_Box item=(Item_Box)GameData.Tooltip.GetTipObject();
				
				if(item.code==140000)
				{
					isGuideLoading=true;
					
					obj=go.Find("GUITipRight/UseButton").gameObject;
					
					GenGuide(obj,0,0,26,(obj1)=>{ 

						isGuideLoading=false;

						if(obj1==null)
							return;
			
						TipGuide=obj1;

						ShowGuideIcon(TipGuide);
						
					});
					
					return;
				}
			}
			
			// Builds the slot marker when the current page minus itemPage is at least -1. For
			// example, current page 0 and itemPage 1 give -1, which passes.
			if(BagUI.GetCurrentPage()-itemPage>=-1 && ItemGuide==null)
			{
				go=BagUI.GetCurrentPageItemTrans(itemPage, ItemPos);
				
				if(go!=null)
				{
					
					isGuideLoading=true;
					
					GenGuide (go.gameObject,0,0,45,(obj1)=>{ 
						
						isGuideLoading=false;

						if(obj1==null)
							return;
			
						ItemGuide=obj1;
						
						ShowGuideIcon(ItemGuide);
						
					});
					
					return;
				}
			}
			
			// If the slot at ItemMainPos no longer holds code 140000, the location is reset, the
			// marker is destroyed and the bag is scanned again.
			if(ItemGuide!=null)
			{				
				if(GameData.Bag.getMain(ItemMainPos)!=null)
					if(GameData.Bag.getMain(ItemMainPos).code==140000)
					{
						ShowGuideIcon(ItemGuide);
						return;
					}

				itemPage=-1;
				
				ItemPos = -1;
				
				ItemMainPos = -1;
				
				UnityEngine.Object.Destroy(ItemGuide);

				// Scans indices from 0 up to the IDX_nItemMain count. With 21 slots per page,
				// index 45 gives page 2, slot 3.
				for (int i=GameData.UserInfo.getInt(GDUserInfo.IDX_nItemMain),j=0;j<i;j++)
				{
					Item item=GameData.Bag.getMain(j);
					
					if(item==null)
						continue;
					
					if(item.code==140000)
					{
						itemPage = j / 21;
						ItemPos = j % 21;
						ItemMainPos = j;
						
						break;
					}
				}
			}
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
		GuideState = "1";

		GameObject obj = null;

		// Each GenGuide callback stores its marker and calls checkMainGuide. GuideState becomes
		// empty only once both markers exist.
		if(GUISystem.getCurrentLayer()==null &&
		   MainProcedure.GetGameLevel().GetType()==typeof(Pro_Main))
		{
			checkMainGuide();
			
			if(ExtendTween==null)
				ExtendTween=GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend")
						   .GetComponent<TweenRotation>();
				
			if(ExtendGuide==null)
			{
				obj=GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIaffairs_Extend");
				
				GenGuide(obj,0,0,50,(obj1)=>{ ExtendGuide=obj1;

					checkMainGuide();
				});
			}
			
			if(BagButtonGuide==null)
			{
				obj=GameObject.Find("GUISystem(Clone)/GameCamera/GUIMainInLevel(Clone)/GUIMainBar/GUIMain_ButtomRight/GUIAffairs_HorizontalButtonPanel/GUIAffairs_HorizontalButtons");
				
				obj=obj.transform.Find("GUIAffairs_8_Bag/GUIMain_Button_Icon").gameObject;
				
				GenGuide(obj,0,0,50,(obj1)=>{ BagButtonGuide=obj1;

					checkMainGuide();
				});
			}
		}
		else
		{
			if(GUISystem.getCurrentLayer()!=null)
				if(GUISystem.getCurrentLayer().LayerName=="GUIItemBag")
				{
					obj=GameObject.Find("GUISystem(Clone)/UICamera/BasePanel/GUIItemBag(Clone)");
											
					// The old slot marker is destroyed before the rescan, so it can't point at a
					// stale slot.
					if(ItemGuide!=null)
					{
						UnityEngine.Object.Destroy(ItemGuide);
						
						ItemGuide=null;
					}
					
					for (int i=GameData.UserInfo.getInt(GDUserInfo.IDX_nItemMain),j=0;j<i;j++)
					{
						Item item=GameData.Bag.getMain(j);
						
						if(item==null)
							continue;
						
						if(item.code==140000)
						{
							itemPage = j / 21;
							ItemPos = j % 21;
							ItemMainPos = j;
							
							break;
						}
					}

					if(BagUI==null)
					{						

						BagUI = obj.GetComponent<GUIItemBag>();
						
					}

					GuideState = "GUIItemBag";
				}
		}
		
		
	}
	
	void checkMainGuide()
	{
		if(ExtendGuide!=null && BagButtonGuide!=null)
		{
			GuideState=string.Empty;
		}
	}
	
	void DestroyGuide()
	{
		if(BagButtonGuide!=null)
		{
			UnityEngine.Object.Destroy(BagButtonGuide);
		}
		
		if(ExtendGuide!=null)
		{
			UnityEngine.Object.Destroy(ExtendGuide);
		}		
		
		if(ItemGuide!=null)
		{
			UnityEngine.Object.Destroy(ItemGuide);
		}		
	}

	public override void GoOn ()
	{
		GUISystem.Open ("GUIItemBag");
	}

}
