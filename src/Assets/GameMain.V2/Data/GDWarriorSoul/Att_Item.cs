/*
 * Holds one attribute value stored as an encoded int next to its shared Att_Desc. Values are read
 * through Encryptor.decodeing, scaled by the descriptor's type: type 0 as an int, type 1 divided
 * by 10000, and type 2 divided by 100 as a percentage.
 */
using UnityEngine;

public class Att_Item
{
	public Att_Desc desc;
	public int data;

    public Att_Item(int id)
    {
        desc = Att_Desc.getDesc(id);
    }

    /// <summary>
    /// Both operators change the stored data of this instance and return it, rather than making a
    /// new item.
    /// </summary>
    public static Att_Item operator +(Att_Item info, int value)
    {
        info.data += value;
        return info;
    }

    public static Att_Item operator -(Att_Item info, int value)
    {
        info.data -= value;
        return info;
    }

    //return int value
    public int ToInt()
    {
        return Encryptor.decodeing(data);
    }

    //return float value
    public float ToFloat()
    {
        // For example, a decoded 2500 gives 0.25.
        return (float)Encryptor.decodeing(data) / 10000f;
    }

    //return precentage
    public float ToPrecentage()
    {
        // For example, a decoded 2500 gives 25, which getValue shows as "25%".
        return (float)Encryptor.decodeing(data) / 100f;
    }

    public string getValue()
	{
		//return string type
		string str = string.Empty;
        switch (desc.type)
        {
            case 0:
                str += ToInt();
                break;
            case 1:
                str += ToFloat();
                break;
            case 2:
                str += ToPrecentage() + "%";
                break;
            default:
                return string.Empty;
        }
		return str;
	}

    public float GetValueNum()
    {
        switch (desc.type)
        {
            case 0:
                return ToInt();
            case 1:
                return ToFloat();
            case 2:
                return ToPrecentage();
            default:
                // -1 marks a type outside 0 to 2.
                return -1;
        }
    }

    public int CheckQuality(float val)
    {
        return desc.CheckQuality(val);
    }
}
