/*
 * Sends the VIP daily bonus op to ResVIPBonus and every other op value to ResDefaultBonus, so each
 * bonus reply reaches a handler.
 */
using UnityEngine;

public class ActionBonus : Action
{
	public ActionBonus()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_BONUS_OP.GET_VIP_DAILY_BONUS:
			GameData.Bonus.ResVIPBonus(evt);
			break;
		   	default:
            GameData.Bonus.ResDefaultBonus(evt);
            break;
		}
		return true;
	}
}
