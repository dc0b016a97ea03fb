/*
 * Loads a troop type's stats from the Unit table and returns them for the current level. refresh
 * finds the row by id, reads the max level and population cost, and splits each per-level column
 * on spaces into a list indexed by level. The columns are combat, produce time, required army
 * level, hp, atk, def, and produce and research costs. Every getter returns a fallback when the
 * row was not found, and the research-related getters also return one at max level.
 */
using UnityEngine;
using System.Collections;

public class ArmInfo : BaseInfo
{
    public const int MaxNum_ArmSkill = 4;
    DBCRecord   armInfo;                //兵种信息
    int         maxLevel;               //最大等级
    int         popCost;                //人口占位
    ArrayList   combats = new ArrayList();
    ArrayList   produceTimes = new ArrayList();
    ArrayList   needArmyLevels = new ArrayList();
    ArrayList   HPs = new ArrayList();
    ArrayList   ATKs = new ArrayList();
    ArrayList   DEFs = new ArrayList();
    ArrayList   goldCost = new ArrayList();
    ArrayList   soulCost = new ArrayList();
    ArrayList   resGoldCost = new ArrayList();
    ArrayList   resSoulCost = new ArrayList();

    /// <summary>
    /// tacticNums has three slots and skills has MaxNum_ArmSkill slots; nothing in this class fills
    /// them.
    /// </summary>
    public int[] tacticNums = new int[3];
    public int[] skills = new int[MaxNum_ArmSkill];

    public ArmInfo()
        :base(){
        
    }
    public override void refresh()
    {
        base.refresh();

        // The row is looked up with the id as a string; on failure armInfo stays null, and every
        // getter checks for that.
        armInfo = DBCManager.getDBC("Unit").getRecord("id", id.ToString());
        if (armInfo == null)
        {
            Logger.LogError("Load BaseInfo info fail!");
            return;
        }

        maxLevel = armInfo.get("max_level").intVal();
        popCost = armInfo.get("people").intVal();

        string[] vals;
        string str;
        str = armInfo.get("combat_effectiveness").strVal();
        // RemoveEmptyEntries tolerates repeated spaces, e.g. "10  20 30" gives 10, 20, 30 for
        // levels 0, 1 and 2; a non-numeric token makes int.Parse throw.
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            combats.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("produce_time").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            // Invariant culture makes a value such as 1.5 parse with a dot whatever the device
            // locale; it is stored boxed as float, which getProduceTime unboxes.
            produceTimes.Add(float.Parse(vals[i], System.Globalization.CultureInfo.InvariantCulture));
        }

        str = armInfo.get("army_level").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            needArmyLevels.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("hp").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            HPs.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("atk").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            ATKs.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("def").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            DEFs.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("produce_gold").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            goldCost.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("produce_jade").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            soulCost.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("research_gold").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            resGoldCost.Add(int.Parse(vals[i]));
        }

        str = armInfo.get("research_soul").strVal();
        vals = str.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < vals.Length; i++)
        {
            resSoulCost.Add(int.Parse(vals[i]));
        }
    }

    /// <summary>
    /// Base 200000 with the level in the last two digits, e.g. id 15 at level 3 gives 200015 * 100
    /// + 3 = 20001503.
    /// </summary>
    public override int getClientID()
    {
        return (id + 200000) * 100 + level;
    }
    /// <summary>
    /// Tag 1 marks troops; ItemInfo uses 2 and CityInfo 3.
    /// </summary>
    public override int getTag()
    {
        return 1;
    }

    public override Attribute genNetAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }
    public override Attribute genTabAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }

    public int getMaxLevel()
    {
        return maxLevel;
    }
    public float getProduceTime()
    {
        if (armInfo == null)
        {
            return 0;
        }

        // Lists are indexed by level directly, so level 0 reads the first entry and the column
        // must hold at least level + 1 values.
        return (float)produceTimes[level];
    }
    public int getHP()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)HPs[level];
    }
    public int getATK()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)ATKs[level];
    }
    public int getDEF()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)DEFs[level];
    }
    public int getGoldCost()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)goldCost[level];
    }
    public int getSoulCost()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)soulCost[level];
    }
    public override int getCombat()
    {
        if (armInfo == null)
        {
            return 0;
        }

        return (int)combats[level];
    }
    /// <summary>
    /// At max level there is no next level to research, so this returns int.MaxValue, a requirement
    /// no level meets, and both research cost getters return 0; below max, the lists are read at
    /// index level.
    /// </summary>
    public int getNeedArmyLevel()
    {
        if (armInfo == null || level == maxLevel)
        {
            return int.MaxValue;
        }

        return (int)needArmyLevels[level];
    }

    public int getResGoldCost()
    {
        if (armInfo == null || level == maxLevel)
        {
            return 0;
        }

        return (int)resGoldCost[level];
    }
    public int getResSoulCost()
    {
        if (armInfo == null || level == maxLevel)
        {
            return 0;
        }

        return (int)resSoulCost[level];
    }
    public int getPopCost()
    {
        if (armInfo == null)
        {
            return 0;
        }
        return popCost;
    }
    /// <summary>
    /// Read from the row on every call rather than cached; -1 when the row is missing.
    /// </summary>
    public int getArmType()
    {
        if (armInfo == null)
        {
            return -1;
        }

        return armInfo.get("type").intVal();
    }
    public string getDicRestrain()
    {
        if (armInfo == null)
        {
            return string.Empty;
        }

        // The column holds a text key that Dic.get turns into display text; GetName does the same
        // for the name.
        return Dic.get(armInfo.get("dic_restrain").strVal());
    }

    public override string GetName()
    {
        if (armInfo == null)
        {
            return string.Empty;
        }

        return Dic.get(armInfo.get("name").strVal());
    }
}
