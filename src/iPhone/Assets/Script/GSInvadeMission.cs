/*
 * Runs an invade battle as a GSMission. StartMission registers itself as the current mission,
 * builds mission data for each matched scene and starts the highest scene index that has data;
 * PlayNextMission then steps down one index at a time until index 0 is done. onMissionStart picks
 * up to two extra buffs from the tactic's second and third units, and onGeneratorDefAI applies
 * them with the tactic's own buff to each defending AI it is given. SendScoreEvent packs the
 * battle result into a CW_PVP event. ResScoreEvent reads the server's reply, stores report heroes,
 * armies, rewards and items for the getters, and then notifies the game level.
 */
using System;
using UnityEngine;
using System.Collections;
public class GSInvadeMission : GSMission
{
	/// <summary>
	/// Buff IDs taken from the tactic's second and third units; -1 means none, so onGeneratorDefAI
	/// skips them.
	/// </summary>
	private int secondBuffID = -1;
	private int thirdBuffID = -1;
	private int Valution;
	public int GoldValue;
	public int JadeValue;
	public int ExpValue;
	public int ExploitValue;
	public int PowerValue;
	private int InvadeMode = -1;
	private string PlayerName = string.Empty;
	public int FriendValue;
	private string HelpPlayer = string.Empty;
	/// <summary>
	/// Filled by ResScoreEvent and emptied by clearMission; the getters return these same list
	/// objects.
	/// </summary>
	private ArrayList ItemList = new ArrayList();
	private ArrayList HeroReport = new ArrayList();
	private ArrayList ArmyReport = new ArrayList();
	public class _HeroInfo
	{
		public int heroid;
		public int heroQuality;
		public int heroLevel;
	}
	public class _ArmyInfo
	{
		public int armId;
		public int armNum;
		public int armLevel;
	}
	public override void clearMission()
	{
		base.clearMission();
		secondBuffID = -1;
		thirdBuffID = -1;
		HeroReport.Clear();
		ArmyReport.Clear();
		ItemList.Clear();
	}
	public override void StartMission()
	{
		GameData.Mission.Now = this;
		clearMission();
		_CurrentSceneCount = GameData.Invade.GetMatchSceneCount();
		// MissionTime is indexed by scene count minus one, so a count of 1 reads element 0 and a
		// count of 0 would throw.
		_missionCoolTime = GSMission.MissionTime[_CurrentSceneCount - 1];
		for(int i = 0; i < _CurrentSceneCount; i++)
		{
			// Each scene adds its fight population plus 5; scenes of 20 and 30 add 25 + 35 = 60.
			_AllPopu += GameData.Invade.GetInvadeInfo(i).GetFightPopu() + 5;
			createMission(i);
		}
		// Scans indices 2 down to 0 and starts the highest one with data; if indices 0 and 1 have
		// data, 1 runs first and PlayNextMission later moves to 0.
		for(int i = 2; i >= 0; i--)
		{
			if(_missionData[i] != null)
			{
				StartLevel(i);
				return;
			}
		}
		// Reached only when all three mission slots are null.
		Logger.LogError("GameMission Start Mission Fail By None Mission!");
	}
	public override void StartLevel(int scene)
	{
		_currentScene = scene;
		ClearAngry();
		GameData.Invade.EnterScene(scene);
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
		// Clamping to 0 keeps the elapsed time that SendScoreEvent computes at or below the full
		// mission time.
		if(_missionCoolTime < 0)
		{
			_missionCoolTime = 0;
		}
		// With the scene at 0, HasNext and PlayNextMission report no further scene.
		_currentScene = 0;
	}
	public override void onMissionStart(MatrixContainer container)
	{
		base.onMissionStart(container);
		secondBuffID = -1;
		thirdBuffID = -1;
		HeroInfo info = null;
		int tacticCode = getCurrentMissionData()._TacticInfo.tacitcID;
		// Tactic 8 gets no unit buffs, so both IDs stay -1.
		if(tacticCode == 8)
		{
			return;
		}
		if(getCurrentMissionData()._TacticInfo.units[1] != null)
		{
			info = (HeroInfo)getCurrentMissionData()._TacticInfo.units[1].info;
			// A tactic level of 0 for this hero means no buff; any other level selects the buff ID
			// through getBuffID.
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
	public override void onGeneratorAtkAI(AIObject ai)
	{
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
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		// Widths are bit counts and must match the server's read order; every list count is sent
		// in 8 bits, which holds 0 to 255.
		evt.putInt(GameData.Invade.GetMatchState(), 8);
		if(_missionWin)
		{
			evt.putInt(1, 1);
		}
		else
		{
			evt.putInt(0, 1);
		}
		// Elapsed seconds, floored: with a total of 180 and 42.7 left, 137.3 becomes 137.
		evt.putInt(Mathf.FloorToInt(GSMission.MissionTime[_CurrentSceneCount - 1] - _missionCoolTime), 32);
		evt.putInt(_DestroyBuild, 3);
		evt.putInt(_Atk_HeroThrow.Count, 8);
		foreach(HeroInfo it in _Atk_HeroThrow)
		{
			evt.putInt(it.serverID, 32);
		}
		evt.putInt(_Atk_ArmLose.Count, 8);
		foreach(DictionaryEntry it in _Atk_ArmLose)
		{
			evt.putInt((int)it.Key, 14);
			evt.putInt((int)it.Value, 16);
		}
		evt.putInt(_Atk_ItemLose.Count, 8);
		foreach(DictionaryEntry it in _Atk_ItemLose)
		{
			evt.putInt((int)it.Key, 14);
			evt.putInt((int)it.Value, 16);
		}
		evt.putInt(_Def_HeroLose.Count, 8);
		foreach(HeroInfo it in _Def_HeroLose)
		{
			evt.putInt(it.serverID, 32);
		}
		evt.putInt(_Def_ArmLose.Count, BIT.b8);
		foreach(DictionaryEntry it in _Def_ArmLose)
		{
			evt.putInt((int)it.Key, 14);
			evt.putInt((int)it.Value, 16);
		}
		evt.putInt(_Def_ItemLose.Count, BIT.b8);
		// Each lost trap is sent as scene, cell and trap ID.
		foreach(trapInfo ti in _Def_ItemLose)
		{
			evt.putInt(ti.SenceID, 3);
			evt.putInt(ti.cellID, 7);
			evt.putInt(ti.TrapID, 14);
		}
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	public override void ResScoreEvent(NetEvent evt)
	{
		// Fields are read strictly in server order; reads whose result is discarded still advance
		// the stream, and removing one would misalign every later field.
		evt.getInt(32);
		string shiftCode = evt.getString();
		InvadeMode = evt.getInt(4);
		evt.getInt(4);
		evt.getBoolean();
		evt.getInt(32);
		evt.getFloat();
		_Cityid = evt.getInt(32);
		evt.getInt(32);
		Valution = evt.getInt(4);
		evt.getInt(32);
		HelpPlayer = evt.getString();
		evt.getInt(4);
		evt.getInt(4);
		evt.getInt(32);
		evt.getString();
		evt.getInt(4);
		evt.getInt(BIT.b8);
		evt.getInt(32);
		evt.getInt(32);
		int heroCount = evt.getInt(8);
		for(int i = 0; i < heroCount; i++)
		{
			_HeroInfo hero = new _HeroInfo();
			// The first 32-bit value of each hero entry is skipped.
			evt.getInt(32);
			hero.heroid = evt.getInt(32);
			hero.heroQuality = evt.getInt(4);
			hero.heroLevel = evt.getInt(8);
			HeroReport.Add(hero);
		}
		int armCount = evt.getInt(8);
		for(int i = 0; i < armCount; i++)
		{
			_ArmyInfo army = new _ArmyInfo();
			army.armId = evt.getInt(14);
			army.armLevel = evt.getInt(6);
			army.armNum = evt.getInt(16);
			ArmyReport.Add(army);
		}
		// Both army lists go into ArmyReport, so it holds the two lists back to back.
		int army2Count = evt.getInt(8);
		for(int i = 0; i < army2Count; i++)
		{
			_ArmyInfo army = new _ArmyInfo();
			army.armId = evt.getInt(14);
			army.armLevel = evt.getInt(6);
			army.armNum = evt.getInt(16);
			ArmyReport.Add(army);
		}
		PowerValue = evt.getInt(32);
		// GoldValue and JadeValue each sum three separate fields, interleaved with the exploit
		// value; gold reads of 100, 50 and 20 give 170.
		GoldValue = evt.getInt(32);
		GoldValue += evt.getInt(32);
		JadeValue = evt.getInt(32);
		JadeValue += evt.getInt(32);
		ExploitValue = evt.getInt(32);
		GoldValue += evt.getInt(32);
		JadeValue += evt.getInt(32);
		ExpValue = evt.getInt(BIT.b32);
		evt.getBoolean();
		evt.getBoolean();
		evt.getInt(32);
		PlayerName = evt.getString();
		evt.getInt(4);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		// A second block of heroes and armies with the same layout is read and discarded.
		heroCount = evt.getInt(8);
		for(int i = 0; i < heroCount; i++)
		{
			evt.getInt(32);
			evt.getInt(32);
			evt.getInt(4);
			evt.getInt(8);
		}
		armCount = evt.getInt(8);
		for(int i = 0; i < armCount; i++)
		{
			evt.getInt(14);
			evt.getInt(6);
			evt.getInt(16);
		}
		army2Count = evt.getInt(8);
		for(int i = 0; i < army2Count; i++)
		{
			evt.getInt(14);
			evt.getInt(6);
			evt.getInt(16);
		}
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getInt(32);
		evt.getBoolean();
		evt.getBoolean();
		evt.getBoolean();
		evt.getBoolean();
		evt.getBoolean();
		int itemCount = evt.getInt(8);
		for(int i = 0; i < itemCount; i++)
		{
			int itemCode = evt.getInt(32);
			Item item = Item.Gen(0, itemCode, evt.getInt(32));
			ItemList.Add(item);
		}
		// The lucky-item data follows in the same event, so it must be read after the item list.
		GameData.Lucky.ResLuckyItem(evt);
		// The level is notified only after all fields are stored, so the getters already hold the
		// new values when it runs.
		MainProcedure.GetGameLevel().onResScoreEvent(getWin());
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
	public int GetInvadeMode()
	{
		return InvadeMode;
	}
	public int GetValution()
	{
		return Valution;
	}
	public string getPlayerName()
	{
		return PlayerName;
	}
	public string getCityName()
	{
		// Finds the city's dictionary key in the City table by _Cityid, then translates that key
		// through Dic.
		string dbcComment = DBCManager.getDBC("City").findValue("dic_name", "tid", _Cityid.ToString()).strVal();
		return Dic.get(dbcComment);
	}
	public string getHelpPlayer()
	{
		return HelpPlayer;
	}
	public ArrayList getItemList()
	{
		return ItemList;
	}
	public System.Collections.ArrayList getReportHero()
	{
		return HeroReport;
	}
	public System.Collections.ArrayList getReportArm()
	{
		return ArmyReport;
	}
}
