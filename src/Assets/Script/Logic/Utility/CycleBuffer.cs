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
        data[tail++] = v;
        length++;
    }

    public void putBytes(byte[] v, int offset, int len)
    {
        if (length + len > capacity)
        {
            throw new Exception("CycleBuffer overflow!!!");
        }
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
            System.Array.Copy(v, offset, data, 0, len);
            head = 0;
            tail = len;
        }
        else
        {
            System.Array.Copy(v, offset, data, head, len);
        }
        length += len;
    }

    public byte getByte()
    {
        length--;
        return data[head++];
    }

    public void getBytes(byte[] o, int offset, int len)
    {
        if (length < len)
        {
            throw new Exception("CycleBuffer out of range!!!");
        }
        if (head < tail)
        {
            System.Array.Copy(data, head, o, offset, len);
            head += len;
        }
        else if (head == tail)
        {
            System.Array.Copy(data, head, o, offset, capacity - head);
            System.Array.Copy(data, 0, o, offset + (capacity - head), tail);
        }
        else
        {
            int h = len - tail;
            int t = len - h;
            System.Array.Copy(data, tail, o, offset, h);
            System.Array.Copy(data, 0, o, offset + h, t);
            head = t;
        }
        length -= len;
    }

    public byte peek(int offset)
    {
        int p = (head + offset) % capacity;
        return data[p];
    }
}
