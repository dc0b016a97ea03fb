//-----------------------------------------------------------------
// The fields and ops that the Actions read. A field's value is its width
// in bits; an op's value is the op that the client's own request writes
// (the request constant named beside it).
//-----------------------------------------------------------------

// widths of the fields of a reply
public enum ACTION_FIELD
{
	OP				= 8,		// the op, written in 8 bits by every request
	ITEMID			= 32,		// GDLucky.RequestMailLucky writes the id in 32 bits
	// the real-time handlers below have no protocol: ids and values are whole ints (GDUnit.Bit_ServerID)
	ID				= 32,
	UNITID			= 32,
	TIME			= 32,
	ImpactID		= 32,
	Impact_Seiral	= 32,
	SKILL1			= 32,
	SKILL2			= 32,
	SKILL3			= 32,
	SKILL4			= 32,
	SKILL5			= 32,
}

public enum ACTION_COMMON_FIELD
{
	OP				= 8,
	RET				= 1,		// success flag
	ERROR			= 10,		// Message id, OpenMessage(evt.getInt(10))
}

public enum ACTION_ASSIST_FIELD
{
	ASSIST_TYPE		= 2,		// GDWanted.RequestAssistMeList writes the type in 2 bits
}

public enum ACTION_INVENTORY_FIELD
{
	SHOW_TYPE		= 8,		// no protocol; a type byte like the op
}

// WC_HERO_RES: GDUnit.OP_*
public enum ACTION_HERO_OP
{
	OP_LIST				= 0,
	OP_HERO				= 1,		// GDUnit.OP_UNIT
	OP_FOSTER			= 2,
	OP_FOSTER_OK		= 3,
	OP_RESET			= 4,
	OP_TACTIC_LEVEL_UP	= 7,
	OP_SALE				= 8,
	OP_SKILL_LEVEL_UP	= 9,
	OP_SKILL_RESET		= 10,
	OP_COMBINE			= 11,
	OP_RESPAWN			= 12,
	OP_INHERIT			= 13,
	OP_SET_TACTIC		= 14,		// GDUnit.OP_FORMATION_OPEN (RequestTacticsLearn)
	OP_ADD				= 16,
	OP_REMOVE			= 32,
	OP_ACTIVE			= 48,
	OP_TO_CARD			= 64,
	OP_TACTIC			= 96,
	OP_SWAP				= 112,
	OP_SORT				= 128,
}

// WC_PVP_RES: GDInvade.OP_* and GDWanted.OP_*
public enum ACTION_PVP_OP
{
	ACTION_INVADE_BEGIN_RES				= 16,	// OP_LOOT
	ACTION_INVADE_ENEMY_SEARCH_END		= 17,	// OP_LOOT_MATCH
	ACTION_INVADE_END_RES				= 18,	// OP_LOOT_SCORE
	ACTION_INVADE_ENEMY_SEARCH_BEG		= 18,	// the match state, sent back as the score op (GUIReportResource compares it with 18)
	ACTION_CRAP_RES						= 19,	// OP_LOOT_OPEN_BOX
	ACTION_CRAP_ALL_RES					= 20,	// OP_LOOT_OPEN_BOX_ALL
	ACTION_TEAM_BEGIN_RES				= 32,	// OP_REVENGE
	ACTION_TEAM_ENEMY_SEARCH_END		= 33,	// OP_REVENGE_MATCH
	ACTION_TEAM_END_RES					= 34,	// OP_REVENGE_SCORE
	ACTION_TEAM_ENEMY_SEARCH_BEG		= 34,
	ACTION_ATHLETICS_BEGIN_RES			= 48,	// OP_SUPPRESS
	ACTION_ATHLETICS_ENEMY_SEARCH_END	= 49,	// OP_SUPPRESS_MATCH
	ACTION_ATHLETICS_END_RES			= 50,	// OP_SUPPRESS_SCORE
	ACTION_ATHLETICS_ENEMY_SEARCH_BEG	= 50,
	ACTION_ARENA_BEGIN_RES				= 64,	// OP_REVOLT
	ACTION_ARENA_ENEMY_SEARCH_END		= 65,	// OP_REVOLT_MATCH
	ACTION_ARENA_END_RES				= 66,	// OP_REVOLT_SCORE
	ACTION_ARENA_ENEMY_SEARCH_BEG		= 66,
	ACTION_BUAT_LIST_RES				= 80,	// OP_ASSIST_LIST
	ACTION_WANTED_BUAT_RES				= 81,	// OP_ASSIST_SEND
	ACTION_BUAT_SUCCEED_ALL_RES			= 82,	// OP_ASSIST_RECEIVE
	ACTION_BUAT_JION_ALL_RES			= 84,	// OP_ASSIST_REMOVE
	ACTION_WANTED_LIST_RES				= 96,	// OP_REWARD_LIST
	ACTION_WANTED_BUAT_JION_RES			= 97,	// OP_REWARD_SEND
	ACTION_WANTED_JION_RES				= 98,	// OP_REWARD_RECEIVE
	ACTION_CHECK_RES					= 101,	// OP_REWARD_CHECK
	ACTION_ASK_RES						= 1,	// (empty case) the other op sent: GDInvade.RequestRetreat
}

// WC_SETTING_RES: GDUserInfo.RequestRegisterUser 2, RequestSelectHero 5; the empty cases in their order
public enum ACTION_SETTING_OP
{
	CHANGE_COUNTRY		= 0,
	MATERIAL			= 1,
	NICKNAME			= 2,
	SET_ASSISTOR_LIST	= 3,
	FREE_GOLD_GACHA		= 4,
	FREE_SOUL_GACHA		= 5,		// the first hero (RequestSelectHero)
	FREE_GOLD_TEN_GACHA	= 6,
}

// WC_BARRACK_RES: GDBarrack.OP_*
public enum BARRACK_OP
{
	RESEARCH		= 0,
	PRODUCELIST		= 1,
	PRODUCE			= 3,		// OP_ADD_PRODUCE
	PRODUCECLEAR	= 4,		// OP_SUB_PRODUCE
}

// WC_MALL_RES: GDMall.RequestBuy 0, GUIBuyLeaderShip 1, RequestStaminaBuy 2
public enum ACTION_MALL_OP
{
	BUY				= 0,
	BUY_HU_FU		= 1,
	BUY_STAMINA		= 2,
}

// WC_MISSION_RES: GDTask.OP_*
public enum ACTION_AWARD_OP
{
	UPDATE			= 16,
	ACCEPT			= 17,
	SUBMIT			= 18,
}

// WC_MAIL_RES: GDMail.OP_*
public enum ACTION_MAIL_OP
{
	LIST			= 0,
	SEND			= 1,
	SEARCH			= 2,		// OP_VIEW
	PICK			= 3,
	DELETE			= 4,		// OP_MAILREMOVE
	NEWMAIL			= 5,		// OP_RECV
}

// WC_REPORT_RES: GDMail.OP_* of the reports
public enum ACTION_REPORT_OP
{
	LISTATK			= 0,		// OP_LIST_ATTACK
	LISTDEF			= 1,		// OP_LIST_DEFENCE
	REMOVE			= 3,
	NEW_REPORT		= 5,		// OP_UPDATE_FLAGS
	OPEN_GIFT		= 6,		// OP_BOX_QUERY
	OPEN_CRAP		= 7,		// OP_BOX_GET_ONE
	OPEN_CRAP_ALL	= 8,		// OP_BOX_GET_ALL
}

// WC_COPY_RES: GDCity.OP_LIST, GDCopy.OP_*, GSCopyMission.SendScoreEvent 6
public enum ACTION_COPY_OP
{
	ACTION_COPY_CITYINFO_LIST	= 0,
	ACTION_COPY_FUBENPLAY		= 4,
	ACTION_COPY_ONESELECT		= 6,
	ACTION_COPY_RUSHCD			= 7,	// GDCopy.RequestRushCD writes OP_RUSH (7)
	ACTION_COPY_RUSH			= 8,	// GDCopy.RequestRush writes OP_RUSH_INFO (8)
	ACTION_COPY_RANSOM			= 9,
	ACTION_COPY_RANSOMTIMEUP	= 10,
}

// WC_BONUS_RES: GDBonus.OP_VIP
public enum ACTION_BONUS_OP
{
	GET_VIP_DAILY_BONUS	= 40,
}

// WC_LOTTERY_RES: GDGacha.OP_*
public enum GACHA_ONCE_OP
{
	OP_DRAW			= 0,		// OP_HERO_1
	OP_TURN_DRAW	= 4,		// OP_TURNTABLE_1
}

public enum GACHA_TEN_OP
{
	OP_DRAW			= 1,		// OP_HERO_10
	OP_FRIEND_DRAW	= 3,		// OP_HEROFRIEND_ten
	OP_TURN_DRAW	= 5,		// OP_TURNTABLE_10
}

public enum GACHA_FRIEND_OP
{
	OP_DRAW			= 2,		// OP_HEROFRIEND_one
}

// WC_RECHARGE_RES: GDRecharge.OP_*
public enum ACTION_RECHARGE_OP
{
	USE_ORDER				= 0,	// OP_COMMIT_ORDER
	OPEN_PAGE				= 3,	// OP_IS_OPEN
	LEAGUE_FIRST_RECHARGE	= 4,	// OP_GET_FIRST_RECHARGE_PRIZE
}

// WC_ANTI_ADDICTION_RES: GDAddiction.OP_*
public enum ADDICTION_ACTION_OP
{
	QUERY			= 0,		// OP_QUERY
	INFO			= 1,		// OP_CHECK_AA
}

// WC_RELATION_RES: ActionFriend.OP_*
public enum ACTION_FRIEND_OP
{
	OP_SEARCH			= 0,	// OP_ASK
	OP_ADD				= 1,	// OP_ASK_RECV
	OP_ANSWER			= 2,
	OP_LIST_SELF		= 3,	// OP_ANSWER_RECV: a new friend (GDFriend.ResMyFriend)
	OP_DEL				= 4,	// OP_REMOVE
	OP_REQUEST_LIST		= 6,	// OP_LIST_INVRECV
	OP_LIST				= 8,	// OP_LIST_MEMBER
	OP_NOTIFY_ONLINE	= 10,
	OP_NOTIFY_OFFLINE	= 11,
	OP_CLEAR_INVS		= 13,
	OP_LIST_HERO		= 14,	// OP_PUSH_HERO
	OP_SET_ASSISTOR		= 15,
	OP_SEARCH_PLAYER	= 16,
	OP_BLACKLIST_ADD	= 17,
	OP_BLACKLIST_REMOVE	= 18,
	OP_BLACKLIST_LIST	= 19,
}

// WC_ACT_PBOSS_RES: Event_PersonalBoss.OP_*
public enum PERSONAL_BOSS_OP
{
	PERSONAL_BOSS_BEGIN	= 0,	// OP_PLAY
	PERSONAL_BOSS_SEND	= 1,	// OP_SCORE
}

// WC_ACT_WBOSS_RES: Event_WorldBoss.OP_*
public enum WORLD_BOSS_OP
{
	WORLD_BOSS_RANKLIST	= 0,	// OP_LIST
	OP_MY_RANK			= 1,	// OP_RANK
	WORLD_BOSS_BEGIN	= 2,	// OP_PLAY
	WORLD_BOSS_SEND		= 3,	// OP_SCORE
	OP_RANK_REWARD		= 4,	// OP_REWARD
	OP_INFO				= 5,	// OP_BOSSID
}

// WC_ACT_DAILYTASK_RES: Event_DailyTask.OP_*
public enum EVENT_DAILYTASK_OP
{
	ACCEPT			= 0,
	ABANDON			= 1,
	FINISH			= 2,		// OP_SUBMIT
}

// WC_ACT_DAILYREWARD_RES: Event_DailyReward.OP_*
public enum ACTION_EVENT_DAILY_REWARD_OP
{
	DAILYREWARD_SIGH	= 0,	// OP_SIGNIN
	DAILYREWARD_GET		= 1,	// OP_REWARD
	DAILYREWARD_ADDSIGH	= 2,	// OP_ADDSIGN
}

// WC_SNS_RES: GDPersonalInfo.OP_*
public enum ACTION_SNS_OP
{
	SETSIGN			= 10,		// OP_SITUATION_SET
	SIGN			= 11,
	ADDMSG			= 20,
	MSG				= 21,
	EVT				= 31,		// OP_EVENT_QUERUY
}

// WC_ACT_TOWER_RES: GDDefend.OP_*, GSDefendMission.SendScoreEvent 4
public enum ACTION_DEFEND_OP
{
	ACTION_DEFEND_ACTIVATE	= 0,	// OP_BEGIN (RequestBeginDefend -> ResBeginDefend)
	ACTION_DEFEND_BEGIN		= 1,	// OP_START (RequestStartDefend -> ResStartDefend)
	ACTION_DEFEND_END		= 2,	// OP_END (RequestEndDefend -> ResEndDefend)
	ACTION_DEFEND_PLAY		= 3,
	ACTION_DEFEND_ONESELECT	= 4,	// OP_SCORE
	ACTION_DEFEND_PASS		= 5,	// OP_FAST_PASS (RequestPass -> ResPass)
	ACTION_DEFEND_BUYARM	= 6,
	ACTION_DEFEND_SKILLUP	= 7,	// OP_SKILLUP and OP_LEVELUP (RequestSkillUp, RequestLevelUp -> ResSkillup)
	ACTION_DEFEND_LEVELUP	= 8,
	ACTION_DEFEND_RANKLIST	= 9,
}

// WC_LEAGUE_RES: GDLeague_Manager.OP_*
public enum LEAGUE_MANAGE_OP
{
	LIST			= 0,
	MEMBERS			= 1,		// OP_MEMBER_LIST
	INFO			= 2,		// OP_LEAGUE_INFO
	MEMBER			= 3,		// OP_MY_INFO
	FIND			= 4,
	CREATE			= 5,
	DISMISS			= 6,
	ASK				= 7,
	INVITE			= 8,
	LEAVE			= 9,
	KICK			= 11,
	SET_ROLE		= 12,
	ABDICATE		= 13,
	SET_ANNOUNCE	= 14,
	SET_AUDIT		= 15,		// OP_SET_AUDIT_MODE
	APPLY_LIST		= 16,		// OP_REQUEST_LIST
	APPLY_CLEAR		= 17,		// OP_REQUEST_CLEAR
	APPLY			= 18,
	LEVEL_UP		= 19,
}

// WC_LEAGUE_RES: GDLeague_Kingdom.OP_*
public enum LEAGUE_KINGDOM_OP
{
	KINGDOM_LIST	= 30,
	KINGDOM_INFO	= 31,
	REGION_INFO		= 32,		// OP_TOWN_LIST
	TOWN_INFO		= 33,
	STRIKE			= 34,		// OP_TOWN_STRIKE
	STRIKE_SCORE	= 35,		// OP_TOWN_STRIKE_SCORE
	SET_DEFENCER	= 36,		// OP_SET_GARRISON
	TACTIC_LIST		= 37,		// OP_CAPTIAL_INFO
	SUBMIT_TACTIC	= 38,		// OP_CAPTIAL_SET
	MY_TRANSPORT	= 57,		// OP_TRANSPORT_INFO
	TRANSPORT_OPEN	= 58,
	TRANSPORT		= 59,
	MY_KINGDOM_INFO	= 60,		// OP_MYKINGDOM_INFO
}

// WC_LEAGUE_RES: GDLeague_Unit.OP_*
public enum LEAGUE_UNIT_OP
{
	CREEP_LIST			= 40,
	HERO_LIST			= 41,	// OP_BOSS_LIST
	HERO_INFO			= 42,	// OP_BOSS_INFO
	GET_REWARD			= 61,	// OP_BOSS_REWARD
	HERO_GRADE_UP		= 62,	// OP_BOSS_GRADE_UP
	HERO_SUMMON			= 63,	// OP_BOSS_SUMMON
	HERO_SKILL_LEVELUP	= 64,	// OP_BOSS_SKILL_LEVEL_UP
	ARM_LEVELUP			= 65,	// OP_CREEP_LEVEL_UP
	ARM_SKILLUP			= 66,	// OP_CREEP_SKILL_LEVEL_UP
}

// WC_LEAGUE_RES: GDLeague_Battle.OP_*
public enum LEAGUE_BATTLE_OP
{
	TACTIC_LIST		= 43,
	SUBMIT_TACTIC	= 45,		// OP_TACTIC_MODIFY
	REGION_INFO		= 46,		// OP_WAR_REG_LIST
	APPLY			= 47,		// OP_WAR_REGISTER
	SIEGE_VIEW		= 48,		// OP_WAR_ATTACK_VIEW
	SIEGE			= 49,		// OP_WAR_ATTACK
	SIEGE_SCORE		= 50,		// GSLeagueSiegeMission.SendScoreEvent
	AID				= 51,		// OP_WAR_AID
	DEF_INFO		= 52,		// OP_WAR_DEF_INFO
	ATK_INFO		= 53,		// OP_WAR_ATK_INFO
	TOWN_NOTICE		= 54,		// OP_WAR_NOTICE
	WAR_STATE		= 55,
	CANCEL_APPLY	= 56,		// OP_WAR_DEREGISTER
}

// WC_LEAGUE_BENEFIT_RES: GDLeague_Event.OP_*
public enum LEAGUE_BENEFIT_OP
{
	RES_DAILY_REWARD	= 0,	// OP_DAILY_REWARD
	RES_WEEK_REWARD		= 1,	// OP_WEEKDAY_REWARD
	BUY_RES_POINT		= 2,	// OP_BUY
	LEAGUE_GOLD			= 3,	// OP_GOLD
}
