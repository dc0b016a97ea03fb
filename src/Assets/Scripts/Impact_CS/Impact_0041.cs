/*
 * Enlarges the target by Scale for lastTime seconds, or until the caster is gone or dead. When
 * stopped, it reduces the target by the same Scale if the target still exists.
 */
using UnityEngine;
using System.Collections;

public class Impact_0041:ImpactObject
{
    float tickTime;
    float lastTime;
    float Scale;

    int effectID;
    public override void onCreate ()
    {
        Scale = FLOAT(2);
        lastTime = FLOAT(0);
        effectID = INT(1);
        if(effectID != -1){
            target.playEffect(ImpactObject.genSerial(),lastTime,effectID);
        }
        // Earlier Impact_0041 instances on the target are removed before this one's scale is
        // applied, so a new one replaces them rather than stacking.
        ArrayList list = ImpactObject.FindImpacts(target, "Impact_0041");
        if(list.Count!=0){
            foreach(ImpactObject obj in list){
                ImpactObject.RemoveImpact(obj);
            }
        }
        target.IncreaseScale(Scale);
    }

    public override void onStop ()
    {
        if(target == null)
        {
            return;
        }
        target.reduceScale(Scale);
    }

    public override void onTick ()
    {
        if(caster == null || caster.getDeath())
        {
            ImpactObject.RemoveImpact(this);
            return;
        }
        tickTime += Time.deltaTime;
        if(tickTime > lastTime)
        {
            ImpactObject.RemoveImpact(this);
        }
    }
}
