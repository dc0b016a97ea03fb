/*
 * Keeps the local player's profile and daily counters as the server sends them, and builds
 * outgoing requests about them. unpackInfo fills a 37-slot object array from a bitmask-driven
 * partial update. unpackDaily patches flag bits, byte counters and int counters in the same way.
 * Both then re-evaluate the reward and daily-mission indicators through GameData.NewEvent and push
 * GUI refresh events. getInt, getString, getIntNum and getByteNum return 0 or an empty string for
 * unset or out-of-range slots instead of throwing. Request methods write an op code and
 * fixed-width fields into a NetEvent, flip it and send it, and Res methods read the matching
 * reply.
 */
using System;
using System.Collections;

public class GDUserInfo : GDBase
{
	public const int IDX_flags = 0;
	public const int IDX_nickname = 1;
	public const int IDX_icon = 2;
	public const int IDX_level = 3;
	public const int IDX_exp = 4;
	public const int IDX_leadership = 5;
	public const int IDX_rmb = 6;
	public const int IDX_gold = 7;
	public const int IDX_jade = 8;
	public const int IDX_soulexp = 9;
	public const int IDX_debris = 10;
	public const int IDX_exploit = 11;
	public const int IDX_energy = 12;
	public const int IDX_maxenergy = 13;
	public const int IDX_power = 14;
	public const int IDX_bless = 15;
	public const int IDX_win = 16;
	public const int IDX_nItemMain = 17;
	public const int IDX_nItemSoul = 18;
	public const int IDX_nItemEquip = 19;
	public const int IDX_nItemTemp = 20;
	public const int IDX_nHeroActived = 21;
	public const int IDX_nHeroCard = 22;
	public const int IDX_nTactic = 23;
	public const int IDX_nTactic0Vice = 24;
	public const int IDX_nTactic1Vice = 25;
	public const int IDX_nTactic2Vice = 26;
	public const int IDX_nRelation = 27;
	public const int IDX_stove = 28;
	public const int IDX_continuous = 29;
	public const int IDX_totallogin = 30;
	public const int IDX_buffsafesys = 31;
	public const int IDX_buffsafe = 32;
	public const int IDX_rechargeAmount = 33;
	public const int IDX_vip = 34;
	public const int IDX_vipExpireTime = 35;
	public const int IDX_leagueID = 36;
	public const int IDX_MAX_NUM = 37;
	/// <summary>
	/// One slot per IDX_ constant. The nickname slot holds a string and every other slot holds a
	/// boxed int once received. A slot stays null until the server first sends it.
	/// </summary>
	private object[] _Infos = new object[IDX_MAX_NUM];

	/// <summary>
	/// Indexes into intVars, read through getIntNum. DAILY_NUM_SIZE bounds that getter, while
	/// intVars itself has MAX_INT_NUM slots.
	/// </summary>
	public const int DAILY_NUM_MATCH = 0;
	public const int DAILY_NUM_WIN = 1;
	public const int DAILY_NUM_PLUNDER_GOLD = 2;
	public const int DAILY_NUM_PLUNDER_JADE = 3;
	public const int DAILY_NUM_KILL_CREEP = 4;
	public const int DAILY_NUM_KILL_HERO = 5;
	public const int DAILY_NUM_REFINE = 6;
	public const int DAILY_NUM_RANKS = 7;
	public const int DAILY_NUM_LEVEL = 8;
	public const int DAILY_NUM_RECHARGE = 9;
	public const int DAILY_NUM_VIP = 10;
	public const int DAILY_NUM_SHAKETIME = 11;
	public const int DAILY_NUM_WBOSSTIME = 12;
	public const int DAILY_NUM_WBOSSBLOOD = 13;
	public const int DAILY_NUM_SIGNINSTATE = 14;
	public const int DAILY_NUM_COPYS = 15;
	public const int DAILY_NUM_PERSONBOSS = 16;
	public const int DAILY_NUM_LOTTERY = 17;
	public const int DAILY_NUM_WORLDBOSS = 18;
	public const int DAILY_NUM_COMBINE = 19;
	public const int DAILY_NUM_REWARD = 20;
	public const int DAILY_NUM_REFINE_HIGHGRADE = 21;
	public const int DAILY_NUM_TALENT = 22;
	public const int TOWER_SCORE = 23;
	public const int TOWER_CURRENT_FLOOR = 24;
	public const int TOWER_MAX_FLOOR = 25;
	public const int TOWER_ARM_START = 26;
	public const int TOWER_ARM_END = 40;
	public const int TOWER_LEVEL_START = 41;
	public const int TOWER_LEVEL_END = 44;
	public const int TOWER_LEVEL = 45;
	public const int TOWER_DAILY_TIMES = 46;
	public const int DAILY_NUM_SIZE = 47;

	/// <summary>
	/// Indexes into byteVars, read through getByteNum, which returns 0 for anything at or above
	/// DAILY_BYTE_SIZE.
	/// </summary>
	public const int DAILY_BYTE_PBOSSTIME_START = 0;
	public const int DAILY_BYTE_PBOSSTIME_END = 9;
	public const int DAILY_BYTE_SIGNINREWARD = 10;
	public const int DAILY_BYTE_ADDSIGNTIME = 11;
	public const int DAILY_SUPPRESS_NUM = 12;
	public const int DAILY_REWARD_NUM = 13;
	public const int DAILY_BUYSTAMINA_TIME = 14;
	public const int DAILY_TURNTABLE_FREE = 15;
	public const int DAILY_TURNTABLE_TOTAL = 16;
	public const int DAILY_LEAGUE_GOLD_TIME = 17;
	public const int DAILY_LEAGUE_TRANSPORT_NUM = 18;
	public const int DAILY_BYTE_SIZE = 19;

	public const int DAILY_BUY_JADE2 = 0;
	public const int DAILY_BUY_JADE3 = 1;
	public const int DAILY_BUY_JADE4 = 2;
	public const int DAILY_BUY_JADE5 = 3;
	public const int DAILY_BUY_GOLD2 = 4;
	public const int DAILY_BUY_GOLD3 = 5;
	public const int DAILY_BUY_GOLD4 = 6;
	public const int DAILY_BUY_GOLD5 = 7;

	public const int DAILY_PRIZE_COURAGE = 8;
	public const int DAILY_PRIZE_FIRST_WIN = 9;
	public const int DAILY_PRIZE_GLORY_WAR = 10;
	public const int DAILY_PRIZE_WAR_MANIAC = 11;
	public const int DAILY_PRIZE_KILL_1000 = 12;
	public const int DAILY_PRIZE_REFINE_100 = 13;
	public const int DAILY_PRIZE_PLUNDER = 14;
	public const int DAILY_PRIZE_LOGIN = 15;
	public const int DAILY_PRIZE_LOGIN_VIP = 16;
	public const int DAILY_PRIZE_LOGIN_IN_A_ROW = 17;
	public const int DAILY_RESTORE_ENERGY = 18;
	public const int DAILY_RESTORE_LEADERSHIP = 19;
	public const int DAILY_ACT_ENERGY1 = 20;
	public const int DAILY_ACT_ENERGY2 = 21;
	public const int DAILY_ACT_WBOSSREWARD = 22;
	public const int DAILY_PRIZE_COPYS = 23;
	public const int DAILY_PRIZE_PERSONBOSS_5 = 24;
	public const int DAILY_PRIZE_LOTTERY_10 = 25;
	public const int DAILY_PRIZE_WORLDBOSS = 26;
	public const int DAILY_PRIZE_COMBINE = 27;
	public const int DAILY_PRIZE_REWARD = 28;
	public const int DAILY_PRIZE_REFINE_10 = 29;
	public const int DAILY_PRIZE_TALENT_10 = 30;
	public const int VIP_PRIZE_GETED_START = 31;
	public const int VIP_PRIZE_GETED_END = 39;
	public const int DAILYTASK_ECCEPT_START = 40;
	public const int DAILYTASK_ECCEPT_END = 54;
	public const int PRIZE_LOGIN_DAYS_1 = 55;
	public const int PRIZE_LOGIN_DAYS_2 = 56;
	public const int PRIZE_LOGIN_DAYS_3 = 57;
	public const int PRIZE_LOGIN_DAYS_4 = 58;
	public const int PRIZE_LOGIN_DAYS_5 = 59;
	public const int PRIZE_LOGIN_DAYS_6 = 60;
	public const int PRIZE_LOGIN_DAYS_7 = 61;
	public const int PRIZE_FIRST_RECHARGE = 62;
	public const int START_TOWERGAME = 63;
	public const int OP_PRIZE_KEEP_DAILY_LOGIN1 = 3;
	public const int OP_PRIZE_KEEP_DAILY_LOGIN2 = 4;
	public const int OP_DAILY_PRIZE_LOGIN1 = 5;
	public const int OP_DAILY_PRIZE_LOGIN2 = 6;
	public const int OP_PRIZE_LEVEL = 16;
	public const int MAX_DAILY = 12;
	/// <summary>
	/// The daily dirty bitmask is laid out as mark bits from MARK_OFFSET, byte counters from
	/// BYTE_OFFSET and int counters from INT_OFFSET. unpackDaily tests dirty bit offset+i to decide
	/// whether value i of each group is in the packet.
	/// </summary>
	public const int MARK_OFFSET = 0;
	public const int MAX_MARK_NUM = 128;
	public const int BYTE_OFFSET = 127;
	public const int MAX_BYTE_NUM = 20;
	public const int INT_OFFSET = 146;
	public const int MAX_INT_NUM = 50;
	public const int DIRTY_NUM = 198;
	/// <summary>
	/// dirtyMarks is overwritten on every daily update and only says which values follow in that
	/// packet. marks, byteVars and intVars keep their values between updates, so entries that are
	/// not sent stay as they were.
	/// </summary>
	BitArray dirtyMarks = new BitArray(DIRTY_NUM);
	BitArray marks = new BitArray(MAX_MARK_NUM);
	byte[] byteVars = new byte[MAX_BYTE_NUM];
	int[] intVars = new int[MAX_INT_NUM];

	public const int OP_EXTEND_ITEM_MAIN = 0;
	public const int OP_EXTEND_ITEM_SOUL = 1;
	public const int OP_EXTEND_ITEM_SKILL = 2;
	public const int OP_EXTEND_ITEM_TEMP = 3;
	public const int OP_EXTEND_HERO_ACTIVED = 4;
	public const int OP_EXTEND_HERO_CARD = 5;
	public const int OP_EXTEND_HERO_SLOT = 6;
	public const int OP_SET_FLAG = 0;
	public const int OP_SET_NUM = 1;
	public const int OP_SET_PROFILE = 2;
	public const int OP_SET_NICKNAME = 3;
	public const int OP_SET_ICON = 4;
	public const int OP_SELECTHERO = 5;
	public const int ERR_UNKNOWN = 0;
	public const int ERR_NICKNAME_IS_NULL = 1;
	public const int ERR_NICKNAME_TOO_LONG = 3;
	public const int ERR_NICKNAME_INVALID = 2;
	public const int ERR_NICKNAME_EXIST = 4;
	public const int ERR_ICON_IS_NULL = 5;

    public GDUserInfo()
	{
	}

	public override void Initialize()
	{
	}

	/// <summary>
	/// Applies a partial profile update. A leading 1-bit flag other than 1 makes the method ignore
	/// the packet. All IDX_MAX_NUM presence bits come first, and values follow in index order only
	/// for set bits, so every bit must be read before any value. Slots that are not present keep
	/// their old values.
	/// </summary>
	public void unpackInfo(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			// A local presence mask, separate from the daily marks field of the same name.
			BitArray marks = new BitArray(IDX_MAX_NUM);
			for (int i = 0; i < IDX_MAX_NUM; i++)
			{
				marks.Set(i, evt.getBoolean());
			}
			for (int i = 0; i < IDX_MAX_NUM; i++)
			{
				if (marks.Get(i))
				{
					if (i == IDX_level)
					{
						int level = evt.getInt(32);
						// The previous level, or 0 if none was received yet. For example, a
						// previous level of 9 and a new level of 10 match the second pair, but a
						// jump from 8 to 10 matches none.
						int temp = this._Infos[i] == null ? 0 : (int)this._Infos[i];
						if ((temp == 4 && level == 5) || (temp == 9 && level == 10) || (temp == 19 && level == 20)
							|| (temp == 39 && level == 40))
						{
							GameData.NewEvent.OpenNewEvent(GDNewEvent.eventEmbattle);
						}
						this._Infos[i] = level;
						EventSystem.PushEvent("GUI_TASK_REFRESH");
						// cur is a daily int counter. The loop stops at the first Bonus_Level
						// record whose level exceeds cur, or keeps the last record if none does.
						// Example: with records at 10, 20 and 30 and cur 10, the loop picks the 20
						// record, so a new level of 22 opens the award indicator. An empty table
						// leaves the record null and skips the check.
						int cur = this.getIntNum(GDUserInfo.DAILY_NUM_LEVEL);
						DBCRecord bounsRecord = null;
						for (int level2 = 0; level2 < DBCManager.getDBC("Bonus_Level").getRecordCount(); level2++)
						{
							bounsRecord = DBCManager.getDBC("Bonus_Level").getRecord(level2);
							if (bounsRecord.get("level").intVal() > cur)
							{
								break;
							}
						}
						if (bounsRecord != null && bounsRecord.get("level").intVal() != 95 && level >= bounsRecord.get("level").intVal())
						{
							GameData.NewEvent.OpenNewEvent(GDNewEvent.eventAward);
						}
						this.CheckEventReward();
						GameData.GUISwitch.RefreshSwitchByLevel();
					}
					else
					{
						if (i == IDX_nickname)
						{
							// Only the nickname arrives as a string; every other slot is a 32-bit
							// int.
							this._Infos[i] = evt.getString();
						}
						else
						{
							this._Infos[i] = evt.getInt(32);
						}
						// A stove value of 4 opens the stove indicator, and any other value closes
						// it.
						if (i == IDX_stove)
						{
							if ((int)this._Infos[i] == 4)
							{
								GameData.NewEvent.OpenNewEvent(GDNewEvent.eventStove);
							}
							else
							{
								GameData.NewEvent.CloseNewEvent(GDNewEvent.eventStove);
							}
						}
						if (i == IDX_leagueID)
						{
							EventSystem.PushEvent("GUI_LEAGUE_REFRESH");
						}
					}
				}
			}
			// Pushed once per applied packet, after all present slots are stored.
			EventSystem.PushEvent("GUI_USERINFO_REFRESH");
		}
	}

	/// <summary>
	/// Only the two buff slots are accepted; any other type returns -1. Each buff slot holds a time
	/// in seconds, which is scaled to milliseconds, converted and compared with server time. The
	/// result goes negative once that time has passed.
	/// </summary>
	public int GetBuffRemainTime(int type)
	{
		if (type == IDX_buffsafe || type == IDX_buffsafesys)
		{
			return (int)(MainProcedure.ConvertTime(this.getInt(type) * 1000L) - MainProcedure.getServerTime()).TotalSeconds;
		}
		return -1;
	}

	/// <summary>
	/// Reads the experience needed at the current level from the UserLevel table, keyed by the
	/// level as a string.
	/// </summary>
	public int getMaxExp()
	{
		return DBCManager.getDBC("UserLevel").findValue("lvupexp", "level", Convert.ToString(this.getInt(IDX_level))).intVal();
	}

	/// <summary>
	/// Unset slots read as 0. The nickname slot holds a string, so reading it here throws
	/// InvalidCastException.
	/// </summary>
	public int getInt(int type)
	{
		if (type < 0 || type >= IDX_MAX_NUM || this._Infos[type] == null)
		{
			return 0;
		}
		return (int)this._Infos[type];
	}

	public string getString(int type)
	{
		if (type < 0 || type >= IDX_MAX_NUM || this._Infos[type] == null)
		{
			return string.Empty;
		}
		return (string)this._Infos[type];
	}

	/// <summary>
	/// The fraction of the level's experience already gained; for example, 50 of 200 gives 0.25. A
	/// table value of 0 makes the float division return infinity or NaN instead of throwing.
	/// </summary>
	public float getExpPercent()
	{
		float maxExp = (float)this.getMaxExp();
		float exp = (float)this.getInt(IDX_exp);
		float percent = exp / maxExp;
		return percent;
	}

	public void RequestUserInfo()
	{
		NetEvent evt = new NetEvent(Protocol.CW_USER_INFO);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Changes only the local copy; nothing is sent to the server.
	/// </summary>
	public void setNickName(string name)
	{
		this._Infos[IDX_nickname] = name;
	}

	/// <summary>
	/// Sends op 16 (the same value as OP_PRIZE_LEVEL) in 8 bits, then the level in 5 bits, so only
	/// levels 0 to 31 fit.
	/// </summary>
	public void RequestGetLevelBouns(int levellevel)
	{
		NetEvent evt = new NetEvent(Protocol.CW_MISSION);
		evt.putInt(16, 8);
		evt.putInt(levellevel, 5);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Only a failure carries data: a 10-bit message id that is shown to the player.
	/// </summary>
	public void ResGetLevelBouns(NetEvent evt)
	{
		if (evt.getInt(1) == 0)
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	/// <summary>
	/// Applies a partial daily update: a presence flag, then all DIRTY_NUM dirty bits, then values
	/// for dirty entries grouped as marks, bytes and ints. The stream has no field markers, so the
	/// groups must be read in exactly this order. Both indicator checks then run on the merged
	/// state.
	/// </summary>
	public void unpackDaily(NetEvent evt)
	{
		if (evt.getBoolean())
		{
			for (int i = 0; i < DIRTY_NUM; i++)
			{
				this.dirtyMarks.Set(i, evt.getBoolean());
			}
			for (int i = 0; i < MAX_MARK_NUM; i++)
			{
				if (this.dirtyMarks.Get(MARK_OFFSET + i))
				{
					this.marks.Set(i, evt.getBoolean());
				}
			}
			for (int i = 0; i < MAX_BYTE_NUM; i++)
			{
				if (this.dirtyMarks.Get(BYTE_OFFSET + i))
				{
					this.byteVars[i] = (byte)evt.getInt(8);
				}
			}
			for (int i = 0; i < MAX_INT_NUM; i++)
			{
				if (this.dirtyMarks.Get(INT_OFFSET + i))
				{
					this.intVars[i] = evt.getInt(32);
				}
			}
			this.CheckEventReward();
			this.CheckEventDailyMission();
			EventSystem.PushEvent("GUI_USERINFO_DAILY");
		}
	}

	public bool checkDaily(int index)
	{
		return this.marks.Get(index);
	}

	/// <summary>
	/// Tests bit param of intVars[index], with param masked to 0..31. Example: a value of 8 and
	/// param 3 return true.
	/// </summary>
	public bool checkDaily(int index, int param)
	{
		int value = this.intVars[index];
		return (value & 1 << (param & 31)) > 0;
	}

	public int getIntNum(int index)
	{
		if (index < 0 || index >= DAILY_NUM_SIZE)
		{
			return 0;
		}
		return this.intVars[index];
	}

	public int getByteNum(int index)
	{
		if (index < 0 || index >= DAILY_BYTE_SIZE)
		{
			return 0;
		}
		return (int)this.byteVars[index];
	}

	/// <summary>
	/// Walks the Bonus table in four chains whose ids start at 10000, 20000, 30000 and 40000,
	/// stepping by one until an id is missing. A record whose changenum is not -1 is swapped for
	/// the record GUIRward.ChangeID names, and received records are skipped. The first unreceived
	/// record whose term count reaches termmax, or whose termnum is -1, sets show.
	/// </summary>
	private void CheckEventReward()
	{
		bool show = false;
		DBCItem item = DBCManager.getDBC("Bonus");
		for (int j = 1; j < 5; j++)
		{
			int id = j * 10000;
			int changeID = -1;
			DBCRecord bounseRecord = item.getRecord("id", id.ToString());
			while (bounseRecord != null)
			{
				changeID = bounseRecord.get("changenum").intVal();
				if (changeID != -1)
				{
					bounseRecord = item.getRecord("id", GUIRward.ChangeID(changeID, id).ToString());
					// A missing replacement moves on to the next base id instead of using the
					// unchanged record.
					if (bounseRecord == null)
					{
						id++;
						bounseRecord = item.getRecord("id", id.ToString());
						continue;
					}
				}
				if (GUIRward.IsReceive(bounseRecord.get("readway").intVal(), bounseRecord.get("readparam").intVal()))
				{
					id++;
					bounseRecord = item.getRecord("id", id.ToString());
				}
				else
				{
					if (GUIRward.getTermNum(bounseRecord.get("termnum").intVal()) >= bounseRecord.get("termmax").intVal() || bounseRecord.get("termnum").intVal() == -1)
					{
						show = true;
						// Leaves only the while loop; the outer loop still scans the remaining
						// chains, but show stays true.
						break;
					}
					id++;
					bounseRecord = item.getRecord("id", id.ToString());
				}
			}
		}
		if (show)
		{
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventAward);
		}
		else
		{
			GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAward);
		}
	}

	/// <summary>
	/// Scans every Daily_Task row the player's level allows. target_count names an intVars slot and
	/// target_finish names a marks bit. The indicator opens if any row has reached its target
	/// without its finished bit set.
	/// </summary>
	private void CheckEventDailyMission()
	{
		bool show = false;
		DBCItem item = DBCManager.getDBC("Daily_Task");
		for (int i = 0; i < item.getRecordCount(); i++)
		{
			DBCRecord rd = item.getRecord(i);
			if (rd.get("level_limit").intVal() > this.getInt(IDX_level))
				continue;
			int curnum = this.getIntNum(rd.get("target_count").intVal());
			int target = rd.get("target").intVal();
			if (!this.checkDaily(rd.get("target_finish").intVal()) && curnum >= target)
			{
				show = true;
			}
		}
		if (show)
		{
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventDailyMission);
		}
		else
		{
			GameData.NewEvent.CloseNewEvent(GDNewEvent.eventDailyMission);
		}
	}

	/// <summary>
	/// Writes only op, in 8 bits.
	/// </summary>
	public void RequestBagLimitRelease(int op)
	{
		NetEvent evt = new NetEvent(Protocol.CW_LIMIT);
		evt.putInt(op, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Uses op 6, the value of OP_EXTEND_HERO_SLOT, and writes the slot in 3 bits, so only slots 0
	/// to 7 fit.
	/// </summary>
	public void RequestTacticLimitRelease(int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_LIMIT);
		evt.putInt(6, 8);
		evt.putInt(slot, 3);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Op 2 equals OP_SET_PROFILE. The icon is written in 4 bits, which limits it to 0 to 15.
	/// </summary>
	public void RequestRegisterUser(string nickName, int icon)
	{
		NetEvent evt = new NetEvent(Protocol.CW_SETTING);
		evt.putInt(2, 8);
		evt.putString(nickName);
		evt.putInt(icon, 4);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// A failure carries an 8-bit error code that is mapped to a message. A code outside the listed
	/// ERR_ values shows no message, but the loading screen still closes on any failure.
	/// </summary>
	public void ResNickName(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			EventSystem.PushEvent("GUI_REGISTE_FINISH");
		}
		else
		{
			EventSystem.PushEvent("GUI_REGISTE_FAIL");
			int errcode = evt.getInt(8);
			switch (errcode)
			{
			case ERR_UNKNOWN:
				GameData.Message.OpenMessage(1007);
				break;
			case ERR_NICKNAME_IS_NULL:
				GameData.Message.OpenMessage(1008);
				break;
			case ERR_NICKNAME_TOO_LONG:
				GameData.Message.OpenMessage(1009);
				break;
			case ERR_NICKNAME_INVALID:
				GameData.Message.OpenMessage(1010);
				break;
			case ERR_NICKNAME_EXIST:
				GameData.Message.OpenMessage(1011);
				break;
			case ERR_ICON_IS_NULL:
				GameData.Message.OpenMessage(1012);
				break;
			}
			GameData.Loading.CloseLoading();
		}
	}

	/// <summary>
	/// Writes OP_SELECTHERO in 8 bits and the hero code in 32 bits.
	/// </summary>
	public void RequestSelectHero(int code)
	{
		NetEvent evt = new NetEvent(Protocol.CW_SETTING);
		evt.putInt(OP_SELECTHERO, 8);
		evt.putInt(code, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResSelectHero(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			GameData.Login.onEnterWorld();
		}
		else
		{
			EventSystem.PushEvent("GUI_SELECTHERO_FAIL");
			GameData.Message.OpenMessage(1002);
		}
	}
}
