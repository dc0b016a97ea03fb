/*
 * Unity entry component that stores itself as a static instance, starts the main procedure,
 * forwards per-frame ticks and focus changes to it, and receives string messages from page script
 * for login, anti-addiction status, quitting and entering login.
 */
using System;
using UnityEngine;

/// <summary>
/// Unity主Behaviour
/// </summary>
//-----------------------------------------------------------------
// MainBehaviour 
//-----------------------------------------------------------------
public class MainBehaviour : MonoBehaviour
{
    //-------------------------------------------------------------
    public MainBehaviour()
    {   
    }
    
    public static MainBehaviour mainBehaviour = null;
    
    void Awake()
    {
        // This is set in Awake, so other code can reach this instance once Unity has loaded it,
        // before its Start runs.
        mainBehaviour = this;
    }
    
    void Start()
    {
        // 初始化，会初始化整个程序
        MainProcedure.getSingleton();
    }
    
    void Update()
    {
        MainProcedure.onTick();
    }
    
    void OnApplicationFocus()
    {
        MainProcedure.onApplicationFocus();
    }
    
    // Javascript调用的Login
    void onLoginCallBack(String msg)
    {
        Logger.LogInfo("onLoginCallBack[" + msg + "]");
        GameData.Login.onLogin(msg);
    }
    
    // 防沉迷状态
    void onAddictionQueryCallBack(String msg)
    {
        // The message must be an integer string, because int.Parse throws on anything else.
        GameData.Addiction.SendAddictionStatus(int.Parse(msg));
    }
    // 退出游戏
    void onQuitGame(String msg)
    {
        NetWork.onQuitWorld();
        Application.Quit();
    }
    
    // 到达登录窗口
    void onEnterLogin(String msg)
    {
        MainProcedure.EnterLogin();
    }
}
