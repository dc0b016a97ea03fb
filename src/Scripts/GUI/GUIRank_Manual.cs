/*
 * Shows the localized rank rules, turning literal \n sequences into line breaks, and destroys
 * itself on close.
 */
using UnityEngine;

public class GUIRank_Manual : MonoBehaviour
{
    public UIButton m_Close;
    public UILabel m_Text;

    void Awake()
    {
        m_Close.onClick = Close;
        m_Text.text = Dic.get("rank_rule").Replace("\\n", "\n");
    }

    void Close(object arg)
    {
        Destroy(gameObject);
    }
}
