/*
 * Dispatches mail replies by op to GameData.Mail for listing, send results, reward pickup,
 * deletion and new-mail arrival. The SEARCH reply is accepted with no handler call, as are unknown
 * ops.
 */
using UnityEngine;

public class ActionMailRes : Action
{
	public ActionMailRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_MAIL_OP.LIST: //查询邮件列表
			GameData.Mail.ResNormalMail(evt);
			break;
			case (int)ACTION_MAIL_OP.SEND: //发送邮件
			GameData.Mail.SendMailResult(evt);
			break;
			case (int)ACTION_MAIL_OP.SEARCH://读取邮件
			break;
			case (int)ACTION_MAIL_OP.PICK: //提取奖励
			GameData.Mail.ResPickMail(evt);
			break;
			case (int)ACTION_MAIL_OP.DELETE://删除邮件
			GameData.Mail.RemoveMail(evt);
			break;
			case (int)ACTION_MAIL_OP.NEWMAIL://收到新邮件
			GameData.Mail.RecvNormalMail(evt);
			break;		
		}
		return true;
	}
}
