/*
 * Static logging front end over Unity's Debug log, with one shared, lazily created Logger that
 * holds the current level. Each Log method prints only if the level passes that method's check. On
 * iPhone and Android, info, warning and error text goes to Console.Log instead of Debug, and
 * warnings and errors are wrapped in bracketed tags.
 */
using UnityEngine;

using System;

public class Logger
{
    /// <summary>
    /// Each Log method passes when the level equals its exact value (6–10) or is numerically below
    /// its _ABOVE value (1–5). For example, with WARNING_ABOVE (3), LogError and LogFatalError
    /// print, while LogDebug, LogInfo and LogWarning do not. ALL (0) passes every check.
    /// </summary>
    public enum LogLevel
    {
        ALL = 0,

        DEBUG_ABOVE = 1,
        INFO_ABOVE = 2,
        WARNING_ABOVE = 3,
        ERROR_ABOVE = 4,
        FATALERROR_ABOVE = 5,

        DEBUG = 6,
        INFO = 7,
        WARNING = 8,
        ERROR = 9,
        FATALERROR = 10,
    }

    private static Logger singleton = null;
    /// <summary>
    /// Starts at ALL, the enum's zero value, so everything prints until SetLogLevel is called.
    /// </summary>
    private LogLevel level;

    private static Logger getInstance()
    {
        if (singleton == null)
        {
            singleton = new Logger();
        }
        return singleton;
    }

    private Logger()
    {
    }


    public static void SetLogLevel(LogLevel level)
    {

        getInstance().level = level;
    }



    public static void LogDebug(object content)
    {
        Logger logger = getInstance();
        // Passes only for DEBUG or ALL, since ALL is the only value below DEBUG_ABOVE.
        if (logger.level == LogLevel.DEBUG || logger.level.CompareTo(LogLevel.DEBUG_ABOVE) < 0)
        {
            Debug.Log(content);
        }
    }

    public static void LogInfo(object content)
    {
        Logger logger = getInstance();

        if (logger.level == LogLevel.INFO || logger.level.CompareTo(LogLevel.INFO_ABOVE) < 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                Console.Log(content.ToString());
            }
            else
            {
                Debug.Log(content);
            }
        }
    }

    public static void LogWarning(object content)
    {
        Logger logger = getInstance();
        if (logger.level == LogLevel.WARNING || logger.level.CompareTo(LogLevel.WARNING_ABOVE) < 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                Console.Log("[ffff00]" + content.ToString() + "[-]");
            }
            else
            {
                Debug.LogWarning(content);
            }
        }
    }

    public static void LogError(object content)
    {
        Logger logger = getInstance();
        if (logger.level == LogLevel.ERROR || logger.level.CompareTo(LogLevel.ERROR_ABOVE) < 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                Console.Log("[ff0000]" + content.ToString() + "[-]");
            }
            else
            {
                Debug.LogError(content);
            }
        }
    }

    public static void LogFatalError(object content)
    {
        Logger logger = getInstance();
        if (logger.level == LogLevel.FATALERROR || logger.level.CompareTo(LogLevel.FATALERROR_ABOVE) < 0)
        {
            Debug.LogError(content);
        }
    }

}
