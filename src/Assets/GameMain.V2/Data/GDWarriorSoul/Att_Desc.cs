/*
 * Loads the attribute type, display text and seven quality thresholds for an id from the AttType
 * table, and caches each Att_Desc by id in a static Hashtable. CheckQuality maps a value to the
 * highest quality index whose threshold it reaches.
 */
using System;
using System.Collections;
using UnityEngine;

public class Att_Desc
{
    public static DBCItem s_DB = null;
    public const int MaxQualityNum = 7;

	public int id;
	public int type = -1;
	public string desc = string.Empty;
	public float[] qualityVals = new float[MaxQualityNum];
    public static Hashtable s_DescHash = new Hashtable();

    public static Att_Desc getDesc(int id)
	{
        // The first request for an id builds the object, and later calls return that same
        // instance.
        if (!s_DescHash.Contains(id))
        {
            Att_Desc nDesc = new Att_Desc(id);
            s_DescHash.Add(id, nDesc);
        }
        return (Att_Desc)s_DescHash[id];
	}

	public Att_Desc(int id)
	{
        // The table is loaded once and shared. If loading fails, the object keeps type -1, an
        // empty desc and zero thresholds, and is still cached.
        if (s_DB == null)
        {
            s_DB = DBCManager.getDBC("AttType");
            if (s_DB == null)
            {
                Logger.LogError("Load WDB [ AttType ] error ! ");
                return;
            }
        }

        type = s_DB.findValue("type", "id", id.ToString()).intVal();
        desc = Dic.get(s_DB.findValue("dic", "id", id.ToString()).strVal());

        for (int i = 0; i < MaxQualityNum; i++)
        {
            qualityVals[i] = s_DB.findValue("quality_" + i.ToString(), "id", id.ToString()).floatVal();
        }
	}

	public int CheckQuality(float val)
	{
        // Scans from index 6 down and stops at the first threshold no greater than val. With
        // thresholds 0, 10, 20 and higher, val 25 gives 2. Values below every threshold from 1 up
        // give 0.
        int i = MaxQualityNum -1;
        for (; i > 0; i--)
        {
            if (val >= qualityVals[i])
                break;
        }
        return i;
	}
}
