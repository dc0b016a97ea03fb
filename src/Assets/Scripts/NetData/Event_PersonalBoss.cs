/*
 * Loads the PersonalBoss table into record and sends start and result requests for a chosen boss.
 * On a successful start reply it loads that boss's copy and starts its mission. _LockPlay blocks a
 * second start until ResStartBattle runs, and currentBoss carries the id from the start request to
 * the later result report.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_PersonalBoss
{ 
	public DBCRecord[] record;

	public const int OP_PLAY = 0;
	public const int OP_SCORE = 1;

	GameLevel _CurrentLevel;
	public List<int> selectedHeros = new List<int>();

	public int currentBoss = -1;
	public bool isWin;

	private bool _LockPlay = false;

	public void initialize()
	{
		record = new DBCRecord[DBCManager.getDBC("PersonalBoss").getRecordCount()];
		
		for(int i=0; i<record.Length; i++)
		{
			record[i] = DBCManager.getDBC("PersonalBoss").getRecord(i);
		}
	}

	public void onEnterLevel(GameLevel level)
	{
		_CurrentLevel = level;
	}

	public void RequestStartBattle(int id)
	{
		// Returns at once while a start is outstanding; only ResStartBattle clears the lock.
		if (_LockPlay) return;
		_LockPlay = true;

		currentBoss = -1;
		currentBoss = id;

		NetEvent evt = new NetEvent(Protocol.CW_ACT_PBOSS);
		evt.putInt(OP_PLAY, 8);
		evt.putInt(id, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestSendEvent(bool iswin)
	{
		isWin = iswin;

		NetEvent evt = new NetEvent(Protocol.CW_ACT_PBOSS);
		evt.putInt(OP_SCORE, 8);
		evt.putInt(currentBoss, 8);
		// The win flag goes out as a 1-wide field: 1 for a win, 0 otherwise.
		evt.putInt(iswin == true ? 1 : 0, 1);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResStartBattle(NetEvent evt)
	{
		_LockPlay = false;

		if(evt.getInt(1) == 1)
		{
			// The id from the reply indexes record, so it must be below the PersonalBoss record
			// count.
			int id = evt.getInt(8);

			GameData.Copy.loadCopy(record[id].get("copyID").intVal());
			GameData.Mission.PersonalBossMission.StartMission();
		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}

	public void ResSendEvent(NetEvent evt)
	{
		if(evt.getInt(1) == 1)
		{

		}else{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
}
