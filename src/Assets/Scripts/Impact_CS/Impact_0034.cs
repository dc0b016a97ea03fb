/*
 * Every preTime seconds for lastTime seconds, finds objects within hitDis of the caster (foes when
 * type is 1, friends otherwise) and starts impact ImpactID from the caster on each living one, at
 * this impact's skill level. The impact ends as soon as the caster is gone or dead.
 */
using UnityEngine;
using System.Collections;

public class Impact_0034:ImpactObject
{
    float tickTime;
    float lastTime;
    float preTime;
    int ImpactID;
    float hitDis;
    int effectID;
    int type = 1;
    public override void onCreate ()
    {
        ImpactID = INT(0);
        lastTime = FLOAT(1);
        preTime = FLOAT(2);
        hitDis = FLOAT(3);
        effectID = INT(4);
        type = INT(5);
        if(effectID != -1){
            target.playEffect(ImpactObject.genSerial(),lastTime,effectID);
        }
        // Starting tickTime at preTime makes the first pulse fire on the first tick, and resetting
        // it to 0 drops any overshoot, so with preTime 0.5 pulses come on the first tick and then
        // about every 0.5 s.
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
            ArrayList list = null;
            if(type==1)
            {
                list = caster.findFoeObject(caster.getPosition(),hitDis);
            }else{
                list = caster.findFriObject(caster.getPosition(),hitDis);
            }
            AIObject ai;
            foreach(GameObject obj in list){
                ai = obj.GetComponent<AIObject>();
                if(ai.getDeath() || ai==null)
                    continue;

                ImpactObject impact = ImpactObject.NewImpact(caster,ai,ImpactID,SkillLevel);
            }
            tickTime = 0;
        }
    }
}
