/*
 * Routes tactic responses by an 8-wide opcode read first from the event, then hands the rest of
 * the event to the matching GameData handler. Tactic takes most codes, Unit takes OP_UNIT, and
 * Invade takes the two troop-movement codes. Codes outside 0x0 to 0x9 match no case and are
 * skipped, yet execute still returns true.
 */
using System;

/// <summary>
/// 红颜返回
/// </summary>
//-----------------------------------------------------------------
// ActionTacticRes
//-----------------------------------------------------------------
public class ActionTacticRes : Action
{
	public const int OP_LIST = 0x0;
	public const int OP_UNIT = 0x1;
	public const int OP_REQUEST = 0x2;
	public const int OP_ADD = 0x3;
	public const int OP_REMOVE = 0x4;
	public const int OP_MOVE = 0x5;
	public const int OP_FORMATION = 0x6;
	// 攻城
	public const int OP_TO_BATTLE = 0x7;
	// 撤军
	public const int OP_TO_HOME = 0x8;
	
    //-------------------------------------------------------------
    public ActionTacticRes() {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		int op = evt.getInt(8);
		switch(op) {
			case OP_LIST:
				GameData.Tactic.ResSelfTacticList(evt);
				break;
			case OP_UNIT:
				GameData.Unit.ResSelfArmInfo(evt);
				break;
			case OP_REQUEST:
				GameData.Tactic.ResSelfTacticCells(evt);
				break;
			case OP_ADD:
				GameData.Tactic.ResTacticAdd(evt);
				break;
			case OP_REMOVE:
				GameData.Tactic.ResTacticRemove(evt);
				break;
			case OP_MOVE:
				GameData.Tactic.ResTacticMove(evt);
				break;
			case OP_FORMATION:
				GameData.Tactic.ResSwitchTactic(evt);
				break;
			case OP_TO_BATTLE:
				// OP_TO_BATTLE and OP_TO_HOME share one handler, which receives op so it can tell
				// the two apart.
				GameData.Invade.ResInvadeUnitIncrease(op, evt);
				break;
			case OP_TO_HOME:
				GameData.Invade.ResInvadeUnitIncrease(op, evt);
				break;
			// 提交红颜
			case 0x9:
				GameData.Tactic.ResSubmitTactic(evt);
				break;
		}
		return true;
    }
	
}
