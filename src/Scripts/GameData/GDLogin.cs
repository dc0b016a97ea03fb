/*
 * Runs the client's login sequence. ConnectQueueServer downloads a server XML, and
 * loadXmlServerConfig fills the maintenance flag, the world list with a default pick, the notice
 * and resource URLs and the version-update flags; either way the behaviour then gets
 * onConnectQueueServer. connectNotice downloads the announcement and decides by MD5 whether it
 * should be shown. After a successful sign-in onLogin connects to the selected world,
 * onConectWorld sends CW_AUTH, and ResWorldAuth stores the user and picks experience, hero
 * selection, the wait form or onEnterWorld, which issues the initial data requests and then
 * CW_ENTER.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;

// world server
public class _WorldServer {
public int id;
public string name;
public string ip;
public int port;
public int state;	// fluency state
public bool recommend;	// recommond
public bool newServer;	// new server
public bool maintenance;	// maintenance

/// <summary>
/// Every attribute and node read here must exist and the numbers must parse, or this throws; the
/// three flags are true only for the exact text "true".
/// </summary>
public _WorldServer (XmlNode node) {
	id = int.Parse (node.Attributes ["id"].Value);
	name = node.Attributes ["name"].Value;
	recommend = node.Attributes ["recommend"].Value == "true";
	newServer = node.Attributes ["new"].Value == "true";
	maintenance = node.Attributes ["maintenance"].Value == "true";

	ip = node.SelectSingleNode ("address/@host").InnerText;
	port = int.Parse (node.SelectSingleNode ("address/@port").InnerText);
	state = int.Parse (node.SelectSingleNode ("state").InnerText);
}

public string getName() {
	return name;
}

/// <summary>
/// Maintenance outranks the load state; states 0 to 3 get a label wrapped in a bracketed color code
/// closed by [-], and any other state gives an empty string.
/// </summary>
public string getState() {
	if (maintenance) {
		return "[a2a2a2]维护[-]";
	}
	switch (state) {
		case 0:
			return "[02fe19]流畅[-]";
		case 1:
			return "[ffff3c]普通[-]";
		case 2:
			return "[ff9b00]繁忙[-]";
		case 3:
			return "[ff3000]爆满[-]";	
		default: return string.Empty;
	}
}
	
}

public class GDLogin {
	public bool IsQueueConnected = false;
	public bool IsMaintenance = true;
	public bool NeedUpdateVersion = true;
	public bool CanSkipUpdate = true;

	public int mUID = -1;
	public string mPassport = string.Empty;
	public string mNoticeUrl = string.Empty;
	public string mResourceUrl = string.Empty;
	private string _Announce = string.Empty;
	private string mMaintenanceInfo = string.Empty;

	/// <summary>
	/// Key into mWorldServerList; loadXmlServerConfig sets it to the recommended world and
	/// SelectServer changes it only to a name in the list.
	/// </summary>
	string mSelectedWorld = string.Empty;
	public Dictionary<string, _WorldServer> mWorldServerList = new Dictionary<string, _WorldServer> ();

	private bool _EnableNotice = false;

	/// <summary>
	/// Minimum seconds between two accepted Login or Logout calls.
	/// </summary>
	public const float SIGNOP_TIME = 1f;

	private float _SignOpTime = 0f;

	public bool isEnableNotice () {
		return _EnableNotice;
	}

	public string getAnnounce () {
		return _Announce;
	}

	public string getMaintenanceInfo () {
		return mMaintenanceInfo;
	}

	public _WorldServer getSelectedWorld() {
		if (mWorldServerList.ContainsKey (mSelectedWorld)) {
			return mWorldServerList [mSelectedWorld];
		}
		return null;
	}

	/** 获取世界服务器数量
	 */
	public int getWorldSize() {
		return mWorldServerList.Count;
	}
	
	public _WorldServer getWorld(string world_name) {
		if (mWorldServerList.ContainsKey (world_name)) {
			return mWorldServerList [world_name];
		}
		return null;
	}

	public void ConnectQueueServer (UnityEngine.MonoBehaviour behaviour) {
		Logger.LogInfo("Start Connect QueueServer");
		string url = string.Empty;
		// A config value of 1 sends the request to the configured URL instead of the device's.
		if (GameData.Config.getInt ("Config_UseServerUrl") == 1) {
			url = GameData.Config.getString ("Config_ServerUrl");
		} else {
			url = Device.GetServerUrl();
		}

		Logger.LogInfo("ServerUrl["+url+"]");
		// A download error skips XML parsing, but onConnectQueueServer is sent in both cases, so
		// the receiver has to check IsQueueConnected and IsMaintenance.
		behaviour.StartCoroutine(DownLoad.load (url, (UnityEngine.WWW www) => {
			if (www.error != null) {
				IsQueueConnected = false;
			}
			else {
				IsQueueConnected = true;
				loadXmlServerConfig(www.text);
			}
			Logger.LogInfo("End Connect QueueServer");
			behaviour.SendMessage("onConnectQueueServer");
		}));
	}

	public void connectNotice (string notice_url, UnityEngine.MonoBehaviour behaviour) {
		// download notice
		behaviour.StartCoroutine (DownLoad.load (notice_url, (UnityEngine.WWW www) => {
			// When the download fails, _Announce keeps its earlier value and the hash below is
			// taken from that.
			if (www.error == null) {
				byte[] bt = www.bytes; 
				_Announce = System.Text.Encoding.UTF8.GetString (bt);
			}
			
			string notice_md5 = MD5.GetMd5Hash (_Announce);
			string cfg_notice_md5 = GameData.Config.getString ("Config_NoticeMd5");
			
			_EnableNotice = false;
			
			// A changed hash is stored and always shows the notice; an unchanged one shows it only
			// when Config_NoticeEnable is 1.
			if (cfg_notice_md5 != notice_md5) {
				GameData.Config.setNoticeMd5 (notice_md5);
				_EnableNotice = true;
			} else {
				if (GameData.Config.getInt ("Config_NoticeEnable") == 1) {
					_EnableNotice = true;
				}
			}
			behaviour.SendMessage("onConnectNotice");
		}));
	}

	public bool SelectServer (string server_name) {
		if (!mWorldServerList.ContainsKey (server_name)) {
			return false;
		}
		
		mSelectedWorld = server_name;
		return true;
	}

	public void ConnectLogin () {
		// The indexer throws if mSelectedWorld is not a key in the list, so a world must have been
		// loaded and selected first.
		_WorldServer info = mWorldServerList [mSelectedWorld];

		if(info.maintenance){
			GameData.Message.OpenMessage(389);
			return;
		}

		Logger.LogInfo ("server ip [" + info.ip + "] server port [" + info.port +"]");
		NetWork.World_Conect (info.ip, info.port);
	}
	
	public void onConectWorld ()
	{
		Logger.LogInfo ("GDLogin onConectWorld");
		
		string device_user_info = Device.GetUserInfo ();
		Logger.LogInfo ("Device User Info [" + (device_user_info == string.Empty ? "empty" : "set") + "]");
		// Without device user info no CW_AUTH is sent.
		if (device_user_info == string.Empty) {
			Logger.LogError("Device User Info Fail!");
			return ;
		}
		
		NetEvent evt = new NetEvent (Protocol.CW_AUTH);
		evt.putString (device_user_info);
		evt.flip ();
		NetWork.sendWorldEvent (evt);
	}
	
	public void onEnterWorld ()
	{
		// GDBase.Init runs before the data requests, Task.GenTaskHash before RequestUpdateTask,
		// and CW_ENTER is sent last, after every request has been queued.
		GDBase.Init ();
		
		// load user config
		GameData.UserCFG.create(mUID.ToString());
		// load city info
		GameData.City.RequestCityList();
		// load user info
		GameData.UserInfo.RequestUserInfo ();
		// load arm list info
		GameData.Unit.RequestSelfArmInfo ();
		// load hero list info
		GameData.Unit.RequestSelfHeroInfo (true);
		// load bag list info
		GameData.Bag.RequestBagList (0);
		GameData.Bag.RequestBagList (1);
		GameData.Bag.RequestBagList (2);	// stunt stone
		GameData.Bag.RequestBagList (3);	// aseet
		// load tactic list info
		GameData.Tactic.RequestSelfTacticList ();
		// load tactic detail info
		GameData.Tactic.RequestSelfTactic (0);
		GameData.Tactic.RequestSelfTactic (1);
		GameData.Tactic.RequestSelfTactic (2);
		// load friend info
		GameData.Friend.RequestRequestFriend ();
		// load mail info
		GameData.Mail.RequestAllMail ();
		// load barrack list
		GameData.Barrack.RequestProduceList ();
		GameData.Wanted.RequestAssistMeList ();

		Task.GenTaskHash ();
		GameData.Task.RequestUpdateTask (true);

		GameData.Event.Initialize();

		RequestEnterWorld();

	}
	
	public void RequestEnterWorld ()
	{
		NetEvent evt = new NetEvent (Protocol.CW_ENTER);
		evt.flip ();
		NetWork.sendWorldEvent (evt);
		Logger.LogInfo("NetWork : Request Enter World!");
	}
	
	public void ResWorldAuth (NetEvent evt)
	{
		// The fields below have to be read in the order the auth reply writes them: uid, passport,
		// time, two 1-bit flags, then a boolean.
		GameData.Loading.CloseLoading();

		// reset user id
		mUID = evt.getInt (NetEvent.Int_F32);
		// world passport
		mPassport = evt.getString ();
		// world time
		long world_time = evt.getLong ();
		// experience
		bool is_experience = ((evt.getInt (NetEvent.Int_F1) == 0) ? false : true);
		// register
		bool is_register = ((evt.getInt (NetEvent.Int_F1) == 0) ? false : true);
		// head
		bool head = evt.getBoolean();

		// reset world time
		MainProcedure.ResetServerTime (world_time);

		// The checks run in order, so a reply with experience 1, register 1 and head true opens
		// the wait form, and only one with all three passed reaches onEnterWorld.
		if (!is_experience) {
			// enter experience
			EnterExperience ();
		} else if (!is_register) {
			// select first big hero
			EnterSelectHero ();
		}else if (head) {		
			OpenWaitForm ();	
		} else {
			GameData.Login.onEnterWorld ();
		}
	}
	
	public void EnterExperience ()
	{
		GameData.Loading.OpenLoading ("Loading_EnterExperience");
		
		// load copy data
		GameData.Copy.loadCopy (1000);
		
		// start experience mission
		GameData.Mission.ExperienceMission.StartMission ();
	}
	
	public void EnterRegister ()
	{
		Logger.LogInfo ("Enter Register");
		GUISystem.Open ("GUIRegister");
	}
	
	public void EnterSelectHero ()
	{
		GUISystem.Open ("GUISelectHero");
	}
	
	public void OpenWaitForm () {
		GameData.Loading.CloseLoading ();
		EventSystem.PushEvent ("LOGIN_OPENWAIT");
	}

	void loadXmlServerConfig (string xml) {
		try {
			XmlDocument xmlDoc = new XmlDocument ();
			// With no resolver, external DTDs and entities named in the downloaded XML are not
			// fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (xml);

			// maintenance
			XmlNode maintenance_node = xmlDoc.SelectSingleNode("/miletix/maintenance");
			// A missing maintenance node counts as maintenance; parsing then stops with
			// IsMaintenance true unless an official attribute exists whose text is not "false".
			if (maintenance_node == null || maintenance_node.InnerText == "true") {
				XmlNode maintenance_msg=xmlDoc.SelectSingleNode("/miletix/maintenance/@message");
				if (maintenance_msg!=null)
				{
					mMaintenanceInfo = maintenance_msg.InnerText;
				}
				else
				{
					mMaintenanceInfo = string.Empty;
				}

				XmlNode switch_node = xmlDoc.SelectSingleNode("/miletix/maintenance/@official");
				if (switch_node == null || switch_node.InnerText == "false") {
					IsMaintenance = true;
					return ;
				}
				IsMaintenance = false;
			} else {
				IsMaintenance = false;
			}

			// world list
			XmlNodeList world_nodeList = xmlDoc.SelectNodes ("/miletix/world-list/world");
			mWorldServerList.Clear();
			_WorldServer recommand_world = null;
			for (int i=0; i<world_nodeList.Count; ++i) {
				XmlNode node = world_nodeList[i];

				_WorldServer world = new _WorldServer(node);

				// The first world is the starting pick; a later one replaces it when the pick is
				// under maintenance and the new one is not, or else when the pick is not
				// recommended and the new one is. Example: A (maintenance, recommended), then B
				// (open, not recommended) takes over, then C (recommended) takes over from B.
				if( recommand_world!=null)
				{
					if(recommand_world.maintenance == true && world.maintenance ==false)
					{
						recommand_world = world;
					}else if(recommand_world.recommend == false && world.recommend ==true)
					{
						recommand_world = world;
					}
				}
				else
				{
					recommand_world = world;
				}

				// A repeated world name makes Add throw, which sends control to the catch below.
				mWorldServerList.Add(world.name, world);
			}
			
			// An empty world list is treated as maintenance, and the URL and version steps are
			// skipped.
			if (mWorldServerList.Count <= 0) {
				IsMaintenance = true;
				return;
			}
			if(recommand_world!=null){
				mSelectedWorld = recommand_world.name;
			}

			// notice
			XmlNode notice_node = xmlDoc.SelectSingleNode("/miletix/notice");
			if (notice_node != null) {
				mNoticeUrl = notice_node.InnerText;
			}

			// resource
			XmlNode resource_node = xmlDoc.SelectSingleNode("/miletix/resource");
			if (resource_node != null) {
				mResourceUrl = resource_node.InnerText;
			}

			// version
			int opcode = -1;
			XmlNode version_node = xmlDoc.SelectSingleNode("/miletix/version");
			// A missing version or update node throws here and ends in the catch, which leaves
			// IsQueueConnected false.
			string v_latest = version_node.InnerText;
			XmlNode update_node = xmlDoc.SelectSingleNode("/miletix/update");
			string upd_url = update_node.InnerText;
			string v_current = Device.GetVersion();

			// version control
			if (v_latest == v_current) {
				opcode = 1;
			} else {
				string[] cur_ver = v_current.Split (new char[]{ '.' }, StringSplitOptions.RemoveEmptyEntries);
				string[] lat_ver = v_latest.Split (new char[]{ '.' }, StringSplitOptions.RemoveEmptyEntries);
				
				// Only versions made of exactly four dot-separated parts are compared; anything
				// else gives opcode -1.
				if (cur_ver.Length != 4 || lat_ver.Length != 4) {
					opcode = -1;
				} else {
					if (int.Parse (cur_ver [0]) > int.Parse (lat_ver [0])) {
						opcode = 1;
					} else if (int.Parse (cur_ver [0]) < int.Parse (lat_ver [0])) {
						Device.UpdateVersion(upd_url, v_latest, false);
						opcode = 2;
					} else if (int.Parse (cur_ver [1]) > int.Parse (lat_ver [1])) {
						opcode = 1;
					} else if (int.Parse (cur_ver [1]) < int.Parse (lat_ver [1])) {
						Device.UpdateVersion(upd_url, v_latest, false);
						opcode = 2;
					} else if (int.Parse (cur_ver [2]) > int.Parse (lat_ver [2])) {
						opcode = 1;
					} else if (int.Parse (cur_ver [2]) < int.Parse (lat_ver [2])) {
						Device.UpdateVersion(upd_url, v_latest, false);
						opcode = 2;
					} else if (int.Parse (cur_ver [3]) > int.Parse (lat_ver [3])) {
						opcode = 1;
					} else if (int.Parse (cur_ver [3]) < int.Parse (lat_ver [3])) {
						Device.UpdateVersion(upd_url, v_latest, true);
						opcode = 3;
					} else {
						opcode = 1;
					}
				}
			}

			// -1 marks the queue server as not connected; 1 needs no update; 2 needs an update
			// that cannot be skipped; 3 needs one that can be skipped.
			switch(opcode) {
			case -1:
				IsQueueConnected = false;
				break;
			case 1:
				IsQueueConnected = true;
				NeedUpdateVersion = false;
				CanSkipUpdate = true;
				break;
			case 2:
				IsQueueConnected = true;
				NeedUpdateVersion = true;
				CanSkipUpdate = false;
				break;
			case 3:
				IsQueueConnected = true;
				NeedUpdateVersion = true;
				CanSkipUpdate = true;
				break;
			}
		} catch (Exception e) {
			// Any parse failure is logged and leaves IsQueueConnected false, whatever fields were
			// set before it.
			string err_msg = "load Server Config Xml : \n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError (err_msg);
			IsQueueConnected = false;
		}
	}

	public void Login ()
	{
		// Calls within one second of the last accepted sign-in or sign-out are ignored; as
		// _SignOpTime starts at 0, the first call works only after more than a second since
		// startup.
		if (UnityEngine.Time.realtimeSinceStartup - _SignOpTime > SIGNOP_TIME) {
			Device.Signin();
			_SignOpTime = UnityEngine.Time.realtimeSinceStartup;
		}
	}
	
	public void Logout ()
	{
		if (UnityEngine.Time.realtimeSinceStartup - _SignOpTime > SIGNOP_TIME) {
			Device.Signout();
			_SignOpTime = UnityEngine.Time.realtimeSinceStartup;
		}
	}

	public void onLogin(string msg) {
		// Only the exact string "true" opens the loading bar and connects to the selected world.
		if (msg == "true") {
			GameData.Loading.OpenLoading ("Loading_LoginConect");
			GameData.Login.ConnectLogin();
		}
	}


}
