/*
 * Runs a league strike battle on the same scene flow as the invade mission. It uses the matched
 * invade scenes, starts from the highest scene index with data, steps downward through
 * PlayNextMission, and applies the tactic buff plus up to two unit buffs to each defending AI.
 * Scoring differs: SendScoreEvent passes the attacker's army losses and the destroy rate to the
 * league kingdom request. ResScoreEvent reads only the resource type, provender, gold and
 * contribution, then reports a win to the game level.
 */
using UnityEngine;

public class GSLeagueStrikeMission : GSMission
{
	private int secondBuffID = -1;
	private int thirdBuffID = -1;
	
	/// <summary>
	/// Reward values set by ResScoreEvent and reset to 0 by clearMission.
	/// </summary>
	private int ContributeValue;
	private int ProvenderValue;
	private int Gold;			// 铜钱
	
	private int resourceType;	// 资源类型
	
	public override void clearMission()
	{
		base.clearMission();
		secondBuffID = -1;
		thirdBuffID = -1;
		ContributeValue = 0;
		ProvenderValue = 0;
		Gold = 0;
		resourceType = 0;
	}
	
	public override void StartMission()
	{
		GameData.Mission.Now = this;
		clearMission();
		_CurrentSceneCount = GameData.Invade.GetMatchSceneCount();
		_missionCoolTime = MissionTime[_CurrentSceneCount - 1];
		for(int i = 0; i < _CurrentSceneCount; i++)
		{
			_AllPopu += GameData.Invade.GetInvadeInfo(i).GetFightPopu() + 5;
			createMission(i);
		}
		for(int i = 2; i >= 0; i--)
		{
			if(_missionData[i] != null)
			{
				StartLevel(i);
				return;
			}
		}
		Logger.LogError("GameMission Start Mission Fail By None Mission!");
	}
	
	public override void StartLevel(int scene)
	{
		_currentScene = scene;
		ClearAngry();
		// Entry goes through the strike scene path rather than the plain invade scene.
		GameData.Invade.EnterStrikeScene(scene);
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
		// Tactic 8 skips the unit buffs, leaving both IDs at -1.
		if(tacticCode == 8)
		{
			return;
		}
		if(getCurrentMissionData()._TacticInfo.units[1] != null)
		{
			info = (HeroInfo)getCurrentMissionData()._TacticInfo.units[1].info;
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
		ImpactObject.NewImpact(ai, ai, getCurrentMissionData()._TacticInfo.getBuffID(), -1);
		if(secondBuffID != -1)
		{
			ImpactObject.NewImpact(ai, ai, secondBuffID, -1);
		}
		if(thirdBuffID != -1)
		{
			ImpactObject.NewImpact(ai, ai, thirdBuffID, -1);
		}
	}
	
	public override void SendScoreEvent()
	{
		GameData.League.Kingdom.RequestStrikeScore(_Atk_ArmLose, getDestroyRate());
	}
	
	public override void ResScoreEvent(NetEvent evt)
	{	
		// Order and widths must match the server: a 3-bit index, two 7-bit rates, a 3-bit resource
		// type, then three 32-bit values.
		int resourceIndex = evt.getInt(BIT.b3);
		int destroyRate = evt.getInt(BIT.b7);
		int queueRate = evt.getInt(BIT.b7);
		resourceType = evt.getInt(BIT.b3);
		ProvenderValue = evt.getInt(BIT.b32);
		Gold = evt.getInt(BIT.b32);
		ContributeValue = evt.getInt(BIT.b32);
		// Always reports a win to the level, whatever the battle outcome.
		MainProcedure.GetGameLevel().onResScoreEvent(true);
	}
	
	public override bool HasNext()
	{
		// Scenes run from high index to low, so a next scene exists while the current index is
		// above 0.
		int nowScene = _currentScene - 1;
		return nowScene >= 0;
	}
	
	public override bool PlayNextMission()
	{
		int nowScene = _currentScene - 1;
		if(nowScene >= 0)
		{
			StartLevel(nowScene);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public string getCityName()
	{
		string dbcComment = DBCManager.getDBC("City").findValue("dic_name", "tid", _Cityid.ToString()).strVal();
		return Dic.get(dbcComment);
	}
	
	public int GetProvender()
	{
		return ProvenderValue;
	}
	
	public int GetContribute()
	{
		return ContributeValue;
	}
	
	public int GetGold()
	{
		return Gold;
	}
	
	/// <summary>
	/// Maps resource types 0 to 3 to localized names, and any other value gives an empty string.
	/// </summary>
	public string GetType()
	{
		switch(resourceType)
		{
			case 0:
				return Dic.get("strike_resource0");
			case 1:
				return Dic.get("strike_resource1");
			case 2:
				return Dic.get("strike_resource2");
			case 3:
				return Dic.get("strike_resource3");
			default:
				return string.Empty;
		}
	}
}
