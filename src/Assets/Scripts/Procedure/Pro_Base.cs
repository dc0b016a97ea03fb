/*
 * Gives scene procedure components a shared base that forwards Unity's lifecycle messages to
 * abstract hooks. Each forward is wrapped in try/catch, so an exception is logged with the
 * object's name and stack trace instead of leaving the Unity callback.
 */
using UnityEngine;

// ========================================================================
public abstract class Pro_Base : MonoBehaviour {
	// ----------------------------------------------------------------------
	public abstract void onCreate();
	public abstract void onEnable();
	public abstract void onTick();
	public abstract void onDisable();
	public abstract void onDestory();
	// ----------------------------------------------------------------------
	public virtual void onAwake(){}
	// ----------------------------------------------------------------------
	void Awake() {
        // onAwake is optional, unlike the abstract hooks, and defaults to doing nothing.
        try
        {
            onAwake();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Start [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	void Start() {
        try
        {
            // Generator.GenerateMain runs before every onCreate. If it throws, onCreate is skipped
            // and only the error is logged.
            Generator.GenerateMain();
            onCreate();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Start [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	void OnEnable() {
        try
        {
            onEnable();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Enable [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	void OnDisable() {
        try
        {
            onDisable();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Disable [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	void Update() {
        try
        {
            onTick();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Update [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	void OnDestroy() {
        try
        {
            onDestory();
        }
        catch (System.Exception e)
        {
            string errorText = "Pro Destroy [" + gameObject.name + "]!\n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(errorText);
        }
	}
	// ----------------------------------------------------------------------
	public void GoToMain(System.Object arg) {
		// The argument is ignored, and the call always goes back to the main screen.
		MainProcedure.EnterMain();
	}
}
