/// <summary>
/// Holds the game's persisted settings under the "Game" config name, registering a default for
/// every key it uses. Initialize and reset both refill the defaults and push the stored UI volume
/// to button sounds. reset also rewrites the notification flag as hidden when it is stored as 0.
/// Setters write through set. The UI volume setter also updates a cached copy and UIButtonSound,
/// and the music setter raises MusicVolumeChange so listeners can react.
/// </summary>
public class GDConfig : ConfigFile
{
    public GDConfig()
    {
        create( "Game" );
    }

    public override void Initialize()
    {
        fillDefault();

        _UIVolume = getFloat( "Config_UIVolume" );
        // Writes back the value just read and applies it to UIButtonSound.volume.
        setUIVolume( _UIVolume );
    }

    public override void reset()
    {
        fillDefault();

        _UIVolume = getFloat( "Config_UIVolume" );
        setUIVolume( _UIVolume );

        if (getInt( "Config_Notification" ) == 0)
        {
            hideNotification();
        }
    }

    private void fillDefault()
    {
		setDefault( "Config_UserName"              , string.Empty      );
		setDefault( "Config_UserPassword"          , string.Empty      );
		setDefault( "Config_SoundVolume"           , "0.5"             );
		setDefault( "Config_UIVolume"              , "0.5"             );
		setDefault( "Config_MusicVolume"           , "1"               );
		setDefault( "Config_Camera_KeepPress"      , "2"               );
		setDefault( "Config_Camera_DirSpeed"       , "0.004"           );
		setDefault( "Config_Camera_PitchSpeed"     , "0.0009"          );
		setDefault( "Config_Camera_ScaleSpeed"     , "0.003"           );
		setDefault( "Config_Camera_DragTolerance"  , "2500"            );
		setDefault( "Config_Camera_StationaryTolerance", "7000"        );
		setDefault( "Config_Camera_MaxStationaryDelta", "0.2"          );
		setDefault( "Config_Notification"          , "1"               );
		setDefault( "Config_ShowDebug"             , "0"               );
        setDefault( "Config_LogEnable"             , "0"               );
		setDefault( "Config_UseServerUrl"          , "0"               );
		setDefault( "Config_ServerUrl"             , string.Empty      );
		setDefault( "Config_Quality"               , "0"               );
		setDefault( "Config_NoticeMd5"             , string.Empty      );
		setDefault( "Config_NoticeEnable"          , "1"               );
		setDefault( "Config_LastServer"            , "0"               );
    }
    
    public void showNotification()
    {
        set( "Config_Notification", 1 );
    }

    public void hideNotification()
    {
        set( "Config_Notification", 0 );
    }

    public void setSoundVolume( float volume )
    {
        set( "Config_SoundVolume", volume );
    }

    public void setUIVolume( float volume )
    {
        set( "Config_UIVolume", volume );
        // Cached so getUIVolume returns without reading the config.
        _UIVolume = volume;

        UIButtonSound.volume = volume;
    }

    public float getUIVolume()
    {
        return _UIVolume;
    }

    public float getBGMVolume()
    {
        return getFloat( "Config_MusicVolume" );
    }

    public void setMusicVolume( float volume )
    {
        set( "Config_MusicVolume", volume );
        EventSystem.PushEvent("MusicVolumeChange");
    }

    public void setUserName( string value )
    {
        set( "Config_UserName", value );
    }

    public void setUserPassword( string value )
    {
        set( "Config_UserPassword", value );
    }

    public void setNoticeMd5( string md5 )
    {
        set( "Config_NoticeMd5", md5 );
    }

    public void setNoticeEnable( int enable )
    {
        set( "Config_NoticeEnable", enable );
    }

    public void setLastServer( string lastSer )
    {
        set( "Config_LastServer", lastSer );
    }

    /// <summary>
    /// Holds 1 only until Initialize replaces it with the stored value, whose default is 0.5.
    /// </summary>
    private float _UIVolume = 1f;
}
