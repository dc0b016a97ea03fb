/*
 * Dispatches hero replies by op to GameData.Unit handlers for listing, fostering, roster changes,
 * tactics, swapping, sorting, selling, combining, rebuilding, inheriting and skill changes. The
 * tactic configuration reply goes to GameData.Tactic instead. The reset op and ops without a case
 * do nothing, and true is always returned.
 */
using UnityEngine;

public class ActionHeroData : Action
{
	/// <summary>
	/// Op codes 0 to 14 run one by one, with 15 skipped. The switch below matches ACTION_HERO_OP
	/// members, not these constants.
	/// </summary>
	public const int OP_LIST 			= 0;		//怪物列表
	public const int OP_HERO 			= 1;		//怪物属性列表
	public const int OP_FOSTER 			= 2;		//培养
	public const int OP_FOSTER_OK 		= 3;		//确定培养
	public const int OP_RESET 			= 4;		//重置属性
	public const int OP_LEVEL_UP 		= 5;		//升级
	public const int OP_GRADE_UP 		= 6;		//升阶
	public const int OP_TACTIC_LEVEL_UP = 7;		//战术升级
	public const int OP_SALE 			= 8;		//卖怪物
	public const int OP_SKILL_LEVEL_UP 	= 9;		//技能升级
	public const int OP_SKILL_RESET 	= 10;		//技能重置
	public const int OP_COMBINE 		= 11;		//怪物合成
	public const int OP_RESPAWN 		= 12;		//重生
	public const int OP_INHERIT 		= 13;		//传承
	public const int OP_FORMATION_OPEN 	= 14;		//阵型开放
	
	/// <summary>
	/// This group steps by 16, from OP_ADD = 16 up to OP_SORT = 128, so none of these values falls
	/// inside the 0 to 14 range above.
	/// </summary>
	public const int OP_ADD 			= 16;		//武将上阵
	public const int OP_REMOVE 			= 32;		//武将下阵
	public const int OP_ACTIVE 			= 48;		//激活
	public const int OP_TO_CARD 		= 64;		//变卡
	public const int OP_BATTLE 			= 80;		//战术配置
	public const int OP_TACTIC 			= 96;		//战场配置
	public const int OP_SWAP			= 112;		//武将位置交换
	public const int OP_SORT			= 128;		//武将排序
	public ActionHeroData()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    case (int)ACTION_HERO_OP.OP_LIST:
			GameData.Unit.ResSelfHeroInfoList(evt);
			break;
			case (int)ACTION_HERO_OP.OP_HERO:	
			GameData.Unit.ResSelfHeroData(evt);
			break;
			case (int)ACTION_HERO_OP.OP_FOSTER:    	
			GameData.Unit.ResHeroFoster(evt);
			break;
			case (int)ACTION_HERO_OP.OP_FOSTER_OK:   	
			GameData.Unit.ResSaveHeroFoster(evt);
			break;
			// The reset reply is accepted with no handler call.
			case (int)ACTION_HERO_OP.OP_RESET:    
			break;
			case (int)ACTION_HERO_OP.OP_ADD:
			GameData.Unit.ResAddHeroInfo(evt);
			break;
			case (int)ACTION_HERO_OP.OP_REMOVE:
			GameData.Unit.ResRemoveHeroInfo(evt);
			break;
			// Both activation and turning a hero into a card call ResMoveHeroInfo, so one handler
			// serves the two replies.
			case (int)ACTION_HERO_OP.OP_ACTIVE:
            GameData.Unit.ResMoveHeroInfo(evt);
            break;
			case (int)ACTION_HERO_OP.OP_TO_CARD:
            GameData.Unit.ResMoveHeroInfo(evt);
            break;	
			case (int)ACTION_HERO_OP.OP_TACTIC:
			GameData.Tactic.ResSelfTactic(evt);
			break;
			case (int)ACTION_HERO_OP.OP_TACTIC_LEVEL_UP:
			GameData.Unit.ResTacticsLevelUp(evt);
			break;	
			// OP_SET_TACTIC has no counterpart among this class's own constants; it is taken from
			// ACTION_HERO_OP.
			case (int)ACTION_HERO_OP.OP_SET_TACTIC:
			GameData.Unit.ResTacticsLearn(evt);
			break;	
			case (int)ACTION_HERO_OP.OP_SWAP:
			GameData.Unit.ResSelfHeroSwap(evt);
			break;
			case (int)ACTION_HERO_OP.OP_SORT:
			GameData.Unit.ResSelfHeroSort(evt);
			break;
			case (int)ACTION_HERO_OP.OP_SALE:
			GameData.Unit.ResSelfHeroSale(evt);
			break;
			case (int)ACTION_HERO_OP.OP_COMBINE:
			GameData.Unit.ResHeroCombine(evt);
			break;
			case (int)ACTION_HERO_OP.OP_RESPAWN:
			GameData.Unit.ResHeroRebuild(evt);
			break;
			case (int)ACTION_HERO_OP.OP_INHERIT:
			GameData.Unit.ResHeroInherit(evt);
			break;
            case (int)ACTION_HERO_OP.OP_SKILL_LEVEL_UP:
			GameData.Unit.ResHeroSkillLevelUp(evt);
			break;
            case (int)ACTION_HERO_OP.OP_SKILL_RESET:
            GameData.Unit.ResHeroSkillReset(evt);
            break;
		}
		return true;
	}
}
