/*
 * A fixed-size byte ring queue: bytes are written at tail and read from head, and both indexes
 * wrap modulo capacity. The length counter records how many bytes are held, because head equal to
 * tail alone does not tell an empty ring from a full one. Writes throw once they would exceed
 * capacity, and getBytes throws when fewer than len bytes are queued.
 */
using System;


public class CycleBuffer
{
    private int capacity;
    private byte[] data;
    private int head;
    private int tail;
    private int length;

    public CycleBuffer(int capacity_)
    {
        capacity = capacity_;
        data = new byte[capacity];
        head = 0;
        tail = 0;
        length = 0;
    }

    /// <summary>
    /// Only resets the indexes; the old bytes stay in the array and are overwritten later.
    /// </summary>
    public void clear()
    {
        head = 0;
        tail = 0;
        length = 0;
    }

    public int size()
    {
        return length;
    }


    public void putByte(byte v)
    {
        if (length + 1 > capacity)
        {
            throw new Exception("CycleBuffer overflow!!!");
        }
        data[tail] = v;
        tail = (tail + 1) % capacity;
        length++;
    }

    public void putBytes(byte[] v, int offset, int len)
    {
        if (length + len > capacity)
        {
            throw new Exception("CycleBuffer overflow!!!");
        }
        // The free space is split between the end of the array and its start. For example, with
        // capacity 8, head 2, tail 6 and len 4: two bytes go to 6..7, two go to 0..1, and tail
        // becomes 2.
        if (head < tail)
        {
            int h = capacity - tail;
            if (h >= len)
            {
                System.Array.Copy(v, offset, data, tail, len);
                tail = (tail + len) % capacity;
            }
            else
            {
                System.Array.Copy(v, offset, data, tail, h);
                int t = len - h;
                System.Array.Copy(v, offset + h, data, 0, t);
                tail = t;
            }
        }
        else if (head == tail)
        {
            // Starts the data at index 0 and moves head there as well.
            System.Array.Copy(v, offset, data, 0, len);
            head = 0;
            tail = len % capacity;
        }
        else
        {
            // Here tail is behind head, so the free gap is contiguous and one copy is enough.
            System.Array.Copy(v, offset, data, tail, len);
            tail += len;
        }
        length += len;
    }

    /// <summary>
    /// Takes one byte from head; length is not checked first.
    /// </summary>
    public byte getByte()
    {
        byte b = data[head];
        head = (head + 1) % capacity;
        length--;
        return b;
    }

    public void getBytes(byte[] o, int offset, int len)
    {
        if (length < len)
        {
            throw new Exception("CycleBuffer out of range!!!");
        }
        // The queued bytes lie contiguously between head and tail.
        if (head < tail)
        {
            System.Array.Copy(data, head, o, offset, len);
            head += len;
        }
        else if (head == tail)
        {
            int h = Math.Min(len, capacity - head);
            System.Array.Copy(data, head, o, offset, h);
            System.Array.Copy(data, 0, o, offset + h, len - h);
            head = (head + len) % capacity;
        }
        else
        {
            // The data may wrap. For example, with capacity 8, head 6 and len 4: h=2 and t=2, so
            // bytes 6..7 and 0..1 are read, and head becomes 2.
            int h = Math.Min(len, capacity - head);
            int t = len - h;
            System.Array.Copy(data, head, o, offset, h);
            System.Array.Copy(data, 0, o, offset + h, t);
            head = (head + len) % capacity;
        }
        length -= len;
    }

    /// <summary>
    /// Looks at the byte offset positions past head, wrapping around, without consuming it.
    /// </summary>
    public byte peek(int offset)
    {
        int p = (head + offset) % capacity;
        return data[p];
    }
}
