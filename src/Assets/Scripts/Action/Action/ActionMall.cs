/*
 * Routes mall purchase replies by op. General buys, HU_FU buys and stamina buys each have a
 * GameData.Mall handler, and other ops are ignored.
 */
using UnityEngine;

public class ActionMall : Action
{
	public ActionMall()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_MALL_OP.BUY: 
				GameData.Mall.ResBuy(evt);			
				break;
			case (int)ACTION_MALL_OP.BUY_HU_FU:
				GameData.Mall.ResHufuBuy(evt);			
				break;	
			case (int)ACTION_MALL_OP.BUY_STAMINA:
				GameData.Mall.ResStaminaBuy(evt);				
				break;				
		}
		return true;
	}
}
