/*
 * Gives the target a shield through defAtt.Shield worth INT(2) plus INT(3) per skill level, so 200
 * and 50 at level 4 give 400, and replaces any earlier Impact_0043. It ends when the shield is
 * used up or after lastTime seconds. onStop zeroes the shield and stops the effect by the serial
 * kept when it started.
 */
using UnityEngine;
using System.Collections;

public class Impact_0043:ImpactObject
{
    int shieldValue;
    int shieldValueGrow;
    float lastTime;
    float tickTime;
    int effectID;
    int EffectSerial;
    public override void onCreate ()
    {
        lastTime = FLOAT(0);
        effectID = INT(1);
        shieldValue = INT(2);
        shieldValueGrow = INT(3);
        shieldValue += shieldValueGrow * SkillLevel;
        if(effectID != -1){
            EffectSerial = ImpactObject.genSerial();
            target.playEffect(EffectSerial,lastTime,effectID);
        }
        ArrayList list = ImpactObject.FindImpacts(target, "Impact_0043");
        if(list.Count!=0){
            foreach(ImpactObject obj in list){
                ImpactObject.RemoveImpact(obj);
            }
        }
        defAtt.Shield = shieldValue;
    }

    public override void onStop ()
    {
        defAtt.Shield = 0;
        if(target == null){
            return;
        }
        target.stopEffect(EffectSerial);
    }

    public override void onTick ()
    {
        if(defAtt.Shield<=0)
        {
            ImpactObject.RemoveImpact(this);
            return;
        }
        tickTime += Time.deltaTime;
        if(tickTime >= lastTime)
        {
            ImpactObject.RemoveImpact(this);
        }
    }
}
