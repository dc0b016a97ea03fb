//消息框编号(Message表的id)：活动界面与商店界面按名字使用
public static class EGUIMessage
{
	public const int MO_BOSS_TOOMANY_START	= 3100;		//今日挑战次数已用完
	public const int MO_BOSS_START			= 3101;		//花费元宝再次挑战
	public const int MO_SHAKE_CANSTOP		= 3102;		//今日摇钱次数已用完
	public const int MO_SHAKE_COST			= 3103;		//花费元宝摇钱
}

public class Message
{
	public enum FixedString
	{
		/// <summary>
		/// Same id 38 as MessageData.OT_COMINGSOON; both are marked as the function-not-open
		/// message.
		/// </summary>
		OPEN_FINAL_DEVELOP	= 38,	//功能未开放
		SCORE_NOT_ENOUGH	= 3104,	//积分不足
	}
}
