/*
 * Passes each shake reply, unread, to the shake event handler.
 */
using UnityEngine;

public class ActionEventShakeRes : Action
{
	public ActionEventShakeRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		GameData.Event.Shake.ResShake(evt);		
		return true;
	}
}
