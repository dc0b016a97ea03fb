/*
 * Keeps the client's friend, friend-request, search-result and blacklist lists, plus the chosen
 * support hero, in step with the server. Each Request method builds a Protocol.CW_RELATION event.
 * Its first field is an operation code matching the OP_ constants, and the event is flipped before
 * it is sent to the world server. Each Res method reads the server's reply for one operation,
 * updates the matching list or field, and pushes a named event so listeners can redraw. Most
 * replies start with a 1-wide flag where 1 means success; on failure a message code is read with
 * width 10 and shown. ResSearchPlayer relies on RequestSearchPlayer having stored the search type
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GDFriend : GDBase
{
	//我的好友
	public const int OP_ASK = 0;
	public const int OP_ASK_RECV = 1;
	public const int OP_ANSWER = 2;
	public const int OP_ANSWER_RECV = 3;
	public const int OP_REMOVE = 4;
	public const int OP_LIST_INVSEND = 5;
	public const int OP_LIST_INVRECV = 6;
	public const int OP_MEMBER = 7;
	public const int OP_LIST_MEMBER = 8;
	public const int OP_PUSH_MEMBER = 9;
	public const int OP_NOTIFY_ONLINE = 10;
	public const int OP_NOTIFY_OFFLINE = 11;
	public const int OP_ONLINE_TEST = 12;
	public const int OP_CLEAR_INVS = 13;
	
	public const int OP_PUSH_HERO = 14;
	public const int OP_SET_ASSISTOR = 15;
	
	public const int OP_SEARCH_PLAYER = 16;
	public const int OP_BLACKLIST_ADD = 17;
	public const int OP_BLACKLIST_REMOVE = 18;
	public const int OP_BLACKLIST_LIST = 19;
	
	//应答
	public const int ANSWER_ACCEPT = 1;
	public const int ANSWER_REJECT = 2;
	
	//===================================================================================================================
	public List<FriendInfo> myFriendList = new List<FriendInfo>();
	public List<FriendInfo> searchFriendList = new List<FriendInfo>();
	/// <summary>
	/// Entries here carry a separate id read before Unpack; answering and removal match on that id,
	/// not on uid.
	/// </summary>
	public List<FriendInfo> requestFriendList = new List<FriendInfo>();
	public List<FriendInfo> blacklistList = new List<FriendInfo>();
	
	//支援
	public List<SupportHeroInfo> supportHeroList = new List<SupportHeroInfo>();	
	public SupportHeroInfo supportHero = null;
	public FriendInfo supportUser = null;
	/// <summary>
	/// Set on every search and read later by ResSearchPlayer; the value 7 selects the GUIFriendOP2
	/// window.
	/// </summary>
	private int _SearchType = 0;
	/// <summary>
	/// Only the three-argument search overload sets this, so a two-argument search reuses the
	/// previous report id.
	/// </summary>
	private long _ReportID = 0L;
	
	private FriendInfo _TargetInfo = null;
	
	//===================================================================================================================
	public void SetTarget(FriendInfo info)
	{
		_TargetInfo = info;
	}
	
	public FriendInfo GetTarget()
	{
		return _TargetInfo;
	}
	
	/// <summary>
	/// Resets lists and support selection only; the target, search type and report id keep their
	/// values.
	/// </summary>
	public override void Initialize()
	{
		myFriendList.Clear();
		searchFriendList.Clear();
		requestFriendList.Clear();
		blacklistList.Clear();
		
		supportHeroList.Clear();
		supportHero = null;
		supportUser = null;
	}
	
	/// <summary>
	/// Packs a type id and a level tier into one number: tier 0 below level 30, 1 below 60, 2 below
	/// 100, and 0 again from 100 up. For example tid 12 at level 45 gives 120001.
	/// </summary>
	public static int calcClientId(int tid_, int level_)
	{
		if (level_ < 30)
		{
			return tid_ * 10000 + 0;
		}
		else if (level_ < 60)
		{
			return tid_ * 10000 + 1;
		}
		else if (level_ < 100)
		{
			return tid_ * 10000 + 2;
		}
		return tid_ * 10000 + 0;
	}
	
	//-------------------------------发送邀请请求--------------------------------
	public void RequestAdd(SupportHeroInfo info)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(0, 8);
		evt.putInt(0, 2);
		evt.putInt(info.userid, 32);
		evt.putString(info.username);
		evt.putInt(info.usericon, 4);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestAdd(FriendInfo info)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(0, 8);
		evt.putInt(0, 2);
		evt.putInt(info.uid, 32);
		evt.putString(info.name);
		evt.putInt(info.icon, 4);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestAdd(string name)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(0, 8);
		evt.putInt(2, 2);
		evt.putString(name);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestAdd(int id)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(0, 8);
		evt.putInt(1, 2);
		evt.putInt(id, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------删除好友--------------------------------
	public void RequestDelete(int id)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(4, 8);
		evt.putInt(id, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//搜索玩家
	public void RequestSearchPlayer(string name, int type, long reportID)
	{
		_ReportID = reportID;
		RequestSearchPlayer(name, type);
	}
	
	public void RequestSearchPlayer(string name, int type)
	{
		_SearchType = type;
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(16, 8);
		evt.putString(name);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------拿取我的好友列表--------------------------------
	public void RequestMyFriend()
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(8, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------搜索好友--------------------------------
	public void RequestSearchFriend()
	{
		// Sends OP_PUSH_MEMBER (9); the reply is expected in ResSearchFriendList, which replaces
		// searchFriendList.
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(9, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------请求好友--------------------------------
	public void RequestRequestFriend()
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(6, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------清除申请列表--------------------------------
	public void RequestClearRequeset()
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(13, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//-------------------------------响应请求--------------------------------
	public void RequestAnswer(int uid, int op)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(2, 8);
		evt.putInt(uid, 32);
		evt.putInt(op, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
		
		// Removes the request locally right away, without waiting for the server's reply; if no
		// entry has this id, Remove gets null and the list is left as is.
		requestFriendList.Remove(GetFriendByID(uid, requestFriendList));
		EventSystem.PushEvent("GUI_FRIEND_REFRESHREQUEST");
	}
	
	//=================================请求支援好友列表========================================
	public void RequestSupportHeroList()
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(14, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//==================================设定支援好友===========================================
	public void RequestSetSupportHero(SupportHeroInfo hero)
	{
		// Only a hero from a non-friend is kept in supportHero; picking a friend's hero leaves the
		// earlier value in place.
		if (hero.ismyfriend == false)
		{
			supportHero = hero;
		}
		
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(15, 8);
		evt.putInt(hero.userid, 32);
		// The hero's server id is sent along with the user id, so hero.info must be set.
		evt.putInt(hero.info.serverID, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//==================================添加黑名单===========================================
	public void RequestAddBlackList(int id, string name)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(17, 8);
		evt.putInt(id, 32);
		evt.putString(name);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//==================================删除黑名单===========================================
	public void RequestDeleteBlackList(int id)
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(18, 8);
		evt.putInt(id, 32);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//==================================黑名单列表===========================================
	public void RequestBlacklist()
	{
		NetEvent evt = new NetEvent(Protocol.CW_RELATION);
		evt.putInt(19, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	//====================================响应搜索好友========================================
	public void ResSearch(NetEvent evt)
	{
		// Success always shows the same fixed message; otherwise the server's own message code is
		// shown.
		if (evt.getInt(1) == 1)
		{
			GameData.Message.OpenMessage(25);
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	//====================================响应删除好友========================================
	public void ResDelete(NetEvent evt)
	{
		int id = evt.getInt(32);
		// Looks up by uid; an unknown uid makes Remove a no-op, but the list is still re-sorted
		// and refreshed.
		myFriendList.Remove(GetFriend(id, myFriendList));
		
		SortMyFriendList();
	}
	
	//====================================响应好友请求========================================
	public void ResAnswer(NetEvent evt)
	{
		// On success, drops the first request whose id matches, then stops the loop, so the index
		// shift from Remove never causes a skipped entry.
		if (evt.getInt(1) == 1)
		{
			int id = evt.getInt(32);
			for (int i = 0; i < requestFriendList.Count; i++)
			{
				if (id == requestFriendList[i].id)
				{
					requestFriendList.Remove(requestFriendList[i]);
					break;
				}
			}
		}
		else
		{
			Logger.LogInfo("Answer Friend Failed!");
		}
	}
	
	//====================================响应我的好友========================================
	public void ResMyFriend(NetEvent evt)
	{
		GameData.Message.OpenMessage(53);
		
		FriendInfo info = new FriendInfo();
		// The entry is added before Unpack fills it. SortMyFriendList then moves it behind online
		// friends if it arrives offline.
		myFriendList.Add(info);
		info.Unpack(evt);
		
		SortMyFriendList();
	}
	
	public void ResMyFriendList(NetEvent evt)
	{
		myFriendList.Clear();
		
		// Count is read with width 8. Each entry is then unpacked in order from the same event, so
		// entries must be read in exactly the order the server wrote them.
		int c = evt.getInt(8);
		for (int i = 0; i < c; i++)
		{
			FriendInfo info = new FriendInfo();
			myFriendList.Add(info);
			info.Unpack(evt);
		}

		SortMyFriendList();
	}
	
	//====================================响应搜索好友========================================
	public void ResSearchFriendList(NetEvent evt)
	{
		searchFriendList.Clear();

		int c = evt.getInt(8);
		for (int i = 0; i < c; i++)
		{
			FriendInfo info = new FriendInfo();
			searchFriendList.Add(info);
			info.Unpack(evt);
		}
		
		EventSystem.PushEvent("GUI_FRIEND_REFRESHSEARCH");
	}
	
	//====================================响应请求列表========================================
	public void ResRequestFriendList(NetEvent evt)
	{
		requestFriendList.Clear();
		
		int c = evt.getInt(8);
		for (int i = 0; i < c; i++)
		{
			FriendInfo info = new FriendInfo();
			requestFriendList.Add(info);
			// Request entries read their own id before the shared FriendInfo fields and are always
			// marked online, whatever Unpack reads.
			info.id = evt.getInt(32);
			info.Unpack(evt);
			info.isOnline = true;
		}
		if (requestFriendList.Count != 0)
		{
			// Opens a new-event notice, passing the OP_SET_ASSISTOR value, whenever at least one
			// request is pending.
			GameData.NewEvent.OpenNewEvent(OP_SET_ASSISTOR);
		}
		EventSystem.PushEvent("GUI_FRIEND_REFRESHREQUEST");
	}
	
	//==================================响应请求好友==========================================
	public void ResRequestFriend(NetEvent evt)
	{
		FriendInfo info = new FriendInfo();
		requestFriendList.Add(info);
		info.id = evt.getInt(32);
		info.Unpack(evt);
		info.isOnline = true;
		
		if (requestFriendList.Count != 0)
		{
			GameData.NewEvent.OpenNewEvent(OP_SET_ASSISTOR);
		}
		EventSystem.PushEvent("GUI_FRIEND_REFRESHREQUEST");
	}
	
	//======================================响应清除请求列表==================================
	public void ResClearRequeset(NetEvent evt)
	{
		// Only a success flag clears the local request list; a failure leaves it untouched and
		// shows the server's message.
		if (evt.getInt(1) == 1)
		{
			requestFriendList.Clear();
			EventSystem.PushEvent("GUI_FRIEND_REFRESHREQUEST");
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	//====================================响应支援好友========================================
	public void ResSupportHeroList(NetEvent evt)
	{
		supportHeroList.Clear();
		
		int c = evt.getInt(8);
		for (int i = 0; i < c; i++)
		{
			SupportHeroInfo info = new SupportHeroInfo();
			supportHeroList.Add(info);
			info.Unpack(evt);
		}
		
		EventSystem.PushEvent("GUI_FRIENDSUPPORT_REFRESH");
	}
	
	//=============================响应设置支援英雄=============================
	public void ResSetSupportHero(NetEvent evt)
	{
		// Failure is ignored here. On success the support user is unpacked and the battle-start
		// event fires, so the battle flow depends on this reply.
		if (evt.getInt(1) == 1)
		{
			supportUser = new FriendInfo();
			supportUser.Unpack(evt);
			EventSystem.PushEvent("GUI_BATTLE_STARTCOPY");
		}
	}
	
	//========================响应在线通知==================================
	public void ResOnline(NetEvent evt)
	{
		// Online and offline notices only touch someone already in myFriendList, matched by uid;
		// unknown uids are ignored.
		FriendInfo info = GetFriend(evt.getInt(32), myFriendList);
		
		if (info != null)
		{
			info.isOnline = true;
			
			SortMyFriendList();
		}
	}
	
	//========================响应下线通知==================================
	public void ResOffline(NetEvent evt)
	{
		FriendInfo info = GetFriend(evt.getInt(32), myFriendList);
		
		if (info != null)
		{
			info.isOnline = false;
			
			SortMyFriendList();
		}
	}
	
	//排序好友
	private void SortMyFriendList()
	{
		List<FriendInfo> cacheList = new List<FriendInfo>();
		for (int i = 0; i < myFriendList.Count; i++)
		{
			if (myFriendList[i].isOnline == false)
			{
				cacheList.Add(myFriendList[i]);
				myFriendList.RemoveAt(i);
				i--;
			}
		}//假如不在线
		myFriendList.AddRange(cacheList);
		
		EventSystem.PushEvent("GUI_FRIEND_REFRESHMYFRIEND");
	}
	
	//======================搜索玩家=========================
	public void ResSearchPlayer(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			FriendInfo info = new FriendInfo();
			info.Unpack(evt);
			
			GameObject obj = null;
			
			// Both windows get the same GUIFriendOP setup; only the prefab name depends on whether
			// the stored search type is 7.
			if (_SearchType == 7)
			{
				GUISystem.Open("GUIFriendOP2", delegate(GameObject objUI) {
					obj = objUI;
					GUIFriendOP friend = obj.GetComponent<GUIFriendOP>();
					// The callback reads _SearchType and _ReportID when it runs, not when the
					// reply arrived.
					friend.OPOpen(info, _SearchType);
					friend.SetReportID(_ReportID);
				});
			}
			else
			{
				GUISystem.Open("GUIFriendOP", delegate(GameObject objUI) {
					obj = objUI;
					GUIFriendOP friend = obj.GetComponent<GUIFriendOP>();
					friend.OPOpen(info, _SearchType);
					friend.SetReportID(_ReportID);
				});
			}
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	//======================响应添加黑名单=========================
	public void ResAddBlackList(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			FriendInfo info = new FriendInfo();
			blacklistList.Add(info);
			info.Unpack(evt);
			// Blacklisted entries are always marked online, whatever Unpack read.
			info.isOnline = true;
			
			GameData.Message.OpenMessage(36);
			
			EventSystem.PushEvent("GUI_FRIEND_REFRESHBLACKLIST");
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	//======================响应删除黑名单=========================
	public void ResRemoveBlackList(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			int id = evt.getInt(32);
			// Matched by uid; a uid not in the blacklist leaves it unchanged, but the refresh
			// event still fires.
			blacklistList.Remove(GetFriend(id, blacklistList));
			
			EventSystem.PushEvent("GUI_FRIEND_REFRESHBLACKLIST");
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt(10));
		}
	}
	
	//======================黑名单列表=========================
	public void ResBlacklistList(NetEvent evt)
	{
		blacklistList.Clear();
		int c = evt.getInt(8);
		for (int i = 0; i < c; i++)
		{
			FriendInfo info = new FriendInfo();
			blacklistList.Add(info);
			info.Unpack(evt);
			info.isOnline = true;
		}
		
		EventSystem.PushEvent("GUI_FRIEND_REFRESHBLACKLIST");
	}
	
	/// <summary>
	/// Linear search by uid that returns the first match or null; callers pass the null result
	/// straight to List.Remove.
	/// </summary>
	private FriendInfo GetFriend(int uid, List<FriendInfo> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (uid == list[i].uid)
			{
				return list[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same search as GetFriend but on the id field, which only request entries fill from the wire.
	/// </summary>
	private FriendInfo GetFriendByID(int id, List<FriendInfo> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (id == list[i].id)
			{
				return list[i];
			}
		}
		return null;
	}
}
