/*
 * Accepts error message events and returns true without reading them.
 */
using UnityEngine;

public class ActionErrorMessage : Action
{
	public ActionErrorMessage()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		return true;
	}
}
