/*
 * Runs its own think/attack cycle on AIObject, with type 6 and a per-type target-level table.
 * onTick runs one state handler per call once the current action has ended: Think picks
 * findNextTarget's result, fires the normal skill and moves to attack, or falls to stay when
 * nothing is found. Death pushes the AI_OBSTACLE_DEAD event.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 远程兵种进攻AI
/// </summary>
public class AI_0018 : AIObject
{
    //发现敌人最大时间
    float findTime = 0.0f;

    public override void onCreate()
    {
        //攻击状态
        ai_state = AI_THINK;
    }

    public override void onDead()
    {
        EventSystem.PushEvent("AI_OBSTACLE_DEAD");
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
        // Null is tested first so the later checks never touch a missing target; reach is skill
        // range plus the target's CharacterController radius, e.g. range 5 and radius 0.5 keep
        // attacking up to 5.5 units, past which the state returns to think.
        if (target == null || Vector2.Distance(target.getPosition(), getPosition()) > readySkill().getRange() + target.GetComponent<CharacterController>().radius || target.getDeath())
        {
            ai_state = AI_THINK;
        }
        else
        {
            useNorSkill();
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
}
