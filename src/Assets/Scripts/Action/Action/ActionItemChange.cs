/*
 * Accepts item change events and returns true without reading them.
 */
using UnityEngine;

public class ActionItemChange : Action
{
	public ActionItemChange()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
