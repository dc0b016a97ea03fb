/*
 * Routes recharge replies by op. Order use goes to ResRechargeOrder, opening the pay page to
 * ResEnterPay, and league first recharge to ResGetFirstPay; other ops are ignored.
 */
using UnityEngine;

public class ActionRechargeRes : Action
{
	public ActionRechargeRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_RECHARGE_OP.USE_ORDER:    
			GameData.Recharge.ResRechargeOrder(evt);
			break;
			case (int)ACTION_RECHARGE_OP.OPEN_PAGE://打开充值页面
			GameData.Recharge.ResEnterPay(evt);
			break;
			case (int)ACTION_RECHARGE_OP.LEAGUE_FIRST_RECHARGE:	
			GameData.Recharge.ResGetFirstPay(evt);			
			break;	
		}
		return true;
	}
}
