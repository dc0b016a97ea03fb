/*
 * Packs and unpacks values as a stream of single bits in a growable byte array, storing bit n of
 * the stream in byte n>>3 at position n&7, so each byte fills from its lowest bit upward. All
 * reads and writes go through one cursor, _bitpos, which advances one bit at a time. _bitlimit
 * marks the end of valid data. The usual order is to write, call flip() to turn the written length
 * into the limit and rewind, and then read the values back in the same order and widths they were
 * written with.
 */
using System;
using System.Text;


public class BitBuffer
{
    /// <summary>
    /// Backing store; ensureCapacity can replace it with a larger copy, so a reference taken from
    /// array() may go stale after a write.
    /// </summary>
    protected byte[] _data;
    protected int _bitlength;
    protected int _bitlimit;
    protected int _bitpos;

    /**
    * capacity unit : byte
    */
    public BitBuffer(int capacity)
    {
        _data = new byte[capacity];
        // Total bit capacity of _data; a new buffer starts with no valid data, so the limit stays
        // 0 until flip().
        _bitlength = capacity << 3;

        _bitlimit = 0;
        _bitpos = 0;
    }

    /**
    * length unit : byte
    */
    public BitBuffer(byte[] bytes, int length)
    {
        _data = bytes;
        _bitlength = length << 3;

        _bitlimit = length << 3;
        _bitpos = 0;
    }

    /**
    * length unit : byte
    */
    public BitBuffer(byte[] bytes)
    {
        _data = bytes;
        _bitlength = _data.Length << 3;

        _bitlimit = _data.Length << 3;
        _bitpos = 0;
    }


    /// <summary>
    /// Grows when the write would reach the end of the array. The new size is one and a half times
    /// the old one plus the bytes needed; for example, 10 bytes and 20 bits gives 15 + 3 = 18
    /// bytes.
    /// </summary>
    protected void ensureCapacity(int bits)
    {
        if (_bitpos + bits >= _bitlength)
        {
            int capacity = _data.Length * 3 / 2 + (bits + 7 >> 3);
            byte[] newData = new byte[capacity];
            Array.Copy(_data, newData, _data.Length);
            _data = newData;
            _bitlength = capacity << 3;
        }
    }


    /// <summary>
    /// Makes everything written so far the readable range and rewinds the cursor to its start.
    /// </summary>
    public void flip()
    {
        _bitlimit = _bitpos;
        _bitpos = 0;
    }

    /// <summary>
    /// Rounds the bit limit up to whole bytes, so 13 bits gives 2.
    /// </summary>
    public int limit()
    {
        return (_bitlimit + 7) >> 3;
    }

    public int bitlimit()
    {
        return _bitlimit;
    }

    public int position()
    {
        return _bitpos;
    }

    public int position(int pos)
    {
        return (_bitpos = pos);
    }


    /// <summary>
    /// Only rewinds the cursor; the data and the limit are kept, so the same bits can be read
    /// again.
    /// </summary>
    public void reset()
    {
        _bitpos = 0;
    }


    public void clear()
    {
        Array.Clear(_data, 0, _data.Length);
        _bitlimit = 0;
        _bitpos = 0;
    }



    #region bit put & get

    /// <summary>
    /// Clears the bit explicitly when false, so writing over old data leaves no stale ones.
    /// </summary>
    private void _bit(bool v)
    {
        if (v)
        {
            // For example, _bitpos 11 addresses byte 1 with mask 1<<3.
            _data[_bitpos >> 3] |= (byte)(1 << (_bitpos & 7));
        }
        else
        {
            _data[_bitpos >> 3] &= (byte)~(1 << (_bitpos & 7));
        }
        _bitpos++;
    }

    private bool _bit()
    {
        if ((_data[_bitpos >> 3] & (1 << (_bitpos & 7))) != 0)
        {
            _bitpos++;
            return true;
        }
        _bitpos++;
        return false;
    }

    public void bit(Boolean v)
    {
        ensureCapacity(1);
        _bit(v);
    }

    public Boolean bit()
    {
        return _bit();
    }


    /// <summary>
    /// Copies len bits from a source bit offset, using the same low-bit-first layout, so bits from
    /// another BitBuffer array line up.
    /// </summary>
    public void bitput(byte[] bits, int offset, int len)
    {
        ensureCapacity(len);

        for (int k = 0; k < len; k++)
        {
            _bit((bits[(offset + k) >> 3] & (1 << ((offset + k) & 7))) != 0);
        }
    }

    public void bitput(byte[] bits, int len)
    {
        bitput(bits, 0, len);
    }

    public void bitput(byte[] bits)
    {
        bitput(bits, 0, bits.Length << 3);
    }


    /// <summary>
    /// The caller's array must already hold offset+len bits; both set and cleared bits are written
    /// explicitly.
    /// </summary>
    public void bitget(byte[] bits, int offset, int len)
    {
        for (int k = 0; k < len; k++)
        {
            if (_bit())
            {
                bits[(offset + k) >> 3] |= (byte)(1 << ((offset + k) & 7));
            }
            else
            {
                bits[(offset + k) >> 3] &= (byte)~(1 << ((offset + k) & 7));
            }
        }
    }

    public void bitget(byte[] bits, int len)
    {
        bitget(bits, 0, len);
    }

    public void bitget(byte[] bits)
    {
        bitget(bits, 0, bits.Length << 3);
    }


    /// <summary>
    /// Moves one bit at a time from the current position of src to that of dest, advancing both
    /// cursors.
    /// </summary>
    public static void bitscopy(BitBuffer src, BitBuffer dest, int length)
    {
        for (int k = 0; k < length; k++)
        {
            dest.putBool(src.getBool());
        }
    }

    /// <summary>
    /// Seeks both cursors first; afterwards they rest just past the copied range.
    /// </summary>
    public static void bitscopy(BitBuffer src, int srcPos, BitBuffer dest, int destPos, int length)
    {
        src.position(srcPos);
        dest.position(destPos);


        for (int k = 0; k < length; k++)
        {
            dest.putBool(src.getBool());
        }
    }

    #endregion

    #region write & read

    /// <summary>
    /// Writes the low `bits` bits of v, least significant first, and caps at 64. For example,
    /// putShort(-1) widens to long -1 and writes sixteen 1-bits.
    /// </summary>
    public void write(long v, int bits)
    {
        ensureCapacity(bits);

        for (int k = 0; k < bits && k < 64; k++)
        {
            if ((v & (1L << k)) != 0)
            {
                _data[_bitpos >> 3] |= (byte)(1 << (_bitpos & 7));
            }
            else
            {
                _data[_bitpos >> 3] &= (byte)~(1 << (_bitpos & 7));
            }
            _bitpos++;
        }
    }

    public void put(long v, int bits)
    {
        write(v, bits);
    }


    public void putBool(Boolean v)
    {
        write(v ? 1 : 0, 1);
    }

    public void putByte(byte v)
    {
        write(v, 8);
    }

    public void putShort(short v)
    {
        write(v, 16);
    }

    public void putInt(int v)
    {
        write(v, 32);
    }

    public void putLong(long v)
    {
        write(v, 64);
    }

    /// <summary>
    /// Moves the IEEE bit pattern of the float through a byte array into an int, so no numeric
    /// conversion happens; getFloat reverses it.
    /// </summary>
    public void putFloat(float v)
    {
        write(BitConverter.ToInt32(BitConverter.GetBytes(v), 0), 32);
    }

    public void putDouble(double v)
    {
        write(BitConverter.DoubleToInt64Bits(v), 64);
    }


    /// <summary>
    /// The length is a 9-bit byte count (0–511) followed by the UTF-8 bytes. An empty string writes
    /// only the zero count.
    /// </summary>
    public void putString(string v)
    {
        if (v.Length < 1)
        {
            write(0, 9);
        }
        else
        {
            byte[] bs = Encoding.UTF8.GetBytes(v);
            int len = bs.Length;
            write(len, 9);

            putBytes(bs, 0, len);
        }
    }


    /// <summary>
    /// Assembles bits least significant first into a long with no sign extension; the caller's cast
    /// restores the sign. For example, sixteen 1-bits give 0xFFFF, and (short) turns that into -1.
    /// </summary>
    public long read(int bits)
    {
        ensureCapacity(bits);

        long l = 0;

        for (int k = 0; k < bits && k < 64; k++)
        {
            if ((_data[_bitpos >> 3] & (1 << (_bitpos & 7))) != 0)
            {
                l |= ((long)1 << (k & 63));
            }
            _bitpos++;
        }
        return l;
    }


    /// <summary>
    /// The width is capped at the type size. Narrower reads stay unsigned: four 1-bits read with
    /// getInt(4) give 15.
    /// </summary>
    public byte getByte(int bits)
    {
        return (byte)read(bits > 8 ? 8 : bits);
    }

    public short getShort(int bits)
    {
        return (short)read(bits > 16 ? 16 : bits);
    }

    public int getInt(int bits)
    {
        return (int)read(bits > 32 ? 32 : bits);
    }

    public long getLong(int bits)
    {
        return read(bits > 64 ? 64 : bits);
    }


    public Boolean getBool()
    {
        return (read(1) == 1);
    }

    public byte getByte()
    {
        return (byte)read(8);
    }

    public short getShort()
    {
        return (short)read(16);
    }

    public int getInt()
    {
        return (int)read(32);
    }

    public long getLong()
    {
        return read(64);
    }

    public float getFloat()
    {
        return BitConverter.ToSingle(BitConverter.GetBytes(getInt()), 0);
    }

    public double getDouble()
    {
        return BitConverter.Int64BitsToDouble(getLong());
    }


    /// <summary>
    /// Reads the 9-bit count written by putString; a count of 0 returns null rather than an empty
    /// string.
    /// </summary>
    public string getString()
    {
        int len = getInt(9);
        if (len < 1)
        {
            return null;
        }
        byte[] bs = new byte[len];
        getBytes(bs, 0, len);
        return Encoding.UTF8.GetString(bs);
    }

    #endregion

    #region bytes put & get

    /// <summary>
    /// Each byte is written as 8 bits at the current bit position, so the bytes need not fall on
    /// byte boundaries in _data.
    /// </summary>
    public void putBytes(byte[] bytes, int offset, int len)
    {
        ensureCapacity(len << 3);
        for (int k = 0; k < len; k++)
        {
            putByte(bytes[offset + k]);
        }
    }

    public void putBytes(byte[] bytes, int len)
    {
        putBytes(bytes, 0, len);
    }

    public void putBytes(byte[] bytes)
    {
        putBytes(bytes, 0, bytes.Length);
    }


    public void getBytes(byte[] out_, int offset, int len)
    {
        for (int k = 0; k < len; k++)
        {
            out_[offset + k] = getByte();
        }
    }

    public void getBytes(byte[] bytes, int len)
    {
        getBytes(bytes, 0, len);
    }

    public void getBytes(byte[] bytes)
    {
        getBytes(bytes, 0, bytes.Length);
    }

    #endregion


    /// <summary>
    /// Returns the live backing array, including the space past the limit.
    /// </summary>
    public byte[] array()
    {
        return _data;
    }

    /// <summary>
    /// Copies only the bytes covering _bitlimit, so the value is usually taken after flip().
    /// </summary>
    public byte[] toBytes()
    {
        int length = (_bitlimit + 7) >> 3;
        byte[] bytes = new byte[length];
        Array.Copy(_data, bytes, length);
        return bytes;
    }

    /// <summary>
    /// Lists the valid bits as 0/1 characters in stream order, bit 0 first.
    /// </summary>
    public string toString()
    {
        StringBuilder sb = new StringBuilder();
        for (int k = 0; k < _bitlimit; k++)
        {
            if ((_data[k >> 3] & (1 << (k & 7))) != 0)
            {
                sb.Append(1);
            }
            else
            {
                sb.Append(0);
            }
        }
        return sb.ToString();
    }
}
