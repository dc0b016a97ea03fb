/*
 * Forwards every notice event, unread, to the notice data handler.
 */
using UnityEngine;

public class ActionNotice : Action
{
	public ActionNotice()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		GameData.Notice.ResNotice(evt);		
		return true;
	}
}
