/*
 * Dispatches PVP replies by op. Invade, team, athletics and arena modes share the three
 * GameData.Invade handlers for match, begin and score. Card-flip replies go to GameData.Lucky, and
 * assist and wanted replies go to GameData.Wanted, some split by assist type. Unlisted ops and
 * ACTION_ASK_RES do nothing, and true is returned.
 */
using UnityEngine;

public class ActionPVPRes : Action
{
	public ActionPVPRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		   case (int)ACTION_PVP_OP.ACTION_INVADE_ENEMY_SEARCH_END:
			// Each search-end reply passes ResInvadeMatch its own mode's search-begin op; for
			// example, an arena reply passes ACTION_ARENA_ENEMY_SEARCH_BEG. Begin and end replies
			// of every mode call the same handlers with no mode argument.
			GameData.Invade.ResInvadeMatch((int)ACTION_PVP_OP.ACTION_INVADE_ENEMY_SEARCH_BEG, evt);
			break;
		   case (int)ACTION_PVP_OP.ACTION_INVADE_BEGIN_RES:
			GameData.Invade.ResInvadeBegin(evt);
			break; 	
		   case (int)ACTION_PVP_OP.ACTION_INVADE_END_RES:
			GameData.Invade.ResInvadeScore(evt);
			break;  	
			
			case (int)ACTION_PVP_OP.ACTION_TEAM_ENEMY_SEARCH_END:
			GameData.Invade.ResInvadeMatch((int)ACTION_PVP_OP.ACTION_TEAM_ENEMY_SEARCH_BEG, evt);
			break;
			case (int)ACTION_PVP_OP.ACTION_TEAM_BEGIN_RES:
			GameData.Invade.ResInvadeBegin(evt);
			break; 	
			case (int)ACTION_PVP_OP.ACTION_TEAM_END_RES:
			GameData.Invade.ResInvadeScore(evt);
			break;  	
			
			case (int)ACTION_PVP_OP.ACTION_ATHLETICS_ENEMY_SEARCH_END:
			GameData.Invade.ResInvadeMatch((int)ACTION_PVP_OP.ACTION_ATHLETICS_ENEMY_SEARCH_BEG, evt);
			break;
			case (int)ACTION_PVP_OP.ACTION_ATHLETICS_BEGIN_RES:
			GameData.Invade.ResInvadeBegin(evt);
			break; 	
			case (int)ACTION_PVP_OP.ACTION_ATHLETICS_END_RES:
			GameData.Invade.ResInvadeScore(evt);
			break;
			
			case (int)ACTION_PVP_OP.ACTION_ARENA_ENEMY_SEARCH_END:
			GameData.Invade.ResInvadeMatch((int)ACTION_PVP_OP.ACTION_ARENA_ENEMY_SEARCH_BEG, evt);
			break;
			case (int)ACTION_PVP_OP.ACTION_ARENA_BEGIN_RES:
			GameData.Invade.ResInvadeBegin(evt);
			break; 	
			case (int)ACTION_PVP_OP.ACTION_ARENA_END_RES:
			GameData.Invade.ResInvadeScore(evt);
			break;

			// Card-flip replies use the same Lucky handlers as the OPEN_CRAP ops in
			// ActionReportRes.
			case (int)ACTION_PVP_OP.ACTION_CRAP_RES:         //翻工资
			GameData.Lucky.ResOpenCard(evt);
			break;
			case (int)ACTION_PVP_OP.ACTION_CRAP_ALL_RES:         //翻所有工资
			GameData.Lucky.ResOpenAllCard(evt);
			break;

		    case (int)ACTION_PVP_OP.ACTION_BUAT_LIST_RES: 
				if(evt.getInt((int)ACTION_ASSIST_FIELD.ASSIST_TYPE) == 1)   //协助我的
				{
			    	GameData.Wanted.ResAssistMeList(evt);
				}
				else  //我去协助别人的
				{
					GameData.Wanted.ResAssistList(evt);
				}
			break;
		   case (int)ACTION_PVP_OP.ACTION_BUAT_SUCCEED_ALL_RES: 
				// Only assist type 1 has a handler; other types are accepted and ignored.
				if(evt.getInt((int)ACTION_ASSIST_FIELD.ASSIST_TYPE) == 1)   //协助我的
				{
			    	GameData.Wanted.ResAssistMeRev(evt);
				}
			break;
			case (int)ACTION_PVP_OP.ACTION_BUAT_JION_ALL_RES: //协助所有人战斗
				// The success flag is read first. On failure the method returns before the assist
				// type is read, and nothing is updated.
				if(!evt.getBoolean())  //不成功
				{
					return true;
				}
				if(evt.getInt((int)ACTION_ASSIST_FIELD.ASSIST_TYPE) == 1)   //协助我的
				{
			    	GameData.Wanted.ResAssistMeRemove(evt);
				}
			break;
		   case (int)ACTION_PVP_OP.ACTION_WANTED_BUAT_RES: 
			    	GameData.Wanted.ResAssistSend(evt);
			break;
			
			case (int)ACTION_PVP_OP.ACTION_WANTED_LIST_RES: 
				GameData.Wanted.ResWantedList(evt);
			    break;
		   case (int)ACTION_PVP_OP.ACTION_WANTED_JION_RES: 
				GameData.Wanted.ResWantedReceive(evt);
			break;
		    case (int)ACTION_PVP_OP.ACTION_WANTED_BUAT_JION_RES: 
				GameData.Wanted.ResWantedPublish(evt);
			break;

            case (int)ACTION_PVP_OP.ACTION_CHECK_RES: 
				GameData.Wanted.ResWantedCheck(evt);
			break;
			
            // Accepted with no handler call.
            case (int)ACTION_PVP_OP.ACTION_ASK_RES: 
			break;

		}
		return true;
	}
}
