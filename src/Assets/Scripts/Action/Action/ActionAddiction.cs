/*
 * Passes addiction info and query replies, chosen by the op field, to their GameData.Addiction
 * handlers. Any other op is ignored, and true is returned either way.
 */
using UnityEngine;

public class ActionAddiction : Action
{
	public ActionAddiction()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ADDICTION_ACTION_OP.INFO:         //防沉迷信息
			GameData.Addiction.ResAddictionInfo(evt);
			break;
			case (int)ADDICTION_ACTION_OP.QUERY:         //防沉迷查询
			GameData.Addiction.ResAddictionQuery(evt);
			break;
		}
		return true;
	}
}
