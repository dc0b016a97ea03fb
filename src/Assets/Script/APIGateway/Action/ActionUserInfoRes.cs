/*
 * Unpacks the player's own detailed info into GameData.UserInfo.
 */
using System;

/// <summary>
/// 自己详细信息
/// </summary>
//-----------------------------------------------------------------
// ActionUserInfoRes
//-----------------------------------------------------------------
public class ActionUserInfoRes : Action
{
    //-------------------------------------------------------------
    public ActionUserInfoRes() {
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		// Both calls take the same event, with info unpacked first and daily data second.
		GameData.UserInfo.unpackInfo(evt);
		GameData.UserInfo.unpackDaily(evt);
		return true;
    }
	
}
