/*
 * Each NetClient.tick hands bytes to onReceive, which appends them to _recv, growing it to at
 * least double its size when needed. It then parses every whole frame that fromFrame finds and
 * runs each on the calling thread. Leftover bytes move to the front to wait for the next read.
 */
using System;
using System.Collections.Generic;

//-----------------------------------------------------------------
// Session: the game side of a connection. It cuts what NetClient
// receives into frames (NetEvent.fromFrame; a frame may come split
// across reads, or several in one read) and hands each NetEvent to
// the Action registered for its protocol.
//-----------------------------------------------------------------
public class Session : NetHandler
{
	protected NetClient _client;
	protected Dictionary<Protocol, Action> _actions = new Dictionary<Protocol, Action>();
	protected byte[] _recv = new byte[8192];
	protected int _recvLength = 0;

	public Session()
	{
		_client = new NetClient(this);
	}

	public void register(Protocol protocol, Action action)
	{
		_actions[protocol] = action;
	}

	public void connect(string ip, int port)
	{
		// Dropping held bytes keeps a partial frame of the last connection from being joined to
		// the new one's data.
		_recvLength = 0;
		_client.connect(ip, port);
	}

	public bool isConnected()
	{
		return _client.isConnected();
	}

	public void send(NetEvent evt)
	{
		_client.send(evt.toFrame());
	}

	public void tick()
	{
		_client.tick();
	}

	public void close()
	{
		_client.close();
	}

	public virtual void onConnected(NetClient client)
	{
	}

	public virtual void onException(NetException ne)
	{
		Logger.LogError("Session : " + ne.Message);
	}

	public void onReceive(NetClient client, byte[] buffer, int length)
	{
		if (_recvLength + length > _recv.Length)
		{
			// With 8192 capacity, 8000 held and 500 arriving, the new buffer is max(16384, 8500) =
			// 16384.
			byte[] recv = new byte[Math.Max(_recv.Length * 2, _recvLength + length)];
			Array.Copy(_recv, recv, _recvLength);
			_recv = recv;
		}
		Array.Copy(buffer, 0, _recv, _recvLength, length);
		_recvLength += length;

		int offset = 0;
		int used;
		NetEvent evt;
		// The loop stops at the first null; with 10 bytes held and one 6-byte frame parsed, offset
		// is 6 and the last 4 bytes move to index 0.
		while ((evt = NetEvent.fromFrame(_recv, offset, _recvLength - offset, out used)) != null)
		{
			offset += used;
			execute(evt);
		}
		_recvLength -= offset;
		Array.Copy(_recv, offset, _recv, 0, _recvLength);
	}

	protected void execute(NetEvent evt)
	{
		Action action;
		if (!_actions.TryGetValue(evt.getProtocol(), out action))
		{
			Logger.LogWarning("Session : no action for " + evt.getProtocol());
			return;
		}
		// A throwing Action is logged and skipped, so later frames of the same read still run.
		try
		{
			action.execute(this, evt);
		}
		catch (Exception e)
		{
			Logger.LogError("Session : " + action.GetType().Name + " failed : " + e);
		}
	}
}
