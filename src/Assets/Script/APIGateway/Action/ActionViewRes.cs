/*
 * Dispatches view responses on an 8-wide opcode: tactic list, hero, hero list or city list, sent
 * to GameData Tactic, Unit or City.
 */
using System;

/// <summary>
/// 武将返回
/// </summary>
//-----------------------------------------------------------------
// ActionViewRes
//-----------------------------------------------------------------
public class ActionViewRes : Action
{
	public const int OP_VIEW_HERO = 0x1;
	public const int OP_VIEW_HEROLIST = 0x2;
	public const int OP_VIEW_TACTIC = 0x3;
	public const int OP_VIEW_CITY = 0x4;
	
    //-------------------------------------------------------------
    public ActionViewRes() {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		// 0x0 has no constant and, like any unknown code, matches no case; execute still returns
		// true.
		int op = evt.getInt(8);
		switch(op) {
			case OP_VIEW_TACTIC:
				GameData.Tactic.ResOtherTacticList(evt);
				break;
			case OP_VIEW_HERO:
				GameData.Unit.ResViewHero(evt);
				break;
			case OP_VIEW_HEROLIST:
				GameData.Unit.ResViewHeroList(evt);
				break;
			case OP_VIEW_CITY:
				GameData.City.ResOtherCityList(evt);
				break;
		}
		return true;
    }
	
}
