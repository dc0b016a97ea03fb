using UnityEngine;

// 武将提示: the hero (or troop, GUIToolTip_Arm) GDToolTip shows (BaseInfo.tooltip): its name, level, icon and
// description.
public class GUIToolTip_Hero : MonoBehaviour
{
    public UILabel  m_Name;
    public UILabel  m_Level;
    public UILabel  m_Desc;
    public UISprite m_Icon;
    public UIButton m_Close;

    void Awake()
    {
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        BaseInfo info = (BaseInfo)GameData.Tooltip.GetTipObject();
        m_Name.text = info.GetName();
        m_Level.text = "Lv." + info.level;
        m_Desc.text = info.GetDesc().Replace("\\n", "\n");
        m_Icon.spriteNameEx = info.GetIcon();
    }

    private void Close(object arg)
    {
        GameData.Tooltip.Hide();
    }
}
