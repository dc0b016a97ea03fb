/*
 * Defines the abstract base for skills and a factory that builds them from a data table. reset
 * stores the table name and the SkillSystem; it must run before NewSkill, which calls that system.
 * NewSkill finds the row whose "id" matches, creates the class named in its "classId" column by
 * reflection, copies the row's values into fields and registers the skill with the system.
 * Subclasses put their behaviour in the on* hooks. active() and stop() flip the play flag around
 * onActive and onStop, and INT, FLOAT and STRING read the row's param0..param14 columns.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 技能基类，继承此类，并实现相应的接口即可
/// </summary>
public abstract class Skill
{
    /// <summary>
    /// Shared by every skill; reset sets it and NewSkill and Remove go through it.
    /// </summary>
    public static SkillSystem s_SkillSystem = null;  /// 技能系统对象 

    //技能名称,挂接到播放角色上
    public bool isCommonSkill = true;
    /// <summary>
    /// Holds either the raw "name" column or, for any value other than "skill_name_null", the text
    /// Dic.get returns for it.
    /// </summary>
    public string SkillName = string.Empty;

    public int id;  /// 技能编号
    public int lvl; /// 技能等级
    public AIObject caster; /// 施放者 
    public DBCRecord info; /// 存储表项 
    public bool play = false; /// 播放状态 
    public float Range;
    /// <summary>
    /// count is the live counter; Count keeps the "hittime" value read at creation so ResetCount
    /// can restore count.
    /// </summary>
    public int count;
    public int Count;

    /// <summary>
    /// 技能创建
    /// </summary>
    public abstract void onCreate();

    /// <summary>
    /// 激活技能
    /// </summary>
    public abstract void onActive();

    /// <summary>
    /// 播放技能 
    /// </summary>
    public abstract void onTick();

    /// <summary>
    /// 停止技能 
    /// </summary>
    public abstract void onStop();

    /// <summary>
    /// 释放技能 
    /// </summary>
    public abstract void onDestroy();

    /// <summary>
    /// FireTime is the unscaled wind-up; fireTime is the value the subclasses compare against, and
    /// changeSpeed rescales it from FireTime.
    /// </summary>
    public float FireTime = 0.0f;
    public float fireTime = 0.0f;//施法前摇时间

    /// <summary>
    /// 技能动作播放速度
    /// </summary>
    public float actionSpeed = 1.0f;//技能播放倍速

    //-------------------------------------------------// 
    /// <summary>
    /// 技能配置文件
    /// </summary>
    public static string s_SkillConfig = "Skill_Level";

    //-------------------------------------------------// 
    /// <summary>
    /// 创建游戏系统.并初始化
    /// </summary>
    /// <param name="sys"></param>
    /// <param name="config"></param>
    public static void reset(SkillSystem sys, string config)
    {
        s_SkillConfig = config;
        s_SkillSystem = sys;
    }

    /// <summary>
    /// 创建一个技能
    /// </summary>
    /// <param name="caster">施放者</param>
    /// <param name="id">技能号</param>
    /// <param name="level">技能等级</param>
    /// <returns></returns>
    public static Skill NewSkill(AIObject caster, int id, int level)
    {
        // The id is matched as a string against the "id" column of the current config table.
        DBCRecord rec = DBCManager.getDBC(s_SkillConfig).getRecord("id", id.ToString());
        if (rec == null)
        {
            // An unknown id returns null and registers nothing.
            return null;
        }

        string type = rec.get("classId").strVal();

        // The classId text must be a type name Type.GetType can resolve, naming a Skill subclass
        // with a parameterless constructor; if GetType returns null, CreateInstance throws
        // ArgumentNullException.
        Skill skill_0 = (Skill)Activator.CreateInstance(Type.GetType(type));
        skill_0.id = id;
        skill_0.info = rec;
        skill_0.caster = caster;
        skill_0.lvl = level;
        skill_0.count = rec.get("hittime").intVal();
        skill_0.Count = skill_0.count;
        skill_0.Range = rec.get("range").floatVal();
        skill_0.SkillName = rec.get("name").strVal();
        // Only a translated name marks the skill as non-common, which makes active() pass the name
        // to caster.mCharacter.actionSkillName.
        if (skill_0.SkillName != "skill_name_null")
        {
            skill_0.SkillName = Dic.get(skill_0.SkillName);
            skill_0.isCommonSkill = false;
        }
        // Throws if reset has not yet set s_SkillSystem.
        s_SkillSystem.AddSkill(skill_0);
        
        return skill_0;
    }

    /// <summary>
    /// 删除一个技能
    /// </summary>
    /// <param name="obj"></param>
    public static void Remove(Skill obj)
    {
        // Either argument being null makes this a no-op.
        if (s_SkillSystem != null && obj != null)
        {
            s_SkillSystem.RemoveSkill(obj);
        }
    }

    /// <summary>
    /// 分七种情况处理|分割
    /// 第N种情况的ID分割
    /// </summary>
    /// <param name="str"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int SplitStr(String str, int index)
    {
        // index is 1-based and 0 returns -1; for "3|7||9" the empty entry is dropped, so index 3
        // gives 9.
        if (index == 0)
        {
            return -1;
        }
        string[] iDs = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        return int.Parse(iDs[index - 1]);
    }
    #region 合并前的代码 
    /// <summary>
    /// Reads column "param" + index for an index from 0 to 14; any other index returns 0, and
    /// int.Parse throws on text that is not an integer.
    /// </summary>
    public int INT(int index)
    {
        if (index < 0 || index > 14)
        {
            return 0;
        }
        string key = "param" + index;
        return int.Parse(info.get(key).strVal());
    }

    public float FLOAT(int index)
    {
        if (index < 0 || index > 14)
        {
            return 0;
        }
        string key = "param" + index;
        // The invariant culture makes "0.5" parse the same whatever the device locale is.
        return float.Parse(info.get(key).strVal(), System.Globalization.CultureInfo.InvariantCulture);
    }

    public string STRING(int index)
    {
        if (index < 0 || index > 14)
        {
            return string.Empty;
        }
        string key = "param" + index;
        return info.get(key).strVal();
    }
    #endregion


    public void active()
    {
        // With a dead caster, play stays false and onActive is not called.
        if (!caster.getDeath()) //如果没有死亡才能激活
        {
            play = true;

            if (!isCommonSkill)
            {
                caster.mCharacter.actionSkillName(SkillName);
            }            

            onActive();
        }
    }

    public void stop()
    {
        // play is cleared before onStop runs, so isActive already reports false inside onStop.
        play = false;
        onStop();
    }

    public bool isActive()
    {
        return play;
    }

    public float getRange()
    {
        return Range;
    }

    public float getDistance()
    {
        // Read from the row on each call, unlike Range, which is cached by NewSkill.
        return info.get("distance").floatVal();
    }

    public int getIndex()
    {
        return info.get("index").intVal();
    }

    public void changeSpeed(float f)
    {
        actionSpeed = f;
        // Dividing the base value means a speed of 2 turns a FireTime of 0.6 into 0.3; an f of 0
        // gives an infinite float.
        fireTime = FireTime / f;
    }

    public ArrayList GetSkillTarget(int type, Vector2 v, float distance)
    {
        // 0 selects friendly objects; any other value selects foes.
        if (type == 0)
        {
            return caster.findFriObject(v, distance);	// 己方
        }
        else
        {
            return caster.findFoeObject(v, distance);		// 敌方
        }
    }

    public void ResetCount()
    {
        count = Count;
    }

    public static DBCRecord getSkillRecord(int id)
    {
        // Always reads the "Skill_Level" table rather than s_SkillConfig, and returns null if that
        // table is not loaded.
        DBCItem item = DBCManager.getDBC("Skill_Level");
        if (item == null)
        {
            return null;
        }
        return item.getRecord("id", id.ToString());
    }
}
