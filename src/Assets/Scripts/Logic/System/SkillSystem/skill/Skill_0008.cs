/*
 * Applies an impact again and again to units around the caster after a wind-up. Once beginTime
 * passes fireTime, hitTarget runs every preTime seconds. It gathers friends (targetType 0) or foes
 * (any other value) within getDistance() and applies impactID to each living one that passes the
 * facing filter. The skill stops once the time past fireTime exceeds lastTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_0008 : Skill
{
	#region 技能的状态
    int actionID;
    int impactID;
    int targetType;
    float beginTime;
    float angleValue;  
    float lastTime;
    float preTime;
    float tickTime;
    float BeginTime;
    #endregion

    public override void onCreate()
    {
        actionID = INT(0);
        fireTime = FLOAT(1);
        impactID = INT(2);
        targetType = INT(3);
        angleValue = FLOAT(4);
        lastTime = FLOAT(5);
        preTime = FLOAT(6);
        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        if (caster == null)
        {
            stop();
            Skill.Remove(this);
        }

        beginTime += Time.deltaTime;

         // 时间到了,开始计算 
        if (beginTime > fireTime)
        {
            tickTime += Time.deltaTime;
        
             // 间隔
            if (tickTime >= preTime)
            {
                hitTarget();
                tickTime = 0f;
            }

            if ((beginTime - fireTime) > lastTime)
            {
                stop();
            }
        }
    } 

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
    {
        beginTime = 0;
        // Starting tickTime at preTime makes the first hit land on the first tick after fireTime.
        // With preTime 0.5 and lastTime 2 this gives about five hits, at roughly 0, 0.5, 1, 1.5
        // and 2 seconds into the active phase.
        tickTime = preTime;
    }

    void playAction()
    {
        if (actionID != -1)
        {
            if (actionSpeed != 1.0f)
            {
                caster.playMainAction(actionID, fireTime);
            }
            else
            {
                caster.playAction(actionID, fireTime);
            }
        }

    }

    void hitTarget()
    {
        ArrayList aiList = new ArrayList();
        if (targetType == 0)
        {
            aiList = caster.findFriObject(caster.getPosition(), getDistance());
        }
        else
        {
            aiList = caster.findFoeObject(caster.getPosition(), getDistance());
        }

        foreach (GameObject aiObj in aiList)
        {
            AIObject ai = aiObj.GetComponent<AIObject>();

            // An angleValue of -1 turns the facing filter off. The dot product uses the raw offset
            // to the target rather than a unit vector, so it grows with distance. With the caster
            // facing level, a target 3 units straight ahead scores about 3 and one behind scores
            // below zero, so angleValue 0 keeps only the front half.
            if (angleValue != -1)
            {
                Vector2 tar_dir = ai.getPosition() - caster.getPosition();

                Vector3 dirFromSelf = caster.transform.forward;
                Vector2 tempDirV2 = new Vector2(dirFromSelf.x, dirFromSelf.z);

                if (Vector2.Dot(tar_dir, tempDirV2) < angleValue)
                {
                    continue;
                }
            }


            if (ai.getDeath())
            {
                continue;
            }

            if (ai != null)
            {
                ImpactObject im = ImpactObject.NewImpact(caster, ai , impactID, lvl);
            }
        }
    }
}
