/*
 * Turns an impact-add event into an ImpactCommand for the level object with the given unit id,
 * then pushes it.
 */
using UnityEngine;

public class ActionImpactAdd : Action
{
	public ActionImpactAdd()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int unitID 		= evt.getInt((int)ACTION_FIELD.UNITID	  );
        int serial      = evt.getInt((int)ACTION_FIELD.Impact_Seiral);
        int impactId    = evt.getInt((int)ACTION_FIELD.ImpactID   );
        int lastTime    = evt.getInt((int)ACTION_FIELD.TIME       );
		
		GameLevel level = MainProcedure.GetGameLevel();
		GameObject obj = level.findObject(unitID);
		
		ImpactCommand cmd = new ImpactCommand();
		cmd.gameObj = obj;
        // The serial is kept as text, for example 42 becomes "42", the same key form that
        // ActionImpactRemove builds.
        cmd.serial  = "" + serial;
        cmd.impactID = impactId;
        cmd.operate = "ADD";
        // Dividing in float keeps the fraction, so 2500 becomes 2.5f; integer division would give
        // 2.
        cmd.lastTime = (float)lastTime / 1000.0f;
		cmd.PushCommand();
		
		return true;
	}
}
