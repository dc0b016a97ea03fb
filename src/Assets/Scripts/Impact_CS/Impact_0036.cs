/*
 * Starts up to three impacts on the same target with this impact's caster and skill level; the
 * second and third start only when their id is not -1. It then removes itself on its first tick.
 */
using UnityEngine;

public class Impact_0036:ImpactObject
{
    int impact1;
    int impact2;
    int impact3;
    public override void onCreate ()
    {
        impact1 = INT(0);
        impact2 = INT(1);
        impact3 = INT(2);

        ImpactObject.NewImpact(caster,target,impact1,SkillLevel);
        if(impact2 != -1)
        {
            ImpactObject.NewImpact(caster,target,impact2,SkillLevel);
        }
        if(impact3 != -1)
        {
            ImpactObject.NewImpact(caster,target,impact3,SkillLevel);
        }
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        ImpactObject.RemoveImpact(this);
    }
}
