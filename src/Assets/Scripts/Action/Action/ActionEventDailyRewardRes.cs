/*
 * Dispatches daily-reward replies by op to the sign-in, reward-claim or extra sign-in handler of
 * GameData.Event.DailyReward. Other ops are ignored and true is returned.
 */
using UnityEngine;

public class ActionEventDailyRewardRes : Action
{
	public ActionEventDailyRewardRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)ACTION_EVENT_DAILY_REWARD_OP.DAILYREWARD_SIGH:
			GameData.Event.DailyReward.ResSigh(evt);			
			break;
			case (int)ACTION_EVENT_DAILY_REWARD_OP.DAILYREWARD_GET:
			GameData.Event.DailyReward.ResGetReward(evt);			
			break;
			case (int)ACTION_EVENT_DAILY_REWARD_OP.DAILYREWARD_ADDSIGH:
			GameData.Event.DailyReward.ResAddSign(evt);			
			break;
		}
		return true;
	}
}
