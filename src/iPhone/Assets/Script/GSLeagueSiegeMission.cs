/*
 * Runs a single-scene league siege battle. StartMission makes this the current mission, resets
 * state, sets the population from the siege tactic, builds the mission data and enters the level.
 * onMissionStart reads buff IDs from the second and third tactic units, and onGeneratorDefAI gives
 * some defender arms their skills. After the fight, SendScoreEvent sends both sides' losses and
 * the win flag. ResScoreEvent reads back three scores and notifies the level. HasNext and
 * PlayNextMission return false, so no mission follows.
 */
using UnityEngine;
using System.Collections;
public class GSLeagueSiegeMission : GSMission
{
	/// <summary>
	/// Buff IDs for the second and third tactic units; -1 means none. Both are reset by
	/// clearMission and by onMissionStart.
	/// </summary>
	private int secondBuffID = -1;
	private int thirdBuffID = -1;
	
	/// <summary>
	/// Scores set only by ResScoreEvent; they stay zero until the reply arrives.
	/// </summary>
	private int Contribute;
	private int ArmPower;
	private int BuildDefend;
	
	public override void clearMission()
	{
		base.clearMission();
		secondBuffID = -1;
		thirdBuffID = -1;
		Contribute = 0;
		ArmPower = 0;
		BuildDefend = 0;
	}
	
	public override void StartMission()
	{
		// onMissionEnd sets this back to null.
		GameData.Mission.Now = this;
		clearMission();
		_CurrentSceneCount = 1;
		_missionCoolTime = MissionTime[0];
		// The population is the siege tactic's fight population plus 5; for example, 20 becomes
		// 25.
		_AllPopu = GameData.League.Battle.GetSiegeTactic().GetFightPopu() + 5;
		createMission(0);
		// If createMission(0) leaves slot 0 empty, only an error is logged and no level is
		// entered.
		if(_missionData[0] != null)
		{
			StartLevel(0);
		}
		else
		{
			Logger.LogError("GameMission Start Mission Fail By None Mission!");
		}
	}
	
	public override void StartLevel(int scene)
	{
		_currentScene = scene;
		ClearAngry();
		MainProcedure.EnterLevel(1300);
	}
	
	public override void StopLevel()
	{
		if(MainProcedure.GetGameLevel() == null)
		{
			return;
		}
		MainProcedure.GetGameLevel().StopGame();
	}
	
	public override void LoseMission()
	{
		_missionWin = false;
		if(_missionCoolTime < 0)
		{
			_missionCoolTime = 0;
		}
		_currentScene = 0;
	}
	
	public override void onMissionStart(MatrixContainer container)
	{
		base.onMissionStart(container);
		secondBuffID = -1;
		thirdBuffID = -1;
		HeroInfo info = null;
		int tacticCode = getCurrentMissionData()._TacticInfo.tacitcID;
		// Tactic code 8 skips the buff lookup, so both buff IDs stay -1.
		if(tacticCode == 8)
		{
			return;
		}
		if(getCurrentMissionData()._TacticInfo.units[1] != null)
		{
			info = (HeroInfo)getCurrentMissionData()._TacticInfo.units[1].info;
			// A tactic level of zero for this hero on the current tactic gives no buff.
			if(info.tacticLevel[tacticCode] != 0)
			{
				secondBuffID = getCurrentMissionData()._TacticInfo.getBuffID(info.tacticLevel[tacticCode]);
			}
		}
		if(getCurrentMissionData()._TacticInfo.units[2] != null)
		{
			info = (HeroInfo)getCurrentMissionData()._TacticInfo.units[2].info;
			if(info.tacticLevel[tacticCode] != 0)
			{
				thirdBuffID = getCurrentMissionData()._TacticInfo.getBuffID(info.tacticLevel[tacticCode]);
			}
		}
	}
	
	public override void onMissionEnd()
	{
		GameData.Mission.Now = null;
	}
	
	public override void onGeneratorDefAI(AIObject ai)
	{
		if(ai.info.getTag() == 1)
		{
			ArmInfo info = (ArmInfo)ai.info;
			int type = info.getArmType();
			// Only arm types 0, 1 and 2 get skills; each of the four slots pairs the default skill
			// with the value stored at that index.
			if(type == 0 || type == 1 ||  type == 2)
			{
				for(int i = 0; i < 4; i++)
				{
					ai.addSkill(info.GetDefaultSkill(i), info.skills[i]);
				}
			}
		}
	}
	
	public override void SendScoreEvent()
	{
		NetEvent evt = new NetEvent(Protocol.CW_LEAGUE);
		// The layout is the 8-bit value 50, then an 8-bit attacker count, then each entry as a
		// 14-bit key and a 16-bit value, then a 1-bit win flag, then the defender entries in the
		// same form.
		evt.putInt(50, BIT.b8);
		int t_cnt = _Atk_ArmLose.Count;
		evt.putInt(t_cnt, BIT.b8);
		foreach(DictionaryEntry it in _Atk_ArmLose)
		{
			evt.putInt((int)it.Key, 14);
			evt.putInt((int)it.Value, BIT.b16);
		}
		if(_missionWin)
		{
			evt.putInt(1, BIT.b1);
		}
		else 
		{
			evt.putInt(0, BIT.b1);
		}
		t_cnt = _Def_ArmLose.Count;
		evt.putInt(t_cnt, BIT.b8);
		foreach(DictionaryEntry it in _Def_ArmLose)
		{
			evt.putInt((int)it.Key, 14);
			evt.putInt((int)it.Value, BIT.b16);
		}
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public override void ResScoreEvent(NetEvent evt)
	{	
		// The three 32-bit values are read in this fixed order; the level is notified only after
		// all three are stored, so the getters return the new values.
		Contribute = evt.getInt(32);
		BuildDefend = evt.getInt(32);
		ArmPower = evt.getInt(32);
		MainProcedure.GetGameLevel().onResScoreEvent(_missionWin);
	}
	
	public override bool HasNext()
	{
		return false;
	}
	
	public override bool PlayNextMission()
	{
		return false;
	}
	
	public string getCityName()
	{
		string dbcComment = DBCManager.getDBC("City").findValue("dic_name", "tid", _Cityid.ToString()).strVal();
		return Dic.get(dbcComment);
	}
	
	public int GetContribute()
	{
		return Contribute;
	}
	
	public int GetArmPower()
	{
		return ArmPower;
	}
	
	public int GetBuildDefend()
	{
		return BuildDefend;
	}
}
