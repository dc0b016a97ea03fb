/*
 * Passes the received event to GameData.ActCode.ResActCode, then reports it handled.
 */
using UnityEngine;

public class ActionActCodeRes : Action
{
	public ActionActCodeRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		GameData.ActCode.ResActCode(evt);
		return true;
	}
}
