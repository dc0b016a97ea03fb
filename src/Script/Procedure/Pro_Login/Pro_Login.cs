/*
 * Drives the login screen. onCreate wires the buttons, shows splash state 0 and asks
 * GameData.Login to connect to the queue server. onConnectQueueServer reads the queue state and
 * then either shows a retry box or a maintenance box, or builds the world list and requests the
 * notice. onConnectNotice starts resource loading on the first pass only. Resource events from
 * EventSystem then move the splash through states 1 to 4 while the slider shows progress. On
 * desktop builds, the account and password come from input fields that are saved to config.
 */
using UnityEngine;
using System.Collections;
using System;
        
// ========================================================================
public class Pro_Login : Pro_Base {
	// ----------------------------------------------------------------------
	public UIButton								_OpenWorldList		= null;
	public UIButton								_Signout			= null;
    public UIButton _Login = null;
    public UILabel _SelectedWorldName = null;
    public UILabel _SelectedWorldState = null;
    public UILabel _VersionName = null;
    public AudioSource _BGM = null;
    public GUIServerList _ServerList = null;
    // ---------------PC LOGIN---------------
    public GameObject _PCLogin = null;
    public UIInput _PCAccount = null;
    public UIInput _PCPassword = null;
    // ---------------PC LOGIN---------------

    public GameObject[] _LoginMessageBox = null;
    /// <summary>
    /// Shown and hidden by the LOGIN_OPENWAIT and LOGIN_CLOSEWAIT events.
    /// </summary>
    public GameObject _WaitFightEnd = null;
    public UILabel _MaintenanceLabel = null;
    // ----------------------------------------------------------------------
    public UILabel[] _SplashStates = null;
    public UISlider _ResourceSlider = null;
    public GameObject _LoginPro = null;
    public GameObject _SplashPro = null;
	public GameObject							_QuitPanel			= null;
	// ----------------------------------------------------------------------
	UIButton									_QuitOK				= null;
	UIButton									_QuitCancel			= null;
	// ----------------------------------------------------------------------
	public override void onCreate() {

		Logger.LogInfo("QualityLevel: " + QualitySettings.GetQualityLevel().ToString());

		_OpenWorldList.onClick				= OpenWorldList;
		_Signout.onClick					= Signout;
		_Login.onClick = Signin;

		_BGM.volume = GameData.Config.getBGMVolume();

		// The child names "OK" and "Canel" must match the panel hierarchy exactly. Transform.Find
		// returns null otherwise, and GetComponent on null throws.
		_QuitOK								= _QuitPanel.transform.Find("OK").GetComponent<UIButton>();
		_QuitCancel							= _QuitPanel.transform.Find("Canel").GetComponent<UIButton>();
        _VersionName.text = "v" + Device.GetVersion();
        // Shows the first splash label with the slider hidden, before any network work starts.
        Splash(0);
		
		GameData.Login.ConnectQueueServer(this);

		// On any platform other than Android or iOS, the PC login panel is shown and prefilled
		// with the stored credentials.
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			_PCLogin.SetActive(true);
			_PCAccount.text = GameData.Config.getString("Config_UserName");

			_PCPassword.text = GameData.Config.getString("Config_UserPassword");
		}

		// The quality level is restored only after the opening log line, so that line records the
		// level in effect before this call.
		QualitySettings.SetQualityLevel(GameData.Config.getInt("Config_Quality"));

        // Each subscription here is paired with a RemoveEvent in onDestory; adding an event here
        // needs a matching removal there.
        EventSystem.NotifyEvent("RESOURCE_STREAMNODE_LOADED", OnEvent);
        EventSystem.NotifyEvent("RESOURCE_SERVERNODE_LOADED", OnEvent);
        EventSystem.NotifyEvent("RESOURCE_INITIALIZE", OnEvent);
        EventSystem.NotifyEvent("LOGIN_OPENWAIT", OnEvent);
        EventSystem.NotifyEvent("LOGIN_CLOSEWAIT", OnEvent);

    }
    // ----------------------------------------------------------------------
    public override void onTick() {
    }
    // ----------------------------------------------------------------------
    public override void onEnable() {
    }
    // ----------------------------------------------------------------------
    public override void onDisable() {
    }
    // ----------------------------------------------------------------------
    public override void onDestory() {
        EventSystem.RemoveEvent("RESOURCE_STREAMNODE_LOADED", OnEvent);
        EventSystem.RemoveEvent("RESOURCE_SERVERNODE_LOADED", OnEvent);
        EventSystem.RemoveEvent("RESOURCE_INITIALIZE", OnEvent);
        EventSystem.RemoveEvent("LOGIN_OPENWAIT", OnEvent);
        EventSystem.RemoveEvent("LOGIN_CLOSEWAIT", OnEvent);
    }
    // ----------------------------------------------------------------------
    void OnEvent(string evtStr, ArrayList args) {
        // Event names not listed are ignored, and args is not read.
        switch (evtStr) {
            case "RESOURCE_STREAMNODE_LOADED": onStreamNodeLoaded(); break;
            case "RESOURCE_SERVERNODE_LOADED": onServerNodeLoaded(); break;
            case "RESOURCE_INITIALIZE":        onResourceManagerInitialize(); break;
            case "LOGIN_OPENWAIT":             _WaitFightEnd.SetActive(true); break;
            case "LOGIN_CLOSEWAIT":            _WaitFightEnd.SetActive(false); break;
        }
    }
	// ----------------------------------------------------------------------
	void Signin(System.Object arg) {
		// With no known worlds, pressing Login reconnects to the queue server instead of logging
		// in.
		if(GameData.Login.getWorldSize() <= 0) {
			ReLogin();
			return;
		}

		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			// Desktop credentials are stored in config and passed to Device as &-joined key=value
			// pairs, with merchant and device fixed at 0.
			GameData.Config.setUserName(_PCAccount.text);
			GameData.Config.setUserPassword(_PCPassword.text);

			Device.SetUserInfo("merchant=0&device=0&name=" + _PCAccount.text + "&password=" + _PCPassword.text);
		}

		GameData.Login.Login();
	}
	// ----------------------------------------------------------------------
	void Signout(System.Object arg) {
        GameData.Login.Logout();
	}
    // ----------------------------------------------------------------------

    void OpenWorldList(System.Object arg) {
        _ServerList.gameObject.SetActive(true);
	}
	// ----------------------------------------------------------------------
	void Clean() {
		GUISystem.CleanPopup();
	}
	// ----------------------------------------------------------------------
	void initWorldList() {
        // An empty world list falls back to ReLogin. Otherwise the server saved under
        // Config_LastServer is reselected before the labels are refreshed.
        int size = GameData.Login.getWorldSize();
        if (size <= 0)
        {
            ReLogin();
            return;
        }

        GameData.Login.SelectServer(GameData.Config.getString("Config_LastServer"));
        RefreshSelectServer();
    }
    public void RefreshSelectServer()
    {

        // If no world is selected, nothing on screen changes. The Login button is hidden only when
        // an update is needed and cannot be skipped: NeedUpdateVersion true and CanSkipUpdate
        // false gives !(true && true), which is false, so the button is hidden. Saving the name
        // lets the next initWorldList reselect it.
        _WorldServer selectedWorld = GameData.Login.getSelectedWorld();
        if (selectedWorld != null)
        {
            _SelectedWorldName.text = selectedWorld.name;
            _SelectedWorldState.text = selectedWorld.getState();
            _Login.gameObject.SetActive(!(GameData.Login.NeedUpdateVersion && !GameData.Login.CanSkipUpdate));
            GameData.Config.setLastServer(selectedWorld.name);
        }
    }
    // ----------------------------------------------------------------------
    void ReLogin() {
		// Reconnects first, then hides every message box, so a retry starts from a clear screen.
		GameData.Login.ConnectQueueServer(this);
		foreach(GameObject messageObject in _LoginMessageBox)
		{
			messageObject.SetActive(false);
		}
    }
    // ----------------------------------------------------------------------
    void OpenMessageBox(int index) {
		_LoginMessageBox[index].SetActive(true);
		// The box index is bound as the click argument so that onMessageBoxClick knows which box
		// was confirmed.
		UIButton okButton = _LoginMessageBox[index].transform.FindChild("OK").GetComponent<UIButton>();
		okButton.onClick = onMessageBoxClick;
		okButton.onClickArg = index;
    }
    // ----------------------------------------------------------------------
    void onMessageBoxClick(System.Object arg) {
        // The argument is unboxed as int. Index 0 retries, 1 quits, and any other value does
        // nothing.
        switch ((int)arg)
        {
            case 0: ReLogin(); break;
            case 1: MainProcedure.Quit(); break;
        }
	}
	// ----------------------------------------------------------------------
	void CloseMessageBox() {
		foreach(GameObject messageObject in _LoginMessageBox)
		{
			messageObject.SetActive(false);
		}
	}
    // ----------------------------------------------------------------------
    void onConnectQueueServer() {
        // Checks run in a fixed order: connection failure, then maintenance, then version. Both
        // early returns skip the world list and the notice request.
        if (!GameData.Login.IsQueueConnected) 
		{
            OpenMessageBox(0); return;
        }

		if (GameData.Login.IsMaintenance)
		{
			OpenMessageBox(1);
			string maintenance = GameData.Login.getMaintenanceInfo();
			// When the maintenance info is empty, the label keeps whatever text it already had.
			if(maintenance != string.Empty)
				_MaintenanceLabel.text = maintenance;
			return;
		}

		// initWorldList's RefreshSelectServer applies the same forced-update rule again once a
		// world is selected.
		if(GameData.Login.NeedUpdateVersion && !GameData.Login.CanSkipUpdate)
		{
			_Login.gameObject.SetActive(false);
		}
		initWorldList();

        GameData.Login.connectNotice(GameData.Login.mNoticeUrl, this);
	}
	// ----------------------------------------------------------------------

    static bool _IsResDownLoad = false;
    void onConnectNotice() 
    {
        if (!_IsResDownLoad)
        {
            _IsResDownLoad = true;
            ResourceManager.getSingleton().initialize(GameData.Login.mResourceUrl, this);
        }
        else
        {
            Splash(4);
        }
	}
    // ----------------------------------------------------------------------
    void onStreamNodeLoaded() 
    {
        // Example: a stream progress of 0.4 shows state 1 with the slider at 0.4. A stream
        // progress of 1 with a server progress of 0.3 shows state 2 and resets the slider to 0, so
        // the server phase starts empty. With both at 1, state 3 is shown with the slider hidden.
        _ResourceSlider.sliderValue = ResourceManager.getSingleton().getStreamProcess();
        if (_ResourceSlider.sliderValue < 1f)
            Splash(1);
        else if (ResourceManager.getSingleton().getServerProcess() < 1f)
        {
            Splash(2);
            _ResourceSlider.sliderValue = 0f;
        }
        else Splash(3);

    }
    void onServerNodeLoaded()
    {
        // The slider tracks server progress: below 1 stays in state 2, and reaching 1 moves to
        // state 3.
        _ResourceSlider.sliderValue = ResourceManager.getSingleton().getServerProcess();
        if (_ResourceSlider.sliderValue < 1f)
            Splash(2);
        else Splash(3);
    }
    // ----------------------------------------------------------------------
    void onResourceManagerInitialize() {
        Splash(4);
    }
    void Splash(int state)
    {
        // States 0 to 3 each show exactly one of the four labels, and the slider is visible only
        // in states 1 and 2. State 4 hides the whole splash and leaves the labels as they are. Any
        // other value does nothing.
        switch (state)
        {
            case 0: 
                _SplashPro.SetActive(true);
                _SplashStates[0].gameObject.SetActive(true);
                _SplashStates[1].gameObject.SetActive(false);
                _SplashStates[2].gameObject.SetActive(false);
                _SplashStates[3].gameObject.SetActive(false);
                _ResourceSlider.gameObject.SetActive(false);
                break;
            case 1:
                _SplashPro.SetActive(true);
                _SplashStates[0].gameObject.SetActive(false);
                _SplashStates[1].gameObject.SetActive(true);
                _SplashStates[2].gameObject.SetActive(false);
                _SplashStates[3].gameObject.SetActive(false);
                _ResourceSlider.gameObject.SetActive(true);
                break;
            case 2:
                _SplashPro.SetActive(true);
                _SplashStates[0].gameObject.SetActive(false);
                _SplashStates[1].gameObject.SetActive(false);
                _SplashStates[2].gameObject.SetActive(true);
                _SplashStates[3].gameObject.SetActive(false);
                _ResourceSlider.gameObject.SetActive(true);
                break;
            case 3:
                _SplashPro.SetActive(true);
                _SplashStates[0].gameObject.SetActive(false);
                _SplashStates[1].gameObject.SetActive(false);
                _SplashStates[2].gameObject.SetActive(false);
                _SplashStates[3].gameObject.SetActive(true);
                _ResourceSlider.gameObject.SetActive(false);
                break;
            case 4:
                _SplashPro.SetActive(false);
                break;
        }
    }
	public void Quit() {
		// Both buttons are rebound on each call, OK with argument 0 and Cancel with argument 1,
		// and both route to onQuit.
		_QuitPanel.SetActive(true);
		_QuitOK.onClick							= onQuit;
		_QuitOK.onClickArg						= 0;
		_QuitCancel.onClick						= onQuit;
		_QuitCancel.onClickArg					= 1;
	}
	void onQuit(System.Object arg) {
		// Argument 0 quits the application; the panel is hidden in either case.
		if((int)arg == 0) {
			Application.Quit();
		}
		_QuitPanel.SetActive(false);
	}
}
