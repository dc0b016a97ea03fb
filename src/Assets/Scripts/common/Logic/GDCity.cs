/// <summary>
/// Models the player's copy cities. Each CopyCity wraps one City table row and looks up three Copy
/// table rows (normal, hard, hardest), then answers display, resource and reward queries from those
/// rows. GDCity builds one CopyCity per City row in Initialize, keyed by the row's tid, and keeps a
/// second table for another player's cities. Server replies are decoded field by field into the
/// matching CopyCity through unpack, so the read order must match the sender's. Timing methods
/// compare the unpacked harvest and loss times with the server clock.
/// </summary>
public class CopyCity
{
    public const int STATE_DEFAULT      = 0;
    public const int STATE_WAR          = 1;    // 正在攻打中.
    public const int STATE_CAPTURE      = 2;
    public const int STATE_LOSE         = 3;    // 被别人打劫.
    public const int STATE_LOSE_BACK    = 4;

    public int cityID;
	public DBCRecord cityInfo;    

    public int cityState;       //城市状态
    public int cityStep;        //城市完成度 0~2
    public int cityAtkerUID;    //打劫者UID
    public string cityAtkerName;
    public int cityAtkerIcon;

    /// <summary>
    /// Shared by every instance; the first constructor call loads it and later calls reuse it.
    /// </summary>
    public static DBCItem CopyDBC = null; 

    /// <summary>
    /// Indexed by difficulty: 0 normal, 1 hard, 2 hardest. The difficulty getters treat a null slot
    /// as missing and return -1 or null.
    /// </summary>
    public DBCRecord[] cityCopys = new DBCRecord[3];
    public int[] challenges = new int[3];	                        //该段位被挑战的次数
    public System.DateTime tmharvest = System.DateTime.Now;        //收获时间
    public System.DateTime tmlost = System.DateTime.Now;            //状态改变为被攻占的时间
    /// <summary>
    /// Starts at the row's ransom value, the same column getRansomCost reads; getRemainLostTime
    /// counts down from it.
    /// </summary>
    public int cityTotalRemainLostTime; 

    public CopyCity( int id, DBCRecord rec )
    {
        if (CopyDBC == null)
        {
            CopyDBC = DBCManager.getDBC("Copy");
        }

        cityID   = id;
		cityInfo = rec;

		cityState = STATE_DEFAULT;
        cityStep = 0;

        challenges[0] = 0;
        // The City row's normal, hard and hardest columns hold Copy ids; each is passed as a
        // string to look up the Copy row by its id column.
        cityCopys[0] = CopyDBC.getRecord( "id" , cityInfo.get( "normal" ).intVal().ToString() );

        challenges[1] = 0;
		cityCopys[1] = CopyDBC.getRecord( "id" , cityInfo.get( "hard" ).intVal().ToString() );

        challenges[2] = 0;
        cityCopys[2] = CopyDBC.getRecord( "id" , cityInfo.get( "hardest" ).intVal().ToString() );
        cityTotalRemainLostTime = cityInfo.get("ransom").intVal();
    }

    public string GetDesc()
    {
        if (null == cityInfo)
            return string.Empty;

		return Dic.get(cityInfo.get("dic_desc").strVal());
    }    

    public string GetName()
    {
        if (null == cityInfo)
            return string.Empty;

        return Dic.get(cityInfo.get("dic_name").strVal());
    }

    public string GetRecommendatoryLevel()
    {
        if (null == cityInfo)
            return string.Empty;

		return cityInfo.get("rec_level").strVal();
    }

    public string GetIcon()
    {
        if (null == cityInfo)
            return string.Empty;

        // icon1 marks a default city that cannot be fought yet, icon3 a lost city, and icon2 every
        // other known state; an unknown state gives an empty string.
        switch (cityState)
        {
            case STATE_DEFAULT:
                if (CanBattle())
                {
                    return cityInfo.get("icon2").strVal();
                }

                return cityInfo.get("icon1").strVal();

            case STATE_WAR:
                return cityInfo.get("icon2").strVal();

            case STATE_CAPTURE:
                return cityInfo.get("icon2").strVal();

            case STATE_LOSE:
                return cityInfo.get("icon3").strVal();

            case STATE_LOSE_BACK:
                return cityInfo.get("icon2").strVal();

            default:
                return string.Empty;
        }
    }

    public int GetLevelNeed()
    {
        if (cityInfo == null)
            return -1;

        return cityInfo.get("need_level").intVal();
    }

    public string GetIconSelected()
    {
        if (cityInfo == null)
            return string.Empty;

        return cityInfo.get("selected").strVal();
    }

    public string GetCityImage()
    {
        if (null == cityInfo)
            return string.Empty;

        return cityInfo.get("cti").strVal();
    }

    public bool CanBattle()
    {
        if (null == cityInfo)
            return false;

        // -1 means no prerequisite city, so the city is open whatever its state.
        int iPrevCityID = cityInfo.get("need_city").intVal();
        if (iPrevCityID == -1)
            return true;


        CopyCity prevCity = GameData.City.getByID(iPrevCityID);
        // A city that has left the default state stays open. A default city needs the player level
        // to reach need_level and the prerequisite city to be captured or won back. For example,
        // with need_level 10, player level 12 and the previous city in STATE_CAPTURE it is open;
        // at level 9 it is not.
        if (cityState != STATE_DEFAULT 
            || (cityInfo.get("need_level").intVal() <= GameData.UserInfo.getInt(GDUserInfo.IDX_level)
            && (prevCity.cityState == STATE_CAPTURE || prevCity.cityState == STATE_LOSE_BACK))
            )
            return true;
        
        return false;
    }

    //获取资源上限
    public int GetResourceGainMax()
    {
        if (null == cityInfo)
        {
            return 0;
        }

        return cityInfo.get("lmt").intVal();
    }

    public float GetResourceMaxGainTime()
    {
        if (cityInfo == null || cityInfo.get("rtype").intVal() == 0)
        {                                    
            return 0;
        }

        // speed is per hour, so dividing by 3600 gives a per-second rate, and lmt over that rate
        // gives seconds to fill. For example, lmt 1200 and speed 600 give 1200 / (600 / 3600) =
        // 7200 seconds.
        return cityInfo.get("lmt").floatVal() / (cityInfo.get("speed").floatVal() / 3600f);
    }

    public float GetResourceGainSpeed()
    {
        if (cityInfo == null || cityInfo.get("rtype").intVal() == 0)
        {
            return 0;
        }

        return cityInfo.get("speed").floatVal();
    }

    public int GetResourceGainType()
    {
        if (null == cityInfo)
        {
            return -1;
        }

        return cityInfo.get("rtype").intVal();
    }

    /// <summary>
    /// difficulty must be 0 to 2; any other value indexes outside cityCopys and throws.
    /// </summary>
    public int GetStaminaCost( int difficulty )
    {
        if (null == cityCopys[difficulty])
            return -1;

        return cityCopys[difficulty].get("need_energy").intVal();
    }

    public int GetGoldGet( int difficulty )
    {
        if (null == cityCopys[difficulty]) 
            return -1;

        return cityCopys[difficulty].get("prize_gold").intVal();
    }

    public int GetJadeGet( int difficulty )
    {
        if (null == cityCopys[difficulty]) 
            return -1;

        return cityCopys[difficulty].get("prize_jade").intVal();
    }

    public string GetBossName( int difficulty, int index )
    {
        if (null == cityCopys[difficulty] || difficulty >= cityCopys.Length || index >= cityCopys.Length)
            return string.Empty;

        // The column name is built from the index, so index 1 reads dic_boss1, and that text is
        // passed through Dic.get.
        return Dic.get(cityCopys[difficulty].get("dic_boss" + index.ToString()).strVal());
    }

    /// <summary>
    /// 获取当前 段位 副本 包含的物品id
    /// </summary>
    /// <param name="difficulty">副本段位</param>
    public int[] GetItemsID(int difficulty)
    {
        if (null == cityCopys[difficulty])
        {
            return null;
        }

        string sID = cityCopys[difficulty].get("desc_item").strVal();

        // desc_item is a '|' separated id list. For example, "101||205" splits into three parts
        // and yields [101, -1, 205], where -1 marks an empty part. A non-numeric part makes
        // int.Parse throw.
        string[] aID = sID.Split('|');

        int[] aiID = new int[aID.Length];

        for (int i = 0; i < aiID.Length; ++i )
        {
            if (aID[i].Length == 0)
            {
                aiID[i] = -1;
            }
            else
            {
                aiID[i] = int.Parse(aID[i]);
            }
        }
        return aiID;
    }

    public void unpack( NetEvent evt )
    {
        // Fields are read in the order state (3 bits), step (2 bits), three 4-bit challenge
        // counts, two 32-bit times, attacker uid, name and icon. Reordering them would shift every
        // later read.
        cityState = evt.getInt(3);
        cityStep = evt.getInt(2);
        challenges[0] = evt.getInt(4);
        challenges[1] = evt.getInt(4);
        challenges[2] = evt.getInt(4);
        // The seconds value is widened to long before multiplying by 1000. A value in the billions
        // times 1000 would not fit in an int.
        tmharvest = MainProcedure.ConvertTime(((long)(evt.getInt(32))) * 1000);
        tmlost = MainProcedure.ConvertTime(((long)(evt.getInt(32))) * 1000);
        cityAtkerUID = evt.getInt(32);
        cityAtkerName = evt.getString();
        cityAtkerIcon = evt.getInt(4);
    }
    //获取上次领取到现在的秒数
    public int getElsapedTime()
    {

        // Seconds from the last harvest to the server's current time. ResCityList subtracts this
        // from the fill time.
        System.TimeSpan time = MainProcedure.getServerTime() - tmharvest;
        return (int)time.TotalSeconds;
    }
    public int getRansomCost()
    {
        return cityInfo.get("ransom").intVal();
    }
    public int getRemainLostTime()
    {

        System.TimeSpan time = MainProcedure.getServerTime() - tmlost;
        // Remaining seconds, negative once the time has run out. For example, a total of 3600 with
        // the loss 600 seconds ago gives 3000.
        return cityTotalRemainLostTime - (int)time.TotalSeconds;
    }

}

/// <summary>
/// Holds the player's own cities and the cities of a viewed player, and handles the copy list and
/// harvest requests and their replies.
/// </summary>
public class GDCity : GDBase
{
    public const int OP_LIST                = 0;
    public const int OP_HARVEST             = 1;
    public const int OP_HARVEST_ONEKEY      = 2;

    public override void Initialize()
    {
        _CityDBC = DBCManager.getDBC("City");
        
        if (_CityDBC == null)
        {
            return;
        }

        // Cleared first so a repeated Initialize does not make Hashtable.Add throw on an existing
        // tid. A tid that appears twice in the table still throws.
        _CityHash.Clear();

        for (int i = 0; i < _CityDBC.getRecordCount(); ++i)
        {
            DBCRecord rec = _CityDBC.getRecord( i );
            int id = rec.get( "tid" ).intVal();
            CopyCity city = new CopyCity( id, rec );
            _CityHash.Add( id, city );
        }
    }

    public int getCitySize()
    {
        return _CityDBC.getRecordCount();
    }

    public CopyCity getByID( int id )
    {
        if (_CityHash.Contains( id ))
        {
            return (CopyCity)_CityHash[id];
        }

        return null;
    }

    /// <summary>
    /// Index order is the City table's row order. The index is mapped to a tid and then to the city
    /// built for that row.
    /// </summary>
    public CopyCity getByIndex( int index )
    {
        DBCRecord city = _CityDBC.getRecord( index );
        
        if (city == null)
        {
            return null;
        }

        return getByID( city.get( "tid" ).intVal() );
    }

    public CopyCity getOtherByID( int id )
    {
        if (_OtherCityHash.Contains( id ))
        {
            return (CopyCity)_OtherCityHash[id];
        }

        return null;
    }

    /// <summary>
    /// Indexes the player's own City table rows. This works because ResOtherCityList builds the
    /// other-city table from the same rows.
    /// </summary>
    public CopyCity getOtherByIndex( int index )
    {
        DBCRecord city = _CityDBC.getRecord( index );

        if (city == null)
        {
            return null;
        }

        return getOtherByID( city.get( "tid" ).intVal() );
    }

    public int getCaptureCityCount()
    {
        int captureSize = 0;

        for (int i = 0; i < getCitySize(); ++i)
        {
            if (getByIndex(i).cityState == CopyCity.STATE_CAPTURE)
            {
                ++ captureSize;
            }
        }

        return captureSize;
    }

    public int getLostCityCount()
    {
        int loseSize = 0;

        for (int i = 0; i < getCitySize(); ++i)
        {
            if (getByIndex(i).cityState == CopyCity.STATE_LOSE)
            {
                ++loseSize;
            }
        }

        return loseSize;
    }

    /// <summary>
    /// Call only after ResOtherCityList has filled the other-city table; before that
    /// getOtherByIndex returns null for every index.
    /// </summary>
    public int getOtherCaptureCityCount()
    {
        int captureSize = 0;

        for (int i = 0; i < getCitySize(); ++i)
        {
            if (getOtherByIndex( i ).cityState == CopyCity.STATE_CAPTURE)
            {
                ++captureSize;
            }
        }

        return captureSize;
    }

    public int getOtherLostCityCount()
    {
        int lostSize = 0;

        for (int i = 0; i < getCitySize(); ++i)
        {
            if (getOtherByIndex( i ).cityState == CopyCity.STATE_LOSE)
            {
                ++lostSize;
            }
        }

        return lostSize;
    }


    public void RequestCityList()
    {
        NetEvent evt = new NetEvent( Protocol.CW_COPY );
        // The 8-bit opcode selects the operation; a harvest request adds a 10-bit city id, the
        // same width ResCityList reads ids with.
        evt.putInt( GDCity.OP_LIST, 8 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestGetResource( int id )
    {
        NetEvent evt = new NetEvent( Protocol.CW_COPY );
        evt.putInt( GDCity.OP_HARVEST, 8 );
        evt.putInt( id, 10 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestGetResourceOneKey()
    {
        NetEvent evt = new NetEvent( Protocol.CW_COPY );
        evt.putInt( GDCity.OP_HARVEST_ONEKEY, 8 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void ResCityList( NetEvent evt )
    {
        // A 6-bit count is followed by that many entries, each a 10-bit city id and then the
        // fields unpack reads.
        int length = evt.getInt( 6 );
        for (int i = 0; i < length; ++i )
        {
            int id = evt.getInt( 10 );
            CopyCity city = getByID( id );

            if (city != null)
            {
                city.unpack( evt );
            }
            else
            {
                Logger.LogInfo("Res City List Fail By id [" + id + "]!");
            }
        }

        // Finds the fewest seconds until any captured city's resources are full. It stays
        // int.MaxValue when no city is captured.
        int cst = int.MaxValue;
        for (int i = 0; i < _CityDBC.getRecordCount(); ++i)
        {
            CopyCity city = getByIndex( i );

            if (city.cityState == CopyCity.STATE_CAPTURE)
            {
                // For example, a fill time of 7200 seconds with 7000 elapsed gives 200; with 7300
                // elapsed it gives -100.
                cst = System.Math.Min( cst, UnityEngine.Mathf.CeilToInt( city.GetResourceMaxGainTime() - city.getElsapedTime() ) );
            }
        }

        GameData.NewEvent.SetCityTime( cst );

        EventSystem.PushEvent("GUI_COPY_REFRESHCITY" );
    }

    public void RequestOtherCityList( int uid )
    {
        NetEvent evt = new NetEvent( Protocol.CW_VIEW );
        evt.putInt( 4, 8 );
        evt.putInt( uid, 32 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void ResOtherCityList( NetEvent evt )
    {
        // A 1-bit success flag. On success the city list follows; otherwise a 10-bit message id
        // follows and is shown.
        if (evt.getInt( 1 ) == 1)
        {
            // Rebuilt from fresh CopyCity objects so states from a previously viewed player do not
            // carry over to cities missing from this reply.
            _OtherCityHash.Clear();
            for (int i = 0; i < _CityDBC.getRecordCount(); ++i)
            {
                DBCRecord rec = _CityDBC.getRecord( i );
                int id = rec.get( "tid" ).intVal();
                CopyCity city = new CopyCity( id, rec );
                _OtherCityHash.Add( id, city );
            }

            int length = evt.getInt( 6 );
            for (int i = 0; i < length; ++i )
            {
                int id = evt.getInt( 10 );
                CopyCity city = getOtherByID( id );

                if (city != null)
                {
                    city.unpack( evt );
                }
                else
                {
                    Logger.LogInfo("Res City List Fail By id [" + id + "]!");
                }
            }

            // Opened only after every listed city has been unpacked, so the window reads the
            // complete table.
            GUISystem.Open("GUIOtherCity");
        }
        else
        {
            GameData.Message.OpenMessage( evt.getInt( 10 ) );
        }
    }

    private DBCItem _CityDBC;
    private System.Collections.Hashtable _CityHash = new System.Collections.Hashtable();
    private System.Collections.Hashtable _OtherCityHash = new System.Collections.Hashtable();
}
