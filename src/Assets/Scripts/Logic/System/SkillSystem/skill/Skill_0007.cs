/*
 * Applies an impact repeatedly to all foes around the caster's target. reset reads the action id,
 * impact id, interval and duration from params 0–3 on each activation, because onCreate does
 * nothing. Activation plays the action with no wind-up and hits right away if a target exists.
 * onTick then hits again every preTime/actionSpeed seconds and stops once lastTime has elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_0007 : Skill
{
	#region 技能的状态
    int actionID;
    int impactID;
    float preTime;
    float lastTime;
    float TickTime;
    float BeginTime;
    #endregion

    public override void onCreate()
    { 
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        TickTime += Time.deltaTime;
        BeginTime += Time.deltaTime;
      
        if (caster == null)
        {
            stop();
            Skill.Remove(this);
        }

        // The hit interval scales with speed: a preTime of 1 and an actionSpeed of 2 give a hit
        // every 0.5 s, while the lastTime duration is not scaled.
        if (TickTime > (preTime / actionSpeed))
        {
            hitTarget();
            // Zeroing drops any overshoot past the interval, so hits drift later on uneven frames.
            TickTime = 0f;
        }

        if (BeginTime > lastTime)
        {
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
        actionID = INT(0);
        impactID = INT(1);
        preTime = FLOAT(2);
        lastTime = FLOAT(3);
        TickTime = 0f;
        BeginTime = 0f;
    }

	void playAction()
	{
        AIObject target = caster.getTarget();
        if (target != null)
        {
            if (actionID != -1)
            {
                if (actionSpeed == -1.0f)
                {
                    // A wind-up of 0 is passed because this skill does not wait before acting.
                    caster.playMainAction(actionID, 0f);
                }
                else
                {
                    caster.playAction(actionID, 0f);
                }
            }
            // The first hit lands at activation, ahead of the first interval.
            hitTarget();
        }
	}

    void hitTarget()
    {
        // The area is centred on the target's current position on each hit; with no target, that
        // hit is skipped.
        if (caster.target == null)
            return;
        ArrayList aiList = caster.findFoeObject(caster.target.getPosition(), getRange());
        foreach (GameObject aiObj in aiList)
        {
            AIObject ai = aiObj.GetComponent<AIObject>();
            // Entries with no AIObject component are skipped.
            if (ai != null)
            {
                ImpactObject im = ImpactObject.NewImpact(caster, ai, impactID, lvl);
            }
        }
    }
}
