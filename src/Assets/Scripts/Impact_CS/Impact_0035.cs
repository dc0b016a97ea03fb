/*
 * Stuns the target and deals one hit of skill damage at creation. It stops the target's skill and
 * movement, plays a stun action unless the target is immune to control, removes earlier
 * Impact_0035 instances on the target, and computes damage. Each tick then ends the stun action
 * once dizzyTime has passed or the target has become immune, for example through Impact_0042.
 */
using UnityEngine;
using System.Collections;

public class Impact_0035:ImpactObject
{
    int actionID;
    float dizzyTime;
    int effectID;
    //FOR damage
    bool isphy;
    float skilluprate;
    float damageBaseGrow;
    float skillupGrow;
    bool isdizzy = true;
    public override void onCreate ()
    {
        damage = INT(0);
        effectID = INT(2);
        isphy = INT(3)>0?true:false;
        skilluprate = FLOAT(4);
        actionID = INT(6);
        dizzyTime = FLOAT(7);
        damageBaseGrow = FLOAT(1);
        skillupGrow = FLOAT(5);

        target.stopSkill();
        target.mMove.stopMove();
        // A SkillLevel of -1 skips growth; otherwise damage 100 with growth 12.5 at level 3
        // becomes 100 + floor(37.5) = 137.
        if(SkillLevel!=-1)
        {
            damage += Mathf.FloorToInt(damageBaseGrow * SkillLevel);
            skilluprate += SkillLevel * skillupGrow;
        }
        if(target.isImnunoControl()){
            isdizzy = false;
        }else{
            target.playAction(actionID,1.0f);
        }
        ExistTime = 0;
        ArrayList list =ImpactObject.FindImpacts(target, "Impact_0035");
        if(list.Count!=0){
            foreach(ImpactObject obj in list){
                if(obj!=null)
                {
                    ImpactObject.RemoveImpact(obj);
                }
            }
        }
        CountSkillDamage();
        if(effectID!=-1){
            target.playEffect(ImpactObject.genSerial(),1f,effectID);
        }
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(target == null){
            ImpactObject.RemoveImpact(this);
            return;
        }
        ExistTime += Time.deltaTime;
        if(ExistTime > dizzyTime ||target.isImnunoControl()){
            // isdizzy makes stopAction run at most once, and it is already false when no stun
            // action was played.
            if(isdizzy)
            {
                SkillAction action = target.gameObject.GetComponent<SkillAction>();
                action.stopAction();
                isdizzy = false;
            }
        }
    }

    public void CountSkillDamage()
    {
        // If damage is positive after SkillDamageInit, it goes straight to HP with no dodge check
        // or modifiers; otherwise a dodge ends the hit, and the modifier steps run in the order
        // below.
        SkillDamageInit(isphy,skilluprate);
        if(damage>0){
            CountTargetHp();
            return;
        }

        if(isDodge()){
            return;
        }

            CountDamageUp();
        CountRelation();
        CountRebound();
        CountDefence(isphy);
        CountParry();
        CountDamageDown();
        CountSuckBlood();
        CountTargetHp();
    }
}
