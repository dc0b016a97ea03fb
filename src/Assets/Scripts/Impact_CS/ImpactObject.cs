/*
 * Holds one timed effect that one unit applies to another, and the shared damage arithmetic that
 * concrete effects chain together. NewImpact reads the effect's row from the configured table,
 * builds the subclass named in that row by reflection, wires caster, target and both attribute
 * sets, then calls onCreate. Rows flagged as buffs are handed to the shared ImpactSystem, which
 * later drives onTick and is told to drop the effect through RemoveImpact. Damage is signed:
 * negative values take HP away and positive values heal. A subclass builds it with the Count*
 * steps and ends with CountTargetHp, which applies it and calls ResetDamage.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class ImpactObject {

    public static string s_ImpactConfig = "Impact_Level";
    public static ImpactSystem s_ImpactSystem = null;
    /// <summary>
    /// Post-incremented by genSerial, so the first serial handed out is 0.
    /// </summary>
    public static int s_Serial = 0;
    public int id;
    public float ExistTime;
    public int serial;
    public AIObject caster;
    public AIObject target;
    public DBCRecord info;
    public int SkillLevel;
    public Attribute atkAtt;
    public Attribute defAtt;
    /// <summary>
    /// Working value shared by the Count* steps; it is rebuilt for each hit and cleared through
    /// ResetDamage after CountTargetHp.
    /// </summary>
    protected float damage;
    /// <summary>
    /// Set by a crit roll in CountDamageUp and cleared by CountTargetHp once the crit popup is
    /// shown.
    /// </summary>
    protected bool isCrit;
    public static System.Random r = new System.Random();

    public static int genSerial(){
        return s_Serial++;
    }

    public static void reset(ImpactSystem sys,string config){

        s_ImpactConfig = config;
        s_ImpactSystem = sys;
    }

    /// <summary>
    /// Returns null, with nothing created, if the target is invincible, the id is -1 or the table
    /// has no row for it. The row's classId must name a type derived from ImpactObject. onCreate
    /// runs before activation, so subclass state is ready before the first tick. Rows that are not
    /// buffs are returned without being registered.
    /// </summary>
    public static ImpactObject NewImpact(AIObject caster,AIObject target,int id,int level)
    {
        if(target.isInvincible)
        {
            return null;
        }
        if(id == -1)
        {
            return null;
        }
        DBCRecord record = DBCManager.getDBC(s_ImpactConfig).getRecord("id",id.ToString());
        if(record == null)
        {
            return null;
        }
        string className = record.get("classId").strVal();

        System.Type type = System.Type.GetType(className);
        ImpactObject obj = (ImpactObject)Activator.CreateInstance(type);
        obj.id = id;
        obj.info = record;
        obj.caster = caster;
        obj.target = target;
        obj.SkillLevel = level;
        obj.atkAtt = caster.getAtt();
        obj.defAtt = target.getAtt();
        obj.onCreate();
        if(record.get("isBuff").intVal()==1 && s_ImpactSystem!=null)
        {
            s_ImpactSystem.ActiveImpact(obj);
        }
        return obj;
    }

    public static void RemoveImpact(ImpactObject obj)
    {
        if(obj.info.get("isBuff").intVal()==1 && s_ImpactSystem!=null)
        {
            // onStop is skipped once the target is gone, but the effect is still unregistered.
            if(obj.target != null)
                obj.onStop();
            s_ImpactSystem.StopImpact(obj);
        }
    }

    public static ArrayList FindImpacts(AIObject own,string className)
    {
        ArrayList list = new ArrayList();

        ArrayList ai = s_ImpactSystem.GetImpactArray(own);

        foreach(ImpactObject obj in ai)
        {
            // Compares the runtime type's full name, so className must match it exactly.
            if(obj.GetType().ToString() == className)
            {
                list.Add(obj);
            }
        }
        return list;
    }

    public static ArrayList FindImpacts(AIObject own,int id)
    {
        ArrayList list = new ArrayList();

        ArrayList ai = s_ImpactSystem.GetImpactArray(own);

        foreach(ImpactObject obj in ai)
        {
            if(obj.id == id)
            {
                list.Add(obj);
            }
        }
        return list;
    }


    /// <summary>
    /// Index is 1-based and 0 gives -1. Empty pieces are dropped first, so for "5||7" index 2 gives
    /// 7.
    /// </summary>
    public static int SplitStr(string str,int index)
    {
        if(index == 0)
            return -1;

        string[] splited = str.Split(new Char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
        return int.Parse(splited[index-1]);

    }


    /// <summary>
    /// Reads column param0 to param9 of this effect's row. An index outside 0..9 or an empty cell
    /// gives 0.
    /// </summary>
    public int INT(int index)
    {
        if(index < 0 || index > 9){
            return 0;
        }
        string param = "param" + index;
        string param_str = info.get(param).strVal();
        if(param_str == string.Empty){
            return 0;
        }
        return int.Parse(param_str);
    }

    public float FLOAT(int index)
    {
        if(index < 0 || index > 9){
            return 0;
        }
        string param = "param" + index;
        string param_str = info.get(param).strVal();
        if(param_str == string.Empty){
            return 0.0f;
        }
        // The invariant culture makes "1.5" parse the same on every system locale.
        return float.Parse(param_str, System.Globalization.CultureInfo.InvariantCulture);
    }

    public string STRING(int index){
        if(index < 0 || index > 9){
            return string.Empty;
        }
        string param = "param" + index;
        return info.get(param).strVal();
    }

    public abstract void onCreate();

    public abstract void onStop();

    public abstract void onTick();   

    /// <summary>
    /// Zeroes the elapsed time that subclasses compare with their lifetime, so re-applying an
    /// effect restarts its duration.
    /// </summary>
    public void ImpactUpdate(){
        ExistTime = 0;
    }

    public void SkillDamageInit(bool isphy,float skillupRate)
    {
        float skillDamage = 0;
        if(isphy)
        {
            skillDamage = skillupRate * atkAtt.Atk;
        }else{
            skillDamage = skillupRate * atkAtt.MagAtk;
        }

        // Grows the magnitude in the direction damage already has: healing grows more positive,
        // and harm, including zero, grows more negative.
        if(damage > 0){
            damage += skillDamage;
        }else{
            damage -= skillDamage;
        }
    }

    public void SkillPercentDamageInit(bool isphy,float skillupRate)
    {
        float skillDamage = 0;
        if(isphy)
        {
            skillDamage = skillupRate * atkAtt.Atk;
        }else{
            skillDamage = skillupRate * atkAtt.MagAtk;
        }

        if(damage > 0){
            damage += skillDamage;
        }else{
            damage -= skillDamage;
        }
        // Turns the result into a share of the target's MaxHP; for example, -0.02 with MaxHP 5000
        // gives -100.
        damage = damage * defAtt.MaxHP;
    }

    public bool isDodge()
    {
        // The roll is 0..99. With Hit 0.9 and Dodge 0.1 the threshold is 80, so rolls 81 to 99
        // dodge, which is 19 in 100.
        if(r.Next(100) > (atkAtt.Hit - defAtt.Dodge)*100){
            target.mCharacter.actionBeHit(2,string.Empty);
            damage = 0;
            return true;
        }
        return false;
    }

    public void CountMortal()
    {
        // MortalRate is compared with the roll directly, so it is a percent, unlike Thump and
        // Crit, which are fractions scaled by 100.
        if(r.Next(100) < atkAtt.MortalRate)
        {
            damage = -atkAtt.MaxAtk;
        }
        else
        {
            damage = -atkAtt.Atk;
        }
    }

    public void CountIncrease(float phy,float mag)
    {
        damage = damage * phy - atkAtt.MagAtk * mag;
    }

    public void CountThump()
    {
        if(atkAtt.Thump!=0)
        {
            if(r.Next(100) < atkAtt.Thump*100)
            {
                damage -= atkAtt.ThumpValue;
            }
        }
    }

    public void CountDamageUp()
    {
        if(atkAtt.Crit!=0)
        {
            if(r.Next(100) < (atkAtt.Crit - defAtt.CritRateDown)*100)
            {
                isCrit = true;
                // The multiplier is CritValue + 2 - CritValueDown; CritValue 0.5 with no reduction
                // gives ×2.5.
                damage = damage * (atkAtt.CritValue + 2 - defAtt.CritValueDown);
            }
        }
        damage = damage * (atkAtt.DamageUpRate + 1.0f);
        // Damage is negative, so subtracting the flat bonus adds more harm.
        damage = damage - atkAtt.DamageUpValue;
    }

    public void CountScatter()
    {
        if(atkAtt.ScatterRate>0)
        {
            int scatterDamage = 0;
            if(r.Next(0,100) < atkAtt.ScatterRate)
            {
                // FloorToInt on negative damage rounds away from zero, so -10.5 becomes -11. The
                // amount is added to the HP of every foe the caster finds within 2 units of the
                // target.
                scatterDamage = Mathf.FloorToInt(damage * atkAtt.Scatter);
                ArrayList impacts = caster.findFoeObject(target.getPosition(),2.0f);
                foreach(GameObject obj in impacts)
                {
                    obj.GetComponent<AIObject>().getAtt().HP += scatterDamage;
                }
            }
        }
    }

    public void CountRelation()
    {
        // The multiplier comes from the attacker's relation table, keyed by the defender's DefType
        // as text.
        damage = atkAtt.atkRelatin.get(defAtt.DefType.ToString()).floatVal() * damage;
    }

    public void CountDefence(bool isphy)
    {
        if(isphy)
        {
            float targetPhyDef = defAtt.PhyDef * (1 - atkAtt.IgnorePhyRate) - atkAtt.IgnorePhyValue;
            // Defence of 600 with nothing ignored gives 600/2400 = 0.25, so 75% of the damage
            // remains.
            damage = damage * (1 - targetPhyDef/(1800+targetPhyDef));
        }
        else
        {
            float targetMagDef = defAtt.MagDef * (1 - atkAtt.IgnoreMagRate) - atkAtt.IgnoreMagValue;
            damage = damage * (1 - targetMagDef/(1800+targetMagDef));
        }
    }

    public void CountRebound()
    {
        if(defAtt.DamageRebound>0)
        {
            int reboundDamage = Mathf.FloorToInt(damage * defAtt.DamageRebound);
            atkAtt.HP += reboundDamage;
            caster.mCharacter.actionBeHit(0,reboundDamage.ToString());
        }
    }

    public void CountParry()
    {
        if(r.Next(100) < defAtt.Parry*100)
        {
            target.mCharacter.actionBeHit(4,string.Empty);
            damage = damage * (1 - defAtt.ParryRate);
            damage = damage + defAtt.ParryValue;
            // The clamp stops a parry from turning a hit into healing.
            if(damage>0){
                damage = 0;
            }
        }
    }

    public void CountDamageDown()
    {
        damage = damage * (1 - defAtt.DamageDownRate) + defAtt.DamageDownValue;

        if(damage>0)
        {
            damage = 0;
        }
    }

    public void CountSuckBlood()
    {
        if(atkAtt.BloodSuck>0)
        {
            // Damage is negative here, so value is negative: -200 with BloodSuck 0.1 gives -20,
            // the attacker gains 20 HP and "+20" is shown.
            int value = Mathf.FloorToInt(damage * atkAtt.BloodSuck);
            atkAtt.HP -= value;
            caster.mCharacter.actionBeHit(1,"+" +(-value).ToString());
        }
    }

    public void CountTargetHp()
    {
        int temp = defAtt.HP;
        int inc = Mathf.FloorToInt(damage);
        // While Shield is positive, the whole hit goes to Shield, even beyond what it holds, and
        // HP is unchanged, so no number pops up.
        if(inc < 0 && defAtt.Shield>0){
            defAtt.Shield += inc;
        }else{
            defAtt.HP += inc;
        }
        if(temp != defAtt.HP)
        {
            inc = defAtt.HP - temp;
            if(inc < 0){
                if(isCrit){
                    target.mCharacter.actionBeHit(3,inc.ToString()+Dic.get("shop_button_phy_2"));
                    isCrit = false;
                }else{
                    target.mCharacter.actionBeHit(0,inc.ToString());
                }
            }else{
                target.mCharacter.actionBeHit(1,"+"+inc.ToString());
            }
        }

        if(damage<0)
        {
            target.onBeHit(caster);
        }
        // Clears damage so the next hit starts again from the subclass's base value.
        ResetDamage();
    }

    public virtual void ResetDamage(){}
}
