/*
 * Sends a shake request, and on success reads a 32-wide jade value and an optional item and pushes
 * both to the shake GUI. buff keeps a rolling history of at most 30 strings, dropping index 0 when
 * a 31st is added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_Shake
{    
	public List<string> buff = new List<string>();

	public void RequestShake()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_SHAKE);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void ResShake(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			int jade = evt.getInt(32);
			
			Item award = null;
			
			// A second 1-wide flag says whether an item follows; without it award stays null in
			// the pushed list.
			if(evt.getInt(1) == 1)
			{
				int protoID = evt.getInt(32);
				int count = evt.getInt(8);
				
				award = Item.Gen(0, protoID, count);
			}

			ArrayList origin = new ArrayList() {jade, award};
			EventSystem.PushEvent("GUI_EVENTSHAKE_REFRESHSHAKE", origin);
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	public void PushInBuff(string str)
	{
		if(buff.Count >= 30)
			buff.RemoveAt(0);

		buff.Add(str);
	}

	public void Clear()
	{
		buff.Clear();
	}
}
