/*
 * Accepts command replies and returns true without reading the event.
 */
using UnityEngine;

public class ActionCommandRes : Action
{
	public ActionCommandRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
