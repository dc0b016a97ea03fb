/*
 * Accepts object-relive events and returns true without reading them.
 */
using UnityEngine;

public class ActionObjectRelive : Action
{
	public ActionObjectRelive()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
