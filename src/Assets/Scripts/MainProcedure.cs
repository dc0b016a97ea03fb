/*
 * Switches scenes and screens for the game through one lazily created instance. EnterLevel
 * replaces the whole scene, EnterSystem shows a cached system screen or loads one additively, and
 * EnterMain returns to the main screen. onTick polls the pending load. Once the load finishes it
 * hides the main and system objects, caches the newly found "System" object by id and calls
 * onEnterSystem. The state flag records which screen or level is active, and a stored offset lets
 * getServerTime follow the server clock.
 */
using UnityEngine;
using System;
using System.Collections;

// ========================================================================
public class MainProcedure {
	// ----------------------------------------------------------------------
	public const int STATEFLAG_NONE 		= -1;
	public const int STATEFLAG_MAIN			= 001;
	/// <summary>
	/// SYSTEM_BEGIN and SYSTEM_END mark the 200 to 299 band, and SYSTEM_BEGIN shares its value with
	/// HERO. onEnterSystem stores the system id itself as the state flag, so ids passed to
	/// EnterSystem and these constants share one number space.
	/// </summary>
	public const int STATEFLAG_SYSTEM_BEGIN	= 200;
	public const int STATEFLAG_HERO			= 200;
	public const int STATEFLAG_COMBINE		= 201;
	public const int STATEFLAG_ARMY			= 202;
	public const int STATEFLAG_EMBATTLE		= 203;
	public const int STATEFLAG_GACHA		= 205;
	public const int STATEFLAG_RESOURCE		= 206;
	public const int STATEFLAG_BAG			= 207;
	public const int STATEFLAG_RANK			= 210;
	public const int STATEFLAG_BATTLE		= 215;
	public const int STATEFLAG_REWARD		= 217;
	public const int STATEFLAG_MALL			= 213;
	public const int STATEFLAG_SYSTEM_END	= 299;
	public const int STATEFLAG_COPY			= 400;
	public const int STATEFLAG_INVADE		= 100;
	public const int STATEFLAG_TACTIC		= 300;
	public const int STATEFLAG_EXPERIENCE	= 500;
	public const int STATEFLAG_PERSONALBOSS = 800;
	public const int STATEFLAG_WORLDBOSS = 900;
	public const int STATEFLAG_DEFEND = 1000;
	public const int STATEFLAG_STRIKE = 1100;
	public const int STATEFLAG_LEAGUETACTIC = 1200;
	public const int STATEFLAG_LEAGUESIEGE = 1300;
	public const int STATEFLAG_VIEWLEAGUETACTIC = 1400;

	public const int STATEFLAG_REPORT               = 301;
    // ----------------------------------------------------------------------
    public GameLevel						mGameLevel;
	// ----------------------------------------------------------------------
	Hashtable								m_SystemHash		= new Hashtable();
	/// <summary>
	/// m_SystemHash maps a system id to the root object found after its additive load, so a second
	/// EnterSystem with that id only toggles visibility. m_AsyncID is the id of the last started
	/// load and stays -1 until then.
	/// </summary>
	int										m_AsyncID			= -1;
	/// <summary>
	/// m_CurrentSystem is 0 on login, 1 on main, otherwise the system id, and m_LastSystem is its
	/// previous value.
	/// </summary>
	int										m_LastSystem		= 1;
	int										m_CurrentSystem		= 1;
	int										m_StateFlag			= -1;
	/// <summary>
	/// m_System is the shown system root and m_Main the main screen root. While m_Async is non-null
	/// a load is pending, and EnterSystem refuses to start another.
	/// </summary>
	GameObject								m_System			= null;
	GameObject								m_Main				= null;
	AsyncOperation							m_Async				= null;
	// ----------------------------------------------------------------------
	public  static MainProcedure singleton						= null;
	public  static MainProcedure getSingleton() {
		if(singleton == null) {
			singleton = new MainProcedure();
			singleton.initialize();
		}
		return singleton;
	}
	// ----------------------------------------------------------------------
	private static TimeSpan							m_ServerTimeDelta			= new TimeSpan(0);
    public static void ResetServerTime(long servertime)
    {
        // Offset from local clock to server clock. If the server reads 12:00:05 while the client
        // reads 12:00:00, the delta is +5 s, and getServerTime adds it to DateTime.Now from then
        // on.
        m_ServerTimeDelta = MainProcedure.ConvertTime( servertime ) - DateTime.Now;
        Console.Log("ServerTime " + getServerTime().ToLocalTime());
        Console.Log("ClientTime " + DateTime.Now.ToLocalTime());
    }
    public static DateTime getServerTime()
    {
        return DateTime.Now.Add(m_ServerTimeDelta);
    }

    public static DateTime ConvertTime(long javaMS)
    {
         DateTime convertedTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // TimeSpan ticks are 100 ns, so milliseconds times 10000 gives ticks: 1500 ms becomes
        // 15,000,000 ticks, which is 1.5 s after the epoch. The UTC result is then converted to
        // local time.
        DateTime t1 = convertedTime.Add(new TimeSpan(javaMS * 10000));
        DateTime timeNow = t1.ToLocalTime();
        return timeNow;
    }
	// ----------------------------------------------------------------------
	public bool initialize() {
		Logger.LogInfo("--------------------initializeMainProcedure---------------------");
		Logger.LogInfo("--------------------initializeMainProcedure---------------------");
		return true;
	}
	// ----------------------------------------------------------------------
	public static void EnterLogin() {

		// After this, EnterLevel copies m_CurrentSystem into m_LastSystem again, so both end as 0.
		getSingleton().m_LastSystem		= getSingleton().m_CurrentSystem;
		getSingleton().m_CurrentSystem	= 0;
		EnterLevel(0);
        if (null == getSingleton())
        {
            return;
        }
        getSingleton().setStateFlag(STATEFLAG_NONE);
	}
	// ----------------------------------------------------------------------
	public static void EnterMain() {
		getSingleton().m_LastSystem		= getSingleton().m_CurrentSystem;
		getSingleton().m_CurrentSystem	= 1;
		// With no main root cached, the main scene (id 1) is fully reloaded. Otherwise a shown
		// system is hidden and the cached main root reactivated without loading, and if no system
		// is shown only popups are cleared.
		if(getSingleton().m_Main == null) {
			GameData.Loading.OpenLoading("Loading_EnterMain");
			DestroyLevel();
			EnterLevel(1);
		}
		else {
			if(getSingleton().m_System != null) {
				getSingleton().m_System.SetActive(false);
				getSingleton().m_System = null;
				getSingleton().m_Main.SetActive(true);
				onEnterMain();
				return;
			}

			GUISystem.CleanPopup();
		}
	}
	// ----------------------------------------------------------------------
	public static void onTick() {
		NetWork.onTick();
		GameData.onTick();
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
			SwitchQuit();
		// Progress is compared with exactly 1.0, and m_Async is cleared first so this block runs
		// once per load and EnterSystem is unblocked.
		if(getSingleton().m_Async != null && getSingleton().m_Async.progress == 1.0f) {
			getSingleton().m_Async = null;

			// Loads of id 1, the main scene, keep the current main and system objects active.
			if(getSingleton().m_AsyncID != 1) {
				if(getSingleton().m_System != null)
					getSingleton().m_System.SetActive(false);
				if(getSingleton().m_Main != null)
					getSingleton().m_Main.SetActive(false);
			}

			getSingleton().m_System = GameObject.Find("System");
			// Hashtable.Add throws on a key already present. Before an additive load, EnterSystem
			// checks that the id is absent, and full loads clear the table.
			getSingleton().m_SystemHash.Add(getSingleton().m_AsyncID, getSingleton().m_System);

			onEnterSystem(getSingleton().m_AsyncID);
		}
	}
	// ----------------------------------------------------------------------
	public static void onApplicationFocus() {
		NetWork.onApplicationFocus();
	}
	// ----------------------------------------------------------------------
	public static void SwitchQuit() {

		//! 处理Android返回键逻辑

		if(Application.loadedLevelName == "Login") {
			// On the login scene, the back key is passed to the scene's Pro_Login component.
			GameObject gameObject = GameObject.Find("Pro_Login");
			if(gameObject != null) {
				Pro_Login gameLogin = gameObject.GetComponent<Pro_Login>();
				if(gameLogin != null)
					gameLogin.Quit();
			}
		}
		else if (Application.loadedLevelName == "Main" || // 在建角界面退出
			Application.loadedLevelName == "Register" ||
			Application.loadedLevelName == "SelectHero" ||
			Application.loadedLevelName == "Level_Experience"){
			// On these scenes the message's confirm callback quits the application.
			GameData.Message.OpenMessage(0, null, Quit);
		}
        else if (Application.loadedLevelName == "Level_Invade")
        {
            // Each battle level uses the same message, and its confirm makes the current level
            // lose.
            GameData.Message.OpenMessage(14, null, ConfirmInvadeRetreat);
		}	
		else if(Application.loadedLevelName == "Level_PersonalBoss")
		{
			GameData.Message.OpenMessage(14, null, ConfirmInvadeRetreat);
		}
		else if(Application.loadedLevelName == "Level_WorldBoss")
		{
			GameData.Message.OpenMessage(14, null, ConfirmInvadeRetreat);
		}
		else if(Application.loadedLevelName == "Level_Copy")
		{
			GameData.Message.OpenMessage(14, null, ConfirmInvadeRetreat);
		}
        else
        {
            // Any other scene asks whether to return to the main screen.
            GameData.Message.OpenMessage(1, null, EnterMain);
        }
	}
	// ----------------------------------------------------------------------
	public static void ConfirmInvadeRetreat() {
		// Does nothing when no level has been registered through onEnterLevel.
		GameLevel gameLevel = MainProcedure.GetGameLevel();
		if(gameLevel != null)
			gameLevel.GameLose();
	}
	// ----------------------------------------------------------------------
	public static void Quit() {
		Device.QuitGame();
	}
	// ----------------------------------------------------------------------
	public static AsyncOperation EnterLevel(int id) {

		getSingleton().m_LastSystem		= getSingleton().m_CurrentSystem;
        AsyncOperation async = null;

		MainProcedure procedureCopy			= getSingleton();
		// A non-additive load removes the current scene's objects, so cached system roots would be
		// stale.
		procedureCopy.m_SystemHash.Clear();
		string levelName					= DBCManager.getDBC("Scene").findValue("level", "id", id.ToString()).strVal();
		// An empty name from the Scene table starts no load and leaves m_Async as it was. m_Main
		// is still cleared below, so the next EnterMain reloads.
		if(levelName != string.Empty) {
			DestroyLevel();
			async							= Application.LoadLevelAsync(levelName);
			getSingleton().m_Async			= async;
			getSingleton().m_AsyncID		= id;
		}
		else {
			Logger.LogInfo("Enter Scene errot! [" + levelName + "]");
		}
		procedureCopy.m_Main					= null;
		return async;
	}
	// ----------------------------------------------------------------------
	public static AsyncOperation EnterSystem(int id) {
		// System 221 is entered only after the recharge check. Until then a request is sent and
		// the pending load, possibly null, is returned.
		if(id == 221 && !GameData.Recharge.Checked)
		{
			GameData.Recharge.RequestEnterPay();
			return singleton.m_Async;
		}

		GameData.Loading.OpenLoading("Loading_EnterSystem");
		getSingleton().m_LastSystem		= getSingleton().m_CurrentSystem;
		getSingleton().m_CurrentSystem	= id;
		// The loading screen is already open and the current system updated, but no new load
		// starts while one is pending.
		if(getSingleton().m_Async != null)
			return null;
		if(getSingleton().m_Main == null) {

			MainProcedure procedureCopy			= getSingleton();
			// With no main root but an active level, the system's scene replaces the level
			// entirely instead of being added to it.
			if(GetGameLevel() != null) {
				string localLevelName			= DBCManager.getDBC("Scene").findValue("level", "id", id.ToString()).strVal();
				procedureCopy.m_Async			= Application.LoadLevelAsync(localLevelName);
				procedureCopy.m_AsyncID			= id;
				procedureCopy.m_SystemHash.Clear();
				DestroyLevel();
				return procedureCopy.m_Async;
			}
		}
		
		// A cached system is swapped in directly: the old system and main roots are hidden and
		// onEnterSystem runs at once without loading.
		if(getSingleton().m_SystemHash.Contains(id)) {
			GameObject systemGameObject				= (GameObject)getSingleton().m_SystemHash[id];
			if(getSingleton().m_System != null)
				getSingleton().m_System.SetActive(false);
			systemGameObject.SetActive(true);
			getSingleton().m_System					= systemGameObject;
			if(getSingleton().m_Main != null)
				getSingleton().m_Main.SetActive(false);

			onEnterSystem(id);
			
			return null;
		}
		
		string levelName					= DBCManager.getDBC("Scene").findValue("level", "id", id.ToString()).strVal();
		if(levelName != string.Empty) {
			// An uncached system loads additively on top of the main scene, and onTick finishes
			// the switch when it completes.
			getSingleton().m_Async			= Application.LoadLevelAdditiveAsync(levelName);
			getSingleton().m_AsyncID		= id;
		}
		else {
			Logger.LogInfo("Enter System errot! [" + levelName + "]");
		}
		return getSingleton().m_Async;
	}
	// ----------------------------------------------------------------------
	public void onEnterLevel(GameLevel gameLevel) {
		Logger.LogInfo("Enter Scene [" + gameLevel.name + "]");
		Logger.LogInfo("-----------------------------------------");
		
		this.mGameLevel = gameLevel;
		
		// Level names missing from these cases, and GameLevel_Tactic, leave the state flag
		// unchanged. "Main" sets STATEFLAG_MAIN through onEnterMain.
		switch(gameLevel.name) {
		case "Main":
			GameData.Tactic.onEnterLevel(gameLevel);
			onEnterMain();						break;
		case "GameLevel_Experience":
			GameData.Copy.onEnterLevel(gameLevel);
			getSingleton().setStateFlag(STATEFLAG_EXPERIENCE);
			break;
		case "GameLevel_Copy":
			GameData.Copy.onEnterLevel(gameLevel);
			getSingleton().setStateFlag(STATEFLAG_COPY);		break;
		case "GameLevel_Tactic":
			GameData.Tactic.onEnterLevel(gameLevel);			break;
		case "GameLevel_Invade":
			GameData.Invade.onEnterLevel(gameLevel);
			getSingleton().setStateFlag(STATEFLAG_INVADE);		break;
		case "GameLevel_PersonalBoss":
			GameData.Event.PersonalBoss.onEnterLevel(gameLevel);
			getSingleton().setStateFlag(STATEFLAG_PERSONALBOSS);		break;
		case "GameLevel_WorldBoss":
			getSingleton().setStateFlag(STATEFLAG_WORLDBOSS);		break;
		case "GameLevel_LeagueStrike":
			GameData.Invade.onEnterLevel(gameLevel);
			getSingleton().setStateFlag(STATEFLAG_STRIKE);		break;
		case "GameLevel_LeagueSiege":
			getSingleton().setStateFlag(STATEFLAG_LEAGUESIEGE);		break;
		case "GameLevel_ViewLeagueTactic":
			getSingleton().setStateFlag(STATEFLAG_VIEWLEAGUETACTIC);		break;
		}
		
		// Listeners receive the level name as the single argument.
		ArrayList argList = new ArrayList();
		argList.Add(gameLevel.name);
		EventSystem.PushEvent("ENTER_LEVEL", argList);
		
		GUISystem.onEnterLevel();
		GameData.Loading.CloseLoading();
		
		// Runs after the level-specific setup and the GUI refresh, as the last step.
		ResourceManager.Clear();
	}
	// ----------------------------------------------------------------------
	public static void onEnterSystem(int flag) {
		// The system id becomes the state flag, for example 207 for the bag.
		getSingleton().setStateFlag(flag);
		GameData.Loading.CloseLoading();

		ArrayList argList = new ArrayList();
		argList.Add(flag);
		// The system id is pushed as the single event argument, followed by unloading unused
		// assets and a forced garbage collection to release the previous screen's memory.
		EventSystem.PushEvent("ENTER_SYSTE", argList);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	// ----------------------------------------------------------------------
	public static void onEnterMain() {
		// Re-finds the main root by name, so a later EnterMain can reactivate it instead of
		// reloading.
		getSingleton().m_Main = GameObject.Find("Main");
		getSingleton().setStateFlag(STATEFLAG_MAIN);
		GameData.Loading.CloseLoading();

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	// ----------------------------------------------------------------------
	public static int getLastSystem() {
		return getSingleton().m_LastSystem;
	}
	// ----------------------------------------------------------------------
	public static void DestroyLevel() {
		MainProcedure procedureCopy = getSingleton();
		// The implicit bool test skips the log when no level is set. The reference is cleared
		// either way.
		if(procedureCopy.mGameLevel) {
			Logger.LogInfo("Destroy Scene [" + procedureCopy.mGameLevel.name + "]");
			Logger.LogInfo("-----------------------------------------");
		}
		procedureCopy.mGameLevel	= null;
	}
	// ----------------------------------------------------------------------
	public static GameLevel GetGameLevel() {
		return getSingleton().mGameLevel;
	}
	// ----------------------------------------------------------------------
	void setStateFlag(int flag) {
		m_StateFlag = flag;
	}
	// ----------------------------------------------------------------------
	public static int GetStateFlag() {
		return getSingleton().m_StateFlag;
	}
	// ----------------------------------------------------------------------
	public static void SetTimeSpeed(float speed) {
		// Scales Unity's game time, for example 0 pauses and 2 runs at double speed.
		Time.timeScale = speed;
	}
}
