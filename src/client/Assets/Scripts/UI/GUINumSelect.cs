/*
 * Shows a quantity picker popup whose slider sets a count from 0 to a maximum for buying, selling
 * or using items. A caller first calls one of the Set* methods, each of which runs Initialize to
 * wire the plus, minus, close and slider callbacks, then fills the captions and price icons and
 * binds the confirm button to one matching request. Moving the slider runs RefreshNum, which
 * updates the shared count and the total price. Confirming sends that count with the stored mall
 * ID or bag position and then destroys the popup.
 */
using System;
using UnityEngine;

public class GUINumSelect : MonoBehaviour {
	public UILabel m_Caption = null;							// 标题

	public UILabel m_Num = null;								// 数量文字
	public UILabel m_PriceSingle = null;						// 单价
	public UILabel m_PriceSingleName=null;
	public UILabel m_PriceTotal = null;							// 总价数量
	public UILabel m_PriceTotalName=null;
	public UISprite[] m_PriceIcons = null;						// 价格图标们，0为单价图标，1为总价图标
	public UIButton m_Confirm = null;							// 确定按钮
	public UIButton m_Plus = null;								// 加1按钮
	public UIButton m_Sub = null;								// 减1按钮
	public UIButton m_Close = null;								// 退出按钮
	public UISlider m_Slider = null;							// 滚动条

	private int _MaxNum;				// 最大数量
	private int _NumCount;				// 当前数量
	private int _PriceSingle;			// 单价
	private float _ValuePerStep;		// 每步的百分比，与_MaxNum保持一致
	private string _Name = String.Empty;
	private Item _Item = null;             //道具信息
	private int _MallID = 0;            //商城ID
	
	/// <summary>
	/// Removes any other child of the popup panel that has this object's name, so only the newest
	/// copy of this picker stays open.
	/// </summary>
	public void OnEnable() {
		// 避免UI被重复打开
		GameObject PopupPanel = GUISystem.getPopupPanel ();
		if (PopupPanel != null) {
			for (int i = 0; i < PopupPanel.transform.GetChildCount(); i ++) {
				Transform t = PopupPanel.transform.GetChild(i);
				if (t.name == gameObject.name  && t != transform) {		// 当前的叫这个名字，但是不是本UI
					// Unity's Destroy takes effect at the end of the frame, so the child count and
					// indices stay valid while this loop runs.
					GameObject.Destroy(t.gameObject);
				}
			}
		}
	}

	// 加号按钮
	private void Plus(System.Object arg) {
		// One step moves the slider by one unit of the count; the slider's change callback then
		// recomputes the count and the labels.
		m_Slider.sliderValue += _ValuePerStep;
	}
	// 减号按钮
	private void Sub(System.Object arg) {
		m_Slider.sliderValue -= _ValuePerStep;
	}

	// 刷新数量
	private void RefreshNum(float val) {
		// With _MaxNum 10 and a slider value of 0.3, the count is RoundToInt(3.0) = 3, and a unit
		// price of 50 gives a total of 150.
		_NumCount = Mathf.RoundToInt (val * _MaxNum);

		m_Num.text = _Name + " " + Dic.get ("numselect_num") + _NumCount.ToString () + "/" + _MaxNum.ToString ();

		m_PriceTotal.text = (_PriceSingle * _NumCount).ToString ();

        // Confirm stays disabled at zero, so no request is ever sent for an empty quantity.
        if (_NumCount == 0)
        {
            m_Confirm.isEnabled = false;
        }
        else {
            m_Confirm.isEnabled = true;
        }
	}

    // 退出按钮
	private void Close(System.Object arg) {
		GameObject.Destroy (gameObject);
	}

    // 购买
	private void Buy(System.Object arg) {
        // Sends the currently selected count and then closes; the other confirm handlers below
        // follow the same pattern with their own request calls.
        GameData.Mall.RequestBuy(_MallID, _NumCount);
        
		Close (0);
	}

    // 购买，驻防部队专用
	private void BuyDefendArm(System.Object arg) {
		GameData.Defend.RequestBuyArm (_MallID, _NumCount);
		Close (0);
	}

	// 购买，联盟道具专用
	private void BuyLeagueItem(System.Object arg) {
		GameData.League.Event.RequestBuy(_MallID, _NumCount);
		Close (0);
	}

    // 出售(道具)
	private void Sell(System.Object arg) {
		GameData.Bag.RequestBagSale (_Item.pos, _NumCount);
		Close (0);
	}
    
    //使用（道具）
    private void Use(System.Object arg)
    {
		GameData.Bag.RequestBagUse (_Item.pos, _NumCount);
        Close(0);
    }

    // 初始化数据
	private void Initialize() {
		// Initialize has to run before the slider value is set, so that RefreshNum is already
		// attached when the starting value arrives.
		m_Plus.onClick = new OnClick (Plus);
		m_Sub.onClick = new OnClick (Sub);
		m_Close.onClick = new OnClick (Close);

		m_Slider.onValueChange = new UISlider.OnValueChange (RefreshNum);
	}

	// 设置购买时的数据
	public void SetBuy(int max, int id, int costType, int price,int defaultNum,string name) {
		Initialize ();
	
		_Name = name;
		_MallID = id;

		_MaxNum = max;
		// With max 10 the step is 0.1, and numberOfSteps 11 snaps the slider to the counts 0
		// through 10.
		_ValuePerStep = 1f / max;
		_PriceSingle = price;
		m_Slider.sliderValue = _ValuePerStep * defaultNum;
		m_Slider.numberOfSteps = max + 1;

		m_PriceSingle.text = _PriceSingle.ToString ();
		
		m_Confirm.onClick = new OnClick (Buy);
		m_Caption.text = Dic.get ("numselect_buy");

		m_PriceIcons [0].spriteName = GameData.GetResourceIcon (costType);
		m_PriceIcons [1].spriteName = m_PriceIcons [0].spriteName;
	}
	
	// 设置购买时的数据
	public void SetBuyDefendArm(int max, int id, int costType, int price,int defaultNum,string name) {
		Initialize ();
	
		_Name = name;
		_MallID = id;

		_MaxNum = max;
		_ValuePerStep = 1f / max;
		_PriceSingle = price;
		m_Slider.sliderValue = _ValuePerStep * defaultNum;
		m_Slider.numberOfSteps = max + 1;
		
		m_PriceSingle.text = _PriceSingle.ToString ();
		
		m_Confirm.onClick = new OnClick (BuyDefendArm);
		m_Caption.text = Dic.get ("numselect_buy");

		// Garrison purchases always hide both price icons, whatever costType is passed in.
		m_PriceIcons [0].gameObject.SetActive (false);
		m_PriceIcons [1].gameObject.SetActive (false);
	}
	
	// 设置购买道具时的数据
	public void SetBuyLeagueItem(int max, int id, int costType, int price,int defaultNum,string name) {
		Initialize ();
		
		_Name = name;
		_MallID = id;
		
		_MaxNum = max;
		_ValuePerStep = 1f / max;
		_PriceSingle = price;
		m_Slider.sliderValue = _ValuePerStep * defaultNum;
		m_Slider.numberOfSteps = max + 1;
		
		m_PriceSingle.text = _PriceSingle.ToString ();
		
		m_Confirm.onClick = new OnClick (BuyLeagueItem);
		m_Caption.text = Dic.get ("numselect_buy");
		
		// A costType of 5 hides the currency icons; any other value shows the matching resource
		// icon for both the unit price and the total price.
		if (costType == 5) { 												// 道具，不要货币数量
			m_PriceIcons [0].gameObject.SetActive (false);
			m_PriceIcons [1].gameObject.SetActive (false);
		} else {
			m_PriceIcons [0].spriteName = GameData.GetResourceIcon (costType);
			m_PriceIcons [1].spriteName = m_PriceIcons [0].spriteName;
		}
	}

    //出售设置
    public void SetSell(Item item)
    {
        Initialize();

        // The quality prefix is followed by the item name and NGUI's [-] tag, which ends the
        // colour markup.
        _Name = GameData.ItemQuality[item.getQuality()] + item.getDicName()+"[-]";
        _MaxNum = item.tile;
        _ValuePerStep = 1f / _MaxNum;
        _Item = item;
        _PriceSingle = item.getSale();
        // Selling starts at the whole stack, that is, the count equals item.tile.
        m_Slider.sliderValue = 1f;
        m_Slider.numberOfSteps = _MaxNum + 1;

        m_PriceSingle.text = _PriceSingle.ToString();

        m_Confirm.onClick = new OnClick(Sell);
        m_Caption.text = Dic.get ("numselect_sell");

        m_PriceIcons[0].spriteName = "UI_shangcheng_jinqian";
        m_PriceIcons[1].spriteName = "UI_shangcheng_jinqian";
    }

    //使用设置
    public void SetUse(Item item)
    {
        Initialize();

		_Name = GameData.ItemQuality[item.getQuality()] + item.getDicName()+"[-]"; 
        _MaxNum = item.tile;
        _ValuePerStep = 1f / _MaxNum;
        _Item = item;
        // The item is cast to Item_Res, so for use the "unit price" is the resource value of one
        // item, and the total is that value times the count.
        _PriceSingle = ((Item_Res)item).getResourceValue();
        m_Slider.sliderValue = 1f;
        m_Slider.numberOfSteps = _MaxNum + 1;

        m_PriceSingle.text = _PriceSingle.ToString();

        m_Confirm.onClick = new OnClick(Use);
        m_Caption.text =Dic.get ("numselect_use");
        m_PriceSingleName.text=Dic.get ("numselect_value_s");
        m_PriceTotalName.text=Dic.get ("numselect_value_t");
        m_PriceIcons[0].spriteName = GameData.GetResourceIcon(((Item_Res)item).getResourceType());
        m_PriceIcons[1].spriteName = m_PriceIcons[0].spriteName;
    }
}
