/*
 * Routes SNS replies by op to GameData.PersonalInfo for setting or querying the signature, posting
 * or querying messages, and querying events. Other ops are ignored, and true is always returned.
 */
using UnityEngine;

public class ActionSNS : Action
{
	public ActionSNS()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_SNS_OP.SETSIGN:	//设置签名
			GameData.PersonalInfo.ResSignSet(evt);			
			break;
			case (int)ACTION_SNS_OP.SIGN:       //查询签名
			GameData.PersonalInfo.ResSign(evt);			
			break;			
			case (int)ACTION_SNS_OP.ADDMSG:     //发表留言
			GameData.PersonalInfo.ResMessageSend(evt);			
			break;
			case (int)ACTION_SNS_OP.MSG: 	    //查询留言
			GameData.PersonalInfo.ResMessage(evt);			
			break;			
			case (int)ACTION_SNS_OP.EVT: 	    //查询动态
			GameData.PersonalInfo.ResEvent(evt);			
			break;						
		}
		return true;
	}
}
