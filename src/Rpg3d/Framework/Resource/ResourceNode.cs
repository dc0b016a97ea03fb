/*
 * Tracks one named asset bundle through a small state machine. A node starts in a server,
 * streaming or persistent state, copies bytes from the server or the app's streaming assets into a
 * file under the persistent path, then reads that file into an AssetBundle and moves to RS_READ.
 * Downloads run as coroutines on MainBehaviour through DownLoad.load, and ResourceManager is told
 * of versions and finished copies. Object requests made before the bundle is ready wait in
 * ReadyActionList and are replayed once _loadPersistent succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class ResourceNode
{
	/// <summary>
	/// These mark where the bundle's current bytes live; RS_READ means localBundle holds the loaded
	/// bundle.
	/// </summary>
	public const int RS_SERVER = 0;
	public const int RS_PERSISTENT =1;
	public const int RS_STREAMING =2;
	public const int RS_READ =3;

	public const float Download_Process = 0.8f;

	/// <summary>
	/// A queued LoadObject request, kept until the bundle finishes loading.
	/// </summary>
	private class ReadyAction
	{
		public string name;
		public FinishLoadObject action;
		public ReadyAction(string name,FinishLoadObject action)
		{
			this.name =name;
			this.action =action;
		}
	}


	public delegate void FinishLoadNode();
	public delegate void FinishLoadObject(GameObject obj);
	private List<ReadyAction> ReadyActionList= new List<ReadyAction>();

	private AssetBundle localBundle=null;
	private string name;
	private string version;
	private int state;

	private string serverPath=string.Empty;
	private string perisitentPath=string.Empty;
	private string streamingPath=string.Empty;

	/// <summary>
	/// Set only while the persistent file is being read into a bundle, so LoadNode ignores calls
	/// during that read.
	/// </summary>
	private bool beLoading=false;

	/// <summary>
	/// Builds the three source locations from name plus ResourceManager.RESOURCE_PREFIX. Each
	/// platform needs its own URL form; on Android, for example, streaming assets are read from
	/// inside the package through a jar:file URL.
	/// </summary>
	public ResourceNode( string name,string version,int state)
	{
		this.state = state;
		this.version = version ;
		this.name = name;
		//获取默认路径信息


		serverPath = ResourceManager.SERVER_RES_URL +  name+ResourceManager.RESOURCE_PREFIX;

		if (Application.platform == RuntimePlatform.Android) {
			streamingPath = "jar:file://" + Application.dataPath + "!/assets/"+name+ResourceManager.RESOURCE_PREFIX;		
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			streamingPath = Application.dataPath+"/Raw/" +name+ResourceManager.RESOURCE_PREFIX;		
		}
		else streamingPath ="file:///"+ Application.dataPath + "/StreamingAssets/"+name+ResourceManager.RESOURCE_PREFIX;	

		if(Application.platform == RuntimePlatform.Android)
		{
			perisitentPath = "file://"+ResourceManager.PERISITENT_RES_PATH+name+ResourceManager.RESOURCE_PREFIX;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			perisitentPath = "file://"+ResourceManager.PERISITENT_RES_PATH+name+ResourceManager.RESOURCE_PREFIX;
		}
		else perisitentPath = "file:///"+ResourceManager.PERISITENT_RES_PATH+name+ResourceManager.RESOURCE_PREFIX;
	

		
	}


	/// <summary>
	/// Copies the bundle into persistent storage without loading it. The state becomes
	/// RS_PERSISTENT and the manager is notified even when the download failed, in which case the
	/// file and version stay as they were.
	/// </summary>
	public void DownLoadNode()
	{

		switch (state) {

		case RS_STREAMING:
			MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(streamingPath,w=>{

				//将下载好的内容替换本地资源包中的同名资源项
				if(w.error==null)
				{
				Logger.LogInfo("Replace Local Resource by stream assets ["+name+"]");
				ReplaceLocalRes(name,w.bytes);		
				//改变资源包版本状态
				ResourceManager.getSingleton().WriteVersion(name,version);
				}
				state = RS_PERSISTENT;
				
				ResourceManager.getSingleton().onStreamNodeLoaded();

			}));
			break;
		case RS_PERSISTENT:

			break;
		case RS_SERVER:

			MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(serverPath,w=>{

				//将下载好的内容替换本地资源包中的同名资源项
				if(w.error==null)
				{
				Logger.LogInfo("Replace Local Resource by server assets ["+name+"]");
				ReplaceLocalRes(name,w.bytes);

				//改变资源包版本状态
				ResourceManager.getSingleton().WriteVersion(name,version);
				}
				state=RS_PERSISTENT;
				
				ResourceManager.getSingleton().onServerNodeLoaded();
			}));
			break;


		}

	}

	/// <summary>
	/// Makes sure the file is local, then reads it; fun runs only after a successful read.
	/// </summary>
	public void LoadNode(FinishLoadNode fun)
	{
		if(beLoading)
			return;
		switch (state) {


				case RS_STREAMING:
				
				MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(serverPath,w=>{


				// A failed download still goes on to read whatever file already exists.
				if(w.error==null) ReplaceLocalRes(name,w.bytes);
				_loadPersistent(fun);
				}));
				
				break;
				case RS_PERSISTENT:
				_loadPersistent(fun);
				break;
				case RS_SERVER:
				
				MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(serverPath,w=>{
				

				if(w.error==null) ReplaceLocalRes(name,w.bytes);	
				_loadPersistent(fun);

				
								}));
				
				break;
				
		}


	}

	public void ClearNode()
	{

	}

	public int getState()
	{
		return state;
	}
	
	/// <summary>
	/// Returns at once if the bundle is already loaded, so a second call neither reloads nor calls
	/// fun.
	/// </summary>
	public void _loadPersistent(FinishLoadNode fun)
	{
		if(localBundle != null)
			return ;
		beLoading = true;
		MainBehaviour.mainBehaviour.StartCoroutine(DownLoad.load(perisitentPath,w=>{
			beLoading = false;
			if(w.error==null)
			{
				localBundle = w.assetBundle;
				Logger.LogInfo("finish load persistent assets node ["+name+"]");
				state =RS_READ;
				ResourceManager.getSingleton().WriteVersion(name,version);
				// fun runs before the queued object requests are replayed.
				fun();
				onResourceNodeLoaded();

			}
			else
			{
				Logger.LogInfo("fail load resource node ["+name+"]");
				Logger.LogInfo(w.error);
				// On a failed read the node falls back to a server fetch and retries with the same
				// callback. beLoading was cleared above, so LoadNode is not blocked.
				state =RS_SERVER;
				LoadNode(fun);
			}

		}));

	}

	//当本地资源包加载完成后，从ActionList依次执行LoadObject方法
	private void onResourceNodeLoaded()
	{

		foreach(ReadyAction action in ReadyActionList)
		{
			LoadObject(action.name,action.action);	
		}
		// Clearing after the loop is needed because state is already RS_READ, so the replayed
		// LoadObject calls load directly instead of adding to this list.
		ReadyActionList.Clear();
	}

	private void ReplaceLocalRes(string fileName, byte[] data)
	{

		// FileMode.Create creates the file or truncates an existing one, so the old bundle is
		// fully overwritten.
		string save_file = ResourceManager.PERISITENT_RES_PATH+fileName+ResourceManager.RESOURCE_PREFIX;
		//将资源文件写入本地持久路径下

		FileStream fs =null;
		fs = new FileStream(save_file,FileMode.Create);
		fs.Write(data,0,data.Length);
		fs.Flush();
		fs.Close();
		fs=null;
		System.GC.Collect();

		Logger.LogInfo("Finished Replace Local assets ["+name+"]");

	}
	
	public  TextAsset LoadConfig(string code)
	{
		switch (state) {
				case RS_STREAMING:     
				case RS_PERSISTENT:
				case RS_SERVER:
				Logger.LogError("ResourceNode load config fail! ["+code+"]");
			return null;		
				case RS_READ:
			if(localBundle == null)
			{
				Logger.LogError("ResourceNode load config fail! ["+code+"]");
				return null;
			}
			// Only the last path segment names the asset; for example, "cfg/items/list" loads
			// "list".
			string[] splite_line = code.Split(new char[]{'/'},System.StringSplitOptions.RemoveEmptyEntries);
			TextAsset ret = localBundle.Load(splite_line[splite_line.Length-1],typeof(TextAsset)) as TextAsset;
			return ret;
			

		}
		return null;
	}


	//每次加载时首先检验状态，看是否被下载完成，如果没有被下载完成，需要下载到固有目录下
	//得到名称为name的资源对象。


	public  void LoadObject(string name,FinishLoadObject fun)
	{
		// A request made before RS_READ starts a load with an empty callback and waits in the
		// queue. Its own callback then receives the object from onResourceNodeLoaded.
		if(state != RS_READ)
		{
			LoadNode(()=>{});
			ReadyActionList.Add(new ReadyAction(name,fun));
			return ; 
		}

		fun((GameObject)localBundle.Load(name,typeof(GameObject)));
	}


}
