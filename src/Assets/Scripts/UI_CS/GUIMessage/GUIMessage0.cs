/*
 * Shows a single-button message from GameData.Message, turning literal backslash-n pairs into line
 * breaks, and reports OK when the button is clicked.
 */
using System;
using UnityEngine;

public class GUIMessage0 : GUIMessage {
	public UIButton m_OK;
	public UILabel m_Message;
    
	void Start() {
		m_OK.onClick += MessageOK;		       

		String message = GameData.Message.getMessage();

        /*跳行消息，替换：*/
        message = message.Replace("\\n", "\n");
        
        m_Message.text = message;
	}		
}
