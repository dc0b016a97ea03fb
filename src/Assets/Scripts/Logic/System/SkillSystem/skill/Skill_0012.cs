/*
 * Applies up to three impacts to the caster after a wind-up. onActive zeroes the timer and plays
 * the cast animation. The first tick past fireTime applies impactID, then impactID2 and impactID3
 * when they are not -1, and stops.
 */
using UnityEngine;

public class Skill_0012 : Skill
{
	#region 技能的状态
    int impactID;
    int actionid;
    float beginTime;
    int impactID2;
    int impactID3;
    int impactID4;
    #endregion

    public override void onCreate()
    {
        actionid = INT(0);
        impactID = INT(2);
        impactID2 = INT(3);
        impactID3 = INT(4);
        fireTime = FLOAT(1);
        FireTime = fireTime;
    }

    public override void onActive()
    {
        playAction();
    }

    public override void onTick()
    {
        beginTime += Time.deltaTime;

        if (beginTime > fireTime)
        {
            // impactID is always applied; only impactID2 and impactID3 can be switched off with
            // -1.
            ImpactObject.NewImpact(caster, caster, impactID, lvl);
            if (impactID2 != -1)
            {
                ImpactObject.NewImpact(caster, caster, impactID2, lvl);
            }

            if (impactID3 != -1)
            {
                ImpactObject.NewImpact(caster, caster, impactID3, lvl);
            }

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
        // Resetting the timer here lets each activation restart the wind-up from zero.
        beginTime = 0f;
        if (actionid != -1)
        {
            if (actionSpeed != 1.0f)
            {
                caster.playMainAction(actionid, fireTime);
            }
            else
            {
                caster.playAction(actionid, fireTime);
            }
        }
	}
 
}
