/*
 * Fills the help label from dictionary text, converting escaped newlines.
 */
using UnityEngine;

public class GUIHelp : GUIBase
{
    public UILabel m_HelpText;

    void Awake()
    {
        m_HelpText.text = Dic.get("help_text").Replace("\\n", "\n");
    }
}
