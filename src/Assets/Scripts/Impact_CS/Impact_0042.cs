/*
 * Makes the target immune to control for lastTime seconds, or until the caster is gone or dead,
 * and clears that in onStop. Impact_0035 checks this flag to skip or end its stun.
 */
using UnityEngine;
using System.Collections;

public class Impact_0042:ImpactObject
{
    float lastTime;
    float tickTime;
    int EffectID;
    public override void onCreate ()
    {
        if(target == null){
            ImpactObject.RemoveImpact(this);
            return;
        }
        lastTime = FLOAT(0);
        EffectID = INT(1);
        if(EffectID != -1){
            target.playEffect(ImpactObject.genSerial(),lastTime,EffectID);
        }
        // The flag is set only after earlier Impact_0042 instances are removed, so it stays on
        // even if their onStop clears it, and only the newest timer governs.
        ArrayList list = ImpactObject.FindImpacts(target, "Impact_0042");
        if(list.Count!=0){
            foreach(ImpactObject obj in list){
                ImpactObject.RemoveImpact(obj);
            }
        }
        target.SetImmunoControl(true);
    }

    public override void onStop ()
    {
        target.SetImmunoControl(false);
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
