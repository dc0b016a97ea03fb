/*
 * Sends league benefit replies to their GameData.League.Event handlers: weekly and daily resource
 * rewards, resource-point purchase and league gold. Other ops are ignored, and true is returned.
 */
using UnityEngine;

public class ActionLeagueBenefit : Action
{
	public ActionLeagueBenefit()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)LEAGUE_BENEFIT_OP.RES_WEEK_REWARD:
			GameData.League.Event.ResWeekReward(evt);			
			break;
		case (int)LEAGUE_BENEFIT_OP.RES_DAILY_REWARD:
			GameData.League.Event.ResDailyReward(evt);			
			break;	
		case (int)LEAGUE_BENEFIT_OP.BUY_RES_POINT:
			GameData.League.Event.ResBuy(evt);			
			break;				
		case (int)LEAGUE_BENEFIT_OP.LEAGUE_GOLD:
			GameData.League.Event.ResGold(evt);			
			break;				
		}
		return true;
	}
}
