/*
 * Reads the op, then a success flag. A failed reply shows its error code and unlocks the
 * turntable. A successful reply goes to the single, ten, friend or turntable draw handler for its
 * op.
 */
using UnityEngine;

public class ActionGacha : Action
{
	public ActionGacha()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		bool isSuccess = evt.getBoolean();

        if (!isSuccess)
        {
            int messageCode = evt.getInt((int)ACTION_COMMON_FIELD.ERROR);
            GameData.Message.OpenMessage(messageCode);
			GameData.Gacha.LockTurnTable(false);
            return true;
        }
		// The cases mix three enums. C# rejects duplicate case labels, so their cast values must
		// all differ.
		switch (op)
		{
		    case (int)GACHA_ONCE_OP.OP_DRAW:
			GameData.Gacha.ResOnce(evt);			
			return true;
			case (int)GACHA_TEN_OP.OP_DRAW:
			GameData.Gacha.ResTen(evt);			
			return true;
			case (int)GACHA_FRIEND_OP.OP_DRAW:
			GameData.Gacha.ResFriendOnce(evt);			
			return true;
			case (int)GACHA_TEN_OP.OP_FRIEND_DRAW:
			GameData.Gacha.ResFriendTen(evt);			
			return true;
			case (int)GACHA_ONCE_OP.OP_TURN_DRAW:
			GameData.Gacha.ResTurnOnce(evt);			
			return true;
			case (int)GACHA_TEN_OP.OP_TURN_DRAW:
            GameData.Gacha.ResTurnTen(evt);           
            return true;     
			// An unknown op on a successful reply returns false, the one false result here.
			default:
			return false;
		}
	}
}
