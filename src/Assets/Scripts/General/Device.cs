/*
 * Exposes device and platform services through static methods on Device, including vibration,
 * Wi-Fi, sign-in, payment, version and server info, and notifications. Each static call lazily
 * creates one platform object, AndroidDevice on Android and DefaultDevice elsewhere, runs its
 * initialize once, and forwards to the matching protected override. AndroidDevice sends each call
 * by method name to the current Android activity through Unity's Java bridge. DefaultDevice
 * answers locally with fixed or stored values, so the game runs without native code.
 */
using UnityEngine;

public class AndroidDevice : Device
{
	/// <summary>
	/// Handle to the Java UnityPlayer class, used in initialize to fetch the current activity.
	/// </summary>
	private AndroidJavaClass _JavaClass;

	/// <summary>
	/// The current Android activity, which receives every call below by name. If it is null, each
	/// call does nothing or returns its default.
	/// </summary>
	private AndroidJavaObject _JavaObject;

	public AndroidDevice()
	{
	}

	protected override void initialize()
	{
		// The activity is looked up once here, and all later calls keep using that same object.
		this._JavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (this._JavaClass == null)
		{
			return;
		}
		this._JavaObject = this._JavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		if (this._JavaObject == null)
		{
			return;
		}
	}

	protected override void _Shake(long shake)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("Shake", new object[]
			{
				shake
			});
		}
	}

	protected override void _StopShake()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("StopShake", new object[0]);
		}
	}

	protected override bool _CheckWifiEnabled()
	{
		// Reports false when the activity is unavailable, whereas DefaultDevice always reports
		// true.
		return this._JavaObject != null && this._JavaObject.Call<bool>("CheckWifiEnabled", new object[0]);
	}

	protected override void _ToggleWifi(bool toggle)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("ToggleWifi", new object[]
			{
				toggle
			});
		}
	}

	protected override void _Signin()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("Signin", new object[0]);
		}
	}

	protected override void _Signout()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("Signout", new object[0]);
		}
	}

	protected override string _GetVersion()
	{
		if (this._JavaObject != null)
		{
			return this._JavaObject.Call<string>("GetVersion", new object[0]);
		}
		// Empty string when there is no activity. GetServerUrl and GetUserInfo fall back the same
		// way.
		return string.Empty;
	}

	protected override void _UpdateVersion(string url, string version, bool go)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("UpdateVersion", new object[]
			{
				url,
				version,
				go
			});
		}
	}

	protected override string _GetServerUrl()
	{
		if (this._JavaObject != null)
		{
			return this._JavaObject.Call<string>("GetServerUrl", new object[0]);
		}
		return string.Empty;
	}

	protected override string _GetUserInfo()
	{
		if (this._JavaObject != null)
		{
			return this._JavaObject.Call<string>("GetUserInfo", new object[0]);
		}
		return string.Empty;
	}

	protected override void _StartPay(string param)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("StartPay", new object[]
			{
				param
			});
		}
	}

	protected override void _GameCenter()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("GameCenter", new object[0]);
		}
	}

	protected override void _QuitGame()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("QuitGame", new object[0]);
		}
	}

	protected override void _AddictionQuery(string param)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("AddictionQuery", new object[]
			{
				param
			});
		}
	}

	protected override void _RealNameRegister()
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("RealNameRegister", new object[0]);
		}
	}

	protected override void _PushNotification(bool toggle, string info)
	{
		if (this._JavaObject != null)
		{
			this._JavaObject.Call("PushNotification", new object[]
			{
				toggle,
				info
			});
		}
	}
}

/// <summary>
/// Implementation for platforms other than Android. Most actions do nothing, and queries return
/// local values.
/// </summary>
public class DefaultDevice : Device
{
	public DefaultDevice()
	{
	}

	protected override void initialize()
	{
	}

	protected override void _Shake(long shake)
	{
	}

	protected override void _StopShake()
	{
	}

	protected override bool _CheckWifiEnabled()
	{
		return true;
	}

	protected override void _ToggleWifi(bool toggle)
	{
	}

	protected override void _Signin()
	{
		// Completes sign-in at once by reporting success to GameData.Login.onLogin, with no
		// external account step.
		GameData.Login.onLogin("true");
	}

	protected override void _Signout()
	{
	}

	protected override string _GetServerUrl()
	{
		// Returns the shared static value, so SetServerUrl changes what this reports.
		return Device.server_url;
	}

	protected override string _GetVersion()
	{
		return "2.0.0.0";
	}

	protected override void _UpdateVersion(string url, string version, bool go)
	{
	}

	protected override string _GetUserInfo()
	{
		// Returns the stored value, so whatever SetUserInfo stored is what GetUserInfo returns
		// here.
		return Device.user_info;
	}

	protected override void _StartPay(string param)
	{
	}

	protected override void _GameCenter()
	{
	}

	protected override void _QuitGame()
	{
	}

	protected override void _AddictionQuery(string param)
	{
	}

	protected override void _RealNameRegister()
	{
	}

	protected override void _PushNotification(bool toggle, string info)
	{
	}
}

public abstract class Device
{
	/// <summary>
	/// Created on first use by getSingleton and not replaced afterwards.
	/// </summary>
	private static Device singleton;

	/// <summary>
	/// Last user info read or set. On platforms other than Android, this is the value GetUserInfo
	/// returns.
	/// </summary>
	protected static string user_info = string.Empty;

	/// <summary>
	/// Address reported by DefaultDevice until SetServerUrl replaces it. AndroidDevice asks Java
	/// instead and does not read it.
	/// </summary>
	protected static string server_url = "http://10.2.9.166:30001/info?merchant=0";

	protected abstract void initialize();

	protected abstract void _Shake(long shake);

	protected abstract void _StopShake();

	protected abstract bool _CheckWifiEnabled();

	protected abstract void _ToggleWifi(bool toggle);

	protected abstract string _GetUserInfo();

	protected abstract string _GetServerUrl();

	protected abstract string _GetVersion();

	protected abstract void _UpdateVersion(string url, string version, bool go);

	protected abstract void _Signin();

	protected abstract void _Signout();

	protected abstract void _StartPay(string param);

	protected abstract void _GameCenter();

	protected abstract void _QuitGame();

	protected abstract void _AddictionQuery(string param);

	protected abstract void _RealNameRegister();

	protected abstract void _PushNotification(bool toggle, string info);

	/// <summary>
	/// Chooses the implementation from Application.platform on the first call only. initialize runs
	/// once, right after construction.
	/// </summary>
	private static Device getSingleton()
	{
		if (Device.singleton == null)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Device.singleton = new AndroidDevice();
			}
			else
			{
				Device.singleton = new DefaultDevice();
			}
			Device.singleton.initialize();
		}
		return Device.singleton;
	}

	public static void Shake(long shake)
	{
		Device.getSingleton()._Shake(shake);
	}

	public static void StopShake()
	{
		Device.getSingleton()._StopShake();
	}

	public static bool CheckWifiEnabled()
	{
		return Device.getSingleton()._CheckWifiEnabled();
	}

	public static void ToggleWifi(bool toggle)
	{
		Device.getSingleton()._ToggleWifi(toggle);
	}

	public static string GetUserInfo()
	{
		// Caches the result in user_info, so on Android the latest value from Java is kept in the
		// shared field.
		Device.user_info = Device.getSingleton()._GetUserInfo();
		return Device.user_info;
	}

	public static string GetServerUrl()
	{
		return Device.getSingleton()._GetServerUrl();
	}

	public static string GetVersion()
	{
		return Device.getSingleton()._GetVersion();
	}

	public static void UpdateVersion(string url, string version, bool go)
	{
		Device.getSingleton()._UpdateVersion(url, version, go);
	}

	public static void Signin()
	{
		Device.getSingleton()._Signin();
	}

	public static void Signout()
	{
		Device.getSingleton()._Signout();
	}

	public static void StartPay(string param)
	{
		Device.getSingleton()._StartPay(param);
	}

	public static void GameCenter()
	{
		Device.getSingleton()._GameCenter();
	}

	public static void QuitGame()
	{
		Device.getSingleton()._QuitGame();
	}

	public static void AddictionQuery(string param)
	{
		Device.getSingleton()._AddictionQuery(param);
	}

	public static void RealNameRegister()
	{
		Device.getSingleton()._RealNameRegister();
	}

	public static void PushNotification(bool toggle, string info)
	{
		Device.getSingleton()._PushNotification(toggle, info);
	}

	/// <summary>
	/// Only changes the stored value. On Android the next GetUserInfo overwrites it with the value
	/// from Java.
	/// </summary>
	public static void SetUserInfo(string userInfo)
	{
		Device.user_info = userInfo;
	}

	/// <summary>
	/// Only DefaultDevice reports this value.
	/// </summary>
	public static void SetServerUrl(string s_url)
	{
		Device.server_url = s_url;
	}
}
