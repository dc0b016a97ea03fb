/*
 * Fires waves of bullets at several foes after a wind-up. reset reads the bullet id, target cap,
 * wave count and wave interval from params 2–5 on each activation. After the wind-up, each wave
 * shoots the caster's target and then random foes within range until TargetNum hits are counted.
 * Dead foes, the main target and tag-1 units whose arm type is ARM_SAFETY or ARM_BASE are skipped.
 * Waves repeat every preTime seconds until WaveNum waves have fired, and then the skill stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_0004 : Skill
{
    #region 技能的状态
    float beginTime;     //记录是否已经达到执行发射的时间阀值
    float TickTime;

    bool fire;          // 是否已经施放了 

    int actionID;
    int bulletID;
    int TargetNum;
    int WaveNum;
    float preTime;


    List<AIObject> targetList = new List<AIObject>();
    #endregion

    public override void onCreate()
    {
        actionID = INT(0);
        fireTime = FLOAT(1);
        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        // fire is set only after the last wave, so later ticks do nothing.
        if (fire) return ;

        beginTime += Time.deltaTime;
        
        if (beginTime> fireTime)
        {
            // TickTime starts at preTime, so the first wave fires on the first tick after the
            // wind-up; each later wave waits preTime, for example 0.5 s between waves.
            if (TickTime < preTime)
            {
                TickTime += Time.deltaTime;
                return;
            }

            int currentHit = 0;
            ArrayList findList = caster.findFoeObject(caster.getPosition(), getRange());

            // The main target always uses one of the TargetNum slots, even when caster.target is
            // null and genBullet does nothing.
            genBullet(caster.target);
            ++currentHit;

            GameObject aiObj = null;

            AIObject ai;
            // With a TargetNum of 3, the loop adds at most two extra foes; it also ends when the
            // list runs out.
            for (int i = 0; findList.Count > 0; i++)
            {
                if (currentHit == TargetNum || findList.Count == 0)
                {
                    break;
                }

                // Next's upper bound is exclusive, so the index ranges from 0 to Count-2, and is 0
                // when one item is left.
                int randomInt = ImpactObject.r.Next(0, findList.Count - 1);
                aiObj = (GameObject)findList[randomInt];
                ai = aiObj.GetComponent<AIObject>();
                // Each pick is removed before the validity checks, so no entry is examined twice.
                findList.Remove(aiObj);
                
                //检查是否合法 
                if (ai == null || ai.getDeath())
                {
                    continue;
                }

                if (ai == caster.target)     //排除目标对象
                {
                    continue;
                }

                if (ai.info.getTag() == 1 ) //排除碉堡和箭塔,免得特效鬼畜!!
                {
                    ArmInfo info = (ArmInfo)ai.info;
                    if (info.getArmType() == (int)EARM_TYPE.ARM_SAFETY || info.getArmType() == (int)EARM_TYPE.ARM_BASE)	// 排除掉
                    {
                        continue;
                    }
                }

                if (ai != null)
                {
                    genBullet(ai);
                    currentHit++; 
                }
            }

            // With a WaveNum of 3, the skill fires three waves, preTime apart, and then stops.
            WaveNum--;
            TickTime = 0f;
            if (WaveNum != 0)  //大于0 ,退出 
            {
                return;                
            }

            fire = true;
            stop();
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
        beginTime = 0f;
        fire = false;
        bulletID = INT(2);
        TargetNum = INT(3);
        WaveNum = INT(4);
        preTime = FLOAT(5);
        TickTime = preTime;
    }

    void playAction()
    {
        AIObject ai = caster.getTarget();

        if (ai != null && actionID != -1)
        {
            // Only a speed of exactly -1 selects playMainAction; every other speed uses
            // playAction.
            if (actionSpeed == -1.0f)
            {
                caster.playMainAction(actionID, fireTime);
            }
            else
            {
                caster.playAction(actionID, fireTime);
            }
        }
    }

    void genBullet(AIObject ai)
    {
        if (caster != null && ai != null)
        {
            Vector2 buPos = Vector2.zero;
            // Skills whose id divided by 100 is 124 (ids 12400–12499) spawn bullets on the target;
            // all others spawn them at the caster.
            if ((id / 100) == 124)
            {
                buPos = ai.getPosition();
            }
            else
            {
                buPos = caster.getPosition();
            }

            Bullet.NewBullet(caster, bulletID, buPos, lvl, (bu1) =>
            {
                Bullet bullet = bu1;
                // The target is captured per call, so each bullet homes on the foe it was made
                // for.
                if (bullet != null && ai != null)
                {
                    bullet.target = ai;
                    bullet.Active();
                }
            });
        }
    }
}
