/*
 * Holds one socket at a time, and connect replaces any earlier one. tick turns the finished
 * connect task into onConnected and drains readable bytes into onReceive; fail closes the socket
 * before reporting. The pending task doubles as the state, so isConnected is false until tick has
 * seen the connect finish.
 */
using System;
using System.Net.Sockets;

//-----------------------------------------------------------------
// NetClient: one TCP connection. It connects in the background; its
// events reach the NetHandler only from tick(), on the caller's thread.
//-----------------------------------------------------------------
public class NetClient
{
	protected NetHandler _handler;
	protected Socket _socket;
	protected System.Threading.Tasks.Task _connect;	// the game's Task hides the framework's
	protected byte[] _buffer = new byte[8192];

	public NetClient(NetHandler handler)
	{
		_handler = handler;
	}

	public void connect(string ip, int port)
	{
		close();
		_socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
		_socket.NoDelay = true;
		_connect = _socket.ConnectAsync(ip, port);
	}

	public bool isConnected()
	{
		return _socket != null && _connect == null;
	}

	public void send(byte[] data)
	{
		if (!isConnected())
		{
			_handler.onException(new NetException("send while not connected"));
			return;
		}
		try
		{
			_socket.Send(data);
		}
		catch (SocketException e)
		{
			fail(new NetException("send failed: " + e.Message, e));
		}
	}

	public void tick()
	{
		if (_socket == null)
		{
			return;
		}
		if (_connect != null)
		{
			if (!_connect.IsCompleted)
			{
				return;
			}
			// Cleared before the outcome is checked, so a failed connect is reported once, and
			// after a success the receive loop below runs on this same tick.
			System.Threading.Tasks.Task task = _connect;
			_connect = null;
			if (task.IsFaulted || task.IsCanceled)
			{
				Exception e = task.Exception == null ? null : task.Exception.GetBaseException();
				fail(new NetException("connect failed: " + (e == null ? "canceled" : e.Message), e));
				return;
			}
			_handler.onConnected(this);
		}
		try
		{
			while (_socket != null && _socket.Available > 0)
			{
				// One Receive reads at most the 8192-byte buffer, so the loop repeats while bytes
				// remain, and the handler must use the buffer before the next Receive overwrites
				// it.
				int length = _socket.Receive(_buffer);
				_handler.onReceive(this, _buffer, length);
			}
			// Readable with nothing available means the peer closed the connection.
			if (_socket != null && _socket.Poll(0, SelectMode.SelectRead) && _socket.Available == 0)
			{
				fail(new NetException("connection closed"));
			}
		}
		catch (SocketException e)
		{
			fail(new NetException("receive failed: " + e.Message, e));
		}
		catch (NetException e)
		{
			// A NetException thrown from the handler's onReceive also closes the connection.
			fail(e);
		}
	}

	public void close()
	{
		if (_socket == null)
		{
			return;
		}
		try
		{
			if (_connect == null)
			{
				_socket.Shutdown(SocketShutdown.Both);
			}
		}
		catch (SocketException)
		{
		}
		_socket.Close();
		_socket = null;
		_connect = null;
	}

	protected void fail(NetException e)
	{
		close();
		_handler.onException(e);
	}
}
