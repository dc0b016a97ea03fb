/*
 * On enable, shows the Item of the league-shop row GameData.Tooltip holds: its name wrapped in a
 * quality colour tag closed by "[-]", its description with literal \n turned into line breaks, and
 * its icon.
 */
using UnityEngine;

// 联盟商店提示: the item of the league shop's row GDToolTip shows (LeagueShopUnit.TipShopItem).
public class GUIToolTip_LeagueShopUnit : MonoBehaviour
{
    public UILabel  m_Name;
    public UILabel  m_Desc;
    public UISprite m_Icon;
    public UIButton m_Close;

    void Awake()
    {
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        Item item = ((LeagueShopUnit)GameData.Tooltip.GetTipObject())._Item;
        m_Name.text = GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]";
        m_Desc.text = item.getDicDesc().Replace("\\n", "\n");
        m_Icon.spriteNameEx = item.getIcon();
    }

    private void Close(object arg)
    {
        GameData.Tooltip.Hide();
    }
}
