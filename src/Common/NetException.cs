using System;

// NetException: what goes wrong on a connection (NetHandler.onException)
public class NetException : Exception
{
	public NetException(string message) : base(message)
	{
	}

	/// <summary>
	/// The SocketException or connect error is kept as InnerException.
	/// </summary>
	public NetException(string message, Exception inner) : base(message, inner)
	{
	}
}
