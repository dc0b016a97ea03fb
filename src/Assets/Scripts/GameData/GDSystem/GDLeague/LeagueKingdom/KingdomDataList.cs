/*
 * Summary of one kingdom: Unpack reads the id and owner from the stream and resolves the kingdom
 * and capital rows, which the capital getters then read. Unpack must run before those getters,
 * since capitalRecord is set there.
 */
using UnityEngine;

public class KingdomInfoList
{
    public int id;              //国家ID0-2
    public int lid;             //帮主ID
    public string leagueName;   //帮派名
    public DBCRecord kingdomRecord;
    public DBCRecord capitalRecord;

    public virtual void Unpack(NetEvent evt)
    {
        // 3 bits on the wire; the capital row then comes from the kingdom row's town_capital
        // column.
        id = evt.getInt(3);        
        kingdomRecord = DBCManager.getDBC("League_Kingdom").getRecord(id);
        capitalRecord = DBCManager.getDBC("League_Town").getRecord(kingdomRecord.get("town_capital").intVal());

        lid = evt.getInt(32);
        // leagueName is sent only for a non-zero lid, so callers should check lid before using it.
        if (lid != 0)
        {
            leagueName = evt.getString();
        }
    }

    public string GetCapitalName()
    {
        return Dic.get(capitalRecord.get("dic_name").strVal());
    }
    public string GetCapitalIcon()
    {
        return capitalRecord.get("icon").strVal();
    }
    public Vector3 GetCapitalPos()
    {
        return new Vector3(capitalRecord.get("pos_x").floatVal(), capitalRecord.get("pos_y").floatVal(), 0);
    }
}
