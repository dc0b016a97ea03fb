/*
 * Keeps the client-side state for PvP invasion battles and builds the CW_PVP and CW_TACTIC
 * requests for them. Each request writes an op code as the first 8-bit field, adds its own fields,
 * then flips and sends the event to the world server. Match replies are parsed in a fixed order
 * into the opponent's profile fields and the MaxInvadeNum TacticInfo slots, which the getters then
 * expose to the GUI. _LockPlay is set by the loot-match and play requests and cleared only by
 * ResInvadeMatch and ResInvadeBegin, so each of those requests waits for its reply before it can
 * be sent again.
 */
using UnityEngine;
using System.Collections;

public class GDInvade : GDBase
{
	/// <summary>
	/// 匹配战斗
	/// </summary>
	public const int MaxInvadeNum = 3;
	/// <summary>
	/// Battle parameters written together by EnterBattle; the -1 defaults below stand until the
	/// first EnterBattle call.
	/// </summary>
	public int battleMode = modeMatch;
	public int targetUID = 0;
	public int battleType = BattleType_Direct;

	public long idEx = -1;
	public int reportID = -1;
	public int cityID = -1;
	public string suppressName = string.Empty;

	public const int modeMatch = 0;
	public const int modeRevenge = 1;
	public const int modeSuppress = 2;
	public const int modeRevolt = 3;
	public const int modeCopy = 4;
	public const int modeStrike = 5;
	public const int modeSiege = 6;

	/// <summary>
	/// Own army units sent on the invasion; GetSelfPopulation and GetSelfCombat sum over this list.
	/// </summary>
	public UnitList InvadeArm = new UnitList ();
	
	public const int OP_FREE_MATCH = 1;
	
	public const int OP_LOOT = 16;
	public const int OP_LOOT_MATCH = 17;
	public const int OP_LOOT_SCORE = 18;
	public const int OP_LOOT_OPEN_BOX = 19;
	public const int OP_LOOT_OPEN_BOX_ALL = 20;
	
	public const int OP_REVENGE = 32;
	public const int OP_REVENGE_MATCH = 33;
	public const int OP_REVENGE_SCORE = 34;
	
	public const int OP_SUPPRESS = 48;
	public const int OP_SUPPRESS_MATCH = 49;
	public const int OP_SUPPRESS_SCORE = 50;
	
	public const int OP_REVOLT = 64;
	public const int OP_REVOLT_MATCH = 65;
	public const int OP_REVOLT_SCORE = 66;
	
	public const int OP_TO_BATTLE = 7;
	public const int OP_TO_HOME = 8;
	
	public const int BattleType_Direct = 0;
	public const int BattleType_Assist = 1;
	public const int BattleType_Wanted = 2;

	//侵略界面战斗匹配而到的对手信息
	private int _SceneID = 0;
	private GameLevel _CurrentLevel;

	private int _MatchID = 0;
	private string _MatchName;
	private int _MatchLevel = 0;
	private int _MatchSceneCount = 0;
	private int _MatchGold = 0;
	private int _MatchJade = 0;
	private int _MatchExploit = 0;
	private int _MatchPower = 0;
	private int _MatchIcon = 0;
	private string _MatchSign;
	
	private int _MatchState = 0;

	private int _FindOpponetIndex = 0;
	
	/// <summary>
	/// One TacticInfo per opponent scene, sized by MaxInvadeNum; the slots are created in
	/// Initialize and refilled in place by each match reply.
	/// </summary>
	private TacticInfo[] _InvadeTactics = new TacticInfo[MaxInvadeNum];

	/// <summary>
	/// Blocks a second loot-match or play request until ResInvadeMatch or ResInvadeBegin clears it;
	/// if no reply arrives, those two requests stay blocked.
	/// </summary>
	private bool _LockPlay = false; 

	public int GetMatchState()
	{
		return _MatchState;
	}

	public void SetFindOpponetIndex(int index)
	{
		_FindOpponetIndex = index;
	}

	public int GetFindOpponetIndex()
	{
		return _FindOpponetIndex;
	}

	/// <summary>
	/// Must run before any match reply is parsed, because ResInvadeTacticList and
	/// ResInvadeTacticCells write into these slots without null checks.
	/// </summary>
	public override void Initialize ()
	{
		for(int i=0;i<MaxInvadeNum;i++){
			_InvadeTactics[i] = new TacticInfo(1);
		}
	}
	
		
	public void RequestMatchLootInvade()
	{
		// Takes the lock before sending, so repeated taps send only one match request until the
		// reply comes back.
		if(_LockPlay) return;
		_LockPlay = true;
		
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(OP_LOOT_MATCH, NetEvent.Int_F8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestMatchRevengeInvade(int id, int type, long idEx, int reportID)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(OP_REVENGE_MATCH, NetEvent.Int_F8);
		evt.putInt(id, NetEvent.Int_F32);
		evt.putInt(type, NetEvent.Int_F4);
		evt.putLong(idEx);
		evt.putInt(reportID, NetEvent.Int_F32);
		evt.flip();
		
		NetWork.sendWorldEvent(evt);
	}

	public void RequestMatchSuppressInvade(int id, string name, int type, long idEx)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(OP_SUPPRESS_MATCH, NetEvent.Int_F8);
		evt.putInt(id, NetEvent.Int_F32);
		evt.putString(name);
		evt.putInt(type, NetEvent.Int_F4);
		evt.putLong(idEx);
		evt.flip();
		
		NetWork.sendWorldEvent(evt);

	}
	
	public void RequestMatchRevoltInvade(int id, int type, long idEx,int cityID)
	{
		NetEvent evt = new NetEvent(Protocol.CW_PVP);
		evt.putInt(OP_REVOLT_MATCH, NetEvent.Int_F8);
		evt.putInt(id, NetEvent.Int_F32);
		evt.putInt(type, NetEvent.Int_F4);
		evt.putLong(idEx);
		evt.putInt(cityID, NetEvent.Int_F32);
		evt.flip();

		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// A positive num sends OP_TO_BATTLE; zero or a negative num sends OP_TO_HOME with the sign
	/// removed, so -5 goes out as OP_TO_HOME with 5. Arm units return before anything is sent, and
	/// other types send the tag and count with no id.
	/// </summary>
	public void RequestInvadeUnitIncrease(BaseInfo info, int num)
	{
		if (info == null) return ;
		NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
		if(num > 0){
			evt.putInt(OP_TO_BATTLE, NetEvent.Int_F8);
		}else{
			evt.putInt(OP_TO_HOME, NetEvent.Int_F8);
			num = -num;
		}
		int info_type = info.getTag();
		evt.putInt(info.getTag(), NetEvent.Int_F2);
		switch(info_type)
		{
		case BaseInfo.TYPE_HERO:
		{
			HeroInfo hero = (HeroInfo)info;
			evt.putInt(hero.serverID, NetEvent.Int_F32);
			break;
		}
		case BaseInfo.TYPE_ARM:
		{
			return;
		}
		}
		
		evt.putInt(num, NetEvent.Int_F16);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// The lock is checked before the league hero list is requested, so a blocked call sends
	/// nothing at all; a player with a nonzero league ID asks for that list before the PvP op goes
	/// out.
	/// </summary>
	public void RequestPlayGame(int op)
	{
		if(_LockPlay) return;

		if(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) != 0 ){
			GameData.League.Unit.RequestHeroList();
		}

		_LockPlay = true;
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt (op, NetEvent.Int_F8);
		evt.flip ();
		NetWork.sendWorldEvent (evt);
	}
	
	/// <summary>
	/// The read order must follow the server packet: profile, opponent heroes, tactic list,
	/// opponent arms, then cells. ResInvadeTacticList looks heroes up by id, so the hero list has
	/// to be read before it.
	/// </summary>
	public void ResInvadeMatch(int state, NetEvent evt) {
		_LockPlay = false;
		if (evt.getInt (NetEvent.Int_Result) == 1) {
			Logger.LogInfo("Match Game Succeed!");
			_MatchState = state;
			ResInvadeMatchInfo(evt);
			GameData.Unit.ResOtherHeroInfoList(evt);
			
			ResInvadeTacticList(evt);
			GameData.Unit.ResOtherArmInfo(evt);
			ResInvadeTacticCells(evt);
			
			EventSystem.PushEvent("GUI_BATTLE_SHOWOPPONET");
			
		}else{
			Logger.LogInfo("Match Game Fail!");
			// On failure, field 10 holds a message code. It is shown to the player and decides the
			// boolean passed with the recover event.
			int op = evt.getInt(10);
			GameData.Message.OpenMessage(op);
			if(op == 956){//缺人
				EventSystem.PushEvent("GUI_BATTLE_SHOWOPPONETRECOVER", new System.Collections.ArrayList(){true});
			}else{
				EventSystem.PushEvent("GUI_BATTLE_SHOWOPPONETRECOVER", new System.Collections.ArrayList(){false});
			}
			
		}
		return ;
	}

	/// <summary>
	/// Parses the same layout as a successful match reply but has no result check, leaves
	/// _MatchState unchanged and does not clear _LockPlay.
	/// </summary>
	public void ResLeagueStrikeMatch(NetEvent evt) {
		Logger.LogInfo("Match Strike Succeed!");
		ResInvadeMatchInfo(evt);
		GameData.Unit.ResOtherHeroInfoList(evt);
		
		ResInvadeTacticList(evt);
		GameData.Unit.ResOtherArmInfo(evt);
		ResInvadeTacticCells(evt);
		
		EventSystem.PushEvent("GUI_BATTLE_STRIKE");
		
		return ;
	}

	/// <summary>
	/// Clears the lock whether or not the start succeeded; only a result of 1 starts the invade
	/// mission.
	/// </summary>
	public void ResInvadeBegin(NetEvent evt) {
		_LockPlay = false;
		if (evt.getInt (NetEvent.Int_Result) == 1) {
			GameData.Mission.InvadeMission.StartMission ();
		} else {
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	public void ResInvadeScore (NetEvent evt)
	{
		GameData.Mission.InvadeMission.ResScoreEvent (evt);
	}
	
	/// <summary>
	/// Fields are read in sequence from the event cursor, so their order and bit widths must match
	/// the server exactly.
	/// </summary>
	public void ResInvadeMatchInfo(NetEvent evt)
	{
		_MatchID = evt.getInt(NetEvent.Int_F32);
		_MatchName = evt.getString();
		_MatchIcon = evt.getInt(NetEvent.Int_F4);
		_MatchSign = evt.getString();
		_MatchLevel = evt.getInt(NetEvent.Int_F7);
		_MatchGold = evt.getInt(NetEvent.Int_F32);
		_MatchJade = evt.getInt(NetEvent.Int_F32);
		_MatchExploit = evt.getInt(NetEvent.Int_F32);
		_MatchPower = evt.getInt(NetEvent.Int_F32);
		_MatchSceneCount = evt.getInt(NetEvent.Int_F3);
	}
	
	/// <summary>
	/// Each of the MaxInvadeNum slots reads an 8-bit state and a 32-bit attack value, then three
	/// hero entries. Each entry carries a result flag, and only a flag of 1 carries a 32-bit id. An
	/// id that is not in the opponent list passes null to updateHero, just like an empty entry.
	/// </summary>
	public void ResInvadeTacticList(NetEvent evt)
	{
		for(int i =0;i<MaxInvadeNum;i++){
			int state = evt.getInt(NetEvent.Int_F8);
			int atk = evt.getInt(NetEvent.Int_F32);
			_InvadeTactics[i].atk = atk;
			_InvadeTactics[i].flag = state;
			for(int j =0;j<3;j ++)
			{
				int result = evt.getInt(NetEvent.Int_Result);
				if(result == 1)
				{
					int id = evt.getInt(NetEvent.Int_F32);
					HeroInfo info = GameData.Unit.GetOtherHeroInfoByID(id);
					_InvadeTactics[i].updateHero(j, info, 0);
				}else{
					_InvadeTactics[i].updateHero(j, null, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses _MatchLevel as each slot's userlevel, so ResInvadeMatchInfo must already have run; then
	/// it reads heroes, tactic and cells for slot 0, 1 and 2 in turn.
	/// </summary>
	public void ResInvadeTacticCells(NetEvent evt)
	{
		for(int i=0;i<MaxInvadeNum;i++)
		{
			TacticInfo info = _InvadeTactics[i];
			info.scene = i;
			info.userlevel = _MatchLevel;
			info.ResHeros(evt);
			info.ResTactic(evt);
			info.ResCells(evt);
		}
	}
	
	/// <summary>
	/// On success only hero replies are handled: the hero's flag is set to the returned state and
	/// the battle hero view is refreshed. A hero id not found among the player's own heroes is
	/// ignored silently.
	/// </summary>
	public void ResInvadeUnitIncrease(int op, NetEvent evt) {
		if (evt.getInt (NetEvent.Int_Result) == 1) {
			int info_type = evt.getInt (NetEvent.Int_F2);
			switch (info_type) {
			case BaseInfo.TYPE_HERO: {
				int id = evt.getInt (NetEvent.Int_F32);
				int state = evt.getInt (NetEvent.Int_F32);
				HeroInfo info = GameData.Unit.GetSelfHeroInfoByID (id);
				if (info != null) {
					info.flag = state;
					EventSystem.PushEvent ("GUI_BATTLE_REFRESHHERO");
				}
				
				break;
			}
			case BaseInfo.TYPE_ARM: {
				return;
			}
			}
		} else {//错误
			if(op == OP_TO_BATTLE) {
				Logger.LogInfo("Res Invade Unit Increase Fail By BATTLE!");
			}
			if(op == OP_TO_HOME) {
				Logger.LogInfo("Res Invade Unit Increase Fail By HOME!");
			}
		}
	}

	public void RequesetRevenge(int uid)
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_REVENGE_MATCH, NetEvent.Int_F8);
		evt.putInt(uid, NetEvent.Int_F32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestRevengeSorce()
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_REVENGE_SCORE, NetEvent.Int_F8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResRevengeStart (NetEvent evt) {}

	public void RequesetSuppress(int uid)
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_SUPPRESS_MATCH, NetEvent.Int_F8);
		evt.putInt(uid, NetEvent.Int_F32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestSuppressSorce()
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_SUPPRESS_SCORE, NetEvent.Int_F8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequesetRevolt(int uid)
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_REVOLT_MATCH, NetEvent.Int_F8);
		evt.putInt(uid, NetEvent.Int_F32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestRevoltSorce()
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(OP_REVOLT_SCORE, NetEvent.Int_F8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Sends only the op value 1, with no further fields.
	/// </summary>
	public void RequestRetreat()
	{
		NetEvent evt = new NetEvent (Protocol.CW_PVP);
		evt.putInt(1, NetEvent.Int_F8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Valid scenes are 0 to MaxInvadeNum - 1; any other index returns null instead of throwing.
	/// </summary>
	public TacticInfo GetInvadeInfo(int scene)
	{
		if(scene <0 ||scene >= MaxInvadeNum){
			return null;
		}
		return _InvadeTactics[scene];
	}
	
	/// <summary>
	/// Negative ids and ids above MaxInvadeNum are ignored; otherwise it stores the scene id, opens
	/// the loading screen and enters level 500.
	/// </summary>
	public void EnterScene(int id)
	{
		if ((id < 0) || (id > MaxInvadeNum)) {
			return;
		}
		_SceneID = id;
		Logger.LogInfo("Load Scene: " + _SceneID.ToString());
		Logger.LogInfo("--------------------------------------");
		
		GameData.Loading.OpenLoading("Loading_EnterInvade");
		MainProcedure.EnterLevel(500);
		
		Logger.LogInfo("--------------------------------------");
		Logger.LogInfo("End Load Scene: " + _SceneID.ToString());
	}
	
	/// <summary>
	/// Same checks and loading steps as EnterScene, but it enters level 1100.
	/// </summary>
	public void EnterStrikeScene(int id)
	{
		if ((id < 0) || (id > MaxInvadeNum)) {
			return;
		}
		_SceneID = id;
		Logger.LogInfo("Load Scene: " + _SceneID.ToString());
		Logger.LogInfo("--------------------------------------");
		
		GameData.Loading.OpenLoading("Loading_EnterInvade");
		MainProcedure.EnterLevel(1100);
		
		Logger.LogInfo("--------------------------------------");
		Logger.LogInfo("End Load Scene: " + _SceneID.ToString());
	}
	
	public int GetSceneID()
	{
		return _SceneID;
	}

	/// <summary>
	/// Called as the level is entered and destroyed, so GetGameLevel returns null outside an active
	/// level.
	/// </summary>
	public void onEnterLevel(GameLevel level)
	{
		_CurrentLevel = level;
	}
	
	public void onDestroyLevel()
	{
		_CurrentLevel = null;
	}
	
	public GameLevel GetGameLevel()
	{
		return _CurrentLevel;
	}
	
	public int GetMatchUID()
	{
		return _MatchID;
	}

	public int GetMatchSceneCount()
	{
		return _MatchSceneCount;
	}

	public int GetMatchGold()
	{
		return _MatchGold;
	}
	
	public int GetMatchJade()
	{
		return _MatchJade;
	}
	
	public int GetMatchExploit()
	{
		return _MatchExploit;
	}
	
	public int GetMatchPower()
	{
		return _MatchPower;
	}
	
	public int GetMatchLevel()
	{
		return _MatchLevel;
	}

	public string GetMatchName()
	{
		return _MatchName;
	}
	
	/// <summary>
	/// _MatchIcon is used directly as an index into GameData.HeadIcon, with no range check.
	/// </summary>
	public string GetMatchIcon()
	{
		return GameData.HeadIcon[_MatchIcon];
	}

	public string GetMatchSign()
	{
		return _MatchSign;
	}

	/// <summary>
	/// Counts the nine own hero slots, but only heroes marked for invasion, and adds every non-null
	/// unit in the invade army.
	/// </summary>
	public int GetSelfPopulation() {
		int total = 0;
		for(int i =0 ;i <9;i++) {
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if (info != null && info.isInvade()) {
				total += info.GetPopulation();
			}
		}
		for(int i =0 ,len = InvadeArm.GetCount();i <len;i++) {
			Unit unit = GameData.Invade.InvadeArm.GetUnitByIndex(i);
			if (unit != null) {
				total += unit.GetPopulation();
			}
		}
		return total;
	}
	/// <summary>
	/// Sums combat in the same way GetSelfPopulation sums population: invading heroes in nine slots
	/// plus the army units.
	/// </summary>
	public int GetSelfCombat() {
		int total = 0;
		for(int i =0 ;i <9;i++) {
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if (info != null && info.isInvade()) {
				total += info.getCombat();
			}
		}
		for(int i =0 ,len = InvadeArm.GetCount();i <len;i++) {
			Unit unit = GameData.Invade.InvadeArm.GetUnitByIndex(i);
			if (unit != null) {
				total += unit.GetCombat();
			}
		}
		return total;
	}

	/// <summary>
	/// Stores all battle parameters before opening GUIBattle, so they are already set when the
	/// window opens.
	/// </summary>
	public void EnterBattle(int mode, int targetuid, int battletype, long idex, int reportid, int cityid)
	{
		battleMode = mode;
		targetUID = targetuid;
		battleType = battletype;
		idEx = idex;
		reportID = reportid;
		cityID = cityid;

		GUISystem.Open ("GUIBattle");
	}
}
