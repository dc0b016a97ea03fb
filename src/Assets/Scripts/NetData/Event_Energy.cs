/*
 * Sends an empty energy-regain request; a successful reply shows message 801 and a failed one
 * shows the 10-wide code from the reply.
 */
using UnityEngine;

public class Event_Energy
{
	public void RequestRegainEnergy()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_ENERGY);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void ResRegainEnergy(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			GameData.Message.OpenMessage(801);
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
}
