/*
 * Sends lottery requests to the world server and turns the replies into UI events. Hero draws send
 * CW_LOTTERY with an op code. Their replies look up each returned slot in GameData.Unit and append
 * it to heroList, which is capped at 20. Turntable spins are gated by _Lock, which is set on
 * request and cleared only by LockTurnTable or Initialize, so nothing else can be spun until one
 * of those runs. Spin replies unpack the header and prizes into TurnTableBonusInfo and push
 * GUI_TURNTABLE_ONCE or GUI_TURNTABLE_TEN.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One turntable prize, read from the reply as a gp value followed by a Bonus.
/// </summary>
public class TurnTableBonusInfo
{
	public int gp;
	public Bonus bonus;
	
	public TurnTableBonusInfo()
	{
		
	}
	
	public void unpack(NetEvent evt)
	{
		// Reads from wherever the event currently stands. ResTurnTen relies on consecutive calls
		// reading consecutive prizes.
		gp = evt.getInt(4);
		UnityEngine.Debug.Log("GP " + gp.ToString());
		bonus = new Bonus();
		bonus.unpack(evt.getData());
		// The prize is only logged and is still kept and passed on.
		if (bonus.type() == 7)
		{
			Logger.LogError("TurnTable Err Bonus!");
		}
	}
}

public class GDGacha : GDBase
{
	/// <summary>
	/// Rolling buffer of at most 30 strings, with the oldest dropped first by PushInBuff.
	/// </summary>
	public List<string> buff = new List<string>();
	
	public bool isJumpFromGacha = false;
	
	/// <summary>
	/// Op codes are written as the first field of every CW_LOTTERY request.
	/// </summary>
	public const int OP_HERO_1 = 0;
	public const int OP_HERO_10 = 1;
	public const int OP_HEROFRIEND_one = 2;
	public const int OP_HEROFRIEND_ten = 3;
	public const int OP_TURNTABLE_1 = 4;
	public const int OP_TURNTABLE_10 = 5;
	
	/// <summary>
	/// The most recently drawn heroes, oldest first, at most 20.
	/// </summary>
	public List<HeroInfo> heroList = new List<HeroInfo>();
	private bool _Lock = false;
	
	public override void Initialize()
	{
		_Lock = false;
		isJumpFromGacha = false;
		buff.Clear();
		heroList.Clear();
	}
	
	public void RequestOnce()
	{
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		// Hero draws take no lock, unlike turntable spins, so repeated calls send repeated
		// requests.
		evt.putInt(OP_HERO_1, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void ReqeustTen()
	{
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		evt.putInt(OP_HERO_10, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestFriendOne()
	{
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		evt.putInt(OP_HEROFRIEND_one, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestFriendTen()
	{
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		evt.putInt(OP_HEROFRIEND_ten, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void ResOnce(NetEvent evt)
	{
		// The hero is fetched from GameData.Unit by slot, so the entry added is whatever that
		// holds for the slot at this moment.
		int tid = evt.getInt(8);
		HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(tid);
		// If the list holds 20, index 0 is dropped before the add, so it stays at 20.
		while (heroList.Count >= 20)
		{
			heroList.RemoveAt(0);
		}
		heroList.Add(info);
		ArrayList aList = new ArrayList();
		// The count tells listeners how many new entries sit at the end of heroList.
		aList.Add(1);
		EventSystem.PushEvent("GUI_GACHA_HEROADD", aList);
		
	}
	
	public void ResTen(NetEvent evt)
	{
		int tid = -1;
		// Ten slots are read in order. After two ten-draws the list holds exactly those 20, and a
		// third draw pushes out the oldest ten.
		for (int i = 0; i < 10; i++)
		{
			tid = evt.getInt(8);
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(tid);
			while (heroList.Count >= 20)
			{
				heroList.RemoveAt(0);
			}
			heroList.Add(info);
		}
		ArrayList aList = new ArrayList();
		aList.Add(10);
		EventSystem.PushEvent("GUI_GACHA_HEROADD", aList);
		
	}
	
	public void ResFriendOnce(NetEvent evt)
	{
		int tid = evt.getInt(8);
		HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(tid);
		while (heroList.Count >= 20)
		{
			heroList.RemoveAt(0);
		}
		heroList.Add(info);
		
		ArrayList aList = new ArrayList();
		aList.Add(1);
		EventSystem.PushEvent("GUI_GACHA_HEROADD", aList);
		
	}
	
	public void ResFriendTen(NetEvent evt)
	{
		int tid = -1;
		for (int i = 0; i < 10; i++)
		{
			tid = evt.getInt(8);
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(tid);
			while (heroList.Count >= 20)
			{
				heroList.RemoveAt(0);
			}
			heroList.Add(info);
		}
		ArrayList aList = new ArrayList();
		aList.Add(10);
		EventSystem.PushEvent("GUI_GACHA_HEROADD", aList);
		
	}
	
	public void RequestTurnOnce(int type)
	{
		if (_Lock)
		{
			return;
		}
		
		_Lock = true;
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		evt.putInt(OP_TURNTABLE_1, 8);
		// The turntable type follows the op code.
		evt.putInt(type, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestTurnTen(int type)
	{
		if (_Lock)
		{
			return;
		}
		
		_Lock = true;
		NetEvent evt = new NetEvent(Protocol.CW_LOTTERY);
		evt.putInt(OP_TURNTABLE_10, 8);
		evt.putInt(type, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void ResTurnOnce(NetEvent evt)
	{
		// Field order is type, gold and gp, then the prize or prizes.
		int type = evt.getInt(2);
		int gold = evt.getInt(8);
		int gp = evt.getInt(8);
		
		TurnTableBonusInfo bonusInfo = new TurnTableBonusInfo();
		bonusInfo.unpack(evt);
		ArrayList aList = new ArrayList();
		
		aList.Add(type);
		aList.Add(gold);
		aList.Add(gp);
		aList.Add(bonusInfo);
		EventSystem.PushEvent("GUI_TURNTABLE_ONCE", aList);
	}
	
	public void ResTurnTen(NetEvent evt)
	{
		int type = evt.getInt(2);
		int gold = evt.getInt(8);
		int gp = evt.getInt(8);
		List<TurnTableBonusInfo> infoList = new List<TurnTableBonusInfo>();
		for (int i = 0; i < 10; ++i)
		{
			TurnTableBonusInfo bonusInfo = new TurnTableBonusInfo();
			bonusInfo.unpack(evt);
			infoList.Add(bonusInfo);
		}
		
		ArrayList aList = new ArrayList();
		aList.Add(type);
		aList.Add(gold);
		aList.Add(gp);
		// The whole list is one element, so listeners find a List<TurnTableBonusInfo> at index 3
		// here but a single TurnTableBonusInfo in the once event.
		aList.Add(infoList);
		EventSystem.PushEvent("GUI_TURNTABLE_TEN", aList);
	}
	
	public void PushInBuff(string str)
	{
		// An if is enough because each call adds only one entry.
		if (buff.Count >= 30)
		{
			buff.RemoveAt(0);
		}
		buff.Add(str);
	}
	
	public void TurnTablePopIfFree()
	{
		// Does nothing while the turntable feature is switched off.
		if (!GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Event_Turntable))
		{
			return ;
		}
		
		int usedTimes = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_TURNTABLE_FREE);
		int freeTimes = DBCManager.getDBC("Conf").findValue("value", "name", "num_turntable_free").intVal();
		int vipFreeTimes = DBCManager.getDBC("VIP").findValue("turntable_free", "vip_lv", GameData.UserInfo.getInt(GDUserInfo.IDX_vip).ToString()).intVal();
		// The free allowance is the base Conf value plus the VIP tier's bonus. With a base of 1
		// and a bonus of 2, 2 used spins open the turntable, and 3 do not.
		if (usedTimes < (freeTimes + vipFreeTimes))
		{
			GUISystem.Open("GUITurnTable");
		}
	}
	
	public void LockTurnTable(bool state)
	{
		// Together with Initialize, this is the only place that clears the lock set by the
		// turntable requests.
		_Lock = state;
	}
}
