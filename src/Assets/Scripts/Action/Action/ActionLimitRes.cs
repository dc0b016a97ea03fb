/*
 * Checks the return code. When it is 0, it shows the error message whose code the event carries; a
 * nonzero result does nothing.
 */
using UnityEngine;

public class ActionLimitRes : Action
{
	public ActionLimitRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		int ret = evt.getInt((int)ACTION_COMMON_FIELD.RET);
		if(ret == 0)
	    {
	        int messageCode = evt.getInt((int)ACTION_COMMON_FIELD.ERROR);
	        GameData.Message.OpenMessage(messageCode);
		}
		return true;
	}
}
