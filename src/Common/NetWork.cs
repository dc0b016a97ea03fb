/*
 * Holds one WorldSession for the whole app, built with its protocol-to-Action table by the static
 * initializer. World_Conect resets the session state and restarts the heart-beat clock. onTick
 * pumps the session and, once connected, sends CW_HEART_BEAT whenever 30 seconds of real time have
 * passed since the last one. onQuitWorld sends CW_QUIT only over a live link, then closes and
 * resets the state either way. Every request goes through the same session, so one sent before the
 * connect finishes is reported through onException instead of being sent.
 */
using UnityEngine;

//-----------------------------------------------------------------
// NetWork: the connection to the world server. Requests leave as frames
// (NetEvent.toFrame); onTick, every frame on the main thread, reads the
// replies and runs the Action registered for each protocol, and keeps
// the heart beat.
//-----------------------------------------------------------------
public static class NetWork
{
	public const float HEART_BEAT_TIME = 30.0f;		// seconds between two CW_HEART_BEAT

	/// <summary>
	/// Registering the same protocol twice keeps only the later Action, since Session.register
	/// overwrites the dictionary entry.
	/// </summary>
	private static WorldSession _World = CreateWorld();
	private static float _HeartBeatTime = 0.0f;

	private static WorldSession CreateWorld()
	{
		WorldSession world = new WorldSession();
		world.register(Protocol.WC_AUTH_RES, new ActionWorldAuthRes());
		world.register(Protocol.WC_HEART_BEAT, new ActionHeartBeat());
		world.register(Protocol.WC_PVP_RES, new ActionPVPRes());
		world.register(Protocol.WC_VIEW_RES, new ActionViewRes());
		world.register(Protocol.WC_SIGNAL, new ActionSignal());
		world.register(Protocol.WC_HERO_RES, new ActionHeroData());
		world.register(Protocol.WC_TRAIN_RES, new ActionTrainData());
		world.register(Protocol.WC_BATTLE_SOUL_RES, new ActionWarriorSoul());
		world.register(Protocol.WC_BATTLE_SKILL_RES, new ActionWarriorSkill());
		world.register(Protocol.WC_ITEM_RES, new ActionItemData());
		world.register(Protocol.WC_TACTIC_RES, new ActionTacticRes());
		world.register(Protocol.WC_BARRACK_RES, new ActionBarrackRes());
		world.register(Protocol.WC_USER_INFO_RES, new ActionUserInfoRes());
		world.register(Protocol.WC_ENTER_RES, new ActionEnterRes());
		world.register(Protocol.WC_GM_COMMAND_RES, new ActionCommandRes());
		world.register(Protocol.WC_RESPONSE, new ActionResponse());
		world.register(Protocol.WC_MALL_RES, new ActionMall());
		world.register(Protocol.WC_MISSION_RES, new ActionAward());
		world.register(Protocol.WC_MAIL_RES, new ActionMailRes());
		world.register(Protocol.WC_REPORT_RES, new ActionReportRes());
		world.register(Protocol.WC_LIMIT_RES, new ActionLimitRes());
		world.register(Protocol.WC_SETTING_RES, new ActionSettingRes());
		world.register(Protocol.WC_COPY_RES, new ActionCopyRes());
		world.register(Protocol.WC_RANK_RES, new ActionRank());
		world.register(Protocol.WC_BONUS_RES, new ActionBonus());
		world.register(Protocol.WC_LOTTERY_RES, new ActionGacha());
		world.register(Protocol.WC_RECHARGE_RES, new ActionRechargeRes());
		world.register(Protocol.WC_ANTI_ADDICTION_RES, new ActionAddiction());
		world.register(Protocol.WC_NOTICE, new ActionNotice());
		world.register(Protocol.WC_RELATION_RES, new ActionFriend());
		world.register(Protocol.WC_ACT_CODE_RES, new ActionActCodeRes());
		world.register(Protocol.WC_ACT_ENERGY_RES, new ActionEventEnergyRes());
		world.register(Protocol.WC_ACT_SHAKE_RES, new ActionEventShakeRes());
		world.register(Protocol.WC_ACT_PBOSS_RES, new ActionEventPersonalBossRes());
		world.register(Protocol.WC_ACT_WBOSS_RES, new ActionEventWorldBossRes());
		world.register(Protocol.WC_ACT_DAILYTASK_RES, new ActionEventDailyTaskRes());
		world.register(Protocol.WC_ACT_DAILYREWARD_RES, new ActionEventDailyRewardRes());
		world.register(Protocol.WC_SNS_RES, new ActionSNS());
		world.register(Protocol.WC_CHAT_RES, new ActionChatRes());
		world.register(Protocol.WC_ACT_TOWER_RES, new ActionDefendRes());
		world.register(Protocol.WC_PUSH_MESSAGE, new ActionNotificationRes());
		world.register(Protocol.WC_LEAGUE_RES, new ActionLeague());
		world.register(Protocol.WC_LEAGUE_BENEFIT_RES, new ActionLeagueBenefit());
		return world;
	}

	// connects in the background; GDLogin.onConectWorld once connected
	public static void World_Conect(string ip, int port)
	{
		Logger.LogInfo("NetWork : connect world " + ip + ":" + port);
		// Reset to 0 before connecting; WorldSession.onConnected sets it to 1 from a later tick
		// once the socket is up.
		_World.state = 0;
		_World.connect(ip, port);
		// The clock starts when the connect is asked for: asked at 100.0 and connected at 100.4,
		// the first beat goes out at the tick where time reaches 130.0.
		_HeartBeatTime = Time.realtimeSinceStartup;
	}

	public static void sendWorldEvent(NetEvent evt)
	{
		_World.send(evt);
	}

	public static void onTick()
	{
		_World.tick();
		// realtimeSinceStartup keeps counting when timeScale is zero, so pausing the game does not
		// delay the beat; a tick at 129.9 skips, one at 130.0 sends and moves the clock to 130.0.
		if (_World.isConnected() && Time.realtimeSinceStartup - _HeartBeatTime >= HEART_BEAT_TIME)
		{
			HeartBeat();
		}
	}

	// back in the game: the heart beat at once tells whether the link still holds
	public static void onApplicationFocus()
	{
		if (_World.isConnected())
		{
			HeartBeat();
		}
	}

	public static void onQuitWorld()
	{
		if (_World.isConnected())
		{
			NetEvent evt = new NetEvent(Protocol.CW_QUIT);
			evt.flip();
			_World.send(evt);
		}
		// Closing runs even when not connected, so a pending connect is dropped as well and no
		// onConnected follows.
		_World.close();
		_World.state = 0;
		Logger.LogInfo("NetWork : quit world");
	}

	private static void HeartBeat()
	{
		// Any beat, including one from onApplicationFocus, restarts the 30-second wait.
		_HeartBeatTime = Time.realtimeSinceStartup;
		NetEvent evt = new NetEvent(Protocol.CW_HEART_BEAT);
		evt.flip();
		_World.send(evt);
	}
}
