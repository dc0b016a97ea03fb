/*
 * Reads a unit id, then rx, ry, x and y in that order. The unit is moved on the current level with
 * (rx, ry) as rPosition and (x, y) as position.
 */
using UnityEngine;

public class ActionObjectMove : Action
{
	public ActionObjectMove()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int unitId  = evt.getInt((int)ACTION_FIELD.ID);
        float rx = evt.getFloat();
        float ry = evt.getFloat();
		float x = evt.getFloat();
		float y = evt.getFloat();
		Vector2 position = new Vector2(x, y);
        Vector2 rPosition = new Vector2(rx, ry);
		MainProcedure.GetGameLevel().moveObject(unitId, rPosition, position);
		return true;
	}
}
