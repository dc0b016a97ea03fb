/*
 * Handles warrior skill responses by an 8-wide opcode. Level-up goes to GameData.WarriorSkill,
 * decompose may update the bag, and OP_MAKE or any other code does nothing.
 */
using System;

/// <summary>
/// 战士技能返回
/// </summary>
//-----------------------------------------------------------------
// ActionWarriorSkill
//-----------------------------------------------------------------
public class ActionWarriorSkill : Action
{
	public const int OP_MAKE = 0x00;
	public const int OP_DECOMPOSE = 0x01;
	public const int OP_LEVEL_UP = 0x02;
	
    //-------------------------------------------------------------
    public ActionWarriorSkill() {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		int op = evt.getInt(8);
		switch(op) {
			case OP_LEVEL_UP:
				GameData.WarriorSkill.ResLevelUp(evt);
				break;
			case OP_DECOMPOSE:
				// A 1-wide flag follows the opcode, and the bag is updated through ResBagSale only
				// when it reads 1.
				if(1 == evt.getInt(1)) {
				    GameData.Bag.ResBagSale(evt);
				}
				break;
			default:
				break;
		}
		return true;
    }
	
}
