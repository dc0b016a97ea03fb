//战斗用常量

//游戏速度：图标UI_ICON_jiasu01..03，需要的VIP等级、玩家等级
public enum SPEED
{
	NORMAL = 1,
	FAST = 2,
	SUPERFAST = 3,
	NEEDVIP = 1,
	NEEDITEM = 10,
}

//the "function not open" message (as GUIMain.NotOpen)
public enum MessageData
{
	OT_COMINGSOON = 38,
}

//单位标签(BaseInfo.getTag)
public enum enUnitTag
{
	TYPE_ARM_0 = BaseInfo.TYPE_HERO,
	TYPE_ARM_1 = BaseInfo.TYPE_ARM,
	TYPE_ARM_2 = BaseInfo.TYPE_ITEM,
}

//兵种类型(ArmInfo.getArmType)：前锋、碉堡、箭塔、陷阱、可任意投放
public enum ArmType
{
	eArmATK = 0,
	Type_Pre = 1,
	Type_Destroy = 2,
	eDeftroop = 3,
	eArmTank = 4,
}

public enum enUnitArmType
{
	TYPE_0 = ArmType.eArmATK,
	TYPE_1 = ArmType.Type_Pre,
	TYPE_2 = ArmType.Type_Destroy,
	TYPE_4 = ArmType.eArmTank,
}

public enum EARM_TYPE
{
	ARM_SAFETY = ArmType.Type_Pre,
	ARM_BASE = ArmType.Type_Destroy,
}

//受击飞等控制影响的兵种
public class Arm_Type
{
	public const int ARM_HERO = (int)ArmType.eArmATK;
}

//阵位状态(TacticCell.state)：敌方布阵格
public enum CellState
{
	eCellFrist = TacticCell.Cell_Adapter,
}

//格子状态: a cell the player's units may not take (the defence's gates, TacticInfo.refreshDefend; a copy's field cells
//outside the formation, where the defender's walls stand)
public enum enMatrixObjectState
{
	ENEMY = TacticCell.Cell_UnAdapter,
}

public enum TacticCellState
{
	Matrix_Available = TacticCell.Cell_Adapter,
}

//防守城市技能: the Skill_Level ids GUIDefendShop lists for the city ({31, 34, 35, 36}: the defence, then the three anti-arm skills)
public enum enSkillType
{
	TYPE_ANTI_ARM = 34,
	TYPE_DEFEND = 31,
}
