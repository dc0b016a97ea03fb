/*
 * Handles friend-system replies. execute reads the op field and forwards the whole event to one
 * GameData.Friend method for searching, requests, answers, deletion, list queries, supporting
 * heroes, online and offline notices, player search or blacklist changes. Ops with no case fall to
 * the default and are ignored, and true is returned in every case.
 */
using UnityEngine;

public class ActionFriend : Action
{
	/// <summary>
	/// Public op codes numbered 0 to 19 with no gaps. Of this table, the switch uses only
	/// OP_PUSH_MEMBER; its other cases come from ACTION_FRIEND_OP.
	/// </summary>
	public const int OP_ASK 			= 0;		//加好友
	public const int OP_ASK_RECV 		= 1;		//收到加好友通知
	public const int OP_ANSWER 			= 2;		//回复加好友
	public const int OP_ANSWER_RECV 	= 3;		//收到回复通知
	public const int OP_REMOVE 			= 4;		//删除好友
	public const int OP_LIST_INVSEND 	= 5;		//列出发出邀请
	public const int OP_LIST_INVRECV 	= 6;		//列出收到邀请
	public const int OP_MEMBER 			= 7;		//查询详情
	public const int OP_LIST_MEMBER 	= 8;		//查询详细列表
	public const int OP_PUSH_MEMBER 	= 9;		//推送详细信息
	public const int OP_NOTIFY_ONLINE 	= 10;		//通知上线
	public const int OP_NOTIFY_OFFLINE 	= 11;		//通知下线
	public const int OP_ONLINE_TEST 	= 12;		//查看是否在线
	public const int OP_CLEAR_INVS 		= 13;		//清空邀请列表
	public const int OP_PUSH_HERO 		= 14;		//推送详细武将信息
	public const int OP_SET_ASSISTOR 	= 15;		//设置助阵武将
	public const int OP_SEARCH_PLAYER   = 16;		//搜索玩家
	public const int OP_BLACKLIST_ADD	= 17;		//添加到黑名单(有失败的可能性)
	public const int OP_BLACKLIST_REMOVE= 18;		//从黑名单移除
	public const int OP_BLACKLIST_LIST	= 19;		//黑名单列表
	public ActionFriend()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		// C# forbids duplicate case values, so every ACTION_FRIEND_OP case below must differ from
		// the others and from OP_PUSH_MEMBER's 9, or this switch will not compile.
		switch(op)
		{
		   case (int)ACTION_FRIEND_OP.OP_SEARCH:  	//查找好友
			GameData.Friend.ResSearch(evt);
			break;
		   case (int)ACTION_FRIEND_OP.OP_ADD:        //添加好友
			GameData.Friend.ResRequestFriend(evt);
			break;	
		   case (int)ACTION_FRIEND_OP.OP_ANSWER:     //回应添加好友请求
		    GameData.Friend.ResAnswer(evt);
			break;		
		   case (int)ACTION_FRIEND_OP.OP_DEL:        //删除好友
			GameData.Friend.ResDelete(evt);
			break;	
		   case (int)ACTION_FRIEND_OP.OP_REQUEST_LIST://好友申请列表
			GameData.Friend.ResRequestFriendList(evt);
			break;
		   case (int)ACTION_FRIEND_OP.OP_LIST_SELF:  //查询自己的好友列表
			GameData.Friend.ResMyFriend(evt);
			break;	
		   case (int)ACTION_FRIEND_OP.OP_LIST: //查询自己的好友列表(内容)
			GameData.Friend.ResMyFriendList(evt);
			break;
		   // Matches the local constant 9 rather than an ACTION_FRIEND_OP member, and routes
		   // pushed member details to the search-list handler.
		   case OP_PUSH_MEMBER: //查找好友列表
			GameData.Friend.ResSearchFriendList(evt);
			break;
           case (int)ACTION_FRIEND_OP.OP_CLEAR_INVS:  //清空已存的请求
            GameData.Friend.ResClearRequeset(evt);
            break;
			case (int)ACTION_FRIEND_OP.OP_LIST_HERO:  //好友的武将列表
			GameData.Friend.ResSupportHeroList(evt);
			break;
			case (int)ACTION_FRIEND_OP.OP_SET_ASSISTOR:  //设置助阵武将
			GameData.Friend.ResSetSupportHero(evt);
			break;
			case (int)ACTION_FRIEND_OP.OP_NOTIFY_ONLINE:  //好友上线
			GameData.Friend.ResOnline(evt);
			break;
			case (int)ACTION_FRIEND_OP.OP_NOTIFY_OFFLINE:  //好友下线
            GameData.Friend.ResOffline(evt);
		    break;
            case (int)ACTION_FRIEND_OP.OP_SEARCH_PLAYER:  //搜索玩家
            GameData.Friend.ResSearchPlayer(evt);
            break;
            case (int)ACTION_FRIEND_OP.OP_BLACKLIST_ADD:  //加入黑名单
            GameData.Friend.ResAddBlackList(evt);
            break;
            case (int)ACTION_FRIEND_OP.OP_BLACKLIST_REMOVE:  //移除黑名单
            GameData.Friend.ResRemoveBlackList(evt);
            break;	
            case (int)ACTION_FRIEND_OP.OP_BLACKLIST_LIST:  //黑名单列表
            GameData.Friend.ResBlacklistList(evt);
            break;
            default:
                break;
		}
		return true;
	}
}
