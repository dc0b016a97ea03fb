/*
 * Hands personal-boss begin replies to ResStartBattle and send replies to ResSendEvent. Any other
 * op is ignored, and the method still returns true.
 */
using UnityEngine;

public class ActionEventPersonalBossRes : Action
{
	public ActionEventPersonalBossRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)PERSONAL_BOSS_OP.PERSONAL_BOSS_BEGIN:
			GameData.Event.PersonalBoss.ResStartBattle(evt);			
			break;
		case (int)PERSONAL_BOSS_OP.PERSONAL_BOSS_SEND:
			GameData.Event.PersonalBoss.ResSendEvent(evt);			
			break;
		}
		return true;
	}
}
