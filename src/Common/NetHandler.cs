/// <summary>
/// Declares the callbacks a network client reports to, and the integer identifiers for messages
/// exchanged between endpoints. A NetHandler implementer gets three kinds of notice: a failure as a
/// NetException, a finished connection, and received bytes. The last two come with the NetClient
/// involved. Protocol gives every message type a fixed number. Most requests sit next to their
/// reply, whose name reverses the prefix letters and often adds _RES, and numbered entries marked
/// reserved hold unused slots.
/// </summary>
public interface NetHandler
{
	/// <summary>
	/// No client is passed here, so a handler serving several clients cannot tell from this call
	/// alone which one failed.
	/// </summary>
	void onException(NetException ne);
	void onConnected(NetClient client);
	/// <summary>
	/// The bytes arrive with a separate length, and nothing in the signature ties that length to
	/// buffer.Length, so treat them as distinct values.
	/// </summary>
	void onReceive(NetClient client, byte[] buffer, int length);
};

/// <summary>
/// Each member's integer is its identity. Changing an explicit value, or inserting a member where
/// values are implicit, changes the numbers other members resolve to.
/// </summary>
public enum Protocol
{
	/// <summary>
	/// Up to 41, the first message of each pair has an even number and its reply an odd one. Each
	/// group of named pairs is followed by five reserved pairs.
	/// </summary>
	WM_AUTH												= 0, 				// 验证
	MW_AUTH_RES											= 1,
	WM_HEART_BEAT	 									= 2, 				//心跳
	MW_HEART_BEAT 										= 3,
	WM_ACCOUNT											= 4, 				// 验证
	MW_ACCOUNT											= 5,
	WM_RECHARGE											= 6, 				// 充值
	MW_RECHARGE											= 7,
	WM_USER		 										= 8, 				// 玩家
	MW_USER_RES	 										= 9,
	WM_LEAGUE	 										= 10, 				// 联盟
	MW_LEAGUE	 										= 11,
	WM_MAINTENANCE										= 12, 				// 维护
	MW_MAINTENANCE										= 13,
	WM_0												= 14, 				// 保留
	MW_0												= 15,
	WM_1												= 16, 				// 保留
	MW_1												= 17,
	WM_2												= 18, 				// 保留
	MW_2												= 19,
	WM_3												= 20, 				// 保留
	MW_3												= 21,
	WM_4												= 22, 				// 保留
	MW_4												= 23,
	QM_AUTH												= 24,				// 验证
	MQ_AUTH_RES											= 25,
	QM_HEART_BEAT 										= 26,				// 心跳
	MQ_HEART_BEAT 										= 27,
	QM_WORLD_LIST		 								= 28,				// 请求游戏服务器列表
	MQ_WORLD_LIST_RES	 								= 29,
	QM_MAINTENANCE 										= 30,				// 维护
	MQ_MAINTENANCE 										= 31,				//维护服务器详细信息
	QM_0												= 32,				// 保留
	MQ_0												= 33,
	QM_1												= 34,				// 保留
	MQ_1												= 35,
	QM_2												= 36,				// 保留
	MQ_2												= 37,
	QM_3												= 38,				// 保留
	MQ_3												= 39,
	QM_4												= 40,				// 保留
	/// <summary>
	/// WC_SIGNAL has no paired request, so the first member of each following pair is odd (CW_HERO
	/// = 53). WC_RESPONSE at 75 restores even numbering (CW_MALL = 76).
	/// </summary>
	MQ_4												= 41,
	CW_AUTH												= 42,				// 验证
	WC_AUTH_RES											= 43,
	CW_HEART_BEAT										= 44,				// 心跳
	WC_HEART_BEAT 										= 45,
	CW_SDK 												= 46,				// SDK其他操作
	WC_SDK												= 47,
	CW_PVP		 										= 48,				// PVP(普达pvp)
	WC_PVP_RES	 										= 49,
	CW_VIEW		 										= 50,				// 查看用户
	WC_VIEW_RES	 										= 51,
	WC_SIGNAL											= 52,				//强制下线信号
	CW_HERO 											= 53,				//卡牌系统
	WC_HERO_RES	 										= 54,
	CW_TALENT		 									= 55,				//戎章系统
	WC_TALENT_RES		 								= 56,
	CW_TRAIN		 									= 57,				//训练系统
	WC_TRAIN_RES		 								= 58,
	CW_BATTLE_SOUL		 								= 59,				//战魂系统
	WC_BATTLE_SOUL_RES									= 60,
	CW_BATTLE_SKILL										= 61,				//战技系统
	WC_BATTLE_SKILL_RES									= 62,
	CW_ITEM		 										= 63,				//道具系统
	WC_ITEM_RES	 										= 64,
	CW_TACTIC													= 65,				//战术系统
	WC_TACTIC_RES												= 66,
	CW_BARRACK											= 67,				//兵营系统
	WC_BARRACK_RES	 									= 68,
	CW_USER_INFO		 								= 69,				//用户信息系统
	WC_USER_INFO_RES	 								= 70,
	CW_ENTER		 									= 71,				//进入游戏系统
	WC_ENTER_RES	 									= 72,
	CW_GM_COMMAND	 									= 73,				//GM_COMMAND消息
	WC_GM_COMMAND_RES 									= 74,
	WC_RESPONSE	 										= 75,				//通信通用反馈
	CW_MALL												= 76,				//商城系统
	WC_MALL_RES											= 77,
	CW_MISSION											= 78,				//任务系统
	WC_MISSION_RES	 									= 79,
	CW_MAIL												= 80,				//邮件系统
	WC_MAIL_RES											= 81,
	CW_REPORT											= 82,				//战报系统
	WC_REPORT_RES		 								= 83,
	CW_LIMIT											= 84,				//极限挑战
	WC_LIMIT_RES	 									= 85,
	CW_SETTING											= 86,				//设置
	WC_SETTING_RES	 									= 87,
	CW_COPY		 										= 88,				//编辑副本
	WC_COPY_RES	 										= 89,
	CW_HERO_INFO										= 90,				//该消息要求纳入简要卡牌系统
	WC_HERO_INFO_RES									= 91,
	/// <summary>
	/// From here to WC_TIP_OFF_RES no values are written, so each member is one more than the
	/// previous: CW_QUIT = 92, CW_RANK = 93, and so on up to WC_TIP_OFF_RES = 134.
	/// </summary>
	CW_QUIT,                                            //退出游戏
	CW_RANK,											//排行与军衔
	WC_RANK_RES,
	CW_BONUS,											//奖励系统
	WC_BONUS_RES,
	CW_LOTTERY,											//领取兑换码,以获取箱子等奖励
	WC_LOTTERY_RES,
	CW_RECHARGE,										//充值系统
	WC_RECHARGE_RES,
	CW_ANTI_ADDICTION,                                  //防沉迷
	WC_ANTI_ADDICTION_RES,
	CW_NOTICE,                                          //公告
	WC_NOTICE,
	CW_RELATION,                                        //关系（好友黑名单）
	WC_RELATION_RES,
	CW_ACT_CODE,										//兑换码活动
	WC_ACT_CODE_RES,
	CW_ACT_ENERGY,										//体力活动
	WC_ACT_ENERGY_RES,
	CW_ACT_SHAKE,										//抽奖活动
	WC_ACT_SHAKE_RES,
	CW_ACT_PBOSS,										//个人boss活动消息
	WC_ACT_PBOSS_RES,
	CW_ACT_WBOSS,										//世界boss活动
	WC_ACT_WBOSS_RES,
	CW_ACT_DAILYTASK,									//每日任务系统
	WC_ACT_DAILYTASK_RES,
	CW_ACT_DAILYREWARD,									//每日奖励系统
	WC_ACT_DAILYREWARD_RES,
	CW_SNS,												//三方社交平台玩家管理
	WC_SNS_RES,
	CW_CHAT,											//聊天协议
	WC_CHAT_RES,
	CW_ACT_TOWER,											//天界镇妖塔
	WC_ACT_TOWER_RES,
	CW_PUSH_MESSAGE,									//钢珠推送
	WC_PUSH_MESSAGE,
	CW_LEAGUE,											//联盟
	WC_LEAGUE_RES,
	CW_LEAGUE_BENEFIT,									//联盟福利
	WC_LEAGUE_BENEFIT_RES,
	CW_TIP_OFF,											//玩家间相互举报	
	/// <summary>
	/// An extra unnumbered member after this line would get 135, the same as CW_3. C# allows
	/// duplicate enum values, so the clash would compile silently.
	/// </summary>
	WC_TIP_OFF_RES,
	
	CW_3		 										= 135,				// 保留
	WC_3		 										= 136,
	CW_4	 											= 137,				// 保留
	WC_4	 											= 138,
	CW_5												= 139,				// 保留
	WC_5		 										= 140,
	CW_6		 										= 141,				// 保留
	WC_6		 										= 142,
	CW_7	 											= 143,				// 保留
	WC_7	 											= 144,
	CW_8												= 145,				// 保留
	WC_8		 										= 146,
	GMW_AUTH											= 147,				// 验证
	WGM_AUTH											= 148,
	GMW_HEART_BEAT		 								= 149,				// 心跳
	WGM_HEART_BEAT		 								= 150,
	GMW_SEARCH_PLAYER	 								= 151,				// 搜索玩家
	WGM_SEARCH_PLAYER	 								= 152,
	GMW_SET_PLAYER_DATA	 								= 153,				// 通过GM设置玩家数据
	WGM_SET_PLAYER_DATA	 								= 154,
	GMW_HERO											= 155,				// 强化佣兵（对应）
	WGM_HERO											= 156,
	GMW_ITEM											= 157,				// 通过GM界面获得道具
	WGM_ITEM											= 158,
	GMW_NOTICE											= 159,				// 公告
	WGM_NOTICE											= 160,
	GMW_MSG												= 161,				// 留言
	WGM_MSG												= 162,
	GMW_SHUTDOWN										= 163,				// 停服
	WGM_SHUTDOWN										= 164,
	GMW_FLAGS											= 165,				// 全局设置
	WGM_FLAGS											= 166,
	GMW_MAINTENANCE										= 167,				// 定时维护
	WGM_MAINTENANCE										= 168,
	GMW_0												= 169,				// 保留
	WGM_0												= 170,
	GMW_1												= 171,				// 保留
	WGM_1												= 172,
	GMW_2												= 173,				// 保留
	WGM_2												= 174,
	GMW_3												= 175,				// 保留
	WGM_3												= 176,
	GMW_4												= 177,				// 保留
	WGM_4												= 178,
	GMW_5												= 179,				// 保留
	WGM_5												= 180,
	
	/// <summary>
	/// END_ is one above the highest member, WGM_5 = 180.
	/// </summary>
	END_												= 181
};
