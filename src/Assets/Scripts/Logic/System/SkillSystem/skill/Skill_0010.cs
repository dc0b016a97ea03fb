/*
 * On activation, reads an impact id from param 0 and applies that impact from the caster to the
 * caster itself; its tick, stop and destroy hooks do nothing.
 */
using UnityEngine;

public class Skill_0010 : Skill
{
	#region 技能的状态
    int impactID;
    float distance;
    float lastTime;
    #endregion

    public override void onCreate()
    {

    }

    public override void onActive()
    {
        reset();
        ImpactObject im = ImpactObject.NewImpact(caster, caster, impactID, lvl);
    }

    public override void onTick()
    {
    } 

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
    {
        impactID = INT(0);
        distance = info.get("distance").floatVal();
    }
}
