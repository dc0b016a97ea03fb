/*
 * Every preTime seconds for lastTime seconds, picks foes of the caster within hitDis at random and
 * starts impact ImpactID on each. This impact's target is passed as the new impact's caster. The
 * impact ends once the caster is gone or dead, and the first pick happens on the first tick
 * because tickTime starts at preTime.
 */
using UnityEngine;
using System;
using System.Collections;

public class Impact_0040:ImpactObject
{
    float tickTime;
    float lastTime;
    float preTime;
    int ImpactID;
    float hitDis;
    int TargetNum;
    int effectID;
    public override void onCreate ()
    {
        ImpactID = INT(0);
        lastTime = FLOAT(1);
        preTime = FLOAT(2);
        hitDis = FLOAT(3);
        effectID = INT(4);
        TargetNum = INT(5);
        if(effectID != -1){
            target.playEffect(ImpactObject.genSerial(),lastTime,effectID);
        }
        tickTime = preTime;
        ExistTime = 0;
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(caster == null || caster.getDeath()){
            ImpactObject.RemoveImpact(this);
            return;
        }

        tickTime += Time.deltaTime;
        ExistTime += Time.deltaTime;
        if(ExistTime>lastTime){
            ImpactObject.RemoveImpact(this);
        }
        if(tickTime >= preTime)
        {
            ArrayList list = caster.findFoeObject(caster.getPosition(),hitDis);
            GameObject obj = null;
            AIObject ai;
            // Picks use replacement, so one foe can be chosen twice. At most min(TargetNum, foes
            // in range) impacts start: TargetNum 3 with 2 foes gives 2, and a dead pick is retried
            // by stepping i back.
            for(int i = 0; i < TargetNum;i++){
                if(i>=list.Count){
                    break;
                }
                obj = (GameObject)list[ImpactObject.r.Next(0, list.Count)];
                ai = obj.GetComponent<AIObject>();
                if(ai.getDeath() || ai==null)
            {
                i--;
                continue;
            }

            ImpactObject impact = ImpactObject.NewImpact(target,ai,ImpactID,SkillLevel);
            }
            tickTime = 0;
        }
    }
}
