using UnityEngine;

// 武将提示: the hero (or troop, GUIToolTip_Arm) GDToolTip shows (BaseInfo.tooltip): its name, level, icon and
// description; a card of the bag (slot 9 on) shown with its button (HeroInfo.TIP_MODE_BUTTON) activated as the bag's drop
// activates it (GDUnit.RequestHeroActive).
public class GUIToolTip_Hero : MonoBehaviour
{
    public UILabel  m_Name;
    public UILabel  m_Level;
    public UILabel  m_Desc;
    public UISprite m_Icon;
    public UIButton m_Active;
    public UIButton m_Close;

    void Awake()
    {
        m_Active.onClick = Active;
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        BaseInfo info = (BaseInfo)GameData.Tooltip.GetTipObject();
        m_Name.text = info.GetName();
        m_Level.text = "Lv." + info.level;
        m_Desc.text = info.GetDesc().Replace("\\n", "\n");
        m_Icon.spriteNameEx = info.GetIcon();
        HeroInfo hero = info as HeroInfo;
        m_Active.gameObject.SetActive(hero != null && hero.GetTipTag() == HeroInfo.TIP_MODE_BUTTON && hero.slot >= 9);
    }

    private void Active(object arg)
    {
        GameData.Unit.RequestHeroActive(((HeroInfo)GameData.Tooltip.GetTipObject()).slot - 9);
        GameData.Tooltip.Hide();
    }

    private void Close(object arg)
    {
        GameData.Tooltip.Hide();
    }
}
