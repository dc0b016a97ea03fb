/*
 * Opens UI screens by name, using a record in the "UI" table whose ui_type picks one of five
 * paths: back screens (only one visible at a time), cached base layers tracked in a navigation
 * history, popups, unparented objects and game screens. genUIObject loads the prefab, from a
 * resource node or from Resources, instantiates it and parents it to the panel that matches its
 * type. One scene instance is kept in a static and built from a prefab when needed, while the UI
 * table, the sprite-to-atlas map and the history are static fields that outlive it. Return walks
 * the history backward and falls back to the main level once it is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUISystem : MonoBehaviour
{
	/// <summary>
	/// Set as the replacement font on the resource node's "font" object each time genUIObject loads
	/// through a node.
	/// </summary>
	public UIFont BaseFont;						// 共用字体

	/// <summary>
	/// Parents for ui_type 0, 1, 4 and 2 respectively; BasePanel's parent is the root that is
	/// toggled to show or hide the whole base layer and is returned as the UI camera.
	/// </summary>
	public GameObject BackPanel;
	public GameObject BasePanel;
	public GameObject GamePanel;
	public GameObject PopupPanel;

	/// <summary>
	/// Receives the created or reused object, or null when a lookup, load or component check fails.
	/// </summary>
	public delegate void GeneratedObj(GameObject obj);

	/// <summary>
	/// 所有界面队列
	/// </summary>
	private class LayerQueue
	{
		/// <summary>
		/// Names run from oldest to newest, and Push moves an existing name to the end so each name
		/// appears at most once: pushing A onto [A,B,C] gives [B,C,A].
		/// </summary>
		private List<string> _Queue;

		public LayerQueue ()
		{
			_Queue = new List<string> ();
		}

		public void Push (string name)
		{
			if (_Queue.Contains (name))
			{
				_Queue.Remove (name);
			}
			_Queue.Add (name);
		}

		/// <summary>
		/// Does nothing when empty; Last likewise returns string.Empty instead of throwing.
		/// </summary>
		public void Pop ()
		{
			if (!End ())
			{
				_Queue.RemoveAt (_Queue.Count - 1);
			}
		}

		public string Last ()
		{
			if (End ())
			{
				return string.Empty;
			}
			return _Queue [_Queue.Count - 1];
		}

		public bool End ()
		{
			return _Queue.Count <= 0;
		}

		public void Clear ()
		{
			_Queue.Clear ();
		}
	}

	// 当前基础层界面
	private GUIBase CurrentLayer;
	// 当前游戏界面
	private GUIGame CurrentGame;
	//所有界面队列
	private Dictionary<string, GUIBackState> _BackDict;	
	private Dictionary<string, GUIBase> _BaseDict;

	////////////////////////STATIC/////////////////////////////
	private static GUISystem _singleton = null;
	/// <summary>
	/// Loaded once in Awake and kept in a static, so a recreated instance reuses it; Open reports
	/// null while it is unset.
	/// </summary>
	private static DBCItem _UIDBC = null;
	private static Hashtable _SpriteHash = new Hashtable ();
	private static LayerQueue _LayerQueue = new LayerQueue ();

	//////////////////////////SINGLETON//////////////////////////
	private static GUISystem GetGUISystem ()
	{
		// Awake runs inside Instantiate and already sets _singleton; callers use this for its side
		// effect and then read _singleton directly.
		if (_singleton == null)
		{
			GameObject gui_system_object = (GameObject)Instantiate (Resources.Load ("GUI/Logic/GUISystem", typeof(GameObject)));
			_singleton = gui_system_object.GetComponent<GUISystem> ();
			if (_singleton == null)
			{
				Logger.LogError ("Load Gui System fail!");
				return null;
			}
		}
		return _singleton;
	}

	//////////////////////////MONO//////////////////////////
	// Use this for initialization
	void Awake ()
	{
		_singleton = this;
		_BackDict = new Dictionary<string, GUIBackState> ();
		_BaseDict = new Dictionary<string, GUIBase> ();
		if (_UIDBC == null)
		{
			_UIDBC = DBCManager.getDBC ("UI");
		}
		CurrentGame = null;
		CurrentLayer = null;
		// Game and popup panels start hidden; Open and PopLayer turn them on as needed.
		GamePanel.SetActive (false);
		PopupPanel.SetActive (false);
	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnDestroy ()
	{
		// Clearing this lets the next GetGUISystem build a fresh instance; history, sprite map and
		// table survive because they are static.
		_singleton = null;
	}

	//////////////////////////ACCESS//////////////////////////
	public static GUISystem getSingleton ()
	{
		return _singleton;
	}

	public static void initialize ()
	{
		// Registers the sprites of both icon atlases so SetSprite can resolve their names.
		loadAtlas ("ui_icon_0", "Atlas_icon_0");
		loadAtlas ("ui_icon_1", "Atlas_icon_1");
	}

	public static void Open (string name, GeneratedObj obj)
	{
		GetGUISystem ();
		if (_UIDBC == null)
		{
			obj (null);
			return;
		}
		GameObject _obj = null;
		DBCRecord _record = _UIDBC.getRecord ("name", name);
		if (_record == null)
		{
			Logger.LogError ("GUISystem Open Fail by name [" + name + "]!");
			obj (null);
			return;
		}
		int ui_type = _record.get ("ui_type").intVal ();
		// 0 back screen, 1 base layer, 2 popup, 3 unparented object, 4 game screen.
		switch (ui_type)
		{
			case 0:
				GUIBackState _back = null;
				// Reopening a known back screen only toggles visibility: the named one becomes
				// active and every other entry in _BackDict is hidden.
				if (_singleton._BackDict.ContainsKey (name))
				{
					_back = _singleton._BackDict [name];
					foreach (KeyValuePair<string, GUIBackState> pair in _singleton._BackDict)
					{
						if (pair.Key == name)
						{
							pair.Value.gameObject.SetActive (true);
						}
						else
						{
							pair.Value.gameObject.SetActive (false);
						}
					}
					obj (_back.gameObject);
					return;
				}
				_singleton.genUIObject (_record, (GameObject ui) =>
				{ 
					_obj = ui;
					if (_obj == null)
					{
						obj (null);
						return;
					}
					_back = _obj.GetComponent<GUIBackState> ();
					if (_back == null)
					{
						obj (null);
						return;
					}
					_singleton._BackDict.Add (name, _back);
					foreach (KeyValuePair<string, GUIBackState> pair in _singleton._BackDict)
					{
						if (pair.Key == name)
						{
							pair.Value.gameObject.SetActive (true);
						}
						else
						{
							pair.Value.gameObject.SetActive (false);
						}
					}
					obj (_obj);
				});
				break;
			case 1:
				GUIBase _base = null;
				// A cached base layer is shown again without reloading; PopLayer moves its name to
				// the end of the history.
				if (_singleton._BaseDict.ContainsKey (name))
				{
					_base = _singleton._BaseDict [name];
					_singleton.PopLayer (_base);
					Task.ChangeAcceptTaskState ();
					obj (_base.gameObject);
				}
				else
				{
					// The loading indicator is closed on each exit of the callback, including both
					// failure returns.
					GameData.Loading.OpenLoading ();
					_singleton.genUIObject (_record, (GameObject ui) =>
					{ 
						_obj = ui;
						if (_obj == null)
						{
							obj (null);
							GameData.Loading.CloseLoading ();
							return;
						}
						_base = _obj.GetComponent<GUIBase> ();
						if (_base == null)
						{
							obj (null);
							GameData.Loading.CloseLoading ();
							return;
						}
						// PopLayer needs LayerName for the history, and ClearBasePanel uses
						// _StartTime, which is set only at creation and not on reopen, to choose
						// what to evict.
						_base.LayerName = name;
						_base._StartTime = Time.realtimeSinceStartup;
						// Eviction runs before Add, so the cache settles at five: with five
						// cached, one is destroyed and the new one brings it back to five.
						_singleton.ClearBasePanel ();
						_singleton._BaseDict.Add (name, _base);
						_singleton.PopLayer (_base);
						Task.ChangeAcceptTaskState ();
						obj (_obj);
						GameData.Loading.CloseLoading ();
					});
				}
				break;
			case 2:
				_singleton.genUIObject (_record, (GameObject ui) => 
				{ 
					_obj = ui; 
					if (_obj == null)
					{
						obj (null);
						return;
					}
					// Marks the object as a popup; CleanPopup later destroys every child of
					// PopupPanel.
					_obj.AddComponent ("PopGuiObject");
					if (!_singleton.PopupPanel.activeSelf)
					{
						_singleton.PopupPanel.SetActive (true);
					}
					obj (_obj);
				});
				break;
			case 3:
				// The object comes back with no parent and no tracking, and genUIObject skips the
				// transform reset for this type.
				_singleton.genUIObject (_record, (GameObject ui) =>
				{ 
					_obj = ui; 
					obj (_obj);
				});
				break;
			case 4:
				GUIGame _game = null;
				_singleton.genUIObject (_record, (GameObject ui) =>
				{ 
					_obj = ui;
					if (_obj == null)
					{
						obj (null);
						return;
					}
					_game = _obj.GetComponent<GUIGame> ();
					if (_game == null)
					{
						obj (null);
						return;
					}
					// Shows the game panel and hides the base-layer root; PopLayer reverses both.
					_singleton.GamePanel.gameObject.SetActive (true);
					_singleton.BasePanel.transform.parent.gameObject.SetActive (false);
					Task.ChangeAcceptTaskState ();
					obj (_obj);
				});
				break;
			default:
				obj (null);
				break;
		}
	}

	public static void Open (string name)
	{
		// Fire-and-forget overload with an empty callback.
		Open (name, (GameObject ui) => {}); 
	}

	/// <summary>
	/// A child of BasePanel without a GUIBase logs an error and returns early, so the new layer is
	/// then never shown and the panels are left unchanged.
	/// </summary>
	private void PopLayer (GUIBase _base)
	{
		_LayerQueue.Push (_base.LayerName);
		Transform _child;
		GUIBase _childBase;
		for (int i = 0; i < BasePanel.transform.GetChildCount (); i++)
		{
			_child = BasePanel.transform.GetChild (i);
			if (_child == null)
			{
				Logger.LogError ("Pop ui base fail !");
				return; 
			}
			_childBase = _child.GetComponent<GUIBase> ();
			if (_childBase == null)
			{
				Logger.LogError ("Pop ui base fail !");
				return;
			}
			if (_childBase == _base)
			{
				continue;
			}
			if (_childBase.gameObject.activeSelf)
			{
				_childBase.gameObject.SetActive (false);
			}
		}
		_base.Show ();
		CurrentLayer = _base;
		BasePanel.transform.parent.gameObject.SetActive (true);
		GamePanel.gameObject.SetActive (false);
		if (CurrentGame != null)
		{
			CurrentGame.gameObject.SetActive (false);
		}
		// The running level is hidden while a base layer is on screen; GoBackToMain shows it
		// again.
		GameLevel _level = MainProcedure.GetGameLevel ();
		if (_level != null)
		{
			_level.gameObject.SetActive (false);
		}
	}

	public static void GoBackToMain ()
	{
		GetGUISystem ();
		GameLevel _level = MainProcedure.GetGameLevel ();
		// If the main level is already loaded, it is revealed in place; otherwise
		// MainProcedure.EnterMain loads it. Both branches empty the history.
		if (_level != null && _level.name == "Main")
		{
			_singleton.BasePanel.transform.parent.gameObject.SetActive (false);
			_singleton.GamePanel.gameObject.SetActive (true);
			_level.gameObject.SetActive (true);
			_LayerQueue.Clear ();
			_singleton.CurrentLayer = null;
			Task.ChangeAcceptTaskState ();
		}
		else
		{
			MainProcedure.EnterMain ();
			_LayerQueue.Clear ();
			_singleton.CurrentLayer = null;
		}
	}

	public static void onEnterLevel ()
	{
		// Marker entry that Return skips over, like the screen names listed there.
		_LayerQueue.Push ("Level");
	}

	public static void Return ()
	{
		GetGUISystem ();
		GUIBase _layer = getCurrentLayer ();
		// A layer with _ReturnState 1 goes straight to main whatever the history holds.
		if (_layer != null && _layer._ReturnState == 1)
		{
			GoBackToMain ();
			return;
		}
		// Trace: history [GUIA, Level, GUIB] pops to [GUIA, Level]; "Level" is skipped by
		// recursion, which pops to [GUIA]; Open("GUIA") then pushes GUIA, which stays last.
		_LayerQueue.Pop ();
		if (_LayerQueue.End ())
		{
			GoBackToMain ();
			return;
		}
		string _name = _LayerQueue.Last ();
		if (_name == "Level" || 
		    _name == "GUIBattle" || 
		    _name == "GUIFindOpponet" || 
		    _name == "GUIRegister" || 
		    _name == "GUISelectHero")
		{
			Return ();
			return;
		}
		Open (_name);
	}

	public static GUIBase getCurrentLayer ()
	{
		if (_singleton == null)
		{
			return null;
		}
		return _singleton.CurrentLayer;
	}

	public static GameObject getUICamera ()
	{
		if (_singleton == null)
		{
			return null;
		}
		return _singleton.BasePanel.transform.parent.gameObject;
	}

	public static void SetSprite (UISprite sprite, string spriteName)
	{
		// Only names registered by loadAtlas resolve; an unknown name logs an error and leaves the
		// sprite as it was.
		if (_SpriteHash.Contains (spriteName))
		{
			sprite.atlas = (UIAtlas)_SpriteHash [spriteName];
			sprite.spriteName = spriteName;
		}
		else
		{
			Logger.LogError ("GUISystem Set Sprite fail by name [" + spriteName + "]!");
		}
	}

	public static void CleanPopup ()
	{
		GetGUISystem ();
		if (_singleton == null)
		{
			return;
		}
		if (_singleton.PopupPanel == null)
		{
			return;
		}
		Transform popObj = _singleton.PopupPanel.transform;
		// Unity's Destroy takes effect after the frame, so the child count stays fixed while this
		// loop runs.
		for (int i = 0; i < popObj.GetChildCount (); i++)
		{
			Destroy (popObj.GetChild (i).gameObject);
		}
	}

	public static GameObject getPopupPanel ()
	{
		GetGUISystem ();
		if (_singleton == null)
		{
			return null;
		}
		return _singleton.PopupPanel;
	}

	//////////////////////////PROTECT//////////////////////////
	private void genUIObject (DBCRecord rec, GeneratedObj fun)
	{
		if (rec == null)
		{
			fun (null);
			return;
		}
		// use_node 1 loads through a resource node with a callback; any other value uses
		// Resources.Load on res_path followed by the name, so res_path must end with a separator.
		int type = rec.get ("ui_type").intVal ();
		int use_node = rec.get ("use_node").intVal ();
		if (use_node == 1)
		{
			ResourceNode node = ResourceManager.getNode (rec.get ("res_node").strVal ());
			if (node == null)
			{
				fun (null);
				return;
			}
			UIFont fontTemp = null;
			node.LoadObject (rec.get ("name").strVal (), (GameObject obj) =>
			{ 
				// The font replacement is set in its own callback and does not affect the instance
				// created below.
				node.LoadObject("font", (GameObject font) =>
				{
					fontTemp = font.GetComponent <UIFont>();
					fontTemp.replacement = BaseFont;
				});

				obj = (GameObject)Instantiate (obj);
				if (obj == null)
				{
					fun (null);
					return;
				}
				// Setting transform.parent keeps the world transform, so x and y are zeroed and
				// scale and rotation are reset afterwards, while the prefab's z is kept.
				Vector3 vTemp = obj.transform.localPosition;
				switch (type)
				{
				case 0:
					obj.transform.parent = BackPanel.transform;
					break;
				case 1:
					obj.transform.parent = BasePanel.transform;
					break;
				case 2:
					obj.transform.parent = PopupPanel.transform;
					break;
				// Returned before the reset, so the prefab keeps its own transform.
				case 3:
					fun (obj);
					return;
				case 4:
					obj.transform.parent = GamePanel.transform;
					break;
				default:
					// An unknown type destroys the fresh instance and reports null.
					Destroy (obj);
					fun (null);
					return;
				}
				obj.transform.localPosition = new Vector3(0.0f, 0.0f, vTemp.z);
				obj.transform.localScale = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;
				fun (obj);
			});
		}
		else
		{
			GameObject res = null;
			string path = rec.get ("res_path").strVal ();
			res = (GameObject)Resources.Load (path + rec.get ("name").strVal (), typeof(GameObject));
			res = (GameObject)Instantiate (res);
			if (res == null)
			{
				fun (null);
				return;
			}
			// Same reparent-and-reset steps as the node branch above.
			Vector3 vTemp = res.transform.localPosition;
			switch (type)
			{
			case 0:
				res.transform.parent = BackPanel.transform;
				break;
			case 1:
				res.transform.parent = BasePanel.transform;
				break;
			case 2:
				res.transform.parent = PopupPanel.transform;
				break;
			case 3:
				fun (res);
				return;
			case 4:
				res.transform.parent = GamePanel.transform;
				break;
			default:
				Destroy (res);
				fun (null);
				return;
			}
			res.transform.localPosition = new Vector3 (0.0f, 0.0f, vTemp.z);
			res.transform.localScale = Vector3.one;
			res.transform.localRotation = Quaternion.identity;
			fun (res);
		}
	}

	public static void loadAtlas (string node, string name)
	{
		ResourceNode _node = ResourceManager.getNode (node);
		GameObject atlas_obj = null;
		UIAtlas atlas = null;
		if (_node != null)
		{
			// Maps each sprite name to its atlas; Hashtable.Add throws on a key that is already
			// present, so names must be unique across all loaded atlases.
			_node.LoadObject (name, (GameObject atl) =>
			{
				atlas_obj = atl;
				if (atlas_obj != null)
				{
					atlas = atlas_obj.GetComponent<UIAtlas> ();
					foreach (UIAtlas.Sprite atlas_sprite in atlas.spriteList)
					{
						_SpriteHash.Add (atlas_sprite.name, atlas);
					}
				}
			});
		}
	}

	/// <summary>
	/// 释放超时的Base界面对象
	/// </summary>
	private void ClearBasePanel ()
	{
		// Evicts the entry with the largest elapsed time since _StartTime; for example, elapsed
		// times 30, 12 and 5 pick the 30. Because the comparison is strict and starts at 0, an
		// entry with zero elapsed time is never picked.
		if (_BaseDict.Count > 4)
		{
			GUIBase _clearBase = null;
			string _clearName = string.Empty;
			float _currentTime = Time.realtimeSinceStartup;
			float _difTime = 0.0f;
			float _maxTime = 0.0f;
			foreach (KeyValuePair<string, GUIBase> pair in _BaseDict)
			{
				_difTime = _currentTime - pair.Value._StartTime;
				if (_difTime > _maxTime)
				{
					_maxTime = _difTime;
					_clearBase = pair.Value;
					_clearName = pair.Key;
				}
			}
			if (_clearBase != null && _clearName != string.Empty)
			{
				_BaseDict.Remove (_clearName);
				Destroy (_clearBase.gameObject);
				// Frees assets no longer referenced once the destroyed layer is gone.
				Resources.UnloadUnusedAssets ();
				GC.Collect ();
			}
		}
	}
}
