/*
 * Shake event panel. It reads the free and maximum daily shakes from the config and VIP tables,
 * and shows the remaining free shakes and the used count. A shake is either refused, confirmed for
 * its cost, or requested directly. Shake results and world messages arrive as events. Results open
 * the reward popup, get formatted, are stored in the shared buffer and are appended to a scrolling
 * message label, which is rebuilt from that buffer on creation.
 */
using UnityEngine;
using System.Collections;

public class GUIEvent_Shake : GUIEvent_Base
{
	public	const string			GUI_EVENTSHAKE_WORLDMESSAGE		= "GUI_EVENTSHAKE_WORLDMESSAGE";
	public	const string			GUI_EVENTSHAKE_REFRESHSHAKE		= "GUI_EVENTSHAKE_REFRESHSHAKE";	// 摇一摇刷新
	
	public	UIButton				m_Shake;
	public	UILabel					m_LeftChance;
	public	UILabel					m_Count;
	public	UILabel					m_Cost;
	public	TweenAlpha				m_AlphaMessage;
	public	UILabel					m_Message;
	public	SpringPanel				m_MessageSP;
	public	UIDraggablePanel		m_MessageDP;
	
	private float					_LastLineNum;
	private int						_MaxShake;
	private int						_FreeShakeTime;

	protected override void onCreate()
	{
		m_Shake.onClick = Shake;
		
		_FreeShakeTime = DBCManager.getDBC("Conf").findValue("value","name","num_act_shake").intVal();
		// The maximum is the free shakes plus the configured paid shakes plus the VIP level's
		// act_shake.
		_MaxShake = _FreeShakeTime + DBCManager.getDBC("Conf").findValue("value","name","num_act_shake_cost").intVal() + DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("act_shake").intVal();
		
		RefreshShakeTime();
		m_Cost.text = DBCManager.getDBC("Conf").findValue("value","name","num_act_shake_cost_money").strVal();
		
		EventSystem.NotifyEvent(GUI_EVENTSHAKE_WORLDMESSAGE	,new EventDelegate(OnEvent));
		EventSystem.NotifyEvent(GUI_EVENTSHAKE_REFRESHSHAKE	,new EventDelegate(OnEvent));
		
		
		// Each buffered line is prefixed with a newline, so the rebuilt text begins with an empty
		// line.
		if( GameData.Event.Shake.buff.Count != 0 )
		{
			m_Message.text = string.Empty;
			for(int i = 0 ; i < GameData.Event.Shake.buff.Count ; i++)
			{
				m_Message.text				+= "\n";
				m_Message.text				+= GameData.Event.Shake.buff[i];
			}
		}
		ResetMessageList();
		
	}
	
	protected override void onDestroy()
	{
		EventSystem.RemoveEvent(GUI_EVENTSHAKE_WORLDMESSAGE	,new EventDelegate(OnEvent));
		EventSystem.RemoveEvent(GUI_EVENTSHAKE_REFRESHSHAKE	,new EventDelegate(OnEvent));
	}
	
	void OnEvent(string evtStr,ArrayList args)
	{
		switch(evtStr)
		{
		case GUI_EVENTSHAKE_WORLDMESSAGE:
			// A newline separates messages only when text is already present, so the first message
			// has no blank line before it.
			if(m_Message.text != string.Empty)
			{
				m_Message.text += "\n";
			}
			m_Message.text += (string)args[0];
			ResetMessageList();
			break;
		case GUI_EVENTSHAKE_REFRESHSHAKE:
			// args holds the jade amount first and then the item, which may be null; a null item
			// selects the template with one placeholder.
			GameData.Event.OpenShakeReward((int)args[0],(Item)args[1]);
			if(m_Message.text != string.Empty)
			{
				m_Message.text += "\n";
			}
			string message = string.Empty;
			if((Item)args[1] == null)
			{
				message = GetString(Dic.get("shake_msg0"), (int)args[0], (Item)args[1]);
			}
			else
			{
				message = GetString(Dic.get("shake_msg1"), (int)args[0], (Item)args[1]);
			}
			GameData.Event.Shake.PushInBuff(message);
			m_Message.text += message;
			ResetMessageList();
			break;
		case "GUI_USERINFO_DAILY":
			RefreshShakeTime();
			break;
		}
	}

	/// <summary>
	/// Replaces the first "%s" with the jade amount. When an item is given, it also replaces the
	/// second with the item's quality-colored name, "[-]x" and its count. If a placeholder is
	/// missing, the string is returned at that point.
	/// </summary>
	string GetString(string str,int jade,Item item)
	{
		int pos = str.IndexOf("%s");
		if(pos == -1) return str;
		str = str.Remove(pos,2);
		str = str.Insert(pos,jade.ToString());
		if(item != null)
		{
			pos = str.IndexOf("%s");
			if(pos == -1) return str;
			str = str.Remove(pos,2);
			str = str.Insert(pos,GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]x" + item.tile.ToString());
		}
		return str;
	}
	
	protected override void onOpen()
	{
		m_AlphaMessage.Play(true);
	}

	protected override void onClose()
	{
		m_AlphaMessage.Play(false);
	}

	/// <summary>
	/// The daily count listener follows enable and disable, while the two shake events stay
	/// registered from creation to destroy.
	/// </summary>
	void OnEnable()
	{
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY", new EventDelegate(OnEvent));
	}
	
	void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY", new EventDelegate(OnEvent));
	}
	
	protected override void onTick()
	{
		
	}
	
	/// <summary>
	/// Past 15 lines, the spring panel target moves 18 units per extra line and dragging is
	/// switched on, so 20 lines give a target y of 90. Otherwise dragging is switched off.
	/// </summary>
	void ResetMessageList()
	{
		if(m_Message.relativeSize.y > 15f)
		{
			m_MessageSP.target.y								= 18f * (m_Message.relativeSize.y - 15.0f);
			m_MessageSP.enabled									= true;
			m_MessageDP.enabled									= true;
		}
		else
		{
			m_MessageDP.enabled									= false;
		}
	}
	
	/// <summary>
	/// Below the free count the request goes out directly. From the free count up to the maximum, a
	/// cost confirmation opens first. At exactly the maximum, a notice opens instead.
	/// </summary>
	void Shake(object arg)
	{
		int timeShake = GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_SHAKETIME);
		if(	timeShake == _MaxShake)
		{
			GameData.Message.OpenMessage(EGUIMessage.MO_SHAKE_CANSTOP);
			return;
		}
		else if(timeShake >= _FreeShakeTime && timeShake < _MaxShake)
		{
			ArrayList args = new ArrayList{DBCManager.getDBC("Conf").findValue("value","name","num_act_shake_cost_money").intVal()};
			GameData.Message.OpenMessage(EGUIMessage.MO_SHAKE_COST,args,ConfirmShake,CancelShake);
		}
		else
		{
			GameData.Event.Shake.RequestShake();
		}
		
	}
	
	void ConfirmShake()
	{
		GameData.Event.Shake.RequestShake();
	}
	
	void CancelShake()
	{
	}
	
	/// <summary>
	/// Remaining free shakes are clamped at 0 and shown in red at 0; the used/max count turns red
	/// once it reaches the maximum.
	/// </summary>
	void RefreshShakeTime()
	{
		int timeShake = GameData.UserInfo.getIntNum(GDUserInfo.DAILY_NUM_SHAKETIME);
		
		int leftTime = _FreeShakeTime - timeShake;
		if(leftTime <= 0)
		{
			leftTime = 0;
			m_LeftChance.color				= Color.red;
		}
		else
		{
			m_LeftChance.color				= Color.green;
		}

		m_LeftChance.text					= leftTime.ToString();
		
		if(timeShake >= _MaxShake)
		{
			m_Count.color					= Color.red;
		}
		else
		{
			m_Count.color					= Color.green;
		}

		m_Count.text						= timeShake.ToString()+"/"+_MaxShake.ToString();
	}
	
}
