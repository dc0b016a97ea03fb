/*
 * Looks up a text string by index in the "Dic" table, which is loaded and cached on first use.
 * Unknown indices return an empty string.
 */
using UnityEngine;

public class Dic
{
    public static DBCItem s_DicItem = null;

    public static string get(string index)
    { 
        if(s_DicItem == null)
        {
            s_DicItem = DBCManager.getDBC("Dic");
        }

        DBCCell cell = s_DicItem.findValue("record", "index", index);
        if(cell == null)
        {
            return string.Empty;
        }

        return cell.strVal();
    }
}
