/*
 * Routes defend-mode replies by op. Score events go to the defend mission, and the rest go to
 * GameData.Defend handlers for start, play, arm buying, rank list, activation, end and pass.
 * Unmatched ops are ignored.
 */
using UnityEngine;

public class ActionDefendRes : Action
{
	public ActionDefendRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_BEGIN:
			GameData.Defend.ResStartDefend(evt);
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_PLAY:
			GameData.Defend.ResPlayDefend(evt);
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_ONESELECT:
			GameData.Mission.DefendMission.ResScoreEvent(evt);
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_BUYARM:
			GameData.Defend.ResBuyArm(evt);			
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_RANKLIST:
			GameData.Defend.ResRankList(evt);			
			break;			
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_ACTIVATE:
			GameData.Defend.ResBeginDefend(evt);
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_END:
			GameData.Defend.ResEndDefend(evt);
			break;
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_PASS:
			GameData.Defend.ResPass(evt);
			break;
		// Skill-up and level-up replies fall through to the same ResSkillup call, so one handler
		// receives both op kinds.
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_SKILLUP:
		case (int)ACTION_DEFEND_OP.ACTION_DEFEND_LEVELUP:
			GameData.Defend.ResSkillup(evt);
			break;
		}
		return true;
	}
}
