/*
 * Shows a message plus one reward. The first four parameters are parsed as tid, type, base ID and
 * count to build a BaseInfo, whose icon and "name x count" text fill the widgets. Any failure in
 * parsing or lookup is caught and logged with its stack trace. The message stays shown and the
 * reward widgets keep their prefab state.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class GUIMessage6 : GUIMessage {
    public UISprite m_Icon;
    public UILabel m_Label;
	public UIButton m_OK;
	public UILabel m_Message;

	void Start() {
		m_OK.onClick += MessageOK;
				
		String message = GameData.Message.getMessage();

        /*跳行消息，替换：*/
        message = message.Replace("\\n", "\n");
        
        m_Message.text = message;        
        
        try {
            ArrayList itemlist = GameData.Message.getParamList();
        
            // Parameters must be strings in this order. A missing or non-string element throws,
            // and the catch below handles it.
            int tid = int.Parse((string)itemlist[0]);
            int type = int.Parse((string)itemlist[1]);
            int baseID = int.Parse((string)itemlist[2]);
            int num = int.Parse((string)itemlist[3]);
            BaseInfo binfo = BaseInfo.Gen(tid, type, baseID);
            m_Icon.spriteNameEx = binfo.GetIcon();
            m_Label.text = binfo.GetName() + " x " +num.ToString();
        }
        catch(Exception e)
        {
            string str = "GUI Message 6 error : \n " + e.Message + "\n" + e.StackTrace;
            Logger.LogError(str);
        }
        
	}		
}
