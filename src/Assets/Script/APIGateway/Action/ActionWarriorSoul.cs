/*
 * Handles warrior soul responses by an 8-wide opcode. Refine, refine-all and level-up go to
 * GameData.WarriorSoul, while fuse and sale go to GameData.Bag.ResBagSale. OP_FUSE_ALL,
 * OP_FUSE_QUALITY and OP_PICK fall to default and are ignored.
 */
using System;

/// <summary>
/// 战士之魂返回
/// </summary>
//-----------------------------------------------------------------
// ActionWarriorSoul
//-----------------------------------------------------------------
public class ActionWarriorSoul : Action
{
	public const int OP_REFINE = 0x00;
	public const int OP_REFINE_ALL = 0x01;
	public const int OP_FUSE = 0x02;
	public const int OP_FUSE_ALL = 0x03;
	public const int OP_FUSE_QUALITY = 0x04;
	public const int OP_LEVEL_UP = 0x05;
	public const int OP_PICK = 0x06;
	public const int OP_SALE = 0x07;
	
    //-------------------------------------------------------------
    public ActionWarriorSoul() {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		int op = evt.getInt(8);
		switch(op) {
			case OP_REFINE:
				GameData.WarriorSoul.ResRefine(evt);
				break;
			case OP_REFINE_ALL:
				GameData.WarriorSoul.ResRefineAll(evt);
				break;
			case OP_LEVEL_UP:
				GameData.WarriorSoul.ResLevelUp(evt);
				break;
			case OP_FUSE:
				// Fuse carries a 1-wide flag before the bag data, and that data is read only when
				// the flag is 1; sale has no flag and reads the bag data directly.
				if(1 == evt.getInt(1)) {
				    GameData.Bag.ResBagSale(evt);
				}
				break;
			case OP_SALE:
			    GameData.Bag.ResBagSale(evt);
				break;
			default:
				break;
		}
		return true;
    }
	
}
