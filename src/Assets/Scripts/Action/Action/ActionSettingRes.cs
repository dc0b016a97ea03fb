/*
 * Handles settings replies by op. Only the nickname op and the free soul gacha op reach a
 * GameData.UserInfo handler.
 */
using UnityEngine;

public class ActionSettingRes : Action
{
	public ActionSettingRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		switch(op)
		{
		    // The country, material and assistor-list ops and both free gold gacha ops are
		    // accepted without a handler call.
		    case (int)ACTION_SETTING_OP.CHANGE_COUNTRY:
			break;
			case (int)ACTION_SETTING_OP.MATERIAL:
			break;
			case (int)ACTION_SETTING_OP.NICKNAME:    //修改昵称
			GameData.UserInfo.ResNickName(evt);
			break;
			case (int)ACTION_SETTING_OP.SET_ASSISTOR_LIST:    //设置好友助阵武将
			break;
			case (int)ACTION_SETTING_OP.FREE_GOLD_GACHA:    //设置免费金抽
			break;
			case (int)ACTION_SETTING_OP.FREE_GOLD_TEN_GACHA:    //设置免费金
			break;
		    case (int)ACTION_SETTING_OP.FREE_SOUL_GACHA:    //设置免费魂抽
			GameData.UserInfo.ResSelectHero(evt);
			break;
		}
		return true;
	}
}
