/*
 * Reads a unit id and a show type. The current level then updates that unit's equipment from the
 * event.
 */
using UnityEngine;

public class ActionItemList : Action
{
	public ActionItemList()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
        int unitID = evt.getInt((int)ACTION_FIELD.UNITID);
        int showType = evt.getInt((int)ACTION_INVENTORY_FIELD.SHOW_TYPE);

        GameLevel level = MainProcedure.GetGameLevel();
        level.updateEquip(showType, unitID, evt);
		
		return true;
	}
}
