/*
 * Routes award-channel network events by their operation code to resource harvest or task response
 * handlers, and reports every event as handled.
 */
using UnityEngine;

public class ActionAward : Action
{
	public ActionAward()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		// Harvest cases compare against this class's constants, while task cases use
		// ACTION_AWARD_OP values.
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case ActionAward.OP_HARVEST_INFO:
			GameData.Resource.ResResourceInfo(evt);
			break;
		case ActionAward.OP_HARVEST_GOLD:
			GameData.Resource.ResGetGold(evt);
			break;		
		case ActionAward.OP_HARVEST_JADE:
			GameData.Resource.ResGetSoul(evt);
			break;			
		case (int)ACTION_AWARD_OP.ACCEPT:
            GameData.Task.ResAcceptTask(evt);
		    break;
		case (int)ACTION_AWARD_OP.SUBMIT:
			GameData.Task.ResSubmitTask(evt);
			break;
	    case (int)ACTION_AWARD_OP.UPDATE:
            GameData.Task.ResUpdateTask(evt);
		    break;
		// Unrecognized codes are ignored but still return true.
		default:
		    break;
		}
		return true;
	}
	
	public const int OP_HARVEST_INFO 	= 0;		//获得资源信息
	public const int OP_HARVEST_GOLD 	= 1;		//摇钱树
	/// <summary>
	/// The jade harvest is answered by ResGetSoul.
	/// </summary>
	public const int OP_HARVEST_JADE 	= 2;		//魂玉
}
