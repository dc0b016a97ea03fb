/*
 * Routes every league reply through one switch on the op, sending the event to one of four
 * GameData.League parts. Manager covers membership, roles, announcements and applications. Kingdom
 * covers kingdom, town, strike, defender and transport data. Battle covers tactics, siege, aid,
 * attack and defence info and war state. Unit covers league heroes, creeps and arms. A few ops are
 * accepted without any call, unknown ops reach the default, and the method returns true in every
 * case.
 */
using UnityEngine;

public class ActionLeague : Action
{
	public ActionLeague()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		// The op comes from ACTION_COMMON_FIELD.OP, while most handlers in this folder read
		// ACTION_FIELD.OP.
		int op = evt.getInt((int)ACTION_COMMON_FIELD.OP);		
		// Case labels come from four enums. C# rejects duplicate case values, so a new member in
		// any of them must not reuse a value from another group, or this switch stops compiling.
		switch(op)
		{
	    // League management replies, each handled by GameData.League.Manager.
	    case (int)LEAGUE_MANAGE_OP.LIST:
            GameData.League.Manager.ResList(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.MEMBERS:
            GameData.League.Manager.ResMemberList(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.INFO:
            GameData.League.Manager.ResLeagueInfo(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.MEMBER:
            GameData.League.Manager.ResMyInfo(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.FIND:
            GameData.League.Manager.ResFind(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.CREATE:
            GameData.League.Manager.ResCreate(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.DISMISS:
            GameData.League.Manager.ResDismiss(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.ASK:
            GameData.League.Manager.ResAsk(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.INVITE:
            GameData.League.Manager.ResInvide(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.LEAVE:
            GameData.League.Manager.ResLeave(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.KICK:
            GameData.League.Manager.ResKick(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.SET_ROLE:
            GameData.League.Manager.ResSetRole(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.ABDICATE:
            GameData.League.Manager.ResAbdicate(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.SET_ANNOUNCE:
            GameData.League.Manager.ResSetAnnounce(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.SET_AUDIT:
            GameData.League.Manager.ResSetAuditMode(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.APPLY_LIST:
            GameData.League.Manager.ResRequestList(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.APPLY_CLEAR:
            GameData.League.Manager.ResRequestClear(evt);
            break;
        case (int)LEAGUE_MANAGE_OP.APPLY:
            GameData.League.Manager.ResApply(evt);
            break;
        // This level-up is handled by Manager, separate from the hero and arm level-ups in the
        // unit group below.
        case (int)LEAGUE_MANAGE_OP.LEVEL_UP:
            GameData.League.Manager.ResLevelUp(evt);
            break;



        // Kingdom replies, handled by GameData.League.Kingdom. REGION_INFO, TACTIC_LIST and
        // SUBMIT_TACTIC in this group are accepted with no handler call.
        case (int)LEAGUE_KINGDOM_OP.KINGDOM_LIST:
            GameData.League.Kingdom.ResKingdomList(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.KINGDOM_INFO:
            GameData.League.Kingdom.ResKingdomInfo(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.REGION_INFO:
            break;
        case (int)LEAGUE_KINGDOM_OP.TOWN_INFO:
            GameData.League.Kingdom.ResTownInfo(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.STRIKE:
            GameData.League.Kingdom.ResStrike(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.STRIKE_SCORE:
            GameData.League.Kingdom.ResStrikeScore(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.SET_DEFENCER:
            GameData.League.Kingdom.ResSetDefencer(evt);
            break;
        // These kingdom tactic ops are different labels from the LEAGUE_BATTLE_OP ops of the same
        // names below, which do have handlers.
        case (int)LEAGUE_KINGDOM_OP.TACTIC_LIST:
            break;
        case (int)LEAGUE_KINGDOM_OP.SUBMIT_TACTIC:
            break;
        case (int)LEAGUE_KINGDOM_OP.TRANSPORT:
            GameData.League.Kingdom.ResTransport(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.MY_TRANSPORT:
            GameData.League.Kingdom.ResTransportInfo(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.TRANSPORT_OPEN:
            GameData.League.Kingdom.ResTransportOpen(evt);
            break;
        case (int)LEAGUE_KINGDOM_OP.MY_KINGDOM_INFO:
            GameData.League.Kingdom.ResMyKingdomInfo(evt);
            break;

        // Battle replies, handled by GameData.League.Battle. The REGION_INFO op here is answered
        // through ResApplyList.
        case (int)LEAGUE_BATTLE_OP.TACTIC_LIST:
            GameData.League.Battle.ResTacticList(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.SUBMIT_TACTIC:
            GameData.League.Battle.ResSubmitTactic(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.REGION_INFO:
            GameData.League.Battle.ResApplyList(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.APPLY:
            GameData.League.Battle.ResApply(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.SIEGE_VIEW:
            GameData.League.Battle.ResSiegeView(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.SIEGE:
            GameData.League.Battle.ResSiege(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.SIEGE_SCORE:
            GameData.League.Battle.ResSiegeScore(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.AID:
            GameData.League.Battle.ResAID(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.DEF_INFO:
            GameData.League.Battle.ResDefInfo(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.ATK_INFO:
            GameData.League.Battle.ResAtkInfo(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.TOWN_NOTICE:
            GameData.League.Battle.ResNotice(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.WAR_STATE:
            GameData.League.Battle.ResWarState(evt);
            break;
        case (int)LEAGUE_BATTLE_OP.CANCEL_APPLY:
            GameData.League.Battle.ResCancelApply(evt);
            break;



        // League unit replies for heroes, creeps and arm upgrades, handled by
        // GameData.League.Unit.
        case (int)LEAGUE_UNIT_OP.HERO_LIST:
            GameData.League.Unit.ResHeroList(evt);
            break;
        case (int)LEAGUE_UNIT_OP.HERO_INFO:
            GameData.League.Unit.ResHeroInfo(evt);
            break;
        case (int)LEAGUE_UNIT_OP.GET_REWARD:
            GameData.League.Unit.ResHeroReward(evt);
            break;
        case (int)LEAGUE_UNIT_OP.HERO_GRADE_UP:
            GameData.League.Unit.ResHeroGradeUp(evt);
            break;
        case (int)LEAGUE_UNIT_OP.HERO_SUMMON:
            GameData.League.Unit.ResHeroSummon(evt);
            break;
        case (int)LEAGUE_UNIT_OP.HERO_SKILL_LEVELUP:
            GameData.League.Unit.ResHeroSkillLevelUp(evt);
            break;
        case (int)LEAGUE_UNIT_OP.CREEP_LIST:
            GameData.League.Unit.ResCreepList(evt);
            break;
        case (int)LEAGUE_UNIT_OP.ARM_LEVELUP:
            GameData.League.Unit.ResArmLevelUp(evt);
            break;
        // ARM_SKILLUP maps to ResArmSkillLevelUp, next to ARM_LEVELUP's ResArmLevelUp.
        case (int)LEAGUE_UNIT_OP.ARM_SKILLUP:
            GameData.League.Unit.ResArmSkillLevelUp(evt);
            break;

		// Ops from none of the four groups are ignored here.
		default:
            break;
		}
		return true;
	}
}
