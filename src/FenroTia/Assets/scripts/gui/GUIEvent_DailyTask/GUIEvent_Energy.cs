/*
 * Enables the energy claim button only during server-time hours 12 and 18, and only when that
 * window's daily flag is not yet set. Each window's status label is set to claimed, unclaimed or
 * out of time. The state is checked when the panel is enabled, and again on daily-data updates
 * while it is open.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIEvent_Energy : GUIEvent_Base {
	public UIButton _Request;
	public UILabel _Time_0;
	public UILabel _Time_1;
	public GameObject m_Effect;

	// Use this for initialization
	protected override void onCreate ()
	{
		_Request.onClick = RequestAction;
	}
	
	protected override void onDestroy()
	{
	}
	
	private void OnEnable()
	{
		CheckRequestState();
		
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
	}
	
	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
	}
	
	protected override void onOpen () 
	{
	}
	
	protected override void onClose ()
	{
	}
	
	protected override void onTick()
	{
	}
	
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_USERINFO_DAILY":
			if (isOpen())
			{
				CheckRequestState();
			}
			break;
		}
	}

	private void RequestAction(object arg)
	{
		// At full energy a message is shown instead of sending the request.
		if (GameData.UserInfo.getInt(GDUserInfo.IDX_energy) == GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy))
		{
			GameData.Message.OpenMessage(929);
			return;
		}
		
		GameData.Event.Energy.RequestRegainEnergy();
	}
	
	private void CheckRequestState()
	{
		DateTime time = MainProcedure.getServerTime();

		// Hour 12 covers 12:00 to 12:59. Inside a window only that window's label is updated;
		// outside the windows both labels are.
		if (time.Hour == 12)
		{
			if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_ENERGY1))
			{
				UnActive();
				_Time_0.text = Dic.get("energy_geted");
			}
			else
			{
				Active();
				_Time_0.text = Dic.get("energy_ungeted");
			}
		}
		else if (time.Hour == 18)
		{
			if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_ENERGY2))
			{
				UnActive();
				_Time_1.text = Dic.get("energy_geted");
			}
			else
			{
				Active();
				_Time_1.text = Dic.get("energy_ungeted");
			}
		}
		else
		{
			UnActive();
			if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_ENERGY1))
			{
				_Time_0.text = Dic.get("energy_geted");
			}
			else
			{
				_Time_0.text = Dic.get("energy_notintime");
			}
			
			if (GameData.UserInfo.checkDaily(GDUserInfo.DAILY_ACT_ENERGY2))
			{
				_Time_1.text = Dic.get("energy_geted");
			}
			else
			{
				_Time_1.text = Dic.get("energy_notintime");
			}
		}
	}
	
	/// <summary>
	/// Active and UnActive switch the button's scale tween, its enabled state and the effect object
	/// together.
	/// </summary>
	private void Active()
	{
		_Request.GetComponent<TweenScale>().enabled = true;
		_Request.isEnabled = true;
		m_Effect.SetActive(true);
	}
	
	private void UnActive()
	{
		_Request.GetComponent<TweenScale>().enabled = false;
		_Request.isEnabled = false;
		m_Effect.SetActive(false);
	}
}
