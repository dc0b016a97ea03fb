/*
 * Shows a hero's attributes as 26 name/value label pairs, with each value colored by its quality
 * tier. setHeroInfo stores the hero and finds the label pairs under the child objects Attribute_0
 * to Attribute_25. It then fills each row from the hero's attribute array, passing the values
 * through GenQualityStr. GenQualityStr looks up the tier for the row's attribute and wraps the
 * text in that tier's color prefix and NGUI's "[-]" closing tag. GenAbility is a separate helper
 * that computes a combined value from a base and an extra amount.
 */
using UnityEngine;

/// <summary>
/// 武将属性界面
/// </summary>
public class GUIHeroAttribute : MonoBehaviour
{
    /// <summary>
    /// Holds the Name and Value labels of one attribute row. The row's transform must have children
    /// named Name and Value that carry a UILabel.
    /// </summary>
    public class _AttUI
    {
        public UILabel name;
        public UILabel value;
        public _AttUI(int index,Transform tran)
        {
            name = tran.FindChild("Name").GetComponent<UILabel>();
            value = tran.FindChild("Value").GetComponent<UILabel>();
        }
        public void set(string name,string value)
        {
            this.name.text = name;
            this.value.text = value;
        }
    }
    /// <summary>
    /// Sets both the length of AttUIs and the range of Attribute_N children looked up, so it must
    /// match the rows set below (indices 0 to 25).
    /// </summary>
    public const int MaxAttributeSize = 26;
    public _AttUI[] AttUIs;
    /// <summary>
    /// The hero being shown. GenQualityStr reads it to choose a color, and with null it returns the
    /// text uncolored.
    /// </summary>
    public HeroInfo hero = null;
    public void setHeroInfo(HeroInfo hero)
    {
        this.hero = hero;
        // AttUIs is rebuilt on every call, so the labels are looked up again each time a hero is
        // set.
        AttUIs = new _AttUI[MaxAttributeSize];
        for(int i=0;i<MaxAttributeSize;i++)
        {
            Transform tran = transform.FindChild("Attribute_" + i);
            AttUIs[i] = new _AttUI(i, tran);
        }
        // The quality row uses the hero's own quality twice: as an index into GameData.ItemQuality
        // for the color, and to build the text key, so quality 3 reads the key "hero_quality_3".
        AttUIs[0].set(Dic.get("hero_quality"), GameData.ItemQuality[hero.quality] + Dic.get("hero_quality_" + hero.quality) + "[-]");
        // Health is shown as base plus extra health, and that sum is graded against the
        // HeroAtt_Health thresholds. For example, 800 + 200 is graded and shown as 1000.
        int hp = hero.attributes[(int)Define.HeroAtt.HeroAtt_Health].ToInt() + hero.attributes[(int)Define.HeroAtt.HeroAtt_ExtHealth].ToInt();
        AttUIs[1].set(Dic.get("hero_health"), GenQualityStr((int)Define.HeroAtt.HeroAtt_Health, hp));
        int minAtt = hero.attributes[(int)Define.HeroAtt.HeroAtt_MinAtt].ToInt();
        int maxAtt = hero.attributes[(int)Define.HeroAtt.HeroAtt_MaxAtt].ToInt();
        // Attack is shown as a "min-max" range such as "120-180", but only the maximum is used to
        // pick the color.
        AttUIs[2].set(Dic.get("hero_atk"), GenQualityStr((int)Define.HeroAtt.HeroAtt_MaxAtt, maxAtt, minAtt + "-" + maxAtt));
        AttUIs[3].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Def].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Def, hero.attributes[(int)Define.HeroAtt.HeroAtt_Def].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_Def].getValue()));
        AttUIs[4].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Agi].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Agi, hero.attributes[(int)Define.HeroAtt.HeroAtt_Agi].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_Agi].getValue()));
        AttUIs[5].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Int].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Int, hero.attributes[(int)Define.HeroAtt.HeroAtt_Int].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_Int].getValue()));
        // The four *0 attributes show GetValueNum converted to text rather than getValue, and
        // ValueNumTemp0 is reused for each of them.
        float ValueNumTemp0 = hero.attributes[(int)Define.HeroAtt.HeroAtt_Str0].GetValueNum();
        AttUIs[6].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Str0].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Str0, ValueNumTemp0, ValueNumTemp0 + ""));
        ValueNumTemp0 = hero.attributes[(int)Define.HeroAtt.HeroAtt_Agi0].GetValueNum();
        AttUIs[7].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Agi0].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Agi0, ValueNumTemp0, ValueNumTemp0 + ""));
        ValueNumTemp0 = hero.attributes[(int)Define.HeroAtt.HeroAtt_Int0].GetValueNum();
        AttUIs[8].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Int0].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Int0, ValueNumTemp0, ValueNumTemp0 + ""));
        ValueNumTemp0 = hero.attributes[(int)Define.HeroAtt.HeroAtt_Health0].GetValueNum();
        AttUIs[9].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_Health0].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_Health0, ValueNumTemp0, ValueNumTemp0 + ""));
        AttUIs[10].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_StAttack].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_StAttack, hero.attributes[(int)Define.HeroAtt.HeroAtt_StAttack].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_StAttack].getValue()));
        AttUIs[11].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_PhAttack].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_PhAttack, hero.attributes[(int)Define.HeroAtt.HeroAtt_PhAttack].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_PhAttack].getValue()));
        AttUIs[12].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_PhContrl].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_PhContrl, hero.attributes[(int)Define.HeroAtt.HeroAtt_PhContrl].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_PhContrl].getValue()));
        AttUIs[13].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeRecover].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_LifeRecover, hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeRecover].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeRecover].getValue()));
        // Shows the LifeSucked and TaclSucked values joined by "+". Only the LifeSucked number
        // decides the color.
        AttUIs[14].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeSucked].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_LifeSucked, hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeSucked].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_LifeSucked].getValue() + "+" + hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclSucked].getValue()));
        AttUIs[15].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_CToughness].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_CToughness, hero.attributes[(int)Define.HeroAtt.HeroAtt_CToughness].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_CToughness].getValue()));
        AttUIs[16].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_ToughDefence].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_ToughDefence, hero.attributes[(int)Define.HeroAtt.HeroAtt_ToughDefence].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_ToughDefence].getValue()));
        // The label text comes from the TaclRecover attribute, while the color and the first value
        // come from ToughRecover. The TaclRecover value follows after a "+".
        AttUIs[17].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclRecover].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_ToughRecover, hero.attributes[(int)Define.HeroAtt.HeroAtt_ToughRecover].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_ToughRecover].getValue() + "+" + hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclRecover].getValue()));
        AttUIs[18].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_StCtRate].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_StCtRate, hero.attributes[(int)Define.HeroAtt.HeroAtt_StCtRate].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_StCtRate].getValue()));
        AttUIs[19].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_StRpRate].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_StRpRate, hero.attributes[(int)Define.HeroAtt.HeroAtt_StRpRate].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_StRpRate].getValue()));
        AttUIs[20].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_PhCtRate].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_PhCtRate, hero.attributes[(int)Define.HeroAtt.HeroAtt_PhCtRate].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_PhCtRate].getValue()));
        AttUIs[21].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_PhRpRate].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_PhRpRate, hero.attributes[(int)Define.HeroAtt.HeroAtt_PhRpRate].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_PhRpRate].getValue()));
        // Movement and tactic speed follow the same pattern: the Ext attribute names the row, and
        // the base attribute is graded, with the Ext value appended after "+".
        AttUIs[22].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_MoveSpeedExt].desc.desc, GenQualityStr( (int)Define.HeroAtt.HeroAtt_MoveSpeed ,hero.attributes[(int)Define.HeroAtt.HeroAtt_MoveSpeed].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_MoveSpeed].getValue() + "+" + hero.attributes[(int)Define.HeroAtt.HeroAtt_MoveSpeedExt].getValue()));
        AttUIs[23].set(hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclSpeedExt].desc.desc, GenQualityStr((int)Define.HeroAtt.HeroAtt_TaclSpeed, hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclSpeed].GetValueNum(), hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclSpeed].getValue() + "+" + hero.attributes[(int)Define.HeroAtt.HeroAtt_TaclSpeedExt].getValue()));

        AttUIs[24].set(Dic.get("att_gongji"),hero.getAtkSpeed().ToString());
        // Move speed is scaled by 100 for display, so 1.25 is shown as "125". These two rows are
        // not colored.
        AttUIs[25].set(Dic.get("att_yidongsudu"),(hero.getMoveSpeed() * 100).ToString());
    }
    /// <summary>
    /// Grades val against the thresholds of attribute type, then returns that tier's color prefix,
    /// the number, and "[-]".
    /// </summary>
    public string GenQualityStr(int type,float val)
    {
        if (hero == null)
        {
            return val.ToString();
        }
        return GameData.ItemQuality[hero.attributes[type].CheckQuality(val)] + val.ToString() + "[-]";
    }
    /// <summary>
    /// Same as the overload above, but it grades the number num and shows the string val instead.
    /// This lets ranges and "a+b" texts be colored by a single number.
    /// </summary>
    public string GenQualityStr(int type, float num,string val)
    {
        if (hero == null)
        {
            return val;
        }
        return GameData.ItemQuality[hero.attributes[type].CheckQuality(num)] + val + "[-]";
    }
    /// <summary>
    /// Computes (ori + ext/10) * (1 + ext/1000) and truncates it to an int. For example, ori 100
    /// and ext 50 give 105 * 1.05 = 110.25, which becomes 110.
    /// </summary>
    public float GenAbility(float ori,float ext)
    {
        Logger.LogInfo("ori[" + ori + "]ext[" + ext + "]");
        return (int)((ori + (ext / 10) ) * (1 + ext / 1000));
    } 
}
