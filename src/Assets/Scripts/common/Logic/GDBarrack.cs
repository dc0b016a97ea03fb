/// <summary>
/// Keeps the client-side copy of the unit production queue and sends barrack operations to the
/// world server. Each Request method writes an 8-bit operation code and then fixed-width fields
/// into a CW_BARRACK event. Each Res method first reads a 1-bit success flag. The list-type replies
/// rebuild the queue through ResList, which recomputes queued population and remaining time and
/// then pushes a GUI refresh event. A research reply updates the level of the matching ArmInfo. All
/// state is cleared by Initialize, which GDBase.Init calls.
/// </summary>
public class GDBarrack : GDBase 
{
    /// <summary>
    /// A queued unit entry built from the player's own arm info for the id; elapsed is the number
    /// of seconds already spent on it, and ResList sets it only for the head of the queue.
    /// </summary>
    public class BarrackItem : Unit 
    {
        public float elapsed = 0f;

        public BarrackItem( int id, int num, float elapsed )
        {
            ArmInfo info = GameData.Unit.GetSelfArmInfo(id);
            // When the lookup fails, the error is logged and info, num and elapsed keep their
            // default values.
            if (info != null)
            {
                base.info = info;
                base.num = num;
                this.elapsed = elapsed;
            }
            else
            {
                Logger.LogError("Gen Barrack Item Error By ID [" + id + "]");
            }
        }
    }

    /// <summary>
    /// Operation codes sent in the first 8 bits of every CW_BARRACK request.
    /// </summary>
    public const int OP_RESEARCH    = 0;
    public const int OP_PRODUCE_LIST= 1;
    public const int OP_PRODUCE_OK  = 2;
    public const int OP_ADD_PRODUCE = 3;
    public const int OP_SUB_PRODUCE = 4;
    public const int OP_FINISH_ALL  = 5;
    public const int OP_REMOVE      = 6;                        //减少兵数量

    /// <summary>
    /// _TotalPopulation is taken as reported by the server, while _ListPopulation and
    /// _TotalTimeCost are recomputed from the queue contents in ResList.
    /// </summary>
    private int                         _TotalPopulation   = 0;
    private int                         _ListPopulation    = 0;
    private float                       _TotalTimeCost     = 0f;
    private System.Collections.Generic.List<BarrackItem> _BarrackList = new System.Collections.Generic.List<BarrackItem>();

    public override void Initialize() 
    {
        _BarrackList.Clear();
        _TotalPopulation    = 0;
        _ListPopulation     = 0;
        _TotalTimeCost      = 0f;
    }

    public BarrackItem getBarrackItem( int index )
    {
        // Out-of-range indexes return null instead of throwing, so callers can probe past the end.
        if (index < 0 || index >= _BarrackList.Count)
        {
            return null;
        }

        return _BarrackList[index];
    }

    public int getBarrackCount()
    {
        return _BarrackList.Count;
    }

    public int getTotalPopulation()
    {
        return _TotalPopulation;
    }

    public int getListPopulation()
    {
        return _ListPopulation;
    }

    public float getTotalTime()
    {
        return _TotalTimeCost;
    }

    private BarrackItem findBarrack( int id )
    {
        // Linear scan that returns the first item whose arm id matches, or null when none does.
        foreach (BarrackItem item in _BarrackList)
        {
            if (item.info.id == id)
            {
                return item;
            }
        }

        return null;
    }

    public void RequestRemove( System.Collections.ArrayList list )
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_REMOVE, 8 );
        // The count is packed into 8 bits, so at most 255 entries fit, and each entry takes a
        // 14-bit id and a 16-bit number.
        evt.putInt( list.Count, 8 );

        for (int i = 0; i < list.Count; ++i)
        {
            // An entry that is not a Unit becomes null under the as-cast.
            evt.putInt( (list[i] as Unit).info.id, 14 );
            evt.putInt( (list[i] as Unit).num, 16 );
        }

        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestResearch( int id )
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_RESEARCH, 8 );
        evt.putInt( id, 14 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestProduceList()
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_PRODUCE_LIST, 8 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestAddProduce( int id, int num )
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_ADD_PRODUCE, 8 );
        evt.putInt( id, 14 );
        // The amount is packed into 10 bits, which limits it to 0–1023.
        evt.putInt( num, 10 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestSubProduce( int id, int num )
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_SUB_PRODUCE, 8 );
        evt.putInt( id, 14 );
        evt.putInt( num, 10 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void RequestFinishAll()
    {
        NetEvent evt = new NetEvent( Protocol.CW_BARRACK );
        evt.putInt( OP_FINISH_ALL, 8 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void ResResearch( NetEvent evt )
    {
        // Reply layout is a 1-bit success flag, then a 14-bit unit id and a 6-bit new level.
        if (evt.getInt( 1 ) == 1)
        {
            int id      = evt.getInt( 14 );
            int level   = evt.getInt( 6 );

            ArmInfo info = GameData.Unit.GetSelfArmInfo( id );
            // If the id is not one of the player's own arms, the level is read but nothing changes
            // and no refresh is pushed.
            if (info != null)
            {
                info.level = level;
                info.refresh();

                EventSystem.PushEvent("GUI_ARMY_REFRESHINFO");
            }
        }
        else
        {
            Logger.LogInfo("Res Research Fail!");
        }
    }

    /// <summary>
    /// Reads the rest of a successful list reply: a 16-bit total population, 32-bit elapsed
    /// milliseconds, a 7-bit item count (so up to 127 items), then a 14-bit id and 16-bit number
    /// per item.
    /// </summary>
    private void ResList( NetEvent evt )
    {
        DBCItem dbc = DBCManager.getDBC("Unit");

        // Everything is reset before parsing so that the list and totals mirror the server's queue
        // exactly.
        _ListPopulation = 0;
        _TotalTimeCost = 0f;
        _BarrackList.Clear();

        _TotalPopulation    = evt.getInt( 16 );
        int elapsedTime = evt.getInt( 32 );
        int count = evt.getInt( 7 );
        BarrackItem item = null;

        for (int i = 0; i < count; ++i )
        {
            int id = evt.getInt( 14 );
            int num = evt.getInt( 16 );

            // Only the first item is in production, so only it receives the elapsed time, and that
            // time is deducted from the total.
            if (i == 0)
            {
                item = new BarrackItem( id, num, elapsedTime / 1000f );
                // Example: the head has a produce time of 10 s and num 3, and elapsed is 4500 ms;
                // the total becomes -4.5 + 30 = 25.5, which CeilToInt turns into 26.
                _TotalTimeCost -= elapsedTime / 1000f;
            }
            else
            {
                item = new BarrackItem( id, num, 0 );
            }

            _BarrackList.Add( item );

            // Queued population and time are each multiplied by the item count, e.g. a pop cost of
            // 2 with num 5 adds 10.
            _ListPopulation += GameData.Unit.GetSelfArmInfo(id).getPopCost() * num;
            _TotalTimeCost += GameData.Unit.GetSelfArmInfo(id).getProduceTime() * num;
        }

        // The total is rounded up so that a partial second still counts as a full one.
        GameData.NewEvent.SetArmyTime( UnityEngine.Mathf.CeilToInt( _TotalTimeCost ) );
        EventSystem.PushEvent("GUI_ARMY_REFRESHLIST");
    }

    public void ResProduceList( NetEvent evt )
    {
        if (evt.getInt( 1 ) == 1)
        {
            ResList( evt );
        }
        else
        {
            Logger.LogInfo("Res Produce List Fail!");
        }
    }

    public void ResAddProduce( NetEvent evt )
    {
        if (evt.getInt( 1 ) == 1)
        {
            ResList( evt );
        }
        else
        {
            Logger.LogInfo("Res Add Produce Fail!");
        }

        // This event is pushed whatever the outcome, so on success the UI receives
        // GUI_ARMY_REFRESHLIST twice, once from ResList and once here.
        EventSystem.PushEvent("GUI_ARMY_REFRESHLIST");
    }

    public void ResSubProduce( NetEvent evt )
    {
        if (evt.getInt( 1 ) == 1)
        {
            ResList( evt );
        }
        else
        {
            Logger.LogInfo("Res Sub Produce Fail!");
        }

        EventSystem.PushEvent("GUI_ARMY_REFRESHLIST");
    }
}
