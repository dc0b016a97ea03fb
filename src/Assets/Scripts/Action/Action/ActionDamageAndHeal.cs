/*
 * Accepts damage and heal events and returns true without reading them.
 */
using UnityEngine;

public class ActionDamageAndHeal : Action
{
	public ActionDamageAndHeal()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
