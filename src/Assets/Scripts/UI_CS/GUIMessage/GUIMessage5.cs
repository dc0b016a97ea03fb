/*
 * Shows a message whose "%s" markers are replaced in order by the string parameters, and reports
 * OK when the button is clicked.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIMessage5 : GUIMessage {
	public UIButton m_OK;
	public UILabel m_Message;
	
	void Start() {
		m_OK.onClick += MessageOK;		       

		ArrayList paramList = GameData.Message.getParamList();
		
		String message = GameData.Message.getMessage();
		
        /*跳行消息，替换：*/
        message = message.Replace("\\n", "\n");
        
		// Each pass replaces the first remaining "%s". Extra parameters are ignored once the
		// markers run out, and extra markers stay as literal text. Every parameter must be a
		// string for the cast to succeed.
		for(int i=0;i<paramList.Count;i++) {
			int start = message.IndexOf("%s");
			if(start == -1) break;
			message = message.Remove(start,2);
			message = message.Insert(start,(string)paramList[i]);					
		}
		
		m_Message.text = message;                
    }		
}
