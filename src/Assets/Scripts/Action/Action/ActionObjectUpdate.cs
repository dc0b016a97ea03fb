/*
 * Has the level update the object from the event, then pushes GUI_STATUS_UPDATE, so listeners run
 * after the data has changed.
 */
using UnityEngine;

public class ActionObjectUpdate : Action
{
	public ActionObjectUpdate()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int unitID = evt.getInt((int)ACTION_FIELD.ID);
		GameLevel level = MainProcedure.GetGameLevel();
		level.updateObject(unitID, evt);
		EventSystem.PushEvent("GUI_STATUS_UPDATE");
		return true;
	}
}
