/*
 * Runs as a lazily created singleton that decides where each resource pack comes from. It compares
 * the server's version list with a version file in the persistent directory and with a built-in
 * "version" asset. Packs are then loaded in a chain: streaming packs one at a time, then server
 * packs, then the static packs in list order. When the chain ends, RESOURCE_INITIALIZE is pushed
 * for listeners. Progress getters report the share of streaming or server packs no longer waiting,
 * and Clear releases only the dynamic packs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//此类管理资源，其中包括游戏中所需的所有资源
public class ResourceManager
{

	//资源包文件后缀名，表示此文件是资源包文件，可以随意指定为任何名字
	public static string RESOURCE_PREFIX = ".data";

	/// <summary>
	/// The same file name is fetched from SERVER_RES_URL and read and written in the persistent
	/// directory.
	/// </summary>
	public static string VERSION_FILE = "version.txt";

	//服务器资源包路径
	public static string SERVER_RES_URL = "http://203.0.113.10/Game/Res/";

	//本地资源包路径

	public static string PERISITENT_RES_PATH = Application.persistentDataPath + "/Res/";
	//本地资源列表，设置资源组到node的映射
	private Dictionary<string,ResourceNode> ResourceList = new Dictionary<string, ResourceNode>();

	/// <summary>
	/// These three maps hold file name to md5: LocalVersion comes from the persistent file,
	/// ResourceVersion from the built-in asset and ServerVersion from the downloaded server file.
	/// </summary>
	private Dictionary<string,string> LocalVersion;
	private Dictionary<string,string> ResourceVersion;
	private Dictionary<string,string> ServerVersion;
	/// <summary>
	/// Kept so WriteVersion can rewrite the persistent version file.
	/// </summary>
	private FileInfo LocalVersionInfo;
	/// <summary>
	/// Holds the packs that need loading from built-in streaming data; ServerNodes holds those that
	/// need downloading. Both lists drive the progress getters.
	/// </summary>
	private List<ResourceNode> StreamNodes;
	private List<ResourceNode> ServerNodes;

	public static string CONFIG_GROUP = "Config";

	private ResourceNode ConfigNode=null;

	public static string[] static_node = {
		"Config",
		"ui_icon_0",
		"ui_icon_1",
		"ui_data_10",
		"ui_data_8",
	};

	//加载全局静态资源，每次加载完调用外部加载的回调
	//加载完一个资源，知道循环结束
	private List<ResourceNode> StaticNodes;

	//加载所有动态资源，加载完所有动态资源
	private List<ResourceNode> DynamicNodes;

	/// <summary>
	/// Index into StaticNodes of the pack being loaded; initStaticNode resets it to 0.
	/// </summary>
	public static int static_index=0;


	/// <summary>
	/// Uses an exact, case-sensitive match against static_node.
	/// </summary>
	public static bool isStatic(string name)
	{
		foreach(string node in static_node)
		{
			if(node == name)
				return true;
		}
		return false;
	}
	//单例方式创建资源管理器
	private static ResourceManager singleton=null;
	public static ResourceManager getSingleton()
	{
		if(singleton == null)
		{
			singleton = new ResourceManager();
		}
		return singleton;
	}

	/// <summary>
	/// Resets every list and map so a repeat call starts fresh. The work then continues
	/// asynchronously on MainBehaviour's coroutine, and callers learn it finished only through
	/// RESOURCE_INITIALIZE. If the version download fails, the error is logged and no event is ever
	/// pushed.
	/// </summary>
	public void initialize(string res_url,MonoBehaviour behaviour)
	{
		ConfigNode =null;
		SERVER_RES_URL = res_url;

		LocalVersion = new Dictionary<string, string>();
		ResourceVersion = new Dictionary<string, string>();
		ServerVersion = new Dictionary<string, string>();
		StreamNodes = new List<ResourceNode> ();
		ServerNodes = new List<ResourceNode>();
		StaticNodes = new List<ResourceNode>();  
		DynamicNodes = new List<ResourceNode>();

		ResourceList.Clear ();

		MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(SERVER_RES_URL + VERSION_FILE,serverVersion=>{
			if(serverVersion.error != null)
			{
				Logger.LogInfo("ServerVersion error!["+serverVersion.error+"]");
				return ;
			}

			//通过读取version文件得到服务器版本和本地版本
			ParseServerVersion(serverVersion.text);
			// ServerVersion must be filled before initializeResourceList, which iterates it.
			ParseLocalVersion();
			ParseResourceVersion();
			//将所有逻辑资源读入资源列表中
			initializeResourceList();
		}));


	}
	//系统心跳
	public float onTick()
	{
		return 0;
	}


	/// <summary>
	/// Returns null for an unknown group instead of throwing.
	/// </summary>
	public static ResourceNode getNode(string groupName)
	{
		ResourceManager instance = getSingleton();
		if(instance == null)
			return null;
		if(!instance.ResourceList.ContainsKey(groupName))
			return null;
		return instance.ResourceList[groupName];
	}
	public static TextAsset loadConfig(string code)
	{
		// On Android and iOS, configs come from the Config pack; on other platforms, code is used
		// as a Resources path.
		if(Application.platform == RuntimePlatform.Android||
		   Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ResourceNode node = getNode(CONFIG_GROUP );
			if(node == null)
			{
				Logger.LogError("ResouceManager load Config fail! ["+code+"]");
				return null;
			}
			return node.LoadConfig(code);


		}
		else
		{
			return Resources.Load(code,typeof(TextAsset)) as TextAsset;	
		}
	}


	//解析版本文件，将文件名 md5串对放入dict映射中
	private void _ParseVersion(string content,Dictionary<string,string> dict)
	{
		// Null or empty content leaves dict untouched.
		if(content == null || content.Length == 0)
			return ;
		
		string[] resources = content.Split('\n');
		
		foreach(string line in resources)
		{
			//必须去掉'\r'
			string[] pair = line.Replace("\r",string.Empty).Split(',');
			if(pair != null && pair.Length == 2)
			{
				dict.Add(pair[0],pair[1]);
			}
		}
	}
	//通过文件读取服务器版本信息
	private void ParseServerVersion(string content)
	{
		_ParseVersion(content,ServerVersion);
	}
	//读取本地持久目录下的版本文件来获得版本信息
	private void ParseLocalVersion()
	{

		// The directory is created up front so WriteVersion can write there later. Without a
		// version file, content stays empty and LocalVersion stays empty, so no pack is treated as
		// persistent.
		if(!Directory.Exists(PERISITENT_RES_PATH))
		{
			Directory.CreateDirectory(PERISITENT_RES_PATH);
		}
		string content = string.Empty;
		LocalVersionInfo = new FileInfo(PERISITENT_RES_PATH + VERSION_FILE);
		if(LocalVersionInfo.Exists)
		{
			StreamReader sr = LocalVersionInfo.OpenText();
			content = sr.ReadToEnd();
			sr.Close();
		}

		_ParseVersion(content,LocalVersion);

	}

	private void ParseResourceVersion()
	{
		TextAsset version = Resources.Load("version",typeof(TextAsset)) as TextAsset;
		_ParseVersion(version.text,ResourceVersion);
	}

	public void initializeResourceList()
	{
		ResourceList.Clear();
		ResourceNode node=null;
		//遍历ServerVersion才是所有的资源数量，
		foreach(KeyValuePair<string,string> serverPair in ServerVersion)
		{
			string fileName = serverPair.Key;
			string serverMd5 = serverPair.Value;


			//资源存在于本地持久文件
			if(LocalVersion.ContainsKey(fileName) && serverMd5.Equals(LocalVersion[fileName]))
			{
				Logger.LogInfo("---Download Res["+fileName+"] Md5["+serverMd5+"] state [RS_PERSISTENT]---");
				//资源存于固有资源，且版本和服务端一致
				//创建资源运行单元，制定缺省的加载地址
				node = new ResourceNode(fileName,serverMd5,ResourceNode.RS_PERSISTENT);

			}
			else if (ResourceVersion.ContainsKey(fileName) && serverMd5.Equals(ResourceVersion[fileName]))
			{
				Logger.LogInfo("---Download Res["+fileName+"] Md5["+serverMd5+"] state [RS_STREAMING]---");
				node = new ResourceNode(fileName,serverMd5,ResourceNode.RS_STREAMING);
				StreamNodes.Add(node);
			}
			else //没有资源文件，需要到服务器上加载
			{
				Logger.LogInfo("---Download Res["+fileName+"] Md5["+serverMd5+"] state [RS_SERVER]---");
				node = new ResourceNode(fileName,serverMd5,ResourceNode.RS_SERVER);
				ServerNodes.Add(node);
			}
			if(fileName == CONFIG_GROUP)
			{
				ConfigNode = node;
			}
			//先加载一些必须资源，例如，_Font,GUI,background
			if(isStatic(fileName))
				StaticNodes.Add(node);
			else DynamicNodes.Add(node);
			ResourceList.Add(fileName,node);

		}

		// Starts the loading chain.
		onStreamNodeLoaded();



	}
	public void initializeStreamingAssets()
	{
		// Rebuilds ResourceList from the built-in list alone, with every node RS_STREAMING and the
		// literal md5 "null". The load lists are left untouched.
		ResourceList.Clear();
		ResourceVersion = new Dictionary<string, string>();
		ParseResourceVersion();
		foreach(KeyValuePair<string,string> pair in ResourceVersion)
		{
			string fileName = pair.Key;
			string md5 =pair.Value;
			ResourceList.Add(fileName,new ResourceNode(fileName,"null",ResourceNode.RS_STREAMING));
		}
	}

	/// <summary>
	/// Updates one entry, then rewrites the whole file in the "name,md5" format that _ParseVersion
	/// reads. It needs initialize to have set LocalVersion and LocalVersionInfo first.
	/// </summary>
	public  void WriteVersion(string name,string value)
	{
		if(LocalVersion.ContainsKey(name))
		{
			LocalVersion[name] = value;
		}
		else
		{
			LocalVersion.Add(name,value);	
		}

		StreamWriter sw = LocalVersionInfo.CreateText();
		foreach(KeyValuePair<string,string> pair in LocalVersion)
		{
			sw.WriteLine(pair.Key+","+pair.Value);
		}
		sw.Flush();
		sw.Close();
	}

	public void onStreamNodeLoaded()
	{

		// Starts a download for the first pack still RS_STREAMING; when none remain, it moves on
		// to the server phase. The event is pushed on every call.
		ResourceNode node=null;
		foreach(ResourceNode item in StreamNodes)
		{
			if(item.getState() == ResourceNode.RS_STREAMING)
			{
				node = item;
				break;
			}
		}

		if(node != null)
			node.DownLoadNode();
		else onServerNodeLoaded();

		EventSystem.PushEvent("RESOURCE_STREAMNODE_LOADED");
	}

	//加载资源包进度

	public float getStreamProcess()
	{
		// An empty list counts as complete. With 4 streaming packs of which 3 have left
		// RS_STREAMING, the result is 0.75.
		if(StreamNodes.Count == 0)
			return 1.0f;
		int count = 0;		
		//计算下载完的资源数量
		foreach(ResourceNode item in StreamNodes)
		{
			if(item.getState() != ResourceNode.RS_STREAMING)
				count ++;
		}
		return (float)count/(float)StreamNodes.Count;
	}


	public void onServerNodeLoaded()
	{


		// Works the same way for RS_SERVER packs; when none remain, it moves on to the static
		// packs.
		ResourceNode node =null;

		foreach(ResourceNode item in ServerNodes)
		{
			if(item.getState() == ResourceNode.RS_SERVER)
			{
				node = item;
				break;
			}
		}

		if(node != null)
			node.DownLoadNode();
		else initStaticNode();

		EventSystem.PushEvent("RESOURCE_SERVERNODE_LOADED");
	}

	public float getServerProcess()
	{
		if(ServerNodes.Count == 0)
			return 1.0f;

		int count = 0;
		//计算下载完的资源数量
		foreach(ResourceNode item in ServerNodes)
		{
			if(item.getState() != ResourceNode.RS_SERVER)
			{
				count ++;
			}
		}

		return (float)count/(float)ServerNodes.Count;
	}



	private void initStaticNode()
	{
		// With no static packs, the event is pushed at once, without GUISystem.initialize.
		if(StaticNodes.Count == 0)
		{
			EventSystem.PushEvent("RESOURCE_INITIALIZE");
			return ;
		}
		//进行一次初始化加载
		static_index=0;


		loadNextStatic();


	}

	private void loadNextStatic()
	{
		// Each pack's completion callback advances the index and recurses, so packs load one after
		// another. With 5 static packs, indices 0 to 4 load, and at 5 the GUI system starts and
		// the event is pushed.
		if(static_index>=StaticNodes.Count)
		{
			GUISystem.initialize();
			EventSystem.PushEvent("RESOURCE_INITIALIZE");
			return;
		}

		StaticNodes[static_index].LoadNode(()=>
		                                   {
			static_index++;
			loadNextStatic();
		});
	}


	private void initGUI()
	{
		// Loads ui_icon_0, then ui_icon_1 inside its callback, before starting the GUI system.
		getNode("ui_icon_0").LoadNode(()=>{
			getNode("ui_icon_1").LoadNode(()=>{
				GUISystem.initialize();
				EventSystem.PushEvent("RESOURCE_INITIALIZE");
			});
		});

	}

	//清除持久目录下的所有文件
	public static void ClearPersistent()
	{
		// Deletes only files directly in the persistent resource directory, including the version
		// file, so the next initialize finds no local packs.
		string[] names = Directory.GetFiles(ResourceManager.PERISITENT_RES_PATH);
		foreach(string name in names)
		{
			var file = new FileInfo(name);
			file.Delete();
		}
	}
	
	//清除符合回收条件的资源，释放内存
	public static void Clear()
	{
		// Only dynamic packs are cleared, so static packs stay loaded; this needs initialize to
		// have created DynamicNodes.
		foreach(ResourceNode node in ResourceManager.getSingleton().DynamicNodes)
		{
			node.ClearNode();
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}


	

}
