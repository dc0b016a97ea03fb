/*
 * Raises the target's DamageUpRate and DamageUpValue once at creation, reading the rate in
 * ten-thousandths (500 gives 0.05); each tick only ends the impact once its target is gone.
 */
using UnityEngine;

public class Impact_0031:ImpactObject
{
    float damageuprate;
    int damageupvalue;
    public override void onCreate ()
    {
        damageuprate = FLOAT(0) / 10000;
        damageupvalue = INT(1);

        target.getAtt().DamageUpRate += damageuprate;
        target.getAtt().DamageUpValue += damageupvalue;
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(target == null)
        {
            ImpactObject.RemoveImpact(this);
        }
    }}
