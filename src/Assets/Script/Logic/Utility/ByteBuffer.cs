/*
 * Sequential byte buffer with one cursor, pos, used for both writing and reading. The put methods
 * store values low byte first and advance pos. The get methods read from pos onward and decode
 * with BitConverter in the host's byte order. flip switches from writing to reading by setting the
 * limit to the written length and rewinding pos.
 */
using System;


public class ByteBuffer
{
    private byte[] data;
    private int pos = 0;
    private int _limit = 0;

    public ByteBuffer(int capacity)
    {
        data = new byte[capacity];
        pos = 0;
        _limit = 0;
    }

    public ByteBuffer(byte[] arr)
    {
        // The array is wrapped, not copied, and all of it counts as readable.
        data = arr;
        pos = 0;
        _limit = data.Length;
    }

    public void flip()
    {
        _limit = pos;
        pos = 0;
    }

    public int position()
    {
        return pos;
    }

    public void position(int pos)
    {
        this.pos = pos;
    }

    public int limit()
    {
        return _limit;
    }


    public byte[] array()
    {
        return data;
    }


    public void clear()
    {
        // The contents stay in the array; only the cursor and limit are zeroed.
        pos = 0;
        _limit = 0;
    }

    public void reset()
    {
        pos = 0;
    }

    public bool ensureCapacity(int num)
    {
        // This is a strict check: with a capacity of 8 and pos 4, num 3 returns true but num 4
        // returns false.
        return !(pos + num >= data.Length);
    }

    #region put value

    public void put(byte v)
    {
        // No put or get checks the limit or the capacity; running past the array end throws
        // IndexOutOfRangeException.
        data[pos++] = v;
    }

    public void put(byte[] v)
    {
        System.Array.Copy(v, 0, data, pos, v.Length);
        pos += v.Length;
    }

    public void put(short v)
    {
        data[pos++] = (byte)v;
        data[pos++] = (byte)(v >> 8);
    }

    public void put(int v)
    {
        data[pos++] = (byte)v;
        data[pos++] = (byte)(v >> 8);
        data[pos++] = (byte)(v >> 16);
        data[pos++] = (byte)(v >> 24);
    }

    public void put(long v)
    {
        data[pos++] = (byte)v;
        data[pos++] = (byte)(v >> 8);
        data[pos++] = (byte)(v >> 16);
        data[pos++] = (byte)(v >> 24);
        data[pos++] = (byte)(v >> 32);
        data[pos++] = (byte)(v >> 40);
        data[pos++] = (byte)(v >> 48);
        data[pos++] = (byte)(v >> 56);
    }

    public void putFloat(float v)
    {
        // The float's IEEE bits go through an int so they are written by the same low-byte-first
        // code.
        put(BitConverter.ToInt32(BitConverter.GetBytes(v), 0));
    }

    public void putDouble(double v)
    {
        put(BitConverter.DoubleToInt64Bits(v));
    }

    #endregion

    #region get value

    public byte getByte()
    {
        return data[pos++];
    }

    public int getBytes(byte[] r, int offset, int len)
    {
        System.Array.Copy(data, pos, r, offset, len);
        pos += len;
        return len;
    }

    public int getBytes(byte[] r)
    {
        return getBytes(r, 0, r.Length);
    }

    public short getShort()
    {
        byte[] arr = new byte[2];
        arr[0] = data[pos++];
        arr[1] = data[pos++];
        return BitConverter.ToInt16(arr, 0);
    }

    public int getInt()
    {
        byte[] arr = new byte[4];
        arr[0] = data[pos++];
        arr[1] = data[pos++];
        arr[2] = data[pos++];
        arr[3] = data[pos++];
        return BitConverter.ToInt32(arr, 0);
    }

    public long getLong()
    {
        byte[] arr = new byte[8];
        arr[0] = data[pos++];
        arr[1] = data[pos++];
        arr[2] = data[pos++];
        arr[3] = data[pos++];
        arr[4] = data[pos++];
        arr[5] = data[pos++];
        arr[6] = data[pos++];
        arr[7] = data[pos++];
        return BitConverter.ToInt64(arr, 0);
    }

    public float getFloat()
    {
        // Reverses putFloat: the 4 bytes are read as an int and reinterpreted as a float.
        return (BitConverter.ToSingle(BitConverter.GetBytes(getInt()), 0));
    }
    public double getDouble()
    {
        return BitConverter.Int64BitsToDouble(getLong());
    }

    #endregion
}
