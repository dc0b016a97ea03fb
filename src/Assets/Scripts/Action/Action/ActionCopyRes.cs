/*
 * Dispatches copy replies by op. City lists go to GameData.City and single-select scores go to the
 * copy mission. Play, rush, rush cooldown, ransom and ransom timeout go to GameData.Copy.
 */
using UnityEngine;

public class ActionCopyRes : Action
{
	public ActionCopyRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_COPY_OP.ACTION_COPY_CITYINFO_LIST:
			GameData.City.ResCityList(evt);
			break;
			case (int)ACTION_COPY_OP.ACTION_COPY_FUBENPLAY:
			GameData.Copy.ResCopyPlay(evt);
			break;
			case (int)ACTION_COPY_OP.ACTION_COPY_ONESELECT:
			GameData.Mission.CopyMission.ResScoreEvent(evt);
			break;
			case (int)ACTION_COPY_OP.ACTION_COPY_RUSH:
			GameData.Copy.ResRush(evt);
			break;
			case (int)ACTION_COPY_OP.ACTION_COPY_RUSHCD:
			GameData.Copy.ResRushCD(evt);
			break;		
			case (int)ACTION_COPY_OP.ACTION_COPY_RANSOM:
			GameData.Copy.ResRansom(evt);
			break;
		case (int)ACTION_COPY_OP.ACTION_COPY_RANSOMTIMEUP:
			GameData.Copy.ResRansomTimpUp(evt);
			break;
		// Unknown ops fall through here, and the event is still reported as handled.
		default:
		    break;
		}
		return true;
	}
}
