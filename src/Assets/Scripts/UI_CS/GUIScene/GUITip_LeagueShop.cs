/*
 * Item tooltip for a league shop. SetItem stores the item, price, cost type and id, shows either
 * the buy button or the level-too-low label, fills the item widgets and shows the tip. Clicking
 * buy opens a GUINumSelect window and passes it the stored values. Close only hides the tip
 * parent, so the stored state remains until the next SetItem.
 */
using System;
using UnityEngine;

public class GUITip_LeagueShop : MonoBehaviour
{
    public UIButton   _Close;
    public UIButton   _Buy;
    public GameObject _LeagueLevelLow;
    public GameObject _TipParent;
    public UILabel    _ItemName;
    public UILabel    _ItemDetail;
    public UILabel    _ItemDesc;
    public UISprite   _ItemIcon;
    public UILabel    _ItemQuality;
    private Item      _item;
    private int _Price;
    private int _Tid;
    /// <summary>
    /// Used until SetItem overwrites it.
    /// </summary>
    private int _CostType = 5;
    
    void Awake()
    {
        this._Buy.onClick       = OpenBuy;
        this._Close.onClick     = Close;
        // This text is set once, at wake, from the localized dictionary.
        this._LeagueLevelLow.GetComponent<UILabel>().text = Dic.get("league_levellow");
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void SetItem(Item it, bool CanBuy, int CostType, int price, int id)
    {
        _CostType = CostType;
        _Price = price;
        this._item = it;
        this._Tid = id;
        if(CanBuy)
        {
            this._Buy.gameObject.SetActive(true);
            _LeagueLevelLow.SetActive(false);
        }
        else
        {
            this._Buy.gameObject.SetActive(false);
            _LeagueLevelLow.SetActive(true);
        }
        RefreshItem();
        _TipParent.SetActive(true);
    }

    private void RefreshItem()
    {
        // The quality entry in GameData.ItemQuality is prefixed and "[-]" closes it, which is
        // NGUI's color-end tag. The item's quality must be a valid index into that array.
        this._ItemName.text = GameData.ItemQuality[_item.getQuality()] + _item.getDicName() + "[-]";
        // Literal backslash-n pairs from the data become real line breaks.
        this._ItemDetail.text = _item.getDicDetail().Replace("\\n", "\n");
        this._ItemDesc.text = _item.getDicDesc().Replace("\\n", "\n");
        this._ItemIcon.spriteNameEx = _item.getIcon();
        this._ItemQuality.text = Dic.get("Quality_" + _item.getQuality());
    }

    private void OpenBuy(System.Object arg) {
        GameObject go = null;
        // The selector is configured inside the callback that receives the opened window object.
        GUISystem.Open("GUINumSelect",(GameObject obj)=> {
            go = obj;          
                  
            GUINumSelect nSel = go.GetComponent<GUINumSelect>();                        
            nSel.SetBuyLeagueItem(99,this._Tid, this._CostType, this._Price, 1, _item.getDicName());
        });

    }

    private void Close(System.Object arg)
    {
        // Only the tip parent is hidden; this component stays active.
        _TipParent.SetActive(false);
    }
}
