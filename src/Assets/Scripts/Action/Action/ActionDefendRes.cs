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
		}
		return true;
	}
}
