/*
 * Hands every generic response event to the message data handler.
 */
using UnityEngine;

public class ActionResponse : Action
{
	public ActionResponse()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
        GameData.Message.ResMessage(evt);
		return true;
	}
}
