/*
 * Reads a unit id, then x and y in that order, and has the current game level break that unit's
 * action at that position.
 */
using UnityEngine;

public class ActionBreakAction : Action
{
	public ActionBreakAction()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int id = evt.getInt((int)ACTION_FIELD.ID);
		float x = evt.getFloat();
		float y = evt.getFloat();
		Vector2 position = new Vector2(x, y);
		GameLevel level = MainProcedure.GetGameLevel();
		level.breakAction(position, id);
		return true;
	}
}
