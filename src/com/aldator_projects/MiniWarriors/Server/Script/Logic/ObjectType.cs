//AI目标表(getTargetLevel)用的场景对象类别
namespace GameCmd
{
    public enum ObjectType
    {
        SCE_ATKHERO,		//进攻方英雄
        SCE_DEFHERO,		//防守方英雄
        SCE_ATKMASTER,		//进攻方士兵
        SCE_DEFMASTER,		//防守方士兵
        SCE_ATKOBSTACLE,	//进攻方碉堡、箭塔
        SCE_DEFOBSTACLE,	//防守方碉堡、箭塔
        SCE_CRYSTAL,		//水晶(道具)
        SCE_BUILDING,		//城市
    }
}

//AI脚本与服务器共用的命名空间
namespace Networks
{
}

namespace Geometry
{
}

namespace ZNet
{
}
