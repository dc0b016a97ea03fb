/*
 * Removes the object whose id the event carries from the current game level.
 */
using UnityEngine;

public class ActionObjectRemove : Action
{
	public ActionObjectRemove()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int id = evt.getInt((int)ACTION_FIELD.ID);
		MainProcedure.GetGameLevel().removeObject(id);
		return true;
	}
}
