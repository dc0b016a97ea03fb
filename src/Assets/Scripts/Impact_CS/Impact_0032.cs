/*
 * Raises the target's DamageDownRate and DamageDownValue once at creation, reading the rate in
 * ten-thousandths (500 gives 0.05); each tick only ends the impact once its target is gone.
 */
using UnityEngine;

public class Impact_0032:ImpactObject
{

    float damagedownrate;
    int damagedownvalue;
    public override void onCreate ()
    {
        damagedownrate = FLOAT(0) / 10000;
        damagedownvalue = INT(1);
        target.getAtt().DamageDownRate += damagedownrate;
        target.getAtt().DamageDownValue += damagedownvalue;
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(target == null){
            ImpactObject.RemoveImpact(this);
        }
    }}
