/*
 * Keeps the client's view of the world boss: the boss table in record, the current boss, the
 * player's rank and a page of the ranking. Each request sends one OP_ code over the world boss
 * protocol, and each Res method reads the matching reply, updates these fields and pushes a GUI
 * event so screens redraw. _LockPlay blocks battle starts until ResStartBattle runs. _End marks
 * the fight as over; End or a zero-HP boss reply sets it, and Start or Clear resets it.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One ranking row; rank is 1-based and derived from the page start.
/// </summary>
public class WBRankInfo
{
	public int rank;
	public string name;
	public int damage;
}

public class Event_WorldBoss
{ 
	public int myRank = -1; // -1이면 랭킹 밖.
	public List<WBRankInfo> rankList = new List<WBRankInfo>();

	public const int OP_LIST = 0;
	public const int OP_RANK = 1;
	public const int OP_PLAY = 2;
	public const int OP_SCORE = 3;
	public const int OP_REWARD = 4;
	public const int OP_BOSSID = 5;

	public const int RankSize = 10;
	public const int RankMax = 100;

	public bool rankShowed = false;

	public DBCRecord[] record;
	public DBCRecord currentBoss;
	public int bossID = 0;
	/// <summary>
	/// Start offset of the page held in rankList, set by ResRankList.
	/// </summary>
	public int start = 0;

	GameLevel _CurrentLevel;
	public List<int> selectedHeros = new List<int>();

	private bool _LockPlay = false;
	private bool _End = false;

	/// <summary>
	/// Resets rank, boss and hero selection, then reloads every WorldBossInfo row; rankList, _End
	/// and _LockPlay are reset by Clear instead.
	/// </summary>
	public void initialize()
	{
		rankShowed = false;
		myRank = -1;
		start = 0;
		bossID = 0;
		selectedHeros.Clear();

		record = new DBCRecord[DBCManager.getDBC("WorldBossInfo").getRecordCount()];
		
		for(int i=0; i<record.Length; i++)
		{
			record[i] = DBCManager.getDBC("WorldBossInfo").getRecord(i);
		}
	}

	public void onEnterLevel(GameLevel level)
	{
		_CurrentLevel = level;
	}
	
	public void RequestStartBattle()
	{
		if (_LockPlay) return;
		_LockPlay = true;

		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_PLAY, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Damage and remaining HP each go out as 32-wide fields after the 8-wide OP_SCORE.
	/// </summary>
	public void RequestSendEvent(int damage, int leftHP)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_SCORE, 8);
		evt.putInt(damage, 32);
		evt.putInt(leftHP, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	/// <summary>
	/// Sends the range as start and start + size, each 8 wide; start 0 with size 10 sends 0 and 10.
	/// </summary>
	public void RequestRankList(int start, int size)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_LIST, 8);
		evt.putInt(start, 8);
		evt.putInt(start + size, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestBossID()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_BOSSID, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestRank()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_RANK, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestReward()
	{
		NetEvent evt = new NetEvent(Protocol.CW_ACT_WBOSS);
		evt.putInt(OP_REWARD, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResStartBattle(NetEvent evt)
	{
		_LockPlay = false;

		if(evt.getInt(1) == 1)
		{
			// The reply gives a boss index into record, then maximum and current HP as 32-wide
			// fields, read in that order.
			int i = evt.getInt(8);

			currentBoss = record[i];
			GameData.Copy.loadCopy(currentBoss.get("copyID").intVal());

			int maxHp = evt.getInt(32);
			int curHp = evt.getInt(32);

			GameData.Mission.WorldBossMission.SetWorldBossHp(curHp);
			GameData.Mission.WorldBossMission.SetMaxWorldBossHp(maxHp);
			GameData.Mission.WorldBossMission.StartMission();

		}else{
			// RankSize is 10, so this reads the same 10-wide error code the other replies use.
			GameData.Message.OpenMessage(evt.getInt(RankSize));
		}
	}

	public void ResSendEvent(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			myRank = evt.getInt(8);
			EventSystem.PushEvent("GUI_WORLDBOSS_REFRESHMYRANK");
		}else{
			GameData.Message.OpenMessage(evt.getInt(RankSize));
		}
	}

	public void ResRankList(NetEvent evt)
	{
		// Notes whether rows were already held, so that an empty reply warns only on a first
		// fetch.
		bool IsMoreReq = false;

		if(rankList.Count != 0)
			IsMoreReq = true;

		if(evt.getInt(1) == 1)
		{
			int start = evt.getInt(8);
			int size = evt.getInt(8);

			// An empty page leaves the rows already shown in place.
			if(size != 0)
				rankList.Clear();

			for(int i=0; i<size; i++)
			{
				WBRankInfo rankInfo = new WBRankInfo();
				rankInfo.name = evt.getString();
				rankInfo.damage = evt.getInt(32);
				// With start 10 the rows get ranks 11, 12 and onward.
				rankInfo.rank = start + i + 1;
				rankList.Add(rankInfo);
			}

			// An empty first fetch shows message 48 and returns without updating start or pushing
			// the refresh event.
			if(size == 0 && !IsMoreReq)
			{
				GameData.Message.OpenMessage(48);
				return;
			}

			this.start = start;
		}

		// Also reached when the success flag is 0, so the screen redraws with its existing rows.
		EventSystem.PushEvent("GUI_WORLDBOSS_REFRESHRANK");
	}

	/// <summary>
	/// This reply has no success flag; it reads the boss index, then maximum and current HP.
	/// </summary>
	public void ResBossID(NetEvent evt)
	{
		this.bossID = evt.getInt(8);
		currentBoss = record[bossID];

		int maxHp = evt.getInt(32);
		int curHp = evt.getInt(32);

		// A nonzero HP does not reset _End here; only Start and Clear do.
		if (curHp == 0)
		{
			_End = true;
		}

		// The GUI receives current HP first, then maximum.
		ArrayList origin = new ArrayList() {curHp, maxHp};

		EventSystem.PushEvent("GUI_WORLDBOSS_REFRESHBOSS", origin);
	}


	public void ResRank(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			myRank = evt.getInt(8);
			EventSystem.PushEvent("GUI_WORLDBOSS_REFRESHMYRANK");
		}else{
			// Failure puts the player outside the ranking without pushing the refresh event.
			myRank = -1;
		}
	}
	
	public void ResReward(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{
			int jade = evt.getInt(8);

			EventSystem.PushEvent("GUI_WORLDBOSS_GETREWARD", new ArrayList() {jade});
		}else{
			GameData.Message.OpenMessage(evt.getInt(RankSize));
		}
	}

	public void End()
	{
		_End = true;
	}

	public void Start()
	{
		_End = false;
	}

	public bool IsEnd()
	{
		return _End;
	}

	public void Clear()
	{
		_End = false;
		rankList.Clear();
		myRank = -1;
		_LockPlay = false;
	}
}
