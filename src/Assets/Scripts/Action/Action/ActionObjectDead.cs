/*
 * Marks the unit with the given id as dead on the current level, then logs the death.
 */
using UnityEngine;

public class ActionObjectDead : Action
{
	public ActionObjectDead()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int unitID = evt.getInt((int)ACTION_FIELD.ID);
		GameLevel level = MainProcedure.GetGameLevel();
		level.objectDead(unitID);
		Logger.LogInfo("dead");
		return true;
	}
}
