/*
 * Deals damage or healing to the target at a fixed interval until its lifetime runs out. onCreate
 * reads the row's parameters, scales base damage and skill rate by skill level, and starts the
 * effect on the target. Each tick that reaches the interval runs the damage chain and finishes in
 * CountTargetHp, which calls ResetDamage to restore base damage for the next tick.
 */
using UnityEngine;

public class Impact_0033:ImpactObject
{
    float tickTime;
    int Effectid;
    float lastTime;
    bool isphy;
    float skilluprate;
    float preTime;
    float damageBaseGrow;
    float skillupGrow;
    public override void onCreate ()
    {
        damage = INT(0);
        lastTime = FLOAT(2);
        preTime = FLOAT(3);
        isphy = INT(4)>0?true:false;
        skilluprate = FLOAT(5);
        Effectid = INT(7);
        damageBaseGrow = FLOAT(1);
        skillupGrow = FLOAT(6);
        ExistTime = 0;
        if(SkillLevel!=-1)
        {
            // With param0 -100, param1 -10 and level 3, base damage is -100 + floor(-30) = -130.
            damage += Mathf.FloorToInt(damageBaseGrow * SkillLevel);
            skilluprate += SkillLevel * skillupGrow;
        }

        // Starting at the interval makes the first onTick apply a hit at once.
        tickTime = preTime;
        target.playEffect(ImpactObject.genSerial(), lastTime, Effectid);
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(target == null || target.getDeath()){
            ImpactObject.RemoveImpact(this);
        }
        tickTime += Time.deltaTime;
        ExistTime += Time.deltaTime;
        if(ExistTime > lastTime){
            ImpactObject.RemoveImpact(this);
        }
        if(tickTime >= preTime){
            tickTime = 0;
            CountSkillDamage();
        }
    }

    /// <summary>
    /// Without this, SkillDamageInit would add the skill part again on top of the previous tick's
    /// result.
    /// </summary>
    public override void ResetDamage()
    {
        damage = INT(0);
        if(SkillLevel!=-1)
        {
            damage += Mathf.FloorToInt(damageBaseGrow * SkillLevel);
        }
    }

    public void CountSkillDamage()
    {
        SkillDamageInit(isphy,skilluprate);
        // Positive damage is healing, so it skips dodge, defence and the other steps and is
        // applied directly.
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
