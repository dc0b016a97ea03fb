/*
 * Extends the kingdom summary with seven towns. After the base reads id, owner and league name,
 * the town rows are resolved from League_Town through the kingdom row's town0 to town6 columns.
 * Town states follow in the stream only when the kingdom has an owner. The getters read names,
 * icons, positions and resource limits from the rows.
 */
using UnityEngine;

public class KingdomInfo : KingdomInfoList
{
    public _TownInfo[] towns = new _TownInfo[7];
    public DBCRecord[] townRecords = new DBCRecord[7];

    public override void Unpack(NetEvent evt)
    {
        base.Unpack(evt);
        for (int i = 0; i < townRecords.Length; ++i)
        {
            townRecords[i] = DBCManager.getDBC("League_Town").getRecord(kingdomRecord.get("town" + i).intVal());
        }

        // With lid 0 the stream carries no town data, so towns keep whatever they held before;
        // town objects are created once and reused on later unpacks.
        if (lid != 0)
        {
            for (int i = 0; i < towns.Length; ++i)
            {
                if (towns[i] == null)
                {
                    towns[i] = new _TownInfo();
                }

                towns[i].Unpack(evt);
            }
        }
    }

    /// <summary>
    /// Indexes outside 0 to 6 return a default instead of throwing; the other town getters check
    /// the same way.
    /// </summary>
    public string GetTownName(int index)
    {
        if (index < 0 || index >= townRecords.Length)
        {
            return string.Empty;
        }

        return Dic.get(townRecords[index].get("dic_name").strVal());
    }
    public string GetTownIcon(int index)
    {
        if (index < 0 || index >= townRecords.Length)
        {
            return string.Empty;
        }

        return townRecords[index].get("icon").strVal();
    }
    public Vector3 GetTownPos(int index)
    {
        if (index < 0 || index >= townRecords.Length)
        {
            return Vector3.zero;
        }

        return new Vector3(townRecords[index].get("pos_x").floatVal(), townRecords[index].get("pos_y").floatVal(), 0);
    }

    public int GetTownResourceType(int index)
    {
        if (index < 0 || index >= townRecords.Length)
        {
            return 0;
        }

        return townRecords[index].get("res_type").intVal();
    }
    public int GetTownMaxResource(int index)
    {
        if (index < 0 || index >= townRecords.Length)
        {
            return 0;
        }

        return townRecords[index].get("max_val").intVal();
    }

    public class _TownInfo
    {
        public int resource;	//当前资源值
        public int uid; //玩家
        public string name;
        public int vip;
        public int level;

        public void Unpack(NetEvent evt)
        {
            resource = evt.getInt(32);
            uid = evt.getInt(32);
            // Name, vip and level are only read for a non-zero uid; with uid 0 they keep their
            // earlier values.
            if (uid != 0)
            {
                name = evt.getString();
                vip = evt.getInt(4);
                level = evt.getInt(7);
            }
        }
    }
}
