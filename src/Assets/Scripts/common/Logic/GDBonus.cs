/// <summary>
/// Sends VIP bonus claims and handles bonus replies. A VIP reply opens message 801 on success, or
/// otherwise the message for a 10-bit error code. A default-bonus reply forwards the 32-bit reward
/// id to the reward GUI inside a one-element list.
/// </summary>
public class GDBonus : GDBase
{
    public const int OP_VIP = 40;

    public GDBonus()
    {

    }

    public override void Initialize()
	{
        
	}

    public void RequestVIPBonus( int vipLevel )
    {
        NetEvent evt = new NetEvent( Protocol.CW_BONUS );
        evt.putInt( GDBonus.OP_VIP, 8 );
        // The VIP level is packed into 4 bits, which limits it to 0–15.
        evt.putInt( vipLevel, 4 );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void ResVIPBonus( NetEvent evt )
    {
        if (evt.getInt( 1 ) == 1)
        {
            GameData.Message.OpenMessage( 801 );
        }
        else
        {
            GameData.Message.OpenMessage( evt.getInt( 10 ) );
        }
    }

    public void ResDefaultBonus( NetEvent evt )
    {
        if( evt.getBoolean() )
        {
            int id = evt.getInt( 32 );

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            list.Add( id );

            EventSystem.PushEvent( "GUI_REWARD_RECEIVEAWARD", list );
        }
        else
        {
            int errorCode = evt.getInt( 10 );
            GameData.Message.OpenMessage( errorCode );
        }
    }
}
