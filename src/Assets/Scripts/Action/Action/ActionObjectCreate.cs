/*
 * Accepts object-create events and returns true without reading them.
 */
using UnityEngine;

public class ActionObjectCreate : Action
{
	public ActionObjectCreate()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
