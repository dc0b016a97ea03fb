/*
 * Accepts map data events and returns true without reading them.
 */
using UnityEngine;

public class ActionMapData : Action
{
	public ActionMapData()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
