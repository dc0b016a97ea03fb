/*
 * Central static hub: one shared instance of each game data subsystem is created when the class is
 * first used and reached as GameData.X from anywhere. It also holds lookup tables for quality
 * colors and icons. Its helpers, used across screens, cover ban-word checks and masking against
 * the BanWord table, zero-padded time strings, a per-tick forward to the task and addiction
 * subsystems, and resource icon names by type. SceneSkip records where to jump and opens that UI
 * layer.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GameData{
    /// <summary>
    /// Indexed by quality 0 to 6, each entry a color tag in [rrggbb] form; QualityIcon and
    /// QualityColor follow the same index order.
    /// </summary>
    static public string[] ItemQuality = { "[ffffff]", "[02fe19]", "[03fdf4]", "[d206f7]", "[feef00]", "[fe7201]", "[ff0000]" };
    static public string[] QualityIcon = { "UI_ICON_daojubeiban01", "UI_ICON_daojubeiban02", "UI_ICON_daojubeiban03", "UI_ICON_daojubeiban04", "UI_ICON_daojubeiban05",
                              "UI_ICON_daojubeiban06", "UI_ICON_daojubeiban07" };
    /// <summary>
    /// Ten head icon sprite names, chosen by index.
    /// </summary>
    static public string[] HeadIcon = {"UI_ICON_juntuan_han", "UI_ICON_juntuan_huai", "UI_ICON_juntuan_zheng", "UI_ICON_jutuan_chu", "UI_ICON_jutuan_han", "UI_ICON_jutuan_qi",  
                                        "UI_ICON_jutuan_qin", "UI_ICON_jutuan_wei", "UI_ICON_jutuan_yan", "UI_ICON_jutuan_zhao"};
    static public UnityEngine.Color32[] QualityColor = { new Color32(255, 255, 255, 255), new Color32(2, 254, 25, 255), 
                                            new Color32(3, 253, 244, 255), new Color32(233, 10, 241, 255), new Color32(254, 239, 0, 255),
                                            new Color32(254, 114, 1, 255), new Color32(255, 0, 0, 255)};

    //----------------------------Game Data Instance---------------
    public static GDNotification Notification = new GDNotification();
    /// <summary>
    /// Static field initializers run in textual order on first access to GameData, so a subsystem
    /// constructor that reads a GameData field declared further down sees null.
    /// </summary>
    public static GDConfig Config = new GDConfig();	
	public static GDUserCFG	UserCFG	 = new GDUserCFG();
	public static GDLogin Login = new GDLogin();
	public static GDLoading Loading = new GDLoading();
	public static GDBag	Bag	 = new GDBag();
	public static GDUnit Unit = new GDUnit();
	public static GDTactic Tactic = new GDTactic();
	public static GDTrain Train = new GDTrain();
	public static GDInvade Invade = new GDInvade();
	public static GDCopy Copy = new GDCopy();
	public static GDCity City = new GDCity();
	public static GDUserInfo UserInfo = new GDUserInfo();
    public static GDMission Mission = new GDMission();
	public static GDBarrack Barrack = new GDBarrack();	
	public static GDMessage Message = new GDMessage();
	public static GDToolTip Tooltip = new GDToolTip();
	public static GDWarriorSoul WarriorSoul = new GDWarriorSoul();
	public static GDMail Mail = new GDMail();
	public static GDResource Resource = new GDResource();
	public static GDWarriorSkill WarriorSkill = new GDWarriorSkill();
	public static GDRank Rank = new GDRank();	
	public static GDNewEvent NewEvent = new GDNewEvent();
	public static GDFriend Friend = new GDFriend();
	public static GDGacha Gacha = new GDGacha();
	public static GDGUISwitch GUISwitch = new GDGUISwitch();
	public static GDWanted Wanted = new GDWanted();
	public static GDNotice Notice = new GDNotice();
	public static GDLoadingControl LoadingControl = new GDLoadingControl();
	public static GDTask Task = new GDTask(); 	
	public static GDActCode ActCode = new GDActCode();
    public static GDLucky Lucky = new GDLucky();
    public static GDEvent Event = new GDEvent();
    public static GDRecharge Recharge = new GDRecharge();    
    public static GDSysNotice SysNotice = new GDSysNotice();
    public static GDAddiction Addiction = new GDAddiction();
    public static GDPersonalInfo PersonalInfo = new GDPersonalInfo();
    public static GDMall Mall = new GDMall();
    public static GDChat Chat = new GDChat();
    public static GDBonus Bonus = new GDBonus();
    public static GDDefend Defend = new GDDefend();
    public static GDLeague League = new GDLeague();    

	//----------------------------------------------------------------------------------
	// 对数据合法性进行验证
    public static string ProcessBanWord(string str)
    {
        // The first column of every row is a banned word, and each one found has all its
        // occurrences replaced by the same number of asterisks, e.g. "abcd" with "bc" becomes
        // "a**d". Later words are matched against the already masked text.
        DBCItem dbc = DBCManager.getDBC("BanWord");
        for (int i = 0; i < dbc.getRecordCount(); i++)
        {
            string banWord = dbc.getValue(0, i).strVal();
            int iCheck = str.IndexOf(banWord);
            if (iCheck != -1)
            {
                string sCensor = string.Empty;
                for (int k = 0; k < banWord.Length; k++)
                {
                    sCensor = sCensor + "*";
                }
                
                str = str.Replace(banWord, sCensor);
            }
        }
        return str;
    }

    /// <summary>
    /// Returns false at the first banned word found and true only if no row matches; the text
    /// itself is left unchanged.
    /// </summary>
    public static bool CheckBanWord(string str)
    {
        DBCItem dbc = DBCManager.getDBC("BanWord");
        for (int i = 0; i < dbc.getRecordCount(); i++)
        {
            string banWord = dbc.getValue(0, i).strVal();
            int iCheck = str.IndexOf(banWord);
            if (iCheck != -1)
            {        
                return false;
            }
        }
        return true;
    }

    #region String
    /// <summary>
    /// Builds MM/dd/HH:mm with each part padded to two digits, e.g. month 3, day 5, 9:07 gives
    /// "03/05/09:07"; hours run 0 to 23 as given by DateTime.Hour.
    /// </summary>
    public static string GetTimeString(DateTime datetime)
    {
        string strTime = string.Empty;
        if (datetime.Month < 10)
        {
            strTime = strTime + "0" + datetime.Month.ToString();
        }
        else
        {
            strTime = strTime + datetime.Month.ToString();
        }
        strTime = strTime + "/";

        if (datetime.Day < 10)
        {
            strTime = strTime + "0" + datetime.Day.ToString();
        }
        else
        {
            strTime = strTime + datetime.Day.ToString();
        }
        strTime = strTime + "/";

        if (datetime.Hour < 10)
        {
            strTime = strTime + "0" + datetime.Hour.ToString();
        }
        else
        {
            strTime = strTime + datetime.Hour.ToString();
        }

        strTime = strTime + ":";

        if (datetime.Minute < 10)
        {
            strTime = strTime + "0" + datetime.Minute.ToString();
        }
        else
        {
            strTime = strTime + datetime.Minute.ToString();
        }

        return strTime;
    }
    /// <summary>
    /// Same padding for hours and minutes only, e.g. 9:07 gives "09:07".
    /// </summary>
    public static string GetHourString(DateTime datetime)
    {
        string strTime = string.Empty;
        if (datetime.Hour < 10)
        {
            strTime = strTime + "0" + datetime.Hour.ToString();
        }
        else
        {
            strTime = strTime + datetime.Hour.ToString();
        }
        strTime = strTime + ":";

        if (datetime.Minute < 10)
        {
            strTime = strTime + "0" + datetime.Minute.ToString();
        }
        else
        {
            strTime = strTime + datetime.Minute.ToString();
        }

        return strTime;
    }
    /// <summary>
    /// Minutes and seconds, e.g. minute 7, second 30 gives "07:30"; the hour is dropped.
    /// </summary>
    public static string GetMinuteString(DateTime datetime)
    {
        string strTime = string.Empty;
        if (datetime.Minute < 10)
        {
            strTime = strTime + "0" + datetime.Minute.ToString();
        }
        else
        {
            strTime = strTime + datetime.Minute.ToString();
        }
        strTime = strTime + ":";

        if (datetime.Second < 10)
        {
            strTime = strTime + "0" + datetime.Second.ToString();
        }
        else
        {
            strTime = strTime + datetime.Second.ToString();
        }

        return strTime;
    }
    #endregion

    #region tick
    /// <summary>
    /// Passes the tick to Task and then to Addiction; the null checks skip any that is unset.
    /// </summary>
    public static void onTick()
    {
        if (Task != null)
        {
            Task.onTick();
        }
        if (Addiction != null)
        {
            Addiction.onTick();
        }
    }
    #endregion

    #region ResourceIcon
    
    //如果增加资源类型需要注意 ComResource中获取资源数值的方式
    //如果增加资源类型需要在ArmData.XML配置资源消耗[为配置的需要在ToolTip中处理图片]
    public static string GetResourceIcon(int resType)
    {
        //0 元宝
        //1 金币
        //2 生命
        //3 经验
        //4 友情点
        //5 体力

        //6 将领
        //7 魂值

        //8 军功
        switch(resType)
        {
            // Each type code maps to one sprite name; any code outside 0 to 8 falls through to the
            // empty string at the end, which callers get instead of an error.
            case 0:
                {
                    return "UI_juwai_yuanbao";
                }
            case 1:
                {
                    return "UI_shangcheng_jinqian";
                }
            case 2:
                {
                    //运营最终修改 该位置显示为鱼
                    return "UI_juwai_yu";
                }
            case 3:
                {
                    return "UI_ICON_Exp";
                }
            case 4:
                {
                    return "UI_juwai_youqing";
                }
            case 5:
                {
                    return "UI_ICON_tili";
                }
            case 6:
                {
                    return "UI_ICON_jiangling";
                }
            case 7:
                {
                    return "UI_ICON_hunzhi";
                }
            case 8:
                {
                    return "UI_ICON_gongxun";
                }
        }   
        
        return string.Empty;
    }

    /// <summary>
    /// Town resource codes 0 to 3 form a separate set from GetResourceIcon, so the same number
    /// picks a different sprite here; other codes give an empty string.
    /// </summary>
    public static string GetTownResourceIcon(int resType)
    {
        switch (resType)
        {
            case 0:
                {
                    return "UI_LG_ziyuan_liangshi";
                }
            case 1:
                {
                    return "UI_LG_ziyuan_mutou";
                }
            case 2:
                {
                    return "UI_LG_ziyuan_shitou";
                }
            case 3:
                {
                    return "UI_LG_ziyuan_tie";
                }
        }
        return string.Empty;

    }
    #endregion

    //------------------------------------------------------------------------------------
    // 场景跳转
    public class SceneSkip
    {
        /// <summary>
        /// Static jump state shared by every caller, so only one pending jump exists at a time;
        /// within this class SceneArray and interfaceID are only reset.
        /// </summary>
        public static List<int> SceneArray = new List<int>();
        public static System.Object SkipParam = null;
        public static string skipName = string.Empty;
        public static int interfaceID = -1;

        public static void clear()
        {            
            SceneArray.Clear();
            SkipParam = null;
            skipName = string.Empty;
            interfaceID = -1;
        }

        /// <summary>
        /// Clears any previous jump first, so an old SceneArray, param or interfaceID never carries
        /// into the new one; a null arg leaves SkipParam null.
        /// </summary>
        public static void Skip(string name, object arg)
        {
            clear();

            skipName = name;
            if (arg != null)
            {
                SkipParam = arg;
            }
           
            // When the named layer is already the current one, GUI_SKIP_ENTERINTERFACE is pushed
            // instead of calling GUISystem.Open again.
            if(GUISystem.getCurrentLayer() != null && skipName == GUISystem.getCurrentLayer().LayerName)
            {
                EventSystem.PushEvent("GUI_SKIP_ENTERINTERFACE");
            }
            else
            {
                GUISystem.Open(name);
            }
        }
    }
}
