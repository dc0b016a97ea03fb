/*
 * Accepts play-effect events and returns true without reading them.
 */
using UnityEngine;

public class ActionPlayEffect : Action
{
	public ActionPlayEffect()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
