/*
 * Raises the target's MaxHP in two passes when created and refills HP to the new maximum. On each
 * tick it removes itself once its target is null.
 */
using UnityEngine;

public class Impact_0037:ImpactObject
{
    float maxHpRate;
    int maxHp;
    public override void onCreate ()
    {
        // If FLOAT(0) is 500 and FLOAT(1) is 100 at SkillLevel 2, the rate is 0.05 + 0.02 = 0.07.
        maxHpRate = FLOAT(0) / 10000 + FLOAT(1) / 10000 * SkillLevel;
        target.getAtt().MaxHP += Mathf.FloorToInt(maxHpRate * target.getAtt().MaxHP);
        maxHp = INT(2) + INT(3) * SkillLevel;
        target.getAtt().MaxHP += Mathf.FloorToInt(maxHpRate) + maxHp;
        target.getAtt().HP = target.getAtt().MaxHP;
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(target == null){
            ImpactObject.RemoveImpact(this);
        }
    }
}
