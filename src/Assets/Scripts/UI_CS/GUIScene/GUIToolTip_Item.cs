using UnityEngine;

// 道具提示: the item GDToolTip shows (GameData.Tooltip.GetTipObject); sold (GUINumSelect.SetSell) unless tipSale()
// is off, used unless tipAction() is off or the item has no script. The screens GUIToolTip_Item* are these.
public class GUIToolTip_Item : MonoBehaviour
{
    public UILabel  m_Name;
    public UILabel  m_Desc;
    public UISprite m_Icon;
    public UIButton m_Sell;
    public UIButton m_Use;
    public UIButton m_Close;

    protected Item _Item;

    void Awake()
    {
        m_Sell.onClick  = Sell;
        m_Use.onClick   = Use;
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        _Item = (Item)GameData.Tooltip.GetTipObject();
        m_Name.text = GameData.ItemQuality[_Item.getQuality()] + _Item.getDicName() + "[-]";
        m_Desc.text = _Item.getDicDesc().Replace("\\n", "\n");
        m_Icon.spriteNameEx = _Item.getIcon();
        m_Sell.gameObject.SetActive(_Item.tipSale());
        m_Use.gameObject.SetActive(_Item.tipAction() && _Item.usable);
    }

    private void Sell(object arg)
    {
        GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
        {
            objUI.GetComponent<GUINumSelect>().SetSell(_Item);
        });
        GameData.Tooltip.Hide();
    }

    // 使用一个
    protected virtual void Use(object arg)
    {
        GameData.Bag.RequestBagUse(_Item.pos, 1);
        GameData.Tooltip.Hide();
    }

    private void Close(object arg)
    {
        GameData.Tooltip.Hide();
    }
}
