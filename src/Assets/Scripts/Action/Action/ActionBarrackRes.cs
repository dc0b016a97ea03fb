/*
 * Reads the op field of a barrack reply. Research, produce-list, start-production and
 * clear-production replies each go to one GameData.Barrack handler. Other ops are dropped, but
 * true is still returned.
 */
using UnityEngine;

public class ActionBarrackRes : Action
{
	public ActionBarrackRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)BARRACK_OP.RESEARCH:    //研究
			GameData.Barrack.ResResearch(evt);
			break;
			case (int)BARRACK_OP.PRODUCELIST: //生产列表
			GameData.Barrack.ResProduceList(evt);
			break;
			case (int)BARRACK_OP.PRODUCE:     //开始生产
			GameData.Barrack.ResAddProduce(evt);
			break;
			case (int)BARRACK_OP.PRODUCECLEAR://结束生产
			GameData.Barrack.ResSubProduce(evt);
			break;
		}
		return true;
	}
}
