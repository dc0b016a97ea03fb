/*
 * Runs its own think/attack cycle on AIObject with type 6 and a per-type target-level table, plus
 * an attached model. onCreate starts in the think state and asks Generator to build a model under
 * a child transform, keeping the result in m_Mode. Think opens an attack with useNorSkill, while
 * later Attack ticks use useNorSkill_2 until the target dies, is lost or leaves skill range plus
 * its radius. The first hit finding HP at or below zero plays the death action, destroys the
 * attached model and reports the destruction to the game level and the current mission.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 新三国远程兵种防守AI
/// </summary>
public class AI_0043 : AIObject
{
    //发现敌人最大时间
    float findTime = 0.0f;
    bool isEnter = false;
    GameObject m_Mode;

    public override void onCreate()
    {
        //不攻击状态      
        ai_state = AI_THINK;

        Generator.ModelInfo modelInfo = new Generator.ModelInfo();
        modelInfo.mPosition = Vector3.zero;
        modelInfo.mLayer = 0;

        // The parent is found by the binding0 value of the Effect record with id 20000000,
        // resolved as a child path under this object.
        string modelPath = DBCManager.getDBC("Effect").findValue("binding0", "id", "20000000").strVal();
        modelInfo.mParent = transform.Find(modelPath);

        modelInfo.mModelID = 51000000;
        // m_Mode is only set once Generator invokes this callback.
        Generator.Generate(modelInfo, delegate(GameObject obj)
        {
                                        m_Mode = obj;
                                        return;
                                    });
    }

    public override void onDead()
    {

    }

    public override void onTick()
    {
        if (caster == null)
        {
            return;
        }
        if (!isEndAction())
        {
            return;
        }

        switch (ai_state)
        {
            case AI_THINK:
                Think();
                break;
            case AI_STAY:
                Stay();
                break;
            case AI_ATTACK:
                Attack();
                break;
            default:
                break;
        }
    }
    //发呆中
    public override void Think()
    {
        AIObject ai = findNextTarget();
        if (ai != null)
        {
            target = ai;
            //攻击
            useNorSkill();
            ai_state = AI_ATTACK;
        }
        else
        {
            ai_state = AI_STAY;
        }
    }
    //攻击状态
    public override void Attack()
    {
        if (target == null || Vector2.Distance(target.getPosition(), getPosition()) > readySkill().getRange() + target.GetComponent<CharacterController>().radius || target.getDeath())
        {
            ai_state = AI_THINK;
        }
        else
        {
            useNorSkill_2();
        }
    }

    public override int getTargetLevel(int type)
    {
        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 4;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 5;
            case (int)ObjectType.SCE_ATKMASTER: return 3;
            case (int)ObjectType.SCE_DEFMASTER: return 2;
            case (int)ObjectType.SCE_ATKHERO: return 1;
            case (int)ObjectType.SCE_DEFHERO: return 0;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return 6;
    }

    public override void onBeHit(AIObject caster)
    {

        // isEnter ensures this block runs once; later hits at zero HP do nothing.
        if (attribute.HP <= 0 && !isEnter)
        {
            playAction(deadAction);
            isEnter = true;
            GameObject.Destroy(m_Mode);
            MainProcedure.GetGameLevel().onBuildDestroy(gameObject);
            GameData.Mission.Now.KillDef(this);
        }
    }
}
