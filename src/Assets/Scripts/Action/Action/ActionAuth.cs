/*
 * Accepts an auth event and returns true without reading it.
 */
using UnityEngine;

public class ActionAuth : Action
{
	public ActionAuth()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
