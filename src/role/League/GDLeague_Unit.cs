/// <summary>
/// Client-side league unit state covering own and opposing creeps keyed by uid, three own hero
/// slots with experience, and one opposing hero. Each Request method builds a CW_LEAGUE NetEvent
/// whose first field is an 8-wide opcode, then writes operands at fixed widths, flips the event and
/// sends it to the world server. The matching Res methods read the reply fields in a fixed order,
/// update this state and push a GUI event name. Most replies open with a status field, and on
/// failure they read a 10-wide message id and open that message. Initialize empties both creep
/// containers.
/// </summary>
public class GDLeague_Unit: GDBase
{
	public const int OP_CREEP_LIST		= 40; // 列表
	public const int OP_BOSS_LIST		= 41; // 英雄列表
	public const int OP_BOSS_INFO		= 42; // 英雄信息
	public const int OP_BOSS_REWARD		= 61; // 成员奖励
	public const int OP_BOSS_GRADE_UP	= 62; // 英雄升级
	public const int OP_BOSS_SUMMON		= 63; // 召出英雄
	public const int OP_BOSS_SKILL_LEVEL_UP = 64; // 英雄技能升级
	public const int OP_CREEP_LEVEL_UP		= 65; // 兵升级
	public const int OP_CREEP_SKILL_LEVEL_UP = 66; // 兵技能升级
	
	/// <summary>
	/// JumpToHeroReward sets this to 0 and JumpToHeroSummon sets it to 1.
	/// </summary>
	public int jumpToInterface;
	
	public InfoContainer		SelfArms		= new InfoContainer();
	public InfoContainer		OtherArms		= new InfoContainer();
	
	/// <summary>
	/// Indexed by hero slot 0–2, in parallel with _HeroList. It is filled by ResHeroInfo and
	/// ResHeroList.
	/// </summary>
	public int[]				_HeroExp		= new int[3];
	private HeroInfo[]			_HeroList		= new HeroInfo[3];
	private HeroInfo			_OtherHero;
	
	public GDLeague_Unit() {
	}
	
	public override void Initialize(){
		SelfArms.clear();
		OtherArms.clear();
	}
	
	public ArmInfo getSelfArm(int uid){
		return (ArmInfo)SelfArms.get(uid);
	}
	
	public ArmInfo getOtherArm(int uid){
		return (ArmInfo)OtherArms.get(uid);
	}
	
	public HeroInfo getSelfHero(int index){
		// An out-of-range slot returns null instead of throwing. The exp getter below checks
		// against _HeroList.Length, which equals the length of _HeroExp (both 3).
		if(index < 0 || index >= _HeroList.Length) return null;
		return _HeroList[index];
	}
	
	public int getSelfHeroExp(int index){
		if(index < 0 || index >= _HeroList.Length) return 0;
		return _HeroExp[index];
	}
	
	public void SetHeroinfo(int index, HeroInfo h){
		// There is no bounds check here, so an index outside 0–2 throws.
		_HeroList[index] = h;
	}
	
	public HeroInfo getOtherHero(){
		return _OtherHero;
	}

	public void RequestHeroList(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_LIST, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	// pos 0 - 2
	public void RequestHeroInfo(int pos){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_INFO, 8);
		// The slot, 0–2, goes in a 2-wide field after the opcode. The reward, grade-up, summon and
		// skill requests use the same layout.
		sendData.putInt(pos, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}

	// 成员派遣英雄
	public void RequestHeroReward(int pos, int type){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_REWARD, 8);
		sendData.putInt(pos, 2);
		sendData.putInt(type, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	// 精英以上英雄升级
	public void RequestHeroGradeUp(int pos){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_GRADE_UP, 8);
		sendData.putInt(pos, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}

	// 精英以上英雄召唤
	public void RequestHeroSummon(int pos){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_SUMMON, 8);
		sendData.putInt(pos, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	// 参谋以上精英以上升级英雄技能
	public void RequestHeroSkillLevelUp(int pos, int skillIndex){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_BOSS_SKILL_LEVEL_UP, 8);
		sendData.putInt(pos, 2);
		sendData.putInt(skillIndex, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void ResHeroInfo(NetEvent evt){
		if(evt.getInt(1) == 1){
			// Read order matters: status, slot, then a 32-wide experience value, then hero data
			// consumed first by GeneratorHeroInfo and then by unpack. The slot comes from the
			// reply and is used as an array index without a range check.
			int pos 		= evt.getInt(2);
			_HeroExp[pos]	= evt.getInt(32);
			HeroInfo t		= GameData.League.Battle.GeneratorHeroInfo(pos, evt);
			t.unpack(evt);
			_HeroList[pos] 	=  t;
			EventSystem.PushEvent("GUI_LEAGUE_UNIT_REFRESHHERO");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResHeroReward(NetEvent evt){
		if(evt.getInt(1) == 1){
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResHeroGradeUp(NetEvent evt){
		if(evt.getInt(1) == 1){
			if(evt.getInt(1) == 0)
				GameData.Message.OpenMessage(2133);
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResHeroSummon(NetEvent evt){
		if(evt.getInt(1) == 1){
			// Two 32-wide fields follow the status, in this order: the league fund, then the
			// summon count.
			GameData.League.Manager.myLeague.fund 		= evt.getInt(32);
			GameData.League.Manager.myLeague.summonCount= evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYLEAGUE");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResHeroSkillLevelUp(NetEvent evt){
		if(evt.getInt(1) == 1){
			if(evt.getInt(1) == 0)
				GameData.Message.OpenMessage(2134);
			GameData.League.Manager.myLeague.fund 		= evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYLEAGUE");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResHeroList(NetEvent evt){
		if(evt.getBoolean()) {
			// All three slots arrive back to back, each as experience followed by hero data. A
			// short reply would misalign every later read.
			for(int n = 0; n < 3; n++) {
				_HeroExp[n]		= evt.getInt(32);
				HeroInfo t		= GameData.League.Battle.GeneratorHeroInfo(n, evt);
				t.unpack(evt);
				_HeroList[n] 	=  t;
			}
			EventSystem.PushEvent("GUI_LEAGUE_UNIT_HEROLIST");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResOtherHero(NetEvent evt)
	{
		// No status field is read here. The fields arrive as server id (32), tID (11), hero id
		// (27) and weapon id (16), and unpack then reads the rest.
		int serverID 		= evt.getInt(32);
		int tID				= evt.getInt(11);
		int heroID 			= evt.getInt(27);
		int weaponID 		= evt.getInt(16);
		
		// The descriptive record is taken from the AI table by hero id, and the slot is forced to
		// 0.
		_OtherHero 			= (HeroInfo)BaseInfo.Gen(0, heroID, 1);
		_OtherHero.serverID = serverID;
		_OtherHero.tID		= tID;
		_OtherHero.slot 	= 0;
		_OtherHero.id 		= heroID;
		_OtherHero.info 	= DBCManager.getDBC("AI").getRecord("id", heroID.ToString()); // 敌方AI
		_OtherHero.weaponID = weaponID;
		
		_OtherHero.unpack(evt);
	}

	//------------------------------------------------------------
	public void RequestCreepList(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_CREEP_LIST, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void ResCreepList(NetEvent evt){
		if(evt.getBoolean()){
			// The list is replaced wholesale. After an 8-wide count, each entry is uid (14), level
			// (6) and four 6-wide skill values. For example, a count of 2 means 2 × (14 + 6 + 24)
			// = 88 width after the count.
			SelfArms.clear();
			int count = evt.getInt(8);
			for(int i = 0; i < count; ++i){
				int uid 		= evt.getInt(14);
				int level 		= evt.getInt(6);
				ArmInfo arm 	= (ArmInfo)BaseInfo.Gen(1, uid, level);
				SelfArms.push(uid, arm);
				for(int j = 0; j < 4; ++j){
					arm.skills[j] = evt.getInt(6);
				}
			}
			EventSystem.PushEvent("GUI_LEAGUE_ARM");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResOtherCreepList(NetEvent evt){
		// Same entry layout as ResCreepList, but there is no status field first and no GUI event
		// is pushed.
		OtherArms.clear();
		int count = evt.getInt(8);
		for(int i = 0; i < count; ++i){
			int uid 		= evt.getInt(14);
			int level 		= evt.getInt(6);
			ArmInfo arm 	= (ArmInfo)BaseInfo.Gen(1, uid, level);
			OtherArms.push(uid, arm);
			for(int j = 0; j < 4; ++j){
				arm.skills[j] = evt.getInt(6);
			}
		}
	}
	
	public void RequestArmLevelUp(int uid){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_CREEP_LEVEL_UP, 8);
		sendData.putInt(uid, 14);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void ResArmLevelUp(NetEvent evt){
		if(evt.getBoolean()){
			int uid 				= evt.getInt(14);
			int level 				= evt.getInt(6);
			// A known uid is updated in place with the new level and refresh(). An unknown uid is
			// created and inserted, so this reply also works as an add. All four skills and a
			// 32-wide fund value follow.
			ArmInfo arm				= (ArmInfo)SelfArms.get(uid);
			if(arm == null){
				arm = (ArmInfo)BaseInfo.Gen(1, uid, level);
				SelfArms.push(uid, arm);
			}
			else{
				arm.level = level;
				arm.refresh();
			}
			for(int j = 0; j < 4; ++j){
				arm.skills[j] = evt.getInt(6);
			}
			GameData.League.Manager.myLeague.fund = evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_ARM");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void RequestArmSkillLevelUp(int uid, int skill){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_CREEP_SKILL_LEVEL_UP, 8);
		// The uid and skill index use widths of 14 and 6, matching the creep fields read in the
		// replies.
		sendData.putInt(uid, 14);
		sendData.putInt(skill, 6);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void ResArmSkillLevelUp(NetEvent evt){
		if(evt.getBoolean()){
			int uid 				= evt.getInt(14);
			int level 				= evt.getInt(6);
			// The reply carries the creep's level and all four skill values rather than only the
			// changed skill, so the whole record is rewritten the same way as in ResArmLevelUp.
			ArmInfo arm				= (ArmInfo)SelfArms.get(uid);
			if(arm == null){
				arm = (ArmInfo)BaseInfo.Gen(1, uid, level);
				SelfArms.push(uid, arm);
			}
			else{
				arm.level = level;
				arm.refresh();
			}
			for(int j = 0; j < 4; ++j){
				arm.skills[j] = evt.getInt(6);
			}
			GameData.League.Manager.myLeague.fund = evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_ARM");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	//手动显示boss界面
	public void JumpToHeroReward(){
		jumpToInterface = 0;
	}
	
	public void JumpToHeroSummon(){
		jumpToInterface = 1;
	}
}
