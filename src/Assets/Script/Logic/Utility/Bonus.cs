/// <summary>
/// Packs one reward into 5 bytes (40 bits) through BitUtil: a 3-bit type at bits 0-2 is followed by
/// fields whose layout depends on that type. The static factories start from an empty bonus, set
/// the type and then the fields. Getter and setter pairs read and write each field at fixed bit
/// offsets, and getData unpacks the current type into an int array. pack and unpack move the raw 5
/// bytes to and from a BitBuffer.
/// </summary>
public class Bonus
{
    /// <summary>
    /// TYPE_EMPTY shares the value 7 with TYPE_7, so all three type bits set means empty.
    /// </summary>
    public const int TYPE_EMPTY = 7;

    public const int TYPE_RESOURCE = 0;
    public const int TYPE_ITEM = 1;
    public const int TYPE_HERO = 2;
    public const int TYPE_CREEP = 3;
    public const int TYPE_4 = 4;
    public const int TYPE_5 = 5;
    public const int TYPE_6 = 6;
    public const int TYPE_7 = 7;

    public const int RESOURCE_MONEY = 0;
    public const int RESOURCE_GOLD = 1;
    public const int RESOURCE_JADE = 2;
    public const int RESOURCE_EXP = 3;
    public const int RESOURCE_BLESS = 4;
    public const int RESOURCE_ENERGY = 5;
    public const int RESOURCE_LEADERSHIP = 6;
    public const int RESOURCE_SOULEXP = 7;
    public const int RESOURCE_EXPLOIT = 8;
    public const int RESOURCE_9 = 9;
    public const int RESOURCE_10 = 10;


    /*
     * Empty
     * Resource : type(3) res_type(5) res_val(32)
     * Item : type(3) item_key(20) item_num(10)
     * Hero : type(3) hero_tid(11) quality(3) level(7) hero_num(10)
     * Creep : type(3) creep_id(14) creep_num(10)
     */

    public byte[] data;   // 5byte = 40bit

    public Bonus()
    {
        // A new bonus starts empty: type bits 0-2 hold 7 and every other bit is zero.
        data = new byte[5];
        type(TYPE_EMPTY);
    }

    public Bonus(Bonus o)
    {
        data = new byte[5];
        set(o);
    }

    public static Bonus empty = new Bonus();

    public void set(Bonus o)
    {
        if (o != null)
        {
            // Copies o's bytes into the existing array; a null o leaves data unchanged.
            System.Array.Copy(o.data, data, o.data.Length);
        }
    }

    public Bonus copy()
    {
        Bonus o = new Bonus(this);
        return o;
    }

    public void clear()
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = 0;
        }
        // Zeroing first removes fields left from the previous type before the type is set to
        // empty.
        type(TYPE_EMPTY);
    }


    public static Bonus resource(int type, int val)
    {
        Bonus o = new Bonus();
        o.type(TYPE_RESOURCE);
        o.resType(type);
        o.resVal(val);
        return o;
    }

    public static Bonus item(int code, int num)
    {
        Bonus o = new Bonus();
        o.type(TYPE_ITEM);
        o.itemCode(code);
        o.itemNum(num);
        return o;
    }

    public static Bonus hero(int tid, int quality, int level, int num)
    {
        Bonus o = new Bonus();
        o.type(TYPE_HERO);
        o.heroTid(tid);
        o.heroQuality(quality);
        o.heroLevel(level);
        o.heroNum(num);
        return o;
    }

    public static Bonus creep(int creepid, int num)
    {
        Bonus o = new Bonus();
        o.type(TYPE_CREEP);
        o.creepId(creepid);
        o.creepNum(num);
        return o;
    }


    public int type()
    {
        return BitUtil.getInt(data, 0, 3);
    }

    public void type(int v)
    {
        BitUtil.set(data, 0, v, 3);
    }


    public int resType()
    {
        return BitUtil.getInt(data, 3, 5);
    }

    public int resVal()
    {
        // Resource layout: resType sits at bits 3-7 and resVal at bits 8-39, which fills the 40
        // bits exactly.
        return BitUtil.getInt(data, 8, 32);
    }

    public void resType(int v)
    {
        BitUtil.set(data, 3, v, 5);
    }

    public void resVal(int v)
    {
        BitUtil.set(data, 8, v, 32);
    }


    public int itemCode()
    {
        return BitUtil.getInt(data, 3, 20);
    }

    public int itemNum()
    {
        // RESOURCE_10 is used here only for its value 10 as the field width: itemNum occupies bits
        // 23-32, after the 20-bit itemCode at bits 3-22.
        return BitUtil.getInt(data, 23, RESOURCE_10);
    }

    public void itemCode(int v)
    {
        BitUtil.set(data, 3, v, 20);
    }

    public void itemNum(int v)
    {
        BitUtil.set(data, 23, v, RESOURCE_10);
    }


    public int heroTid()
    {
        return BitUtil.getInt(data, 3, 11);
    }

    public int heroQuality()
    {
        return BitUtil.getInt(data, 14, 3);
    }

    public int heroLevel()
    {
        return BitUtil.getInt(data, 17, 7);
    }

    /// <summary>
    /// Hero layout: tid at bits 3-13, quality at 14-16, level at 17-23 and num at 24-33.
    /// </summary>
    public int heroNum()
    {
        return BitUtil.getInt(data, 24, RESOURCE_10);
    }

    public void heroTid(int v)
    {
        BitUtil.set(data, 3, v, 11);
    }

    public void heroQuality(int v)
    {
        BitUtil.set(data, 14, v, 3);
    }

    public void heroLevel(int v)
    {
        BitUtil.set(data, 17, v, 7);
    }

    public void heroNum(int v)
    {
        BitUtil.set(data, 24, v, RESOURCE_10);
    }

    public int creepId()
    {
        // RESOURCE_10 + 4 gives a 14-bit creep id at bits 3-16; creepNum follows at bits 17-26.
        return BitUtil.getInt(data, 3, RESOURCE_10 + 4);
    }

    public int creepNum()
    {
        return BitUtil.getInt(data, 17, RESOURCE_10);
    }

    public void creepId(int v)
    {
        BitUtil.set(data, 3, v, RESOURCE_10 + 4);
    }

    public void creepNum(int v)
    {
        BitUtil.set(data, 17, v, RESOURCE_10);
    }



    /// <summary>
    /// Slot 0 always holds the type and unused slots stay 0; for TYPE_EMPTY or types 4-6, only slot
    /// 0 is filled.
    /// </summary>
    public int[] getData()
    {
        int[] _data = new int[5];
        _data[0] = type();
        switch (type())
        {
            case TYPE_RESOURCE:
                _data[1] = resType();
                _data[2] = resVal();
                break;
            case TYPE_ITEM:
                _data[1] = itemCode();
                _data[2] = itemNum();
                break;
            case TYPE_HERO:
                _data[1] = heroTid();
                _data[2] = heroQuality();
                _data[3] = heroLevel();
                _data[4] = heroNum();
                break;
            case TYPE_CREEP:
                _data[1] = creepId();
                _data[2] = creepNum();
                break;
        }
        return _data;
    }

    public bool isEmpty()
    {
        return type() == TYPE_EMPTY;
    }

    public void pack(BitBuffer buf)
    {
        // Hands the raw 5-byte array to buf, and unpack reads back into the same array, so the bit
        // layout above travels unchanged.
        buf.putBytes(data);
    }

    public void unpack(BitBuffer buf)
    {
        buf.getBytes(data);
    }
}
