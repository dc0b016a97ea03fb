/*
 * Battle-unit component whose Update either counts a dead unit down to removal or, while the level
 * runs, ticks hatred and then the onTick state machine (THINK, MOVE, ATTACK, STAY). The static
 * containers set by reset split units into sides: a unit in s_DefContainer defends and every other
 * unit attacks, so reset must run before GeneratorAI. GeneratorAI builds a unit inside a container
 * callback, adds the components, fills the fields and creates the skills. useSkill rotates the
 * normal attack with the other skills. Moves, actions, effects and death are pushed as commands
 * rather than applied directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCmd;

//战斗单位AI基类：目标、状态、寻路、技能、死亡
public class AIObject : MonoBehaviour
{
	//AI状态
	public const int AI_ATTACK	= 0;
	public const int AI_MOVE	= 1;
	public const int AI_THINK	= 2;
	public const int AI_STAY	= 3;

	//阵营容器(进攻、防守、友军)
	static CharacterContainer s_AtkContainer;
	/// <summary>
	/// Sides are decided by identity with this container: a unit in any other container, or in
	/// none, counts as an attacker.
	/// </summary>
	static CharacterContainer s_DefContainer;
	static CharacterContainer s_FriContainer;
	/// <summary>
	/// Raised once per GeneratorAI call; the value is both the container's object key and mSerial,
	/// which RemoveAI uses to remove the object.
	/// </summary>
	static int s_Serial = 0;

	/// <summary>
	/// Starting in AI_THINK makes the first tick search for a target.
	/// </summary>
	public int ai_state = AI_THINK;
	public BaseInfo info;
	public Attribute attribute;
	public Charactor mCharacter;
	public Movement mMove;
	public CharacterContainer mContainer;
	public MissionData mMissionData;

	//施放者(自己，或召唤出此AI的单位)
	public AIObject caster;
	public AIObject target;
	public AIObject curTarget;
	public AIObject finalTarget;

	/// <summary>
	/// Waypoints are used from index 0; Move and Stay pop one once the unit is within 0.1 of it.
	/// </summary>
	public ResultPath path = new ResultPath();
	public Vector2 spwanPos = Vector2.zero;

	//索敌半径，被攻击后的索敌半径
	public float radius;
	public float hitRadius;

	//行走多久后重新思考
	public float responseTime = 2.0f;
	/// <summary>
	/// Move and Stay add Time.deltaTime here and go back to AI_THINK once it passes responseTime;
	/// FindPathByPos resets it, so a new path restarts the wait.
	/// </summary>
	public float responseTick = 0.0f;

	//存在时间，-1为永久
	public float ExsitTime = -1;
	/// <summary>
	/// findNextTarget skips invincible units; onBeHit does not check this flag.
	/// </summary>
	public bool isInvincible = false;
	public int deadAction = -1;
	/// <summary>
	/// Scale changes add up: IncreaseScale(0.5) from 1.0 gives a uniform local scale of 1.5, and
	/// reduceScale(0.5) brings it back to 1.0.
	/// </summary>
	public float m_Scale = 1.0f;
	public Material m_DecalMaterial;

	int mSerial;
	int mCellID = -1;
	/// <summary>
	/// Set only by Dead, and it also guards Dead against a second call.
	/// </summary>
	bool mIsDead = false;
	float mDeadTick = 0.0f;
	bool mImmunoControl = false;
	Hatred mHatred = new Hatred();
	List<Skill> mSkills = new List<Skill>();
	/// <summary>
	/// Kept outside mSkills, so the useSkill rotation never picks it; only useFinalSkill activates
	/// it.
	/// </summary>
	Skill mFinalSkill;
	Skill mNextSkill;
	/// <summary>
	/// Speed for each of the first four skill slots; addSkill applies the slot's value, so
	/// setSkillSpeed works before or after the skill exists.
	/// </summary>
	float[] mSkillSpeed = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };

	#region virtuals
	public virtual int getType()
	{
		return 0;
	}

	//目标优先级，越小越优先，-1不作为目标
	public virtual int getTargetLevel(int type)
	{
		// With this default every object type ranks the same, so findNextTarget falls back to
		// distance alone.
		return 0;
	}

	public virtual void onCreate()
	{
	}

	public virtual void onDestroy()
	{
	}

	public virtual void onDead()
	{
	}

	public virtual void onTick()
	{
		// caster is set by GeneratorAI, so a unit that was not set up there never acts.
		if (caster == null)
			return;
		if (getDeath())
			return;
		// While a SkillAction is still playing, no state runs, so no decision cuts an action
		// short.
		if (!isEndAction())
			return;

		switch (ai_state)
		{
		case AI_ATTACK:
			Attack();
			break;
		case AI_MOVE:
			Move();
			break;
		case AI_THINK:
			Think();
			break;
		case AI_STAY:
			Stay();
			break;
		}
	}

	//找目标，够得着就打，否则原地等待
	public virtual void Think()
	{
		if (target == null || target.getDeath())
		{
			target = findNextTarget();
		}
		if (target == null)
		{
			ai_state = AI_STAY;
			return;
		}
		if (inSkillRange(target))
		{
			useSkill();
			ai_state = AI_ATTACK;
			return;
		}
		// When the target is out of range, Think chooses STAY; Think itself never chooses AI_MOVE.
		ai_state = AI_STAY;
	}

	public virtual void Attack()
	{
		if (target == null || target.getDeath() || !inSkillRange(target))
		{
			ai_state = AI_THINK;
			return;
		}
		useSkill();
	}

	public virtual void Move()
	{
		if (target == null || target.getDeath())
		{
			ai_state = AI_THINK;
			return;
		}
		if (inSkillRange(target))
		{
			ai_state = AI_ATTACK;
			useSkill();
			return;
		}
		if (path == null || path.size() == 0)
		{
			ai_state = AI_THINK;
			return;
		}
		Vector2 des = path[0];
		// Reaching a waypoint pops it and heads for the next one in the same tick; an emptied path
		// sends the unit back to AI_THINK.
		if (Vector2.Distance(des, getPosition()) < 0.1f)
		{
			path.pop();
			if (path.size() == 0)
			{
				ai_state = AI_THINK;
				return;
			}
			des = path[0];
		}
		// A MoveCommand is pushed every tick while moving, unlike Stay, which pushes one only when
		// the unit is idle.
		startMove(des);
		responseTick += Time.deltaTime;
		if (responseTick > responseTime)
		{
			responseTick = 0;
			ai_state = AI_THINK;
		}
	}

	//沿路径返回，隔一段时间重新思考
	public virtual void Stay()
	{
		// Stay keeps following any remaining path, but it never checks targets until the timer
		// sends it back to AI_THINK.
		if (path != null && path.size() > 0)
		{
			Vector2 des = path[0];
			if (Vector2.Distance(getPosition(), des) < 0.1f)
			{
				path.pop();
			}
			else if (!mMove.isMoving())
			{
				startMove(des);
			}
		}
		responseTick += Time.deltaTime;
		if (responseTick > responseTime)
		{
			responseTick = 0;
			ai_state = AI_THINK;
		}
	}

	//被攻击，血量为0时死亡
	public virtual void onBeHit(AIObject ai)
	{
		// Each hit from another living unit adds 1 hatred, and findNextTarget prefers the unit
		// with the most hatred.
		if (ai != null && ai != this && !ai.getDeath())
		{
			mHatred.increaseHatred(ai, 1);
		}
		// The mIsDead check stops further hits at zero HP from running Dead a second time.
		if (attribute != null && attribute.HP <= 0 && !mIsDead)
		{
			Dead();
		}
	}

	public virtual void onTriggerEnter(AIObject ai)
	{
	}

	public virtual void onTriggerExit(AIObject ai)
	{
	}
	#endregion

	void Update()
	{
		if (mIsDead)
		{
			//死亡动作后移除
			mDeadTick += Time.deltaTime;
			// True only on the frame that crosses 2 seconds: with deltaTime 0.1, going from 1.95
			// to 2.05 removes the unit once, and later frames are skipped.
			if (mDeadTick > 2.0f && mDeadTick - Time.deltaTime <= 2.0f)
			{
				RemoveAI(this);
			}
			return;
		}
		GameLevel level = MainProcedure.GetGameLevel();
		// A paused level stops hatred and AI, but not the death countdown above.
		if (level != null && !level.IsGameRunning())
			return;

		mHatred.onTick();
		onTick();
	}

	void OnDestroy()
	{
		onDestroy();
		// Skills are owned by this unit and are released with it, the final skill included.
		foreach (Skill s in mSkills)
		{
			Skill.Remove(s);
		}
		mSkills.Clear();
		if (mFinalSkill != null)
		{
			Skill.Remove(mFinalSkill);
			mFinalSkill = null;
		}
	}

	void Dead()
	{
		// The flag is set first, so getDeath is already true inside onDead and the overrides it
		// calls.
		mIsDead = true;
		stopSkill();
		if (mMove != null)
			mMove.stopMove();
		if (mCharacter != null)
		{
			DeadCommand cmd = new DeadCommand();
			cmd.gameObj = gameObject;
			cmd.deadAction = deadAction;
			cmd.PushCommand();
		}
		onDead();
		//召唤出的临时单位不计入战果
		if (GameData.Mission.Now != null && ExsitTime == -1)
		{
			// A summon whose time is other than -1 never reaches this point, so it is not counted.
			if (isAttacker())
				GameData.Mission.Now.KillAtk(this);
			else
				GameData.Mission.Now.KillDef(this);
		}
	}

	#region state
	public Vector2 getPosition()
	{
		// The ground plane is x/z; the Vector2's y holds world z.
		return new Vector2(transform.position.x, transform.position.z);
	}

	public bool getDeath()
	{
		return mIsDead || (mCharacter != null && mCharacter.getDeath());
	}

	public Attribute getAtt()
	{
		return attribute;
	}

	public AIObject getTarget()
	{
		return target;
	}

	public int GetCellID()
	{
		return mCellID;
	}

	public void SetCellID(int id)
	{
		mCellID = id;
	}

	public bool isImnunoControl()
	{
		return mImmunoControl;
	}

	public void SetImmunoControl(bool b)
	{
		mImmunoControl = b;
	}

	public void IncreaseScale(float scale)
	{
		m_Scale += scale;
		transform.localScale = Vector3.one * m_Scale;
	}

	public void reduceScale(float scale)
	{
		m_Scale -= scale;
		transform.localScale = Vector3.one * m_Scale;
	}

	public void ShowDecal()
	{
		if (mCharacter != null)
			mCharacter.ShowDecal(m_DecalMaterial, radius);
	}

	public void HideDecal()
	{
		if (mCharacter != null)
			mCharacter.HideDecal();
	}

	bool isAttacker()
	{
		// A unit without a container counts as an attacker.
		return mContainer == null || mContainer != s_DefContainer;
	}

	public bool isFriend(AIObject ai)
	{
		if (ai == null)
			return false;
		return isAttacker() == ai.isAttacker();
	}

	//场景中对象类别(ObjectType)
	int getObjectType()
	{
		bool atk = isAttacker();
		// Arms of type Type_Pre or Type_Destroy are reported as obstacles; other arms are reported
		// as masters.
		switch (info.getTag())
		{
		case BaseInfo.TYPE_HERO:
			return (int)(atk ? ObjectType.SCE_ATKHERO : ObjectType.SCE_DEFHERO);
		case BaseInfo.TYPE_ARM:
			int type = ((ArmInfo)info).getArmType();
			if (type == (int)ArmType.Type_Pre || type == (int)ArmType.Type_Destroy)
				return (int)(atk ? ObjectType.SCE_ATKOBSTACLE : ObjectType.SCE_DEFOBSTACLE);
			return (int)(atk ? ObjectType.SCE_ATKMASTER : ObjectType.SCE_DEFMASTER);
		case BaseInfo.TYPE_CITY:
			return (int)ObjectType.SCE_BUILDING;
		default:
			return (int)ObjectType.SCE_CRYSTAL;
		}
	}
	#endregion

	#region target
	ArrayList findObject(bool foe, Vector2 pos, float range)
	{
		ArrayList list = new ArrayList();
		// Picks the side to search: an attacker looking for foes gets true != true = false, so
		// only the defender container is searched; any attacker-side search covers both the attack
		// and the friend containers.
		bool atk = isAttacker() != foe;
		CharacterContainer[] containers = atk ? new CharacterContainer[] { s_AtkContainer, s_FriContainer } : new CharacterContainer[] { s_DefContainer };
		foreach (CharacterContainer c in containers)
		{
			if (c != null)
				list.AddRange(c.findObject(pos, range));
		}
		return list;
	}

	public ArrayList findFoeObject(Vector2 pos, float range)
	{
		return findObject(true, pos, range);
	}

	public ArrayList findFriObject(Vector2 pos, float range)
	{
		return findObject(false, pos, range);
	}

	//索敌：仇恨最高者优先，否则按目标优先级，再按距离
	public AIObject findNextTarget()
	{
		// A living top-hatred unit of an allowed type wins regardless of level or distance.
		AIObject top = mHatred.getTopHatred();
		if (top != null && !top.getDeath() && getTargetLevel(top.getObjectType()) != -1)
		{
			return top;
		}

		AIObject best = null;
		int bestLevel = int.MaxValue;
		float bestDistance = float.MaxValue;
		foreach (GameObject obj in findFoeObject(getPosition(), radius))
		{
			AIObject ai = obj.GetComponent<AIObject>();
			if (ai == null || ai == this || ai.getDeath() || ai.isInvincible || ai.info == null)
				continue;
			int level = getTargetLevel(ai.getObjectType());
			if (level == -1)
				continue;
			float distance = Vector2.Distance(ai.getPosition(), getPosition());
			// A lower level wins; within a level the nearer unit wins, and an exact tie keeps the
			// first one found.
			if (level < bestLevel || (level == bestLevel && distance < bestDistance))
			{
				best = ai;
				bestLevel = level;
				bestDistance = distance;
			}
		}
		return best;
	}

	//通往目标路上挡路的障碍(碉堡、箭塔)，没有则为目标本身
	public AIObject GetHinder(AIObject ai)
	{
		if (ai == null || mMissionData == null)
			return ai;

		// If the first search succeeds, the target itself is returned; otherwise the second
		// overload's cells are scanned in order for the first living arm of obstacle type.
		ResultPath p;
		if (mMissionData.findPath(out p, getPosition(), ai.getPosition()))
			return ai;

		List<AStarUnit> cells;
		if (!mMissionData.findPath(out cells, getPosition(), ai.getPosition()))
			return ai;

		foreach (AStarUnit unit in cells)
		{
			MissionCell cell = (MissionCell)unit;
			if (cell.mat == null)
				continue;
			AIObject hinder = cell.mat.getAI(0);
			if (hinder == null || hinder.getDeath() || hinder.info.getTag() != BaseInfo.TYPE_ARM)
				continue;
			int type = ((ArmInfo)hinder.info).getArmType();
			if (type == (int)ArmType.Type_Pre || type == (int)ArmType.Type_Destroy)
				return hinder;
		}
		return ai;
	}

	bool inSkillRange(AIObject ai)
	{
		Skill skill = readySkill();
		if (skill == null)
			return false;
		CharacterController cc = ai.GetComponent<CharacterController>();
		// The target's controller radius widens the range: with a range of 3 and a radius of 0.5,
		// any distance under 3.5 counts.
		float r = cc != null ? cc.radius : 0;
		return Vector2.Distance(ai.getPosition(), getPosition()) < skill.getRange() + r;
	}
	#endregion

	#region move
	public bool FindPathByAI(AIObject ai)
	{
		if (ai == null)
			return false;
		return FindPathByPos(ai.getPosition());
	}

	public bool FindPathByPos(Vector2 pos)
	{
		responseTick = 0;
		// Without mission data, the path is one straight waypoint to pos, and the method reports
		// success.
		if (mMissionData == null)
		{
			path = new ResultPath();
			path.insert(pos);
			return true;
		}
		return mMissionData.findPath(out path, getPosition(), pos);
	}

	public void startMove(Vector2 pos)
	{
		MoveCommand cmd = new MoveCommand();
		cmd.gameObj = gameObject;
		cmd.currentPos = getPosition();
		cmd.targetPos = pos;
		cmd.PushCommand();
	}
	#endregion

	#region skill and action
	public void addSkill(int id, int level)
	{
		if (id <= 0 || level <= 0 || Skill.s_SkillSystem == null)
			return;
		Skill skill = Skill.NewSkill(this, id, level);
		if (skill == null)
			return;
		// The third skill added takes mSkillSpeed[2]; a fifth or later skill keeps its own speed.
		if (mSkills.Count < mSkillSpeed.Length)
			skill.changeSpeed(mSkillSpeed[mSkills.Count]);
		mSkills.Add(skill);
	}

	public void setSkillSpeed(int index, float speed)
	{
		if (index < 0 || index >= mSkillSpeed.Length)
			return;
		mSkillSpeed[index] = speed;
		if (index < mSkills.Count)
			mSkills[index].changeSpeed(speed);
	}

	//下一个要用的技能：普通攻击打满次数后轮到其他技能
	public Skill readySkill()
	{
		if (mSkills.Count == 0)
			return null;
		if (mNextSkill == null)
			mNextSkill = mSkills[0];
		return mNextSkill;
	}

	public void useSkill()
	{
		Skill skill = readySkill();
		if (skill == null)
			return;
		// Example: if the main skill's count is 3, the third use takes it to 0, resets it and
		// picks a random index from 1 to Count-1 (the upper bound is exclusive); that skill is
		// used on the next call, and main follows it. With one skill the count only goes down.
		Skill main = mSkills[0];
		if (skill == main)
		{
			main.count--;
			if (main.count <= 0 && mSkills.Count > 1)
			{
				main.ResetCount();
				mNextSkill = mSkills[Random.Range(1, mSkills.Count)];
			}
		}
		else
		{
			mNextSkill = main;
		}
		skill.active();
	}

	/// <summary>
	/// Activates the first skill directly, bypassing the rotation and its count.
	/// </summary>
	public void useNorSkill()
	{
		if (mSkills.Count > 0)
			mSkills[0].active();
	}

	public void useNorSkill_2()
	{
		if (mSkills.Count > 1)
			mSkills[1].active();
		else
			useNorSkill();
	}

	public bool isFinalAct()
	{
		return mFinalSkill != null;
	}

	//释放必杀技，消耗怒气
	public bool useFinalSkill()
	{
		GSMission mission = GameData.Mission.Now;
		if (mFinalSkill == null || getDeath() || mission == null)
			return false;
		// The anger is checked first and taken off only after a target is found, so a failed call
		// costs nothing.
		if (mission.GetAngryValue() < info.getAngerCost())
			return false;
		if (target == null || target.getDeath())
			target = findNextTarget();
		if (target == null)
			return false;

		mission.AngryIncrease(-info.getAngerCost());
		// Running normal skills are stopped before the final skill starts.
		stopSkill();
		mFinalSkill.active();
		GameLevel level = MainProcedure.GetGameLevel();
		if (level != null)
			level.UseFinalSkill(this);
		return true;
	}

	public void stopSkill()
	{
		foreach (Skill s in mSkills)
		{
			if (s.isActive())
				s.stop();
		}
		if (mFinalSkill != null && mFinalSkill.isActive())
			mFinalSkill.stop();
	}

	public bool isEndAction()
	{
		SkillAction action = GetComponent<SkillAction>();
		return action == null || !action.isAction();
	}

	public void playAction(int id, float fireTime = 0.0f)
	{
		playAction(id, fireTime, 1.0f);
	}

	public void playMainAction(int id, float fireTime)
	{
		// Uses the first skill's actionSpeed; playAction uses 1.0.
		playAction(id, fireTime, mSkills.Count > 0 ? mSkills[0].actionSpeed : 1.0f);
	}

	void playAction(int id, float fireTime, float speed)
	{
		if (id < 0 || mCharacter == null)
			return;
		ActionCommand cmd = new ActionCommand();
		cmd.gameObj = gameObject;
		cmd.actionID = id;
		cmd.fireTime = fireTime;
		cmd.actionSpeed = speed;
		cmd.PushCommand();
	}

	public void playEffect(int serial, float lastTime, int effectID)
	{
		ImpactCommand cmd = new ImpactCommand();
		cmd.gameObj = gameObject;
		cmd.impactID = effectID;
		// The serial as a string keys the effect, and stopEffect removes it with the same serial.
		cmd.serial = serial.ToString();
		cmd.lastTime = lastTime;
		cmd.PushCommand();
	}

	public void stopEffect(int serial)
	{
		ImpactCommand cmd = new ImpactCommand();
		cmd.gameObj = gameObject;
		cmd.serial = serial.ToString();
		cmd.operate = "REMOVE";
		cmd.PushCommand();
	}
	#endregion

	#region generator
	public static void reset(CharacterContainer atk, CharacterContainer def, CharacterContainer fri = null)
	{
		// fri is optional; any of the three containers may be null, and findObject skips null
		// ones.
		s_AtkContainer = atk;
		s_DefContainer = def;
		s_FriContainer = fri;
	}

	//在容器中生成战斗单位：模型、动作、移动、属性、技能；AI脚本取自AI表，进攻方AtkType，防守方DefType
	public static void GeneratorAI(CharacterContainer container, BaseInfo info, Vector2 pos, Generator.FinishGenerator fun)
	{
		if (container == null || info == null || info.info == null)
		{
			Logger.LogError("GeneratorAI fail: no container or info");
			return;
		}
		// The serial is taken before createObject, so the callback and RemoveAI share the same
		// key.
		int serial = s_Serial++;
		container.createObject(serial, info.GetModelID(), new Vector3(pos.x, 0, pos.y), info.getTag(), delegate(GameObject obj)
		{
			if (obj == null)
				return;

			Charactor ch = obj.AddComponent<Charactor>();
			ch.serial = serial;
			obj.AddComponent<GameCommand>();
			Movement move = obj.AddComponent<Movement>();
			obj.AddComponent<SkillAction>();
			obj.AddComponent<Impact>();
			// The AI script is added by class name, chosen by side; an unknown name leaves ai
			// null, and setup stops after the other components are added.
			string aiClass = container != s_DefContainer ? info.GetAtkType() : info.GetDefType();
			AIObject ai = obj.AddComponent(aiClass) as AIObject;
			if (ai == null)
			{
				Logger.LogError("GeneratorAI fail: no AI class [" + aiClass + "]");
				return;
			}
			move.setPosition(pos);

			ai.mSerial = serial;
			ai.info = info;
			ai.mCharacter = ch;
			ai.mMove = move;
			ai.mContainer = container;
			// A generated unit is its own caster; DumpAi overrides this afterwards.
			ai.caster = ai;
			ai.spwanPos = pos;
			ai.radius = ai.isAttacker() ? info.GetAtkRadius() : info.GetDefRadius();
			ai.hitRadius = info.GetHitRadius();
			ai.deadAction = -1;
			if (GameData.Mission.Now != null)
				ai.mMissionData = GameData.Mission.Now.getCurrentMissionData();

			HeroInfo hero = info as HeroInfo;
			// Heroes with a server id take their attributes from the network; all other units take
			// them from the tables.
			if (hero != null && hero.serverID > 0)
				ai.attribute = info.genNetAttribute(ch);
			else
				ai.attribute = info.genTabAttribute(ch);
			if (ai.attribute == null)
				Logger.LogError("GeneratorAI: no attribute [" + info.GetAttributeID() + "]");

			//技能(关卡有技能系统时)
			if (Skill.s_SkillSystem != null)
			{
				int level = info.level > 0 ? info.level : 1;
				// addSkill ignores ids of 0 or less, so empty default slots add nothing.
				for (int i = 0; i < HeroInfo.MaxSkillCount; i++)
				{
					ai.addSkill(info.GetDefaultSkill(i), level);
				}
				if (info.GetFinalAct() > 0)
					ai.mFinalSkill = Skill.NewSkill(ai, info.GetFinalAct(), level);
			}

			// onCreate runs once all fields are set and before the caller's callback.
			ai.onCreate();
			fun(obj);
		});
	}

	//召唤：在pos复制施放者，存在time秒
	public static void DumpAi(AIObject caster, Vector2 pos, float time, int impact, Generator.FinishGenerator fun)
	{
		if (caster == null || caster.mContainer == null)
			return;
		GeneratorAI(caster.mContainer, caster.info, pos, delegate(GameObject obj)
		{
			AIObject ai = obj.GetComponent<AIObject>();
			// This runs after GeneratorAI's setup, so it replaces the caster and the lifetime it
			// set; any time other than -1 also keeps the death out of the mission kills.
			ai.ExsitTime = time;
			ai.caster = caster;
			if (impact != -1)
				ImpactObject.NewImpact(caster, ai, impact, 1);
			fun(obj);
		});
	}

	public static void RemoveAI(AIObject ai)
	{
		if (ai == null || ai.mContainer == null)
			return;
		ai.mContainer.removeObject(ai.mSerial);
	}
	#endregion
}
