/// <summary>
/// Reads and writes bit fields packed into a byte array, least significant bit first: absolute bit
/// k sits in byte k &gt;&gt; 3 at bit k &amp; 7, so offset 3 with 5 bits covers bits 3-7 of byte 0.
/// Both methods shorten valbits so that the field ends at the array's last bit instead of running
/// past it.
/// </summary>
public class BitUtil
{

    public static void set(byte[] data, int offset, long val, int valbits)
    {
        if (offset + valbits >= data.Length * 8)
        {
            valbits = (data.Length * 8) - offset;
        }

        for (int i = 0; i < valbits; i++)
        {
            int bitloc = offset + i;
            long mask = val & (1L << i);

            if (mask != 0)
            {
                data[bitloc >> 3] = (byte)(data[bitloc >> 3] | (1 << (bitloc & 7)));
            }
            else
            {
                data[bitloc >> 3] = (byte)(data[bitloc >> 3] & ~(1 << (bitloc & 7)));

            }

        }
    }

    public static long get(byte[] data, int offset, int valbits)
    {
        if (offset + valbits >= data.Length * 8)
        {
            valbits = (data.Length * 8) - offset;

        }

        long val = 0;
        for (int i = 0; i < valbits; i++)
        {
            int bitloc = offset + i;
            int mask = data[bitloc >> 3] & ((1 << (bitloc & 7)));

            if (mask != 0)
            {
                val |= 1 << (i & 31);
            }
        }
        return val;
    }

    public static int getInt(byte[] data, int offset, int valbits)
    {
        return (int)get(data, offset, valbits);
    }
}
