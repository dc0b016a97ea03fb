/*
 * Shows a pop-up for a newly available system from a SysNoticeInfo and, on a click on its mask,
 * flies the icon toward that system's button while scaling the pop-up away. Set fills the icon,
 * name and description from the DBCRecord in info.args[0], whose id indexes m_SysButtons. _Lock
 * lets only one click act per showing; it resets on enable, and the object deactivates once the
 * scale tween plays back to zero.
 */
using UnityEngine;

public class GUINewSystem : MonoBehaviour
{
    public Transform[] m_SysButtons;
    public UISprite m_SysIcon;
    public UILabel m_SysName;
    public UILabel m_SysDesc;

    public UIButton m_Mask;

    public TweenScale m_Scale;
    public GameObject m_FlyTemplate;

    private bool _Lock;
    void Start()
    {
        m_Scale.onFinished = DisableSelf;
        m_Mask.onClick = Action;
    }

    void OnEnable()
    {
        _Lock = false;
        m_Scale.Play(true);
    }

    public void Set(SysNoticeInfo info)
    {
        m_Mask.onClickArg = info;
        m_SysIcon.spriteName = info.icon;
        m_SysName.text = Dic.get(((DBCRecord)info.args[0]).get("dic_name").strVal());
        m_SysDesc.text = Dic.get(((DBCRecord)info.args[0]).get("dic_desc").strVal());
    }

    void Action( object arg)
    {
        if (_Lock) return;
        _Lock = true;
        SysNoticeInfo info = (SysNoticeInfo)arg;
        GUIFlyObj obj = new GUIFlyObj(m_FlyTemplate, m_SysIcon.transform.position + new Vector3(0, 0, -3000), m_SysButtons[((DBCRecord)info.args[0]).get("id").intVal()].position + new Vector3(0,0,-3000));
        obj.SetIcon(info.icon);
        obj.SetScale(1.5f);
        m_Scale.Play(false);
    }

    void DisableSelf(UITweener tweener)
    {
        if (tweener.tweenFactor == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
