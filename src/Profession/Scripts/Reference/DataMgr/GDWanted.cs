/*
 * Keeps the player's assist invitations and wanted postings as the server reports them. Request
 * methods send CW_PVP packets whose first 8 bits are an op code matching the OP_ constants. Res
 * handlers either rebuild a list from a counted reply or patch one entry in place, then push GUI
 * events or toggle new-event indicators. AssistInfo and WantedInfo read their fields in a fixed
 * wire order, so a caller must first read any prefix such as idInvide or idEx.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One assist record. idInvide is not read by Unpack; the caller sets it only for replies that send
/// it.
/// </summary>
public class AssistInfo
{
	public long idInvide;
	public long id;
	public DateTime time;
	public int state;
	public int invUID;
	public string invName;
	public int invIcon;
	public int iteUID;
	public string iteName;
	public int iteIcon;
	public int tagUID;
	public string tagName;
	public int tagIcon;
	public int tagLevel;
	public int tagPower;

	public AssistInfo()
	{
	}

	/// <summary>
	/// Reads id, a time in seconds converted through milliseconds, and state. It then reads UID,
	/// name and icon for inv, ite and tag, followed by the tag level and power.
	/// </summary>
	public void Unpack(NetEvent evt)
	{
		this.id = evt.getLong();
		this.time = MainProcedure.ConvertTime(evt.getInt(32) * 1000L);
		this.state = evt.getInt(32);
		this.invUID = evt.getInt(32);
		this.invName = evt.getString();
		this.invIcon = evt.getInt(32);
		this.iteUID = evt.getInt(32);
		this.iteName = evt.getString();
		this.iteIcon = evt.getInt(32);
		this.tagUID = evt.getInt(32);
		this.tagName = evt.getString();
		this.tagIcon = evt.getInt(32);
		this.tagLevel = evt.getInt(32);
		this.tagPower = evt.getInt(32);
	}
}

public class WantedInfo
{
	public long idEx;
	public long id;
	public int type;
	public DateTime time;
	public int level;
	public int state;
	public int invUID;
	public string invName;
	public int invIcon;
	public int invCityID;
	public int invReportID;
	public int iteUID;
	public string iteName;
	public int iteIcon;
	public int tagUID;
	public string tagName;
	public int tagIcon;
	public int tagLevel;
	public int tagPower;

	public WantedInfo()
	{
	}

	/// <summary>
	/// Uses the AssistInfo layout plus type, level, inv city and report ids. The wire type is
	/// decremented to a 0-based WANTED_ value and returned; for example, 1 becomes WANTED_REVENGE.
	/// RequestWantedPublish applies the reverse step.
	/// </summary>
	public int Unpack(NetEvent evt)
	{
		this.id = evt.getLong();
		this.type = evt.getInt(32);
		this.type--;
		this.time = MainProcedure.ConvertTime(evt.getInt(32) * 1000L);
		this.level = evt.getInt(32);
		this.state = evt.getInt(32);
		this.invUID = evt.getInt(32);
		this.invName = evt.getString();
		this.invIcon = evt.getInt(32);
		this.invCityID = evt.getInt(32);
		this.invReportID = evt.getInt(32);
		this.iteUID = evt.getInt(32);
		this.iteName = evt.getString();
		this.iteIcon = evt.getInt(32);
		this.tagUID = evt.getInt(32);
		this.tagName = evt.getString();
		this.tagIcon = evt.getInt(32);
		this.tagLevel = evt.getInt(32);
		this.tagPower = evt.getInt(32);
		return this.type;
	}
}

public class GDWanted : GDBase
{
	public const int OP_ASSIST_LIST = 80;
	public const int OP_ASSIST_SEND = 81;
	public const int OP_ASSIST_RECEIVE = 82;
	public const int OP_ASSIST_ACCEPT = 83;
	public const int OP_ASSIST_REMOVE = 84;
	public const int OP_REWARD_LIST = 96;
	public const int OP_REWARD_SEND = 97;
	public const int OP_REWARD_RECEIVE = 98;
	public const int OP_REWARD_ACCEPT = 99;
	public const int OP_REWARD_REMOVE = 100;
	public const int OP_REWARD_CHECK = 101;
	public const int ROLE_INVITER = 0;
	public const int ROLE_INVITEE = 1;
	public const int WANTED_REVENGE = 0;
	public const int WANTED_SUPPRESS = 1;
	public const int WANTED_REVOLT = 2;
	public const int STATE_SENDOUT = 0;
	public const int STATE_ACCEPT = 1;
	public const int STATE_BONUS = 2;
	public const int STATE_FINISH = 3;
	public List<AssistInfo> assistList = new List<AssistInfo>();
	public List<AssistInfo> assistMeList = new List<AssistInfo>();
	public List<WantedInfo> wantedList = new List<WantedInfo>();
	public List<WantedInfo> wantedListMine = new List<WantedInfo>();
	/// <summary>
	/// One counter per WANTED_ type, recounted on each public list reply.
	/// </summary>
	public int[] wantedCount = new int[3];

	public GDWanted()
	{
	}

	public override void Initialize()
	{
		this.assistList.Clear();
		this.assistMeList.Clear();
		this.wantedList.Clear();
		this.wantedListMine.Clear();
		for (int i = 0; i < this.wantedCount.Length; i++)
		{
			this.wantedCount[i] = 0;
		}
	}

	public void RequestAssistMeList()
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(80, 8);
		evt.putInt(1, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestAssistSend(int friendUid, int tagUid, string tagName)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(81, 8);
		evt.putInt(friendUid, 32);
		evt.putInt(tagUid, 32);
		evt.putString(tagName);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Op 84 (OP_ASSIST_REMOVE) with the same 2-bit value 1 as the list request, then the entry's
	/// 64-bit id.
	/// </summary>
	public void RequestAssistMeRemove(long id)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(84, 8);
		evt.putInt(1, 2);
		evt.putLong(id);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResAssistList(NetEvent evt)
	{
		this.assistList.Clear();
		int count = evt.getInt(8);
		for (int i = 0; i < count; i++)
		{
			AssistInfo assist = new AssistInfo();
			assist.Unpack(evt);
			this.assistList.Add(assist);
		}
	}

	/// <summary>
	/// Each entry carries idInvide before the shared fields. The mail indicator stays open while
	/// the list is non-empty.
	/// </summary>
	public void ResAssistMeList(NetEvent evt)
	{
		this.assistMeList.Clear();
		int count = evt.getInt(8);
		for (int i = 0; i < count; i++)
		{
			AssistInfo assist = new AssistInfo();
			assist.idInvide = evt.getLong();
			assist.Unpack(evt);
			this.assistMeList.Add(assist);
		}
		if (this.assistMeList.Count == 0)
		{
			GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAsisMail);
		}
		else
		{
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventAsisMail);
		}
	}

	/// <summary>
	/// Replaces an entry with the same id in place and returns at once. Otherwise it appends the
	/// entry, updates the indicator and pushes a mail refresh.
	/// </summary>
	public void ResAssistMeRev(NetEvent evt)
	{
		AssistInfo assist = new AssistInfo();
		assist.idInvide = evt.getLong();
		assist.Unpack(evt);
		for (int i = 0; i < this.assistMeList.Count; i++)
		{
			AssistInfo item = this.assistMeList[i];
			if (item.id == assist.id)
			{
				this.assistMeList[i] = assist;
				return;
			}
		}
		this.assistMeList.Add(assist);
		if (this.assistMeList.Count == 0)
		{
			GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAsisMail);
		}
		else
		{
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventAsisMail);
		}
		EventSystem.PushEvent("GUI_MAIL_REFURBISH", (ArrayList)null);
	}

	/// <summary>
	/// Matches on idInvide, not id. Removing inside foreach works only because the method returns
	/// before the enumerator advances.
	/// </summary>
	public void ResAssistMeRemove(NetEvent evt)
	{
		long idExt = evt.getLong();
		foreach (AssistInfo item in this.assistMeList)
		{
			if (item.idInvide == idExt)
			{
				this.assistMeList.Remove(item);
				EventSystem.PushEvent("GUI_MAIL_REFURBISH");
				return;
			}
		}
	}

	public void ResAssistSend(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			GameData.Message.OpenMessage(47);
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	public void RequestWantedCheck()
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(101, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestWantedList(int type)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(96, 8);
		evt.putInt(type, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// type is shifted back to the 1-based wire value. type and level each go in 4 bits and cityID
	/// in 10 bits, so larger values do not fit.
	/// </summary>
	public void RequestWantedPublish(int uid, int type, int level, int cityID, int reportID)
	{
		type++;
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(97, 8);
		evt.putInt(type, 4);
		evt.putInt(level, 4);
		evt.putInt(cityID, 10);
		evt.putInt(reportID, 32);
		evt.putInt(uid, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// A 2-bit role selects the list. A role of 0 rebuilds the player's own postings, which carry
	/// no idEx and are given -1. Any other role rebuilds the public list, reading idEx before each
	/// entry and recounting wantedCount. Only the public branch pushes a refresh.
	/// </summary>
	public void ResWantedList(NetEvent evt)
	{
		if (evt.getInt(2) == 0)
		{
			this.wantedListMine.Clear();
			int count = evt.getInt(8);
			for (int i = 0; i < count; i++)
			{
				WantedInfo wanteded = new WantedInfo();
				wanteded.idEx = -1L;
				wanteded.Unpack(evt);
				this.wantedListMine.Add(wanteded);
			}
		}
		else
		{
			for (int i = 0; i < this.wantedCount.Length; i++)
			{
				this.wantedCount[i] = 0;
			}
			this.wantedList.Clear();
			int count = evt.getInt(8);
			for (int i = 0; i < count; i++)
			{
				WantedInfo wanteded = new WantedInfo();
				wanteded.idEx = evt.getLong();
				int type = wanteded.Unpack(evt);
				this.wantedCount[type]++;
				this.wantedList.Add(wanteded);
			}
			EventSystem.PushEvent("GUI_WANTED_REFRESHLIST");
		}
	}

	public void ResWantedPublish(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			GameData.Message.OpenMessage(37);
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	/// <summary>
	/// Patches postings by id in the list the role selects. Every matching entry is replaced, and
	/// an id that is not already listed is dropped.
	/// </summary>
	public void ResWantedReceive(NetEvent evt)
	{
		if (evt.getInt(2) == 0)
		{
			WantedInfo wanteded = new WantedInfo();
			wanteded.idEx = -1L;
			wanteded.Unpack(evt);
			for (int i = 0; i < this.wantedListMine.Count; i++)
			{
				if (this.wantedListMine[i].id == wanteded.id)
				{
					this.wantedListMine[i] = wanteded;
				}
			}
			EventSystem.PushEvent("GUI_WANTED_REFRESHLIST");
		}
		else
		{
			WantedInfo wanteded = new WantedInfo();
			wanteded.idEx = evt.getLong();
			int type = wanteded.Unpack(evt);
			for (int i = 0; i < this.wantedList.Count; i++)
			{
				if (this.wantedList[i].id == wanteded.id)
				{
					this.wantedList[i] = wanteded;
				}
			}
			EventSystem.PushEvent("GUI_WANTED_REFRESHLIST");
		}
	}

	public void ResWantedCheck(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventWanted);
		}
		else
		{
			GameData.NewEvent.CloseNewEvent(GDNewEvent.eventWanted);
		}
	}
}
