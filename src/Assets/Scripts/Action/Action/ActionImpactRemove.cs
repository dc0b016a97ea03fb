/*
 * Finds the unit's object on the current level and removes the impact whose serial matches. It
 * builds the same "" + serial text key that ActionImpactAdd stores.
 */
using UnityEngine;

public class ActionImpactRemove : Action
{
	public ActionImpactRemove()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int unitID 		= evt.getInt((int)ACTION_FIELD.UNITID	  );
        int serial      = evt.getInt((int)ACTION_FIELD.Impact_Seiral);
		
		GameLevel level = MainProcedure.GetGameLevel();
		GameObject obj = level.findObject(unitID);		
		Impact imp = obj.GetComponent<Impact>();
		imp.removeImpact("" + serial);
		
		return true;
	}
}
