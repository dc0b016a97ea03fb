/*
 * Reads the tip object once on each enable into _Train and fills the labels from it. The button
 * then sends the train request for that hero and id and hides the tip, so Train relies on OnEnable
 * having run first.
 */
using UnityEngine;

// 训练提示: the hero's training item GDToolTip shows (GUITrain.ClickTrain); trained (GDTrain.RequestTrain) when it
// can level up.
public class GUIToolTip_Train : MonoBehaviour
{
    public UILabel  m_Name;
    public UILabel  m_Desc;
    public UILabel  m_Level;
    public UISprite m_Icon;
    public UIButton m_Train;
    public UIButton m_Close;

    private HeroInfo.Train _Train;

    void Awake()
    {
        m_Train.onClick = Train;
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        _Train = (HeroInfo.Train)GameData.Tooltip.GetTipObject();
        m_Name.text = _Train.GetName();
        m_Desc.text = _Train.GetDesc().Replace("\\n", "\n");
        m_Level.text = _Train.GetLevel() + "/" + _Train.GetMaxLevel();
        m_Icon.spriteName = _Train.GetIcon();
        // The button stays disabled at the cap even when CanLevelUp is true: level 5 of max 5
        // gives false.
        m_Train.isEnabled = _Train.CanLevelUp() && _Train.GetLevel() < _Train.GetMaxLevel();
    }

    private void Train(object arg)
    {
        GameData.Train.RequestTrain(_Train.GetHero(), _Train.GetID());
        GameData.Tooltip.Hide();
    }

    private void Close(object arg)
    {
        GameData.Tooltip.Hide();
    }
}
