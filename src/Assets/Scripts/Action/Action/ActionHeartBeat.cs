/*
 * Accepts a heartbeat event and returns true without reading it.
 */
using UnityEngine;

public class ActionHeartBeat : Action
{
	public ActionHeartBeat()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
