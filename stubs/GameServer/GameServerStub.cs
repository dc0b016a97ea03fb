// Stand-in for the game's servers on 127.0.0.1 (it is not the game's server and holds no game rules):
//  - HTTP: serves the plain files of www/ (the server list XML that GDLogin.ConnectQueueServer parses, the notice,
//    the resource version file and bundles), with {HTTP_PORT} and {TCP_PORT} filled in;
//  - TCP: the world server, framed by the game's own NetEvent.toFrame/fromFrame. It answers the login flow only
//    (CW_AUTH -> WC_AUTH_RES, CW_SETTING op 2 and op 5 -> WC_SETTING_RES, CW_ENTER -> WC_ENTER_RES) and heart beats,
//    logs every request (protocol, op, size), and sends any reply a caller builds (Send) or a person types (Typed).
// Accounts are kept in memory for the life of the process: a new name is unregistered until it has sent a nickname
// (op 2) and a first hero (op 5).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServerStub
{
	// one request as it came: the event is positioned after the op (or after the protocol when there is none)
	public class Request
	{
		public Protocol Protocol;
		public int Op;		// -1: the protocol carries no op
		public int Size;	// bytes of the body
		public NetEvent Event;

		public override string ToString()
		{
			return Protocol + " (" + (int)Protocol + ") op " + (Op < 0 ? "-" : Op.ToString()) + " size " + Size;
		}
	}

	class Account
	{
		public int Uid;
		public string Password;
		public bool Nickname;
		public bool Hero;
	}

	// the errno values of ActionWorldAuthRes
	const int ERRNO_USERNAME_IS_NULL = 1;
	const int ERRNO_PASSWORD_IS_NULL = 2;
	const int ERRNO_AUTHENTICATE_FAILED = 7;

	// requests that write no op: GDLogin.onConectWorld (CW_AUTH), GDLogin.onEnterWorld (CW_ENTER), NetWork (heart beat,
	// quit), GDUserInfo (CW_USER_INFO), Event_ActCode, Event_Energy, Event_Shake
	static readonly HashSet<Protocol> s_NoOp = new HashSet<Protocol> {
		Protocol.CW_AUTH, Protocol.CW_HEART_BEAT, Protocol.CW_ENTER, Protocol.CW_USER_INFO, Protocol.CW_QUIT,
		Protocol.CW_ACT_CODE, Protocol.CW_ACT_ENERGY, Protocol.CW_ACT_SHAKE };

	readonly string m_Www;
	readonly List<Request> m_Requests = new List<Request>();
	readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
	TcpListener m_Http;
	TcpListener m_World;
	Socket m_Client;
	Account m_Account;
	volatile bool m_Running;

	public int HttpPort { get; private set; }
	public int TcpPort { get; private set; }
	// what the game's Config_ServerUrl holds
	public string ServerListUrl { get { return "http://127.0.0.1:" + HttpPort + "/miletix/worlds.xml"; } }
	// called on the connection's thread for every request
	public event Action<Request> Received;
	// when it says true for a request, the stand-in does not answer it: the caller sends its own reply (Send)
	public Func<Request, bool> LeaveToCaller;
	// the world's time of day that the sign-in reply carries (today, in this machine's zone as the game reads it); none:
	// the stand-in's own clock
	public TimeSpan? WorldTime;

	public GameServerStub(string www = null)
	{
		m_Www = www ?? Path.Combine(AppContext.BaseDirectory, "www");
	}

	// port 0: any free port
	public void Start(int httpPort = 0, int tcpPort = 0)
	{
		m_Http = new TcpListener(IPAddress.Loopback, httpPort);
		m_Http.Start();
		HttpPort = ((IPEndPoint)m_Http.LocalEndpoint).Port;
		m_World = new TcpListener(IPAddress.Loopback, tcpPort);
		m_World.Start();
		TcpPort = ((IPEndPoint)m_World.LocalEndpoint).Port;
		m_Running = true;
		Background(() => Accept(m_Http, ServeHttp));
		Background(() => Accept(m_World, ServeWorld));
	}

	public void Stop()
	{
		m_Running = false;
		m_Http.Stop();
		m_World.Stop();
		Socket client = m_Client;
		if (client != null)
			client.Close();
	}

	public Request[] Requests
	{
		get { lock (m_Requests) return m_Requests.ToArray(); }
	}

	// the first request of that protocol (and op, unless -1) logged from index `from` on, waiting up to timeoutMs
	public Request WaitFor(Protocol protocol, int op = -1, int timeoutMs = 5000, int from = 0)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
		lock (m_Requests)
		{
			while (true)
			{
				for (int i = from; i < m_Requests.Count; i++)
					if (m_Requests[i].Protocol == protocol && (op < 0 || m_Requests[i].Op == op))
						return m_Requests[i];
				int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
				if (left <= 0)
					return null;
				Monitor.Wait(m_Requests, left);
			}
		}
	}

	// sends a flipped event to the connected game
	public void Send(NetEvent evt)
	{
		Socket client = m_Client;
		if (client == null)
			throw new InvalidOperationException("no game connected");
		byte[] frame = evt.toFrame();
		lock (client)
			client.Send(frame);
	}

	// a reply typed on the standard input, "send <Protocol> <field>...", each field as the Res handlers read it:
	// "<bits>:<int>" (putInt), "l:<long>" (putLong), "s:<text>" (putString, "_" for a space), each "*<n>" for n of them;
	// what it did, to print
	public string Typed(string line)
	{
		string[] word = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Protocol protocol;
		if (word.Length < 2 || word[0] != "send" || !Enum.TryParse(word[1], out protocol))
			return "send <Protocol> <field>...   fields: <bits>:<int>  l:<long>  s:<text>, each *<n> for n of them";
		NetEvent evt = new NetEvent(protocol);
		for (int i = 2; i < word.Length; i++)
		{
			string[] field = word[i].Split(new[] { ':' }, 2);
			string[] value = field[field.Length - 1].Split('*');
			for (int n = value.Length > 1 ? int.Parse(value[1]) : 1; n > 0; n--)
			{
				if (field[0] == "s")
					evt.putString(field.Length > 1 ? value[0].Replace('_', ' ') : "");
				else if (field[0] == "l")
					evt.putLong(long.Parse(value[0]));
				else
					evt.putInt(int.Parse(value[0]), int.Parse(field[0]));
			}
		}
		evt.flip();
		Send(evt);
		return "sent " + protocol + " (" + (int)protocol + ")";
	}

	static void Background(ThreadStart run)
	{
		Thread t = new Thread(run);
		t.IsBackground = true;
		t.Start();
	}

	void Accept(TcpListener listener, Action<Socket> serve)
	{
		while (m_Running)
		{
			Socket s;
			try
			{
				s = listener.AcceptSocket();
			}
			catch (Exception)
			{
				return;
			}
			Background(() =>
			{
				try
				{
					serve(s);
				}
				catch (Exception e)
				{
					if (m_Running)
						System.Console.WriteLine("game server stand-in: " + e.Message);
				}
				finally
				{
					s.Close();
				}
			});
		}
	}

	// HTTP/1.0 GET of a file of www/
	void ServeHttp(Socket s)
	{
		StringBuilder head = new StringBuilder();
		byte[] one = new byte[1];
		while (!head.ToString().EndsWith("\r\n\r\n") && s.Receive(one) == 1)
			head.Append((char)one[0]);
		string[] line = head.ToString().Split(' ');
		string path = line.Length > 1 ? Uri.UnescapeDataString(line[1].Split('?')[0]).TrimStart('/') : "";
		string file = Path.GetFullPath(Path.Combine(m_Www, path));
		byte[] body;
		string status = "200 OK";
		if (line[0] == "GET" && file.StartsWith(Path.GetFullPath(m_Www)) && File.Exists(file))
		{
			body = File.ReadAllBytes(file);
			if (file.EndsWith(".xml") || file.EndsWith(".txt"))
				body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body)
					.Replace("{HTTP_PORT}", HttpPort.ToString()).Replace("{TCP_PORT}", TcpPort.ToString()));
		}
		else
		{
			status = "404 Not Found";
			body = Encoding.UTF8.GetBytes("not found");
		}
		System.Console.WriteLine("http GET /" + path + " " + status);
		s.Send(Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
		s.Send(body);
	}

	// the world connection: frames in, the login flow answered
	void ServeWorld(Socket s)
	{
		m_Client = s;
		m_Account = null;
		byte[] buffer = new byte[8192];
		int length = 0;
		while (true)
		{
			if (length == buffer.Length)
				Array.Resize(ref buffer, buffer.Length * 2);
			int n = s.Receive(buffer, length, buffer.Length - length, SocketFlags.None);
			if (n <= 0)
				break;
			length += n;
			int offset = 0;
			int used;
			NetEvent evt;
			while ((evt = NetEvent.fromFrame(buffer, offset, length - offset, out used)) != null)
			{
				offset += used;
				Request r = new Request();
				r.Protocol = evt.getProtocol();
				r.Size = used - NetEvent.FRAME_HEAD;
				r.Op = s_NoOp.Contains(r.Protocol) || r.Size < 2 ? -1 : evt.getInt(NetEvent.Int_F8);
				r.Event = evt;
				System.Console.WriteLine("request " + r);
				if (LeaveToCaller == null || !LeaveToCaller(r))
					Answer(r);
				evt.seek(NetEvent.Int_F8 * (r.Op < 0 ? 1 : 2));
				lock (m_Requests)
				{
					m_Requests.Add(r);
					Monitor.PulseAll(m_Requests);
				}
				if (Received != null)
					Received(r);
			}
			length -= offset;
			Array.Copy(buffer, offset, buffer, 0, length);
		}
		if (m_Client == s)
			m_Client = null;
	}

	void Answer(Request r)
	{
		NetEvent res;
		switch (r.Protocol)
		{
		case Protocol.CW_HEART_BEAT:
			res = new NetEvent(Protocol.WC_HEART_BEAT);
			break;
		case Protocol.CW_AUTH:
			res = Auth(r.Event.getString());
			break;
		case Protocol.CW_SETTING:
			if (m_Account == null || (r.Op != 2 && r.Op != 5))
				return;
			if (r.Op == 2)
				m_Account.Nickname = true;
			else
				m_Account.Hero = true;
			res = new NetEvent(Protocol.WC_SETTING_RES);
			res.putInt(r.Op, NetEvent.Int_F8);
			res.putInt(1, NetEvent.Int_F1);
			break;
		case Protocol.CW_ENTER:
			res = new NetEvent(Protocol.WC_ENTER_RES);
			break;
		default:
			return;
		}
		res.flip();
		Send(res);
	}

	// "merchant=0&device=0&name=..&password=.." (Pro_Login.Signin); errno as ActionWorldAuthRes reads it
	NetEvent Auth(string userInfo)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		foreach (string pair in userInfo.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0)
				info[pair.Substring(0, eq)] = pair.Substring(eq + 1);
		}
		string name, password;
		info.TryGetValue("name", out name);
		info.TryGetValue("password", out password);
		int errno = 0;
		Account account = null;
		lock (m_Accounts)
		{
			if (string.IsNullOrEmpty(name))
				errno = ERRNO_USERNAME_IS_NULL;
			else if (string.IsNullOrEmpty(password))
				errno = ERRNO_PASSWORD_IS_NULL;
			else if (!m_Accounts.TryGetValue(name, out account))
			{
				account = new Account { Uid = m_Accounts.Count + 1, Password = password };
				m_Accounts[name] = account;
			}
			else if (account.Password != password)
				errno = ERRNO_AUTHENTICATE_FAILED;
		}
		NetEvent res = new NetEvent(Protocol.WC_AUTH_RES);
		if (errno != 0)
		{
			res.putInt(0, NetEvent.Int_F1);
			res.putInt(errno, NetEvent.Int_F8);
			return res;
		}
		m_Account = account;
		res.putInt(1, NetEvent.Int_F1);
		res.putInt(account.Uid, NetEvent.RoleID);
		res.putString("passport-" + account.Uid);
		res.putLong(WorldTime.HasValue ? new DateTimeOffset(DateTime.Today.Add(WorldTime.Value)).ToUnixTimeMilliseconds() : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		res.putInt(account.Nickname ? 1 : 0, NetEvent.Int_F1);	// experience done
		res.putInt(account.Hero ? 1 : 0, NetEvent.Int_F1);		// registered
		res.putInt(0, NetEvent.Bool);							// no battle being settled
		return res;
	}
}
