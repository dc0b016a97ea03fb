/*
 * Tracks a "new" flag for each event index in a bool array allocated by Initialize, which must run
 * first. OpenNewEvent and CloseNewEvent set single flags and push GUI_NEWEVENT_REFRESH. The army,
 * resource and city events also have countdowns: each Set*Time call stores a duration in seconds
 * and stamps the current server time. CheckUpAllTimer then recomputes those three flags from
 * elapsed server time, without pushing the refresh event.
 */
using UnityEngine;

using System;

using System.Net.Sockets;


using KXSGCodec;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// GDNewEvent类 -- 新的事件提示系统
/// </summary>
public class GDNewEvent : GDBase
{
	public const int eventHero		= 0;
	public const int eventArmy		= 1;		// 兵强马壮[降低倒计时+事件]
	public const int eventEmbattle 	= 2;
	public const int eventSoul		= 3;
	public const int eventEquip		= 4;		// 点石成金[+事件]
	public const int eventResource	= 5;		// 基建兵源[降低倒计时+事件]
	public const int eventMainBag 	= 6;
	public const int eventRank		= 7;		// 排名提升
	public const int eventAward		= 8;
	public const int eventCity		= 9;		// 市场交易[降低倒计时+事件]
	public const int eventStove		= 10;		// 唤醒英雄
	public const int eventHeroBag	= 11;
	public const int eventAtkMail	= 12;		
	public const int eventDefMail	= 13;
	public const int eventNorMail	= 14;
	public const int eventFriend	= 15;
	public const int eventWanted	= 16;
	public const int eventDailyMission	= 17;
	public const int eventAsisMail	= 18;
	/// <summary>
	/// Array length, one past the highest event index, so valid indices are 0 through 18.
	/// </summary>
	public const int maxEvent 		= 19;

	private bool[]	_NewEvent;
	/// <summary>
	/// Each *Time holds a countdown in seconds, and the matching *TimeStamp holds the server time
	/// it was set.
	/// </summary>
	private int		_ArmyTime;
	private System.DateTime _ArmyTimeStamp;
	private int 	_ResourceTime;
	private System.DateTime _ResourceTimeStamp;
	private int		_CityTime;
	private System.DateTime _CityTimeStamp;

	public GDNewEvent()
	{
	}
	
	public override void Initialize()
	{
		_ArmyTime		= 0;
		_ResourceTime	= 0;
		_CityTime		= 0;
		_NewEvent = new bool[maxEvent];
	}

	public void OpenNewEvent(int eventType)
	{
		if (_NewEvent == null) {
			return;
		}
		// An index outside 0..18 throws IndexOutOfRangeException.
		_NewEvent[eventType] = true;
		
		EventSystem.PushEvent("GUI_NEWEVENT_REFRESH");
	}
	
	public void CloseNewEvent(int eventType)
	{
		if (_NewEvent == null) {
			return;
		}
		_NewEvent[eventType] = false;
		
		EventSystem.PushEvent("GUI_NEWEVENT_REFRESH");
	}
	
	public bool CheckNewEvent(int evetType)
	{
		return _NewEvent[evetType];
	}
	
	public void CheckUpAllTimer()
	{
		DateTime serverTime = MainProcedure.getServerTime();
		
		// 检查征兵筹建
		if (_ArmyTime == 0) {
			_NewEvent[eventArmy] = false;
		} else if ((int)(serverTime - _ArmyTimeStamp).TotalSeconds >= _ArmyTime) {
			_NewEvent[eventArmy] = true;
		} else {
			_NewEvent[eventArmy] = false;
		}
		
		// 检查资源基建
		if (_ResourceTime == 0) {
			_NewEvent[eventResource] = true;
		} else if ((int)(serverTime - _ResourceTimeStamp).TotalSeconds >= _ResourceTime) {
			_NewEvent[eventResource] = true;
		} else {
			_NewEvent[eventResource] = false;
		}
		
		// 检查市场交易
		if (_CityTime == 0) {
			_NewEvent[eventCity] = true;
		} else if ((int)(serverTime - _CityTimeStamp).TotalSeconds >= _CityTime) {
			_NewEvent[eventCity] = true;
		} else {
			_NewEvent[eventCity] = false;
		}
	}
	
	/// <summary>
	/// Calling again restarts the countdown from the current server time.
	/// </summary>
	public void SetArmyTime(int time)
	{
		_ArmyTime 		= time;
		_ArmyTimeStamp 	= MainProcedure.getServerTime();
	}
	
	public void SetResourceTime(int time)
	{
		_ResourceTime 		= time;
		_ResourceTimeStamp	= MainProcedure.getServerTime();
	}
	
	public void SetCityTime(int time)
	{
		_CityTime		= time;
		_CityTimeStamp	= MainProcedure.getServerTime();
	}
}
