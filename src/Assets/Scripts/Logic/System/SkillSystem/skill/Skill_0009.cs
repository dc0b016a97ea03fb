/*
 * Applies up to three impacts to the caster itself as soon as the skill is created, skipping any
 * ID that is -1. It then stops on its first tick. onActive does nothing, so the impacts come from
 * creation rather than from activation.
 */
using UnityEngine;

public class Skill_0009 : Skill
{
	#region 技能的状态
    int impactID1;
    int impactID2;
    int impactID3;
    #endregion

    public override void onCreate()
    {
        impactID1 = INT(0);
        if (impactID1 != -1)
        {
            ImpactObject.NewImpact(caster, caster, impactID1, lvl);
        }

        impactID2 = INT(1);
        impactID3 = INT(2);
        if (impactID2 != -1)
        {
            ImpactObject.NewImpact(caster, caster, impactID2, lvl);
        }

        if (impactID3 != -1)
        {
            ImpactObject.NewImpact(caster, caster, impactID3, lvl);
        }

    }

    public override void onActive()
    {
    }

    public override void onTick()
    {
        stop();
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
	
}
