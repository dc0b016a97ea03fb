/*
 * Handles the reply to world login, where a 1-wide flag read first decides the path. A value of 0
 * means failure: an 8-wide error code picks a message ID to show, and the loading screen is then
 * closed. Any other value means success: the session state is moved on and
 * GameData.Login.ResWorldAuth reads the rest of the event.
 */
using System;
using System.Collections;

/// <summary>
/// 进入游戏返回
/// </summary>
//-----------------------------------------------------------------
// ActionWorldAuthRes
//-----------------------------------------------------------------
public class ActionWorldAuthRes : Action
{
    /// <summary>
    /// Codes 3 and 4 have no constant here, so, like any unlisted code, they reach default and show
    /// no message.
    /// </summary>
    public const int ERRNO_USERNAME_IS_NULL = 1;
    public const int ERRNO_USERNAME_INVALID = 5;
    public const int ERRNO_PASSWORD_IS_NULL = 2;
    public const int ERRNO_PASSWORD_INVALID = 6;
    public const int ERRNO_AUTHENTICATE_FAILED = 7;
    public const int ERRNO_NEW_MEMBER_FAILED = 8;
    public const int ERRNO_WORLD_IS_FULL = 9;
    public const int ERRNO_LOGIN_AT_OTHER_PLACE = 10;
    public const int ERRNO_TOO_FAST = 11;
    public const int ERRNO_UNKNOWN_ERROR = 12;
    //-------------------------------------------------------------
    public ActionWorldAuthRes()
    {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		// The cast throws InvalidCastException if session is not a WorldSession.
		WorldSession socket = (WorldSession)(session);
        bool successMark = (evt.getInt(1)==0)?false:true;
		if(!successMark)
		{
			int errno = evt.getInt(1 << 3);
			// 提示消息
            switch (errno)
            {
                case ERRNO_USERNAME_IS_NULL:
                    GameData.Message.OpenMessage(1006);
                    break;
                case ERRNO_USERNAME_INVALID:
                    GameData.Message.OpenMessage(1013);
                    break;
                case ERRNO_PASSWORD_IS_NULL:
                    GameData.Message.OpenMessage(1006);
                    break;
                case ERRNO_PASSWORD_INVALID:
                    GameData.Message.OpenMessage(1014);
                    break;
                case ERRNO_AUTHENTICATE_FAILED:
                    GameData.Message.OpenMessage(1016);
                    break;
                case ERRNO_NEW_MEMBER_FAILED:
                    GameData.Message.OpenMessage(1015);
                    break;
                case ERRNO_WORLD_IS_FULL:
                    GameData.Message.OpenMessage(1017);
                    break;
                case ERRNO_LOGIN_AT_OTHER_PLACE:
                    // The only case that passes extra arguments: a null argument list and
                    // MainProcedure.Quit as the message delegate.
                    GameData.Message.OpenMessage(1018, (ArrayList)null, new MessageDelegate(MainProcedure.Quit));
                    break;
                case ERRNO_TOO_FAST:
                    GameData.Message.OpenMessage(1019);
                    break;
                case ERRNO_UNKNOWN_ERROR:
                    GameData.Message.OpenMessage(1007);
                    break;
                default:
                    break;
            }
			// Runs for every error code, listed or not, so loading always closes on failure.
			GameData.Loading.CloseLoading();
		} 
		else
		{
			//进入游戏
			socket.state = 2;
			// The state is 3 by the time ResWorldAuth runs.
			socket.state = 3;
			
			GameData.Login.ResWorldAuth(evt);
		}
		return true;
    }
}
