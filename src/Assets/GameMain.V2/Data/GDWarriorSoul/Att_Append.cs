/*
 * Describes one extra attribute of a soul: a shared Att_Desc, an append type and an integer value.
 * Gen builds it either from a space-separated "id type value" string or from three ints. The
 * getValue methods format the value with a bracketed colour code: green with a plus sign for
 * positive values, orange otherwise. Types 1 and 3 to 7 are shown as percentages with the value
 * divided by 100. The level overload multiplies by the level before dividing.
 */
using System;
using UnityEngine;

//战魂附加属性描述
public class Att_Append
{
    public static Att_Append Gen(string data)
    {
        // Empty tokens are dropped, so repeated spaces are fine. Anything other than exactly three
        // tokens returns null.
        string[] sSets = data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (sSets.Length != 3)
            return null;

        Att_Append res = null;
        // If parsing throws, the error is logged and the object is still returned, with only the
        // fields set before the failure.
        try
        {
            res = new Att_Append();
            res.desc = Att_Desc.getDesc(Int32.Parse(sSets[0]));
            res.appendType = Int32.Parse(sSets[1]);
            res.data = Int32.Parse(sSets[2]);
        }
        catch (Exception ex)
        {
            string str = "Attribute Append Generate error : [" + data + "]\n " + ex.Message + "\n" + ex.StackTrace;
            Logger.LogError(str);
        }
        return res;
    }

    public static Att_Append Gen(int id, int appendType, int data)
    {
        return new Att_Append()
        {
            desc = Att_Desc.getDesc(id),
            appendType = appendType,
            data = data
        };
    }

    // return color string : value
    public string getValue()
    {
        string str = string.Empty;

        // The colour follows the sign of data. Zero counts as non-positive and gets orange with no
        // plus sign.
        if (data > 0)
            str += "[90ff00]+";
        else
            str += "[ff7800]";

        switch (appendType)
        {
            case 0:
                str += data;
                break;
            case 1:
                // Integer division truncates. For example, 1250 shows as "12%".
                str += (data / 100) + "%";
                break;
            case 2:
                str += data;
                break;
            case 3:
                str += (data / 100) + "%";
                break;
            case 4:
            case 5:
            case 6:
            case 7:
                str += (data / 100) + "%";
                break;
            default:
                // An unknown type returns an empty string with no colour code.
                return string.Empty;
        }
        return str + "[-]";
    }

    public string getValue(int level)
    {
        string str = string.Empty;

        if (data > 0)
            str += "[90ff00]+";
        else
            str += "[ff7800]";

        switch (appendType)
        {
            case 0:
                // The level multiplies before division. For example, data 150 at level 3 with type
                // 1 gives 450 / 100 = "4%".
                str += (data * level);
                break;
            case 1:
                str += (data * level / 100) + "%";
                break;
            case 2:
                str += (data * level);
                break;
            case 3:
                str += (data * level / 100) + "%";
                break;
            case 4:
            case 5:
            case 6:
            case 7:
                str += (data * level / 100) + "%";
                break;
            default:
                return string.Empty;
        }
        return str + "[-]";
    }

    //填写：技能、英雄基础、英雄战魂之类觉醒后的多数值变化描述
    public string getDesc()
    {
        return desc.desc;
    }

	//属性种类
	public Att_Desc desc;

	//属性数值
	public int data;

    //  0、把XX增加整数点；
    //  1、把XX提高X%
    //  2、把XX修改为 整数
    //  3、把XX修改为X%
    public const int BasePoint = 0;
    /// <summary>
    /// Types 4 to 7 are formatted the same way as type 1, as a percentage.
    /// </summary>
    public const int BasePrecent = 1;
    public const int WholePoint = 2;
    public const int WholePrecent = 3;
    public const int BasePointPrecent = 4;
    public const int BasePrecentPrecent = 5;
    public const int WholePointPrecent = 6;
    public const int WholePrecentPrecent = 7;
    public int appendType;
}
