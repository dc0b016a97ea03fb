/*
 * Dispatches battle report replies by op. Attack and defence lists, removal and new reports go to
 * GameData.Mail, and card flips and gift opening go to GameData.Lucky.
 */
using UnityEngine;
using System.Collections;

public class ActionReportRes : Action
{
	public ActionReportRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_REPORT_OP.LISTATK:    //攻击战报
			GameData.Mail.ResAtkReport(evt);
			break;
			case (int)ACTION_REPORT_OP.LISTDEF://防守战报
			GameData.Mail.ResDefReport(evt);
			break;
			case (int)ACTION_REPORT_OP.REMOVE://删除战报
			GameData.Mail.RemoveReportMail(evt);
			break;	
			case (int)ACTION_REPORT_OP.NEW_REPORT://更新新战报
			GameData.Mail.UpdateReport(evt);
			break;
			case (int)ACTION_REPORT_OP.OPEN_GIFT://打开锦囊
			// On success the item id is read before ResLuckyItem runs, then pushed as a
			// one-element list with GUI_MAIL_OPENLUCKY. On failure the event's error code is shown
			// instead.
			if(evt.getBoolean())
			{
				int id = evt.getInt((int)ACTION_FIELD.ITEMID);
				GameData.Lucky.ResLuckyItem(evt);
				var list = new System.Collections.ArrayList();
				list.Add(id);
				EventSystem.PushEvent("GUI_MAIL_OPENLUCKY", list);
			}
			else
			{
				GameData.Message.OpenMessage(evt.getInt((int)ACTION_COMMON_FIELD.ERROR), null);
			}
			
			break;
			
			case (int)ACTION_REPORT_OP.OPEN_CRAP: //翻工资
			GameData.Lucky.ResOpenCard(evt);
			break;
			case (int)ACTION_REPORT_OP.OPEN_CRAP_ALL: //翻所有工资
			GameData.Lucky.ResOpenAllCard(evt);
			break;
		}
		return true;
	}
}
