/*
 * Tells the current level which object id is the player's own. It passes a five-entry array
 * holding SKILL1 to SKILL5 in order.
 */
using UnityEngine;

public class ActionObjectSelf : Action
{
	public ActionObjectSelf()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int id = evt.getInt((int)ACTION_FIELD.ID);
		int[] keys = new int[] {
		    evt.getInt((int)ACTION_FIELD.SKILL1),
			evt.getInt((int)ACTION_FIELD.SKILL2),
			evt.getInt((int)ACTION_FIELD.SKILL3),
			evt.getInt((int)ACTION_FIELD.SKILL4),
			evt.getInt((int)ACTION_FIELD.SKILL5)
		}; 
		GameLevel level = MainProcedure.GetGameLevel();
		level.setMySelf(id, keys);
		return true;
	}
}
