/*
 * Routes world-boss replies by op to GameData.Event.WorldBoss for battle start, rank list, send,
 * boss id, the player's own rank and rank reward. Ops outside these six are ignored, and the
 * method returns true on every path.
 */
using UnityEngine;

public class ActionEventWorldBossRes : Action
{
	public ActionEventWorldBossRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)WORLD_BOSS_OP.WORLD_BOSS_BEGIN:
			GameData.Event.WorldBoss.ResStartBattle(evt);			
			break;
		case (int)WORLD_BOSS_OP.WORLD_BOSS_RANKLIST:
			GameData.Event.WorldBoss.ResRankList(evt);			
			break;			
		case (int)WORLD_BOSS_OP.WORLD_BOSS_SEND:
			GameData.Event.WorldBoss.ResSendEvent(evt);			
			break;			
		case (int)WORLD_BOSS_OP.OP_INFO:
			GameData.Event.WorldBoss.ResBossID(evt);			
			break;						
		case (int)WORLD_BOSS_OP.OP_MY_RANK:
			GameData.Event.WorldBoss.ResRank(evt);			
			break;									
		case (int)WORLD_BOSS_OP.OP_RANK_REWARD:
			GameData.Event.WorldBoss.ResReward(evt);			
			break;									
		}
		return true;
	}
}
