/*
 * Shows one message dialog at a time, built from the "Message" table record for an id, and tracks
 * its parameters, OK/Cancel callbacks and UI object. ResMessage, the string overload ("id:a,b")
 * and the NetEvent overload all funnel into the four-argument OpenMessage. That overload resets
 * state through Clean, stores the new callbacks and params, and opens a GUI prefab named after the
 * record's type. _MessageUI is filled only when GUISystem.Open's callback runs. MessageOK and
 * MessageCancel destroy that UI, run the stored callback and push a guide event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;

public class GDMessage : GDBase
{
	/// <summary>
	/// Set to -1 by Clean, so -1 means no message is loaded.
	/// </summary>
	public int _MessageID;
	public bool _MessageCantBeOverwrite;
	public DBCRecord _MessageInfo;
	public MessageDelegate _MessageOK;
	public MessageDelegate _MessageCancel;
	
	private DBCItem _MessageDBC;
	private ArrayList _MessageParams = new ArrayList();
	private GameObject _MessageUI;

	public GDMessage()
	{
	}
	
	public override void Initialize()
	{
	}
	
	/// <summary>
	/// Reads the id, then a parameter count, then that many strings, and opens the message with
	/// them as parameters.
	/// </summary>
	public void ResMessage(NetEvent evt)
	{
		int id = evt.getInt(16);
		int count = evt.getInt(4);
		ArrayList paramList = new ArrayList();
		for (int i = 0; i < count; i ++) {
			paramList.Add(evt.getString());
		}
		OpenMessage(id, paramList);
	}
	
    public void Clean()
    {
		_MessageCantBeOverwrite = false;
        _MessageID = -1;
        _MessageInfo = null;
        _MessageOK = null;
		_MessageCancel = null;
        _MessageParams.Clear();
        if (_MessageUI != null)
        {
            UnityEngine.Object.Destroy(_MessageUI);
        }
        _MessageUI = null;
    }
    
    public void OpenMessage(int id)
    {
		OpenMessage(id, null, null, null);
    }
    
    public void OpenMessage(int id, ArrayList param)
    {
		OpenMessage(id, param, null, null);
    }
	
	public void OpenMessage(int id, ArrayList param, MessageDelegate m_OK)
	{
		OpenMessage(id, param, m_OK, null);
	}
	
    public void OpenMessage(int id, ArrayList param, MessageDelegate m_OK, MessageDelegate m_Cancel)
    {
		if (_MessageDBC == null) {
        	_MessageDBC = DBCManager.getDBC("Message");
		}
		
		//如果已经有一个窗口了，但是是不可覆盖的，则不能再覆盖
		if (_MessageUI != null && _MessageCantBeOverwrite) {
			return;
		}

        // Clean runs only after the guard, so a blocking dialog keeps its id, callbacks and
        // params, while an overwritable one is destroyed and replaced.
        Clean();
        
        _MessageID = id;
        _MessageOK = m_OK;
		_MessageCancel = m_Cancel;
        _MessageInfo = _MessageDBC.getRecord("id", _MessageID.ToString());
		// A value of 1 in the unoverwrite column makes later OpenMessage calls return early while
		// this dialog's UI object exists.
		_MessageCantBeOverwrite = _MessageInfo.get("unoverwrite").intVal() == 1 ? true : false;
        if (param != null)
        {
            _MessageParams.AddRange(param);
        }
        // getType reads the _MessageInfo assigned above, so a record with type 2 opens
        // "GUIMessage_2".
        GUISystem.Open("GUIMessage_" + getType().ToString(), delegate(GameObject objUI)
        {
            _MessageUI = objUI;
        });
        
    }
	
	public void OpenMessage(string str)
	{
		if (str == null) {
			return;
		}
		
		if (!str.Contains(":")) {
			int id;
			if (int.TryParse(str, out id)) {
				OpenMessage(id);
			}
			return;
		}
		
		// Splits at the first colon, so "105:3,abc" gives id 105 and params "3" and "abc";
		// int.Parse throws on a non-numeric prefix, whereas the no-colon branch ignores
		// non-numeric input.
		int p = str.IndexOf(":");
		string strId = str.Substring(0, p);
		string[] arrParam = str.Substring(p + 1).Split(',');
		ArrayList list = new ArrayList(arrParam);
		OpenMessage(int.Parse(strId), list);
	}
	
	public void OpenMessage(NetEvent evt)
	{
		// Rebuilds the string form, so id 7 with the flag set and param "a,b" becomes "7:a,b";
		// without the flag, just "7".
		int id = evt.getInt(10);
		bool flag = evt.getBoolean();
			
		if (flag) {
			string param = evt.getString();
			OpenMessage(id + ":" + param);
		} else {
			OpenMessage(id + string.Empty);
		}
	}

	public int getType()
	{
		if (_MessageInfo == null) {
			return 0;
		}
		return _MessageInfo.get("type").intVal();
	}
	
    public string getMessage()
    {
        if (_MessageInfo == null)
        {
            return string.Empty;
        }

        return Dic.get(_MessageInfo.get("desc").strVal());
    }
    
    public void MessageOK()
    {
        if (_MessageUI != null)
        {
            UnityEngine.Object.Destroy(_MessageUI);
        }
        if (_MessageOK != null)
        {
            _MessageOK();
        }
		
		EventSystem.PushEvent("GUIDE_MESSAGEOK");
	}
	
	public void MessageCancel()
	{
        if (_MessageUI != null)
        {
            UnityEngine.Object.Destroy(_MessageUI);
        }
        if (_MessageCancel != null)
        {
            _MessageCancel();
        }
		
		EventSystem.PushEvent("GUIDE_MESSAGECANCEL");
	}
    
    private void AddParam(string param)
    {
        _MessageParams.Add(param);
    }
    
    /// <summary>
    /// An out-of-range index yields "0" instead of throwing.
    /// </summary>
    public string getParam(int index)
    {
        if (index < 0 || index >= _MessageParams.Count)
        {
            return "0";
        }

        return _MessageParams[index].ToString();
    }
	
	/// <summary>
	/// Returns the stored list itself, so caller changes alter the current params.
	/// </summary>
	public ArrayList getParamList()
	{
		return _MessageParams;
	}
	
	public int getParamCount()
	{
		return _MessageParams.Count;
	}
}
