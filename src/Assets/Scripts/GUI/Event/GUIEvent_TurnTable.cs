/*
 * Turntable entry panel. On creation it sums the config and VIP-level values for free and total
 * daily spins. While open, it shows each of these minus today's used count and refreshes on the
 * daily user info event. The button opens the turntable window.
 */
using UnityEngine;
using System.Collections;

public class GUIEvent_TurnTable : GUIEvent_Base
{
	public UILabel m_LeftChance;
	public UILabel m_FreeChance;
	public UILabel m_Desc;
	public UIButton m_Show;
	
	private int _MaxTime;
	private int _FreeTime;
	
	protected override void onCreate()
	{
		// The dictionary text holds literal backslash-n sequences, which are replaced here with
		// real line breaks.
		m_Desc.text				= Dic.get("turntable_desc").Replace("\\n","\n");
		DBCItem db				= DBCManager.getDBC("Conf");
		// The VIP table is searched by its vip_lv column, using the player's VIP level as a
		// string.
		_FreeTime				= db.findValue("value","name","num_turntable_free").intVal() + DBCManager.getDBC("VIP").findValue("turntable_free","vip_lv",GameData.UserInfo.getInt(GDUserInfo.IDX_vip).ToString()).intVal();
		_MaxTime				= db.getRecord("name","num_turntable_total").get("value").intVal() + DBCManager.getDBC("VIP").findValue("turntable_total","vip_lv",GameData.UserInfo.getInt(GDUserInfo.IDX_vip).ToString()).intVal();
		m_Show.onClick			= ShowTurnTable;
	}
	
	protected override void onDestroy()
	{
	}
	
	protected override void onOpen()
	{
		RefreshTime();
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY",new EventDelegate(OnEvent));
	}

	protected override void onClose()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY",new EventDelegate(OnEvent));
	}

	protected override void onTick()
	{
	}
	
	void OnEvent(string evtStr,ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_USERINFO_DAILY":
			RefreshTime();
			break;
		}
	}
	
	void RefreshTime()
	{
		// Spins left are the total limit minus today's total count, so a limit of 10 with 3 used
		// shows 7; free spins are worked out the same way from the free counter.
		m_LeftChance.text = Dic.get("turntable_left")+(_MaxTime-GameData.UserInfo.getByteNum(GDUserInfo.DAILY_TURNTABLE_TOTAL)).ToString();
		m_FreeChance.text = Dic.get("turntable_free")+(_FreeTime-GameData.UserInfo.getByteNum(GDUserInfo.DAILY_TURNTABLE_FREE)).ToString();
	}
	
	void ShowTurnTable(object arg)
	{
		GUISystem.Open("GUITurnTable");
	}
}
