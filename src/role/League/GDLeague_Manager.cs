/*
 * Builds and sends league (base) requests to the world server and applies the server's replies to
 * local state and the GUI. Each Request method packs an operation code from the OP_ constants,
 * plus its arguments, into a CW_LEAGUE event. The matching Res method first reads a 1-wide success
 * flag; on failure it reads a 10-wide message id and shows it. On success it updates the cached
 * league, rank and member lists, then opens a layer or pushes a refresh event. Paging state lives
 * in three start offsets that only the replies move, so the page-up and page-down calls step from
 * the last page the server confirmed.
 */
using System.Collections;
using System.Collections.Generic;

public class GDLeague_Manager
{
	public const int OP_LIST						= 0;	// 0 基地列表
	public const int OP_MEMBER_LIST					= 1;	// 1 成员列表
	public const int OP_LEAGUE_INFO					= 2;	// 2 基地信息
	public const int OP_MY_INFO						= 3;	// 3 自己信息
	public const int OP_FIND						= 4;	// 4 搜索基地
	public const int OP_CREATE						= 5;	// 5 创建基地
	public const int OP_DISMISS						= 6;	// 6 解散基地
	public const int OP_ASK							= 7;	// 7 申请加入
	public const int OP_INVITE						= 8;	// 8 邀请加入
	public const int OP_LEAVE						= 9;	// 9 离开基地
	public const int OP_KICK						= 11;	// 11 踢出
	public const int OP_SET_ROLE					= 12;	// 12 设置职位
	public const int OP_ABDICATE					= 13;	// 13 禅让
	public const int OP_SET_ANNOUNCE				= 14;	// 14 编辑宣言
	public const int OP_SET_AUDIT_MODE				= 15;	// 15 设置审核模式
	public const int OP_REQUEST_LIST				= 16;	// 16 请求列表
	public const int OP_REQUEST_CLEAR				= 17;	// 17 请求清除
	public const int OP_APPLY						= 18;	// 18 回应请求
	public const int OP_LEVEL_UP					= 19;	// 19 基地升级
	
	/// <summary>
	/// Job values stored in myJob and sent as the job argument of RequestSetRole; CheckPrivilege
	/// looks rows up by these numbers as text.
	/// </summary>
	public const int ROLE_LEADER					= 100;	// 基地长
	public const int ROLE_VICE_LEADER				= 90;	// 副基长
	public const int ROLE_COUNSELLOR				= 80;	// 参谋
	public const int ROLE_ELITE						= 70;	// 精英
	public const int ROLE_NORMAL					= 10;	// 普通
	public const int ROLE_PROBATION					= 0;	// 试用
	
	public LeagueInfo myLeague;
	public LeagueInfo viewLeague;
	/// <summary>
	/// Filled only by ResMyInfo, so it keeps its default of 0 until that reply arrives.
	/// </summary>
	public int      myJob;
	public int      myContribution;
	
	public const int RankSize						= 10;	// 排名每页大小
	public const int MemberSize						= 20;	// 成员每页大小
	/// <summary>
	/// First row of the rank page currently shown; set only from a non-empty ResList reply, so it
	/// never points past the data.
	/// </summary>
	private int		_RankStart						= 0;
	private int		_MemberStart					= 0;
	/// <summary>
	/// Paging offset for a league other than the player's own, kept apart so that browsing another
	/// league does not move the player's own member page.
	/// </summary>
	private int		_OtherMemberStart				= 0;
	public List<LeagueListInfo> rankList			= new List<LeagueListInfo>();
	public List<LeagueMemberInfo> memberList		= new List<LeagueMemberInfo>();
	public List<LeagueMemberInfo> otherMemberList	= new List<LeagueMemberInfo>();
	public List<LeagueApplyInfo> applyList			= new List<LeagueApplyInfo>();
	public List<LeagueMemberInfo> abdicateList		= new List<LeagueMemberInfo>();
	
	public GDLeague_Manager() {
	}
	
	/// <summary>
	/// Must run before any reply that writes myLeague fields (level up, abdicate, audit mode),
	/// since those assign through myLeague without creating it.
	/// </summary>
	public void Initialize(){
		myLeague = new LeagueInfo();
		viewLeague = new LeagueInfo();
		_RankStart = 0;
		_MemberStart = 0;
		_OtherMemberStart = 0;
		rankList.Clear();
		otherMemberList.Clear();
		memberList.Clear();
		applyList.Clear();
		abdicateList.Clear();
	}
	
	/// <summary>
	/// Resets paging for the viewed league so the next browse starts at row 0, e.g. before viewing
	/// a different league.
	/// </summary>
	public void ClearOtherMemberList(){
		_OtherMemberStart = 0;
		otherMemberList.Clear();
	}
	
	public void RequestLevelUp(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_LEVEL_UP, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	/// <summary>
	/// Steps back one page of RankSize rows, e.g. 20 to 10, and does nothing on the first page, so
	/// the offset never goes negative.
	/// </summary>
	public void RequestListUpper(){
		if(_RankStart == 0) return;
		RequestList(_RankStart - RankSize);
	}
	
	/// <summary>
	/// Has no upper bound; paging past the end is absorbed by ResList, which ignores an empty page
	/// at a non-zero start.
	/// </summary>
	public void RequestListDowner(){
		RequestList(_RankStart + RankSize);
	}
	
	public void RequestList(){
		RequestList(_RankStart);
	}
	
	public void RequestList(int start){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_LIST, 8);
		// The start offset uses OP_SET_ANNOUNCE (14) as its second argument, and ResList and
		// ResMemberList read it back with the same value.
		sendData.putInt(start, 		OP_SET_ANNOUNCE);
		sendData.putInt(RankSize, 	7);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	/// <summary>
	/// Chooses between the own-league and other-league offsets by comparing id with the player's
	/// league id, so one GUI can page either list.
	/// </summary>
	public void RequestMemberListUpper(int id, int type){
		if(id == GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID)){
			if(_MemberStart == 0) return;
			RequestMemberList(id, type, _MemberStart - MemberSize);
		}
		else{
			if(_OtherMemberStart == 0) return;
			RequestMemberList(id, type, _OtherMemberStart - MemberSize);
		}
	}
	
	public void RequestMemberListDowner(int id, int type){
		if(id == GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID))
			RequestMemberList(id, type, _MemberStart + MemberSize);
		else
			RequestMemberList(id, type, _OtherMemberStart + MemberSize);
	}
	
	public void RequestMemberList(int id, int type, int start){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_MEMBER_LIST, 8);
		sendData.putInt(id, 32);
		sendData.putInt(type, 2);
		// For type 1 the start argument is ignored and the first RankSize (10) rows from offset 0
		// are always asked for.
		if(type == 1){ // 副将
			sendData.putInt(0, 			OP_SET_ANNOUNCE);
			sendData.putInt(GDLeague_Manager.RankSize,	7);
		}
		else{
			sendData.putInt(start, 			OP_SET_ANNOUNCE);
			sendData.putInt(GDLeague_Manager.MemberSize,	7);
		}
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	/// <summary>
	/// Uses the own-league offset whatever id is passed, so it re-fetches the player's current
	/// member page after kicks, accepts or abdication.
	/// </summary>
	public void RequestMemberList(int id, int type){
		RequestMemberList(id, type, _MemberStart);
	}
	
	public void RequestMyInfo(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_MY_INFO, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestFind(string name){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_FIND, 8);
		sendData.putString(name);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestCreate(string name){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_CREATE, 8);
		sendData.putString(name);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestDismiss(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_DISMISS, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestSetAnnounce(string announce){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_SET_ANNOUNCE, 8);
		sendData.putString(announce);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestLeagueInfo(int id){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_LEAGUE_INFO, 8);
		sendData.putInt(id, 32);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestAsk(int id){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_ASK, 8);
		sendData.putInt(id, 32);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestLeave(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_LEAVE, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestKick(int uid){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_KICK, 8);
		sendData.putInt(uid, 32);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestSetRole(int uid, int job){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_SET_ROLE, 8);
		sendData.putInt(uid, 32);
		sendData.putInt(job, 7);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestAbdicate(int uid){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_ABDICATE, 8);
		sendData.putInt(uid, 32);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestSetAuditMode(int type){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_SET_AUDIT_MODE, 8);
		sendData.putInt(type, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestRequestList(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_REQUEST_LIST, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestRequestClear(){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_REQUEST_CLEAR, 8);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestApply(int uid, bool accept){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_APPLY, 8);
		sendData.putInt(uid, 32);
		sendData.putInt(accept? 1:0, 2);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void RequestInvide(int uid, string name){
		NetEvent sendData = new NetEvent(Protocol.CW_LEAGUE);
		sendData.putInt(OP_INVITE, 8);
		sendData.putInt(uid, 32);
		sendData.putString(name);
		sendData.flip();
		NetWork.sendWorldEvent(sendData);
	}
	
	public void ResLevelUp(NetEvent evt){
		// On success the reply carries the new level and the remaining fund, in that order.
		if(evt.getInt(1) == 1){
			myLeague.level 			= evt.getInt(7);
			myLeague.fund			= evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYLEAGUE");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResList(NetEvent evt){
		if(evt.getInt(1) == 1){
			int start = evt.getInt(OP_SET_ANNOUNCE);
			int count = evt.getInt(7);
			// Example: with _RankStart at 20, a reply with start 30 and count 0 returns here, and
			// rankList and _RankStart stay on the page at 20.
			if(start != 0 && count == 0){ // 当判断为最后一页时，上页按钮超过则会自动返回到最后一页，下页按钮则会变灰
				return;
			}
			rankList.Clear();
			_RankStart = start;
			for(int i = 0; i < count; i++){
				LeagueListInfo info = new LeagueListInfo();
				info.Unpack(evt);
				rankList.Add(info);
			}
			// Opens the rank layer when it is not the current layer, and only refreshes it when it
			// is already on screen.
			GUIBase currentLayer = GUISystem.getCurrentLayer();
			if(currentLayer == null || currentLayer.LayerName != "GUILeagueRank")
				GUISystem.Open("GUILeagueRank");
			else
				EventSystem.PushEvent("GUI_LEAGUE_REFRESHRANKLIST");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResMemberList(NetEvent evt){
		if(evt.getInt(1) == 1){
			int id 			= evt.getInt(32);
			int type 		= evt.getInt(2);
			int start		= evt.getInt(OP_SET_ANNOUNCE);
			int count		= evt.getInt(7);
			
			// Members are unpacked into a fresh list before routing, because the reply decides
			// which cached list they replace.
			List<LeagueMemberInfo>	members	= new List<LeagueMemberInfo>();
			for(int i = 0; i < count; i++){
				LeagueMemberInfo member = new LeagueMemberInfo();
				member.Unpack(evt);
				members.Add(member);
			}
			if(id == GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID)){
				// Type 1 fills the abdication candidate list and opens that layer even when the
				// list is empty.
				if(type == 1) {
					abdicateList = members;
					GUISystem.Open("GUILeagueAbdicate");
				}
				else{
					// An empty page leaves _MemberStart and memberList unchanged, the same
					// end-of-list rule ResList applies.
					if(members.Count == 0) return;
					_MemberStart 		= start;
					// memberList is replaced by a new list object, while otherMemberList below
					// keeps its object and has its contents swapped.
					memberList 			= members;
					// The event name carries the request type, e.g. type 0 gives
					// "GUI_LEAGUE_REFRESHMYMEMBER_0", which ResSetRole also pushes.
					EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYMEMBER_" + type);
				}
			}
			else{
				if(members.Count == 0) return;
				_OtherMemberStart		= start;
				otherMemberList.Clear();
				otherMemberList.AddRange(members);
				EventSystem.PushEvent("GUI_LEAGUE_REFRESHMEMBER");
			}
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResLeagueInfo(NetEvent evt){
		if(evt.getInt(1) == 1){
			LeagueInfo info = new LeagueInfo();
			info.Unpack(evt);
			// Routes by the unpacked league id: the player's own league updates myLeague, and any
			// other league is shown read-only through viewLeague.
			if(info.id == GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID)){
				myLeague = info;
				GUIBase currentLayer = GUISystem.getCurrentLayer();
				// Coming from no layer or from the rank list opens the player's league screen;
				// from any other layer the open screen is refreshed instead.
				if(currentLayer == null || currentLayer.LayerName == "GUILeagueRank")
					GUISystem.Open("GUILeagueMine");
				else
					EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYLEAGUE");
			}
			else{
				viewLeague = info;
				GUISystem.Open("GUILeagueView");
			}
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResMyInfo(NetEvent evt){
		if(evt.getInt(1) == 1){
			myJob = evt.getInt(7);
			myContribution = evt.getInt(32);
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYINFO");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResFind(NetEvent evt){
		if(evt.getInt(1) == 1){
			LeagueListInfo info = new LeagueListInfo();
			info.Unpack(evt);
			// The single search result is passed to the GUI as the event's argument list and not
			// stored in this manager.
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHFOUND", new ArrayList(){info});
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResCreate(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2110);
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResDismiss(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2111);
			// After dismissing, the player no longer has a league, so the GUI returns to the main
			// screen instead of refreshing league views.
			GUISystem.GoBackToMain();
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResSetAnnounce(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2117);
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResAsk(NetEvent evt){
		if(evt.getInt(1) == 1){
			// A state of 1 and a state of 0 show different confirmation messages; any other value
			// shows nothing.
			int state = evt.getInt(2);
			if (state == 1) {
				GameData.Message.OpenMessage(2113);
			}
			else if (state == 0) {
				GameData.Message.OpenMessage(2122);
			}
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResLeave(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2112);
			GUISystem.GoBackToMain();
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResKick(NetEvent evt){
		if(evt.getInt(1) == 1){
			// A successful kick re-requests the player's own member list at the current page
			// instead of removing the member locally.
			RequestMemberList(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 0);
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResSetRole(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2115);
			int uid = evt.getInt(32);
			int job = evt.getInt(7);
			// Updates the cached member's job in place, so the role change shows without another
			// member-list request; a uid not on the current page leaves the list as it is.
			for(int i = 0; i < memberList.Count; i++){
				if(uid == memberList[i].uid){
					memberList[i].job = job;
				}
			}
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYMEMBER_0");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResAbdicate(NetEvent evt){
		if(evt.getInt(1) == 1){
			GameData.Message.OpenMessage(2116);
			// The reply carries the new leader's name; the member list is then re-fetched because
			// every member's job may have changed.
			myLeague.mastername = evt.getString();
			RequestMemberList(myLeague.id, 0);
			EventSystem.PushEvent("GUI_LEAGUE_REFRESHMYLEAGUE");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResSetAuditMode(NetEvent evt){
		if(evt.getInt(1) == 1){
			// Stores the audit mode the server confirmed, not the value that was sent.
			myLeague.applytype = evt.getInt(2);
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResRequestList(NetEvent evt){
		if(evt.getInt(1) == 1){
			// The request count is read 8 wide, unlike the 7-wide counts in the list replies.
			int count = evt.getInt(8);
			applyList.Clear();
			for(int i = 0; i < count; ++i){
				LeagueApplyInfo info = new LeagueApplyInfo();
				info.Unpack(evt);
				applyList.Add(info);
			}
			GUISystem.Open("GUILeagueApply");
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResRequestClear(NetEvent evt){
		if(evt.getInt(1) == 1){
			
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResApply(NetEvent evt){
		if(evt.getInt(1) == 1){
			int uid = evt.getInt(32);
			bool accept = evt.getBoolean();
			// Only an accepted applicant changes the member list; a rejection needs no refresh.
			if(accept){// 刷新成员列表
				RequestMemberList(GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID), 0);
			}
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	public void ResInvide(NetEvent evt){
		if(evt.getBoolean()){
			
		}
		else GameData.Message.OpenMessage(evt.getInt(10));
	}
	
	/// <summary>
	/// Looks up the League_Privilege row whose "job" column equals myJob as text (job 90 gives
	/// "90") and returns true only when the named column holds 1. Call RequestMyInfo first, or the
	/// lookup uses job 0.
	/// </summary>
	public bool CheckPrivilege(string privilege){
		DBCRecord rec = DBCManager.getDBC("League_Privilege").getRecord("job", myJob.ToString());
		DBCCell field = rec.get(privilege);
		return field.intVal() == 1;
	}
}
