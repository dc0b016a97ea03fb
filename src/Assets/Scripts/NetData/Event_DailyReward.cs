/*
 * Sends daily sign-in, reward-claim and extra-sign requests over one world protocol, each led by
 * its OP_ code in an 8-wide field, and turns the server replies into GUI events or error messages.
 * Every reply starts with a 1-wide success flag, and on failure a 10-wide message code is shown
 * instead.
 */
using UnityEngine;
using System.Collections;

public class Event_DailyReward
{
	public const int OP_SIGNIN = 0;
	public const int OP_REWARD = 1;
	public const int OP_ADDSIGN = 2;

	public const int MaxSign = 20;

	public const string GUI_DAILYREWARD_SIGH = "GUI_DAILYREWARD_SIGH";
	public const string GUI_DAILYREWARD_GETREWARD = "GUI_DAILYREWARD_GETREWARD";

	public void RequestSign()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYREWARD);
		evt.putInt(OP_SIGNIN, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestGetReward(int index)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYREWARD);
		evt.putInt(OP_REWARD, 8);
		// The reward index follows the op code, also 8 wide.
		evt.putInt(index, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestAddSign()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_DAILYREWARD);
		evt.putInt(OP_ADDSIGN, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResSigh(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			// The true argument marks a normal sign-in, where ResAddSign sends false plus a value
			// from the reply on the same event.
			EventSystem.PushEvent(GUI_DAILYREWARD_SIGH, new ArrayList() {true});
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	public void ResGetReward(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			EventSystem.PushEvent(GUI_DAILYREWARD_GETREWARD);
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	public void ResAddSign(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			int sign = evt.getInt(8);

			EventSystem.PushEvent(GUI_DAILYREWARD_SIGH, new ArrayList() {false, sign});
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
}
