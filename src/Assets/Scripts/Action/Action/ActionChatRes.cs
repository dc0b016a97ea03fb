/*
 * Hands every chat reply straight to the chat data handler.
 */
using UnityEngine;

public class ActionChatRes : Action
{
	public ActionChatRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
	    GameData.Chat.ResChatMessage(evt);
		return true;
	}
}
