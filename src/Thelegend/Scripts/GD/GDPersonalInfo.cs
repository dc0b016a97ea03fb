/*
 * Sends the player's social requests to the world server under Protocol.CW_SNS and parses the
 * replies. The requests cover setting or querying a signature, adding, listing or removing
 * messages, and listing events. Each request starts with an 8-bit opcode. Each reply handler first
 * reads a 1-bit result flag. On success it fills the public profile fields or builds MsgInfo lists
 * for the GUI through EventSystem; on failure it shows an error code through GameData.Message. The
 * message and event requests reuse the uid stored by RequestSign.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using UnityEngine;
using KXSGCodec;

#region gd

public class MsgInfo
{
    public string name;
    public DateTime time;
	public string msg;
    
    /// <summary>
    /// Reads a 32-bit count of seconds and scales it to milliseconds for ConvertTime, so 60 becomes
    /// 60000. The 1000L keeps the product in long so it cannot overflow int. The name is not read
    /// here, so callers set it.
    /// </summary>
    public void Unpack(NetEvent evt)
    {
		time 			= MainProcedure.ConvertTime(evt.getInt(32) * 1000L);
		msg = evt.getString();
    }
}

public class GDPersonalInfo : GDBase
{
    public const int OP_SITUATION_SET 	= 10;
    public const int OP_SITUATION_QUERY	= 11;
    public const int OP_MESSAGE_ADD		= 20;
    public const int OP_MESSAGE_QUERY	= 21;
    public const int OP_MESSAGE_REMOVE	= 22;
	public const int OP_EVENT_ADD		= 30;
	public const int OP_EVENT_QUERUY	= 31;

	public int			uid;
	public string		name;
	public string 		sign;
	public int			level;
	public int			vip;
	public int			power;
	public int			head;
	
	/// <summary>
	/// Local copy of the last sent message, built at send time and pushed to the GUI by
	/// ResMessageSend when the server confirms.
	/// </summary>
	private MsgInfo		_SendMessageInfo;

    public GDPersonalInfo()
    { }

    public override void Initialize()
    { }

	public void RequestSignSet(string sign)
    {
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_SITUATION_SET, 8);
		evt.putString(sign);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Stores uid before sending, so later RequestMessage, RequestMessageSend and RequestEvent
	/// calls target this player.
	/// </summary>
	public void RequestSign(int uid)
    {
		this.uid = uid;
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_SITUATION_QUERY, 8);
		evt.putInt(uid, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
    }

	public void RequestMessageSend(string msg)
    {
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_MESSAGE_ADD, 8);
		evt.putInt(uid, 32);
		evt.putString(msg);
		evt.flip();
		NetWork.sendWorldEvent(evt);
			
		_SendMessageInfo = new MsgInfo();
		_SendMessageInfo.msg = msg;
		_SendMessageInfo.name = GameData.UserInfo.getString(GDUserInfo.IDX_nickname);
		_SendMessageInfo.time = MainProcedure.getServerTime();
    }

	public void RequestMessage()
	{
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_MESSAGE_QUERY, 8);
		evt.putInt(uid, 32);
		evt.putInt (0, 8);
		evt.putInt(OP_SITUATION_SET, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Same layout as RequestMessage, except for the event opcode.
	/// </summary>
	public void RequestEvent()
	{
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_EVENT_QUERUY, 8);
		evt.putInt(uid, 32);
		evt.putInt(0, 8);
		evt.putInt(OP_SITUATION_SET, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Carries only the opcode and no uid.
	/// </summary>
	public void RequestClear()
    {
		NetEvent evt = new NetEvent(Protocol.CW_SNS);
		evt.putInt(OP_MESSAGE_REMOVE, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResSignSet(NetEvent evt)
	{
		int ret = evt.getInt(1);
		if (ret == 1) {
			GameData.Message.OpenMessage(50);
		} else {
			// The error code is read as a 10-bit field, because OP_SITUATION_SET (10) is passed as
			// the width.
			GameData.Message.OpenMessage(evt.getInt(OP_SITUATION_SET));
		}
	}

	public void ResSign(NetEvent evt)
	{
		int ret = evt.getInt(1);
		if (ret == 1) {
			name = evt.getString();
			// The reads must follow the server's field order: head and vip are 4-bit (0–15), level
			// is 8-bit (0–255) and power is 32-bit.
			head = evt.getInt(4);
			vip = evt.getInt(4);
			sign = evt.getString();
			level = evt.getInt(8);
			power = evt.getInt(32);
			GUISystem.Open("GUIPersonalInfo");
		} else {
			GameData.Message.OpenMessage(evt.getInt(OP_SITUATION_SET));
		}
	}

	public void ResMessageSend(NetEvent evt)
    {
		int ret = evt.getInt(1);
		if (ret == 1) {
			GameData.Message.OpenMessage(51);
			string Event = "GUIPERSONALINFO_REFRESHMESSAGE_ADD";
			ArrayList arrMessage = new ArrayList(){_SendMessageInfo};
			EventSystem.PushEvent(Event, arrMessage);
		} else {
			GameData.Message.OpenMessage(evt.getInt(OP_SITUATION_SET));
		}
    }

	public void ResMessage(NetEvent evt)
    {
		int ret = evt.getInt(1);
		if (ret == 1) {
			// The count is an 8-bit field, so one reply holds at most 255 entries.
			int count = evt.getInt(8);
			ArrayList info = new ArrayList();
			for (int i = 0; i < count; i ++) {
				MsgInfo msg = new MsgInfo();
				// Message entries carry the sender name before the time and text. Event entries in
				// ResEvent have no name.
				msg.name = evt.getString();
				msg.Unpack(evt);
				info.Add(msg);
			}
			EventSystem.PushEvent("GUIPERSONALINFO_REFRESHMESSAGE", info);
		} else {
			GameData.Message.OpenMessage(evt.getInt(OP_SITUATION_SET));
		}
	}

	public void ResEvent(NetEvent evt)
	{
		int ret = evt.getInt(1);
		if (ret == 1) {
			int count = evt.getInt(8);
			ArrayList info = new ArrayList();
			for (int i = 0; i < count; i ++) {
				MsgInfo msg = new MsgInfo();
				msg.Unpack(evt);
				info.Add(msg);
			}
			EventSystem.PushEvent("GUIPERSONALINFO_REFRESHEVENT", info);
		} else {
			GameData.Message.OpenMessage(evt.getInt(OP_SITUATION_SET));
		}
	}
}

#endregion //!gd
