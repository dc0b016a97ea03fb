using System;

//-----------------------------------------------------------------
// NetEvent: one message of the world server, a bit stream (BitBuffer).
// Its bits begin with the protocol in 8 bits (what GDLoadingControl reads
// back after seek(0)), then the fields as the request or the reply writes
// them, most often the op in 8 bits first.
//
// A frame on the socket (toFrame / fromFrame, used by both ends):
//   [length : 4 bytes, little-endian, the byte count of the body]
//   [body   : the bits above, LSB first, padded to a whole byte]
//-----------------------------------------------------------------
public class NetEvent
{
    // widths in bits, as the callers write and read the fields
    public const int Int_F1			= 1;
    public const int Int_F2			= 2;
    public const int Int_F3			= 3;
    public const int Int_F4			= 4;
    public const int Int_F7			= 7;
    public const int Int_F8			= 8;
    public const int Int_F16		= 16;
    public const int Int_F32		= 32;
    public const int Bool			= 1;		// getInt(Bool) == 1, like getBoolean()
    public const int Int_Result		= 1;		// match result, compared with 1
    public const int Byte			= 8;		// BitBuffer.putByte
    public const int Short			= 16;		// BitBuffer.putShort
    public const int UInt			= 32;		// server ids (GDUnit.Bit_ServerID)
    public const int RoleID			= 32;		// user id (uid, 32 bits in ResWorldAuth)
    public const int Kingdom		= 3;		// kingdom id (KingdomInfoList.Unpack reads 3)
    public const int Tactic			= 7;		// cell index of a tactic (GDTactic.RequestSubmitTactic writes 7)
    public const int Offset			= 2;		// siege scene (SiegeDefInfo.Unpack reads 2)

    public const int FRAME_HEAD		= 4;		// bytes of the length in front of each body

    protected Protocol _protocol;
    protected BitBuffer _data;

    public NetEvent(Protocol protocol)
    {
        _protocol = protocol;
        _data = new BitBuffer(64);
        _data.put((int)protocol, Int_F8);
    }

    // a received body: the protocol is read, the fields follow
    public NetEvent(byte[] body)
    {
        _data = new BitBuffer(body);
        _protocol = (Protocol)_data.getInt(Int_F8);
    }

    public Protocol getProtocol()
    {
        return _protocol;
    }

    public BitBuffer getData()
    {
        return _data;
    }

    public void flip()
    {
        _data.flip();
    }

    public void seek(int bitpos)
    {
        _data.position(bitpos);
    }

    public void putInt(int v, int bits)
    {
        _data.put(v, bits);
    }

    public int getInt(int bits)
    {
        return _data.getInt(bits);
    }

    public int getInt()
    {
        return _data.getInt();
    }

    public bool getBoolean()
    {
        return _data.getBool();
    }

    public void putLong(long v)
    {
        _data.putLong(v);
    }

    public long getLong()
    {
        return _data.getLong();
    }

    public float getFloat()
    {
        return _data.getFloat();
    }

    public void putString(string v)
    {
        _data.putString(v);
    }

    public string getString()
    {
        return _data.getString();
    }

    // the frame of a flipped event
    public byte[] toFrame()
    {
        byte[] body = _data.toBytes();
        byte[] frame = new byte[FRAME_HEAD + body.Length];
        for (int i = 0; i < FRAME_HEAD; ++i)
        {
            frame[i] = (byte)(body.Length >> (i * 8));
        }
        Array.Copy(body, 0, frame, FRAME_HEAD, body.Length);
        return frame;
    }

    // the event of the frame at buffer[offset], or null while the frame is not whole;
    // used = bytes of the frame
    public static NetEvent fromFrame(byte[] buffer, int offset, int count, out int used)
    {
        used = 0;
        if (count < FRAME_HEAD)
        {
            return null;
        }
        int length = 0;
        for (int i = 0; i < FRAME_HEAD; ++i)
        {
            length |= buffer[offset + i] << (i * 8);
        }
        if (length < 1)
        {
            throw new NetException("bad frame length " + length);
        }
        if (count - FRAME_HEAD < length)
        {
            return null;
        }
        byte[] body = new byte[length];
        Array.Copy(buffer, offset + FRAME_HEAD, body, 0, length);
        used = FRAME_HEAD + length;
        return new NetEvent(body);
    }
}
