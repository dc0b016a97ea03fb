/*
 * Accepts item use events and returns true without reading them.
 */
using UnityEngine;

public class ActionItemUse : Action
{
	public ActionItemUse()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
