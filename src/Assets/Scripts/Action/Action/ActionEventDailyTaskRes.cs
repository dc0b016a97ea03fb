/*
 * Sends daily-task accept, abandon and finish replies to their GameData.Event.DailyTask handlers,
 * with finish mapped to ResSubmit. Unmatched ops are dropped.
 */
using UnityEngine;

public class ActionEventDailyTaskRes : Action
{
	public ActionEventDailyTaskRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)EVENT_DAILYTASK_OP.ACCEPT:
			GameData.Event.DailyTask.ResAccept(evt);			
			break;
		case (int)EVENT_DAILYTASK_OP.ABANDON:
			GameData.Event.DailyTask.ResAbandon(evt);			
			break;
		case (int)EVENT_DAILYTASK_OP.FINISH:
			GameData.Event.DailyTask.ResSubmit(evt);			
			break;
		}
		return true;
	}
}
