/*
 * Accepts item buy events and returns true without reading them.
 */
using UnityEngine;

public class ActionItemBuy : Action
{
	public ActionItemBuy()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
