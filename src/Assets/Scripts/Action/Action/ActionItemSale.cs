/*
 * Accepts item sale events and returns true without reading them.
 */
using UnityEngine;

public class ActionItemSale : Action
{
	public ActionItemSale()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
