/*
 * Delivers a single targeted impact after a wind-up. Activation plays the cast animation and
 * zeroes the timer, and each tick adds frame time until it passes fireTime; it then applies
 * impactID to the caster's target and stops. The skill stops early, with no impact, if the caster
 * dies or has no living target at that moment.
 */
using UnityEngine;

public class Skill_0002 : Skill
{  	
    int actionID;
    float beginTime;	//记录是否已经达到执行发射的时间阀值
    bool fire; //是否已经施放了 

    int impactID;

    AIObject target;//技能目标

    public override void onCreate()
    {
        fire = false;
        actionID = INT(0);
        fireTime = FLOAT(1);
        FireTime = fireTime;
        impactID = INT(2);
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        if (caster.getDeath()) //当施放者死亡的时候, 修改其Play状态 
        {
            stop();
            return;
        }

        beginTime += Time.deltaTime;
        
        // The fire flag limits the impact to one per activation. With fireTime 0.5, the impact
        // lands on the first tick where the summed deltaTime exceeds 0.5.
        if (!fire && beginTime > fireTime && caster != null)
        {
            if (caster.target == null || caster.target.getDeath())
            {
                stop();
                return;
            }

            ImpactObject.NewImpact(caster, caster.getTarget(), impactID, lvl);
            fire = true;    //标记已施放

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
        
    }

    void playAction()
    {
        // Clearing the timer and flag on each activation lets the same skill object fire again.
        beginTime = 0f;
        fire = false;
        if (caster.target != null && actionID != -1)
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
    
}
