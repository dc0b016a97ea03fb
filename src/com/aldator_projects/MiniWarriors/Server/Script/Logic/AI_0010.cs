/*
 * Ranged defensive AI built on DefNormalAi with type 2. It gives the defending master level 4, the
 * defending hero 3 and the attacking hero 2. Both attacking kinds get 1, the defending obstacle
 * gets 0, and every other type gets -1.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 远程兵种防守AI
/// </summary>
public class AI_0010 : DefNormalAi
{
    public override int getTargetLevel(int type)
    {
        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 1;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 0;
            case (int)ObjectType.SCE_ATKMASTER: return 1;
            case (int)ObjectType.SCE_DEFMASTER: return 4;
            case (int)ObjectType.SCE_ATKHERO: return 2;
            case (int)ObjectType.SCE_DEFHERO: return 3;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return 2;
    }
}
