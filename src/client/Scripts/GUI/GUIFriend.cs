/*
 * Runs a friends window with four tabs: friends, recommendations, requests and blacklist. Each tab
 * has its own scrolling list of rows cloned from a template. The tab buttons call ShowInterface,
 * which fades out the previous tab's tween pair, sets the caption and button sprites, and then
 * either asks GameData.Friend for data (setting _ShowInterface) or shows cached data at once.
 * Server replies arrive through OnEvent, which rebuilds the matching rows with RefreshList and
 * fades the current tab in with RefreshInterface. Dragging a list builds up distance until
 * Optimize hides rows outside the clip area, and clicking a row opens GUIFriendOP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIFriend : GUIBase 
{
	public UILabel             m_Caption;           //标题
	public UIButton            m_ToMyFriend;        //交友互动按钮
	public UIButton			   m_ToSearchFriend;	//精彩推荐按钮
	public UIButton			   m_ToRequestFriend;	//好友申请按钮
	public UIButton			   m_ToBlacklist;       //黑名单按钮
	//-------------
	public TweenAlpha[]        m_MyFriend;          //交友互动显示
	public TweenAlpha[]		   m_SearchFriend;		//精彩推荐显示
	public TweenAlpha[]		   m_RequestFriend;		//好友申请显示
	public TweenAlpha[]        m_Blacklist;         //黑名单显示
	//-------------
	public Transform           m_MyFriendList;      //交友互动内容转换
	public Transform		   m_SearchFriendList;	//精彩推荐内容转换
	public Transform		   m_RequestFriendList;	//好友申请内容转换
	public Transform		   m_BlacklistList;     //黑名单内容转换
	//-------------
	public UILabel			   m_FriendListNum;		//好友个数
	public UIButton			   m_RefreshSearchList; //刷新推荐
	public UIInput			   m_FriendNameInput;   //好友输入
	public UIButton			   m_FriendSearch;		//搜索好友
	public UIButton			   m_ClearRequestList;  //清空申请
	public UILabel             m_RequestListNum;    //申请个数
	//-------------
	public UIInput			   m_BlackNameInput;    //黑名单输入
	public UIButton            m_BlackSearch;       //搜索黑名单
	public UILabel			   m_BlacklistListNum;	//拉黑个数
	//-------------
	public Effect_New		   m_NewEvent;          //新的好友申请提示


	/// <summary>
	/// Wraps one instantiated list row. The constructor caches child widgets found by fixed names,
	/// Reset fills them from a FriendInfo, and underInterface records which tab's list owns the
	/// row.
	/// </summary>
	public class _FriendInfo
	{
		/// <summary>
		/// One hero slot inside a row; passing null to Reset hides all five widgets of the slot
		/// instead of filling them.
		/// </summary>
		public class _HeroInfo
		{
			public UISprite    icon;
			public UISprite    iconbk;
			public UILabel     level;
			public UILabel     name;
			public UISprite    quality;
			public HeroInfo    info;
			public _HeroInfo(Transform trans)
			{
				this.icon = trans.FindChild("GUIMain_Friend_List_Hero_Icon").GetComponent<UISprite>();
				this.iconbk = trans.FindChild("GUIMain_Friend_List_Hero_IconBackground").GetComponent<UISprite>();
				this.level = trans.FindChild("GUIMain_Friend_List_Hero_Level").GetComponent<UILabel>();
				this.name = trans.FindChild("GUIMain_Friend_List_Hero_Name").GetComponent<UILabel>();
				this.quality = trans.FindChild("GUIMain_Friend_List_Hero_IconQuality").GetComponent<UISprite>();
			}
			public void Reset(HeroInfo info)
			{
				this.info = info;
				if(info != null)
				{
					this.icon.gameObject.SetActive(true);
					this.icon.spriteNameEx = info.GetIcon();
					this.quality.gameObject.SetActive(true);
					this.quality.spriteNameEx = GameData.QualityIcon[info.quality];
					this.level.gameObject.SetActive(true);
					this.level.text = "Lv." + info.level;
					this.name.gameObject.SetActive(true);
					this.name.text = info.GetName();
					this.iconbk.gameObject.SetActive(true);
				}
				else
				{
					this.icon.gameObject.SetActive(false);
					this.quality.gameObject.SetActive(false);
					this.level.gameObject.SetActive(false);
					this.name.gameObject.SetActive(false);
					this.iconbk.gameObject.SetActive(false);
				}
			}
		}

		public UIButton    button;
		public UISprite    head;
		public UILabel     name;
		public UILabel     level;
		public GUIVIP_Level vip;
		public UILabel     power;
		/// <summary>
		/// Always three slots: the constructor finds children suffixed 0 to 2, and Reset reads
		/// info.heros at the same indices, so info.heros needs at least three entries.
		/// </summary>
		public _HeroInfo[] heros = new _HeroInfo[3];
		public GameObject  obj;
		public FriendInfo  info;
		/// <summary>
		/// Stays -1 until AddToList assigns the owning tab (0 to 3); OPOpen compares it with
		/// _CurrentInterface.
		/// </summary>
		public int         underInterface = -1;
		public _FriendInfo(Transform trans)
		{
			this.obj = trans.gameObject;
			this.button = trans.GetComponent<UIButton>();
			this.head = trans.FindChild("GUIMain_Friend_List_Head").GetComponent<UISprite>();
			this.name = trans.FindChild("GUIMain_Friend_List_Name").GetComponent<UILabel>();
			this.level = trans.FindChild("GUIMain_Friend_List_Level").GetComponent<UILabel>();
			this.vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
			this.power = trans.FindChild("GUIMain_Friend_List_Power").GetComponent<UILabel>();
			for(int i=0; i<3; ++i)
			{
				this.heros[i] = new _HeroInfo(trans.FindChild("GUIMain_Friend_List_Hero_" + i));
			}
		}
		/// <summary>
		/// With a null info only the reference is stored, and the widgets keep whatever they showed
		/// before.
		/// </summary>
		public void Reset(FriendInfo info)
		{
			this.info = info;
			if(info != null)
			{
				this.head.spriteNameEx = GameData.HeadIcon[info.icon];
				this.name.text = info.name;
				this.level.text = "Lv." + info.level;
				this.power.text = Dic.get("heroatt_power") + info.power;
				// VIP level 0 hides the badge; any other value shows it and passes the level on.
				if(info.vip == 0)
				{
					this.vip.gameObject.SetActive(false);
				}
				else
				{
					this.vip.gameObject.SetActive(true);
					this.vip.SetLevel(info.vip);
				}
				// Online players get brown name and level labels with an orange power label;
				// offline players get all three labels in gray.
				if(info.isOnline)
				{
					this.name.color = new Color32(117,91,40,255);
					this.level.color = new Color32(117,91,40,255);
					this.power.color = new Color32(255,128,0,255);
				}
				else
				{
					this.name.color = new Color32(192,192,192,255);
					this.level.color = new Color32(192,192,192,255);
					this.power.color = new Color32(192,192,192,255);
				}
				for(int i=0; i<this.heros.Length; ++i)
				{
					this.heros[i].Reset(info.heros[i]);
				}
			}
		}
	}
	/// <summary>
	/// One cached row list per tab, reused across refreshes; RefreshList grows or shrinks each one
	/// to match its GameData.Friend list.
	/// </summary>
	private List<_FriendInfo>  _MyFriend = new List<_FriendInfo>();
	private List<_FriendInfo>  _SearchFriend = new List<_FriendInfo>();
	private List<_FriendInfo>  _RequestFriend = new List<_FriendInfo>();
	private List<_FriendInfo>  _Blacklist = new List<_FriendInfo>();
	/// <summary>
	/// Index of the shown tab, 0 to 3. It starts at -1 so the first ShowInterface(0) call in Awake
	/// is not treated as a repeat click.
	/// </summary>
	private int                _CurrentInterface = -1;		//当前界面状态
	/// <summary>
	/// The two tweens of the tab now shown; both are played backward on the next tab switch.
	/// </summary>
	private TweenAlpha[]       _LastInterface = new TweenAlpha [2] ;		//切换显示
	private UIButton           _LastToButton;		//切换按钮
	/// <summary>
	/// Set when a tab switch sent a server request instead of showing the tab; each list refresh
	/// event clears it and then shows the current tab.
	/// </summary>
	private bool               _ShowInterface = false;
	private int                _SearchOP;
	/*----------- 模板 -------------*/
	public GameObject          _FriendItemModel;
	/// <summary>
	/// Absolute vertical drag distance built up since the last visibility pass.
	/// </summary>
	private float              _OptCount = 0f;
	//---------------------------------------------------------------
	//UI加载完成页面
	private void Awake()
	{
		// All four tab buttons share ShowInterface, and each passes its tab index, matching the
		// cases used for _CurrentInterface.
		m_ToMyFriend.onClick = ShowInterface;
		m_ToMyFriend.onClickArg = 0;
		m_ToSearchFriend.onClick = ShowInterface;
		m_ToSearchFriend.onClickArg = 1;
		m_ToRequestFriend.onClick = ShowInterface;
		m_ToRequestFriend.onClickArg = 2;
		m_ToBlacklist.onClick = ShowInterface;
		m_ToBlacklist.onClickArg = 3;

		m_ClearRequestList.onClick = ClearRequestList;
		m_RefreshSearchList.onClick = RefreshSearchList;

		m_FriendSearch.onClick = FriendSearch;
		m_BlackSearch.onClick = BlackSearch;

		// Only the first tween of each pair gets the finish callback, so only that object is
		// deactivated after fading out.
		m_MyFriend[0].onFinished = ChangeCurrentInterface;
		m_SearchFriend[0].onFinished = ChangeCurrentInterface;
		m_RequestFriend[0].onFinished = ChangeCurrentInterface;
		m_Blacklist[0].onFinished = ChangeCurrentInterface;

		m_MyFriendList.GetComponent<UIDraggablePanel>().onMove = Optimize;
		m_SearchFriendList.GetComponent<UIDraggablePanel>().onMove = Optimize;
		m_RequestFriendList.GetComponent<UIDraggablePanel>().onMove = Optimize;
		m_BlacklistList.GetComponent<UIDraggablePanel>().onMove = Optimize;

		ShowInterface(0);



		// These three events stay registered from Awake to OnDestroy, so friend, request and
		// blacklist rows update even while the window is disabled. The search and new-event
		// handlers are registered only while the window is enabled.
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHMYFRIEND",new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHREQUEST",new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHBLACKLIST",new EventDelegate(OnEvent));
	}
	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHMYFRIEND",new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHREQUEST",new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHBLACKLIST",new EventDelegate(OnEvent));
	}
	private void OnEnable()
	{
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHSEARCH",new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_NEWEVENT_REFRESH",new EventDelegate(OnEvent));

		//仅在数据不为空时，刷新交友互动和黑名单(即手工玩家操作时，其余服务器协议自动刷新)
		if(GameData.Friend.myFriendList.Count != 0)
		{
			RefreshList(m_MyFriendList,_MyFriend,GameData.Friend.myFriendList);
		}
		if(GameData.Friend.blacklistList.Count != 0)
		{
			RefreshList(m_BlacklistList,_Blacklist,GameData.Friend.blacklistList);
		}
		// Badge state is read again each time the window becomes enabled.
		CheckNewEvent();
	}
	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_NEWEVENT_REFRESH",new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHSEARCH",new EventDelegate(OnEvent));
	}
	/// <summary>
	/// Each list event rebuilds that tab's rows and then calls RefreshInterface, which fades in
	/// only the current tab, whichever list changed.
	/// </summary>
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_FRIEND_REFRESHMYFRIEND":
			RefreshList(m_MyFriendList,_MyFriend,GameData.Friend.myFriendList);
			if(_ShowInterface)
			{
				_ShowInterface = false;
			}
			RefreshInterface();
			break;
		case "GUI_FRIEND_REFRESHREQUEST":
			RefreshList(m_RequestFriendList,_RequestFriend,GameData.Friend.requestFriendList);
			CheckNewEvent();
			if(_ShowInterface)
			{
				_ShowInterface = false;
			}
			RefreshInterface();
			// When requests arrive while the request tab is open, the friend new-event flag is
			// cleared at once. CheckNewEvent above reads the flag before this clear.
			if(_CurrentInterface == 2)
			{
				GameData.NewEvent.CloseNewEvent(GDNewEvent.eventFriend);
			}
			break;
		case "GUI_FRIEND_REFRESHSEARCH":
			RefreshList(m_SearchFriendList,_SearchFriend,GameData.Friend.searchFriendList);
			if(_ShowInterface)
			{
				_ShowInterface = false;
			}
			RefreshInterface();
			break;
		case "GUI_FRIEND_REFRESHBLACKLIST":
			RefreshList(m_BlacklistList,_Blacklist,GameData.Friend.blacklistList);
			if(_ShowInterface)
			{
				_ShowInterface = false;
			}
			RefreshInterface();
			break;
		case "GUI_NEWEVENT_REFRESH":
			CheckNewEvent();
			break;
		}
	}
	//清空申请列表
	private void ClearRequestList(object arg)
	{
		GameData.Friend.RequestClearRequeset();
	}
	//刷新推荐列表
	private void RefreshSearchList(object arg)
	{
		GameData.Friend.RequestSearchFriend();
	}
	//搜索好友
	private void FriendSearch(object arg)
	{
		// Type 4 marks a friend search and type 5 a blacklist search; the value goes to
		// RequestSearchPlayer unchanged.
		SearchPlayer(m_FriendNameInput,4);
	}
	//搜索黑名单
	private void BlackSearch(object arg)
	{
		SearchPlayer(m_BlackNameInput,5);
	}
	//搜索操作
	private void SearchPlayer(UIInput input,int type)
	{
		// Text still equal to the placeholder counts as no input, so nothing is sent; otherwise
		// the request goes out and the field is emptied.
		if(input.text == input.defaultText)
		{
			return;
		}
		GameData.Friend.RequestSearchPlayer(input.text,type);
		input.text = string.Empty;
	}
	//检测申请新消息
	private void CheckNewEvent()
	{
		if(GameData.NewEvent.CheckNewEvent(GDNewEvent.eventFriend))
		{
			m_NewEvent.gameObject.SetActive(true);
		}
		else
		{
			m_NewEvent.gameObject.SetActive(false);
		}
	}
	//选择界面显示
	private void ShowInterface(object arg)
	{
		// Clicking the tab already shown does nothing; the argument must be a boxed int.
		if(_CurrentInterface == (int)arg)
		{
			return;
		}
		// Nothing is stored before the first switch. Both slots are always set together, so
		// checking slot 0 covers slot 1.
		if(_LastInterface[0] != null)
		{
			_LastInterface[0].Play(false);
			_LastInterface[1].Play(false);
		}
		if(_LastToButton != null)
		{
			// Resets the previous tab button to the unselected sprite; the new button gets the
			// selected sprite after the switch.
			_LastToButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
		}
		_CurrentInterface = (int)arg;
		switch( _CurrentInterface )
		{
		case 0:
			m_Caption.text = Dic.get("friend_myfriend");
			_LastInterface[0] = m_MyFriend[0];
			_LastInterface[1] = m_MyFriend[1];
			_LastToButton = m_ToMyFriend;
            // Friends are requested only when the cached list is empty, and
            // GUI_FRIEND_REFRESHMYFRIEND later shows the tab. Otherwise the rows already built
            // (for example by OnEnable) are shown with no new request.
            if (GameData.Friend.myFriendList.Count == 0)
			{
				GameData.Friend.RequestMyFriend();
				_ShowInterface = true;
			}
			else
			{
				RefreshInterface();
			}
			break;
		case 1:
			m_Caption.text = Dic.get("friend_recommond");
			_LastInterface[0] = m_SearchFriend[0];
			_LastInterface[1] = m_SearchFriend[1];			
			_LastToButton = m_ToSearchFriend;
			// Recommendations are requested on every visit, and the tab stays hidden until
			// GUI_FRIEND_REFRESHSEARCH arrives.
			GameData.Friend.RequestSearchFriend();
			_ShowInterface = true;
			break;
		case 2:
			m_Caption.text = Dic.get("friend_add");
			_LastInterface[0] = m_RequestFriend[0];
			_LastInterface[1] = m_RequestFriend[1];			
			_LastToButton = m_ToRequestFriend;
			// Requests come from the cached list with no server call. Opening this tab also clears
			// the friend new-event flag.
			RefreshList(m_RequestFriendList,_RequestFriend,GameData.Friend.requestFriendList);
			m_RequestListNum.text = Dic.get("friend_requesetnum") + GameData.Friend.requestFriendList.Count + "/30";
            GameData.NewEvent.CloseNewEvent(GDNewEvent.eventFriend);
            RefreshInterface();
            break;
		case 3:
			m_Caption.text = Dic.get("friend_blacklist");
			_LastInterface[0] = m_Blacklist[0];
			_LastInterface[1] = m_Blacklist[1];			
			_LastToButton = m_ToBlacklist;
			// Same pattern as the friends tab; when data is cached, the rows and the count label
			// are rebuilt here before the tab is shown.
			if(GameData.Friend.blacklistList.Count == 0)
			{
				GameData.Friend.RequestBlacklist();
				_ShowInterface = true;
			}
			else
			{
				RefreshList(m_BlacklistList,_Blacklist,GameData.Friend.blacklistList);
				m_BlacklistListNum.text = Dic.get("friend_blacklistnum") + GameData.Friend.blacklistList.Count + "/30";
				RefreshInterface();
			}
			break;
		}
		_LastToButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying01";
	}
	//刷新列表
	private void RefreshList(Transform container,List<_FriendInfo> friendList,List<FriendInfo> infoList)
	{
		// First appends rows until there are as many as infos, then resets each row with its
		// matching info and destroys the extras. Removing at i and stepping i back keeps the index
		// on the next row. Example: 5 rows and 3 infos means rows 0 to 2 are reset, old row 3 is
		// destroyed, and old row 4 then moves to index 3 and is destroyed too, leaving 3 rows.
		for(int i=friendList.Count; i<infoList.Count; ++i)
		{
			this.AddToList(container,friendList);
		}
		for(int i=0; i<friendList.Count; ++i)
		{
			if(i < infoList.Count)
			{
				friendList[i].Reset(infoList[i]);
			}
			else
			{
				Destroy(friendList[i].obj);
				friendList.RemoveAt(i);
				--i;
			}
		}
		
		// An empty list turns off dragging for its panel.
		if(friendList.Count == 0)
		{
			container.GetComponent<UIDraggablePanel>().enabled = false;
		}
		else
		{
			container.GetComponent<UIDraggablePanel>().enabled = true;
		}
		
		// New rows start inactive, so this pass decides which rows become visible.
		this.Optimize(container,friendList);
	}
	
	//新添加内容条目
	private void AddToList(Transform container,List<_FriendInfo> friendList)
	{
		// Positions come from the row index: y = 132 - count*78, so rows 0, 1 and 2 sit at 132, 54
		// and -24. RefreshList removes rows only from the end, so these slots stay contiguous.
		GameObject item = Instantiate(_FriendItemModel) as GameObject;
		item.transform.parent = container;
		item.transform.localPosition = new Vector3(0,132 - friendList.Count * 78,0);
		item.SetActive(false);
		item.transform.localScale = Vector3.one;
		UIDragPanelContents content = item.GetComponent<UIDragPanelContents>();
		UIDraggablePanel panel = container.GetComponent<UIDraggablePanel>();
		// Links the row to its container's panel so that dragging the row scrolls the list.
		content.draggablePanel = panel;
		_FriendInfo info = new _FriendInfo(item.transform);
		friendList.Add(info);
		// The row object itself is the click argument, which gives OPOpen both the data and the
		// owning tab.
		info.button.onClick = OPOpen;
		info.button.onClickArg = info;
		// A reference comparison picks the tab index; any other list would leave it at -1.
		if(friendList == _MyFriend)
		{
			info.underInterface = 0;
		}
		else if(friendList == _SearchFriend)
		{
			info.underInterface = 1;
		}
		else if(friendList == _RequestFriend)
		{
			info.underInterface = 2;
		}
		else if(friendList == _Blacklist)
		{
			info.underInterface = 3;
		}
	}

	//刷新界面
	private void RefreshInterface()
	{
		// Reactivates the first tween's object, which ChangeCurrentInterface deactivated after the
		// last fade-out, and plays both tweens forward. The friend cap comes from user info;
		// requests and blacklist show a fixed /30.
		switch(_CurrentInterface)
		{
		case 0:
			m_FriendListNum.text = Dic.get("friend_friendnum")+ GameData.Friend.myFriendList.Count
				+ "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_nRelation);
			m_MyFriend[0].gameObject.SetActive(true);
			m_MyFriend[0].Play(true);
			m_MyFriend[1].Play(true);
			break;
		case 1:
			m_SearchFriend[0].gameObject.SetActive(true);
			m_SearchFriend[0].Play(true);
			m_SearchFriend[1].Play(true);
			break;
		case 2:
			m_RequestFriend[0].gameObject.SetActive(true);
			m_RequestFriend[0].Play(true);
			m_RequestFriend[1].Play(true);
			m_RequestListNum.text = Dic.get("friend_requesetnum") + GameData.Friend.requestFriendList.Count + "/30";
                break;
		case 3:
			m_Blacklist[0].gameObject.SetActive(true);
			m_Blacklist[0].Play(true);
			m_Blacklist[1].Play(true);
			m_BlacklistListNum.text = Dic.get("friend_blacklistnum") + GameData.Friend.blacklistList.Count + "/30";
			break;
		}
	}

	//打开OP界面
	private void OPOpen(object arg)
	{
		// Rows of a tab that is fading out can still receive clicks; this check ignores them.
		if(((_FriendInfo)arg).underInterface != _CurrentInterface)
		{
			return;
		}
		GameObject obj = null;
		// The OP window opens asynchronously. The callback passes the row's FriendInfo and the
		// value of _CurrentInterface at the time the callback runs.
		GUISystem.Open("GUIFriendOP",delegate(GameObject objUI) 
		{
			obj = objUI;
			GUIFriendOP op = obj.GetComponent<GUIFriendOP>();
			op.OPOpen(((_FriendInfo)arg).info,_CurrentInterface);
		});
	}

	//播放结束
	private void ChangeCurrentInterface(UITweener tweener)
	{
		// A factor of 0 means a backward play has finished; a forward play ends at 1, so the
		// object stays active.
		if(tweener.tweenFactor == 0)
		{
			tweener.gameObject.SetActive(false);
		}
	}

	//滑动优化
	private void Optimize(Vector3 relative)
	{
		// Direction is ignored. Each 64 units of built-up movement trigger one pass over the
		// current tab. For example, drags of 30, 20 and 20 trigger on the third (70), and the
		// counter resets to 0, dropping the extra 6.
		_OptCount += Mathf.Abs(relative.y);
		if(_OptCount >= 64)
		{
			_OptCount = 0;
			switch( _CurrentInterface )
			{
			case 0:
				this.Optimize(m_MyFriendList,_MyFriend);
				break;
			case 1:
				this.Optimize(m_SearchFriendList,_SearchFriend);
				break;
			case 2:
				this.Optimize(m_RequestFriendList,_RequestFriend);
				break;
			case 3:
				this.Optimize(m_BlacklistList,_Blacklist);
				break;
			}
		}
	}
	//优化滑动区域条目(减少MCD消耗)
	private void Optimize(Transform trans,List<_FriendInfo> list)
	{
		// A single row is always active, whatever its position.
		if(list.Count == 1)
		{
			list[0].obj.SetActive(true);
			return;
		}
		for(int i=0; i<list.Count; ++i)
		{
			GameObject item = list[i].obj;
			// A row counts as out of view when its y plus the container's y exceeds clipRange.w in
			// magnitude.
			if(Mathf.Abs(item.transform.localPosition.y + trans.localPosition.y) > trans.GetComponent<UIPanel>().clipRange.w)
			{
				// Out-of-view first and last rows are always hidden. Other rows stay active when
				// they are among the first five and row 0 is active, or among the last five and
				// the last row is active. Row 0's state is set earlier in this same loop, while
				// the last row's state comes from the previous pass. With 10 rows, indices 1 to 4
				// follow row 0 and indices 5 to 8 follow row 9.
				if(i == 0 || i == list.Count - 1)
				{
					item.SetActive(false);
				}
				else if(i < 5 && list[0].obj.activeSelf)
				{
					item.SetActive(true);
				}
				else if(i > list.Count - 6 && list[list.Count - 1].obj.activeSelf)
				{
					item.SetActive(true);
				}
				else
				{
					item.SetActive(false);
				}
			}
			else
			{
				// Rows inside the clip range are always active.
				item.SetActive(true);
			}
		}
	}
}
