/*
 * Ranged attacking AI built on AtkNormalAi with type 4. It ranks seven object kinds from 6 for the
 * attacking obstacle down to 0 for the defending master, puts the crystal at 4, and gives unlisted
 * types -1.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 远程兵种进攻AI
/// </summary>
public class AI_0013 : AtkNormalAi
{
    public override int getTargetLevel(int type)
    {
        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 6;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 5;
            case (int)ObjectType.SCE_ATKMASTER: return 1;
            case (int)ObjectType.SCE_DEFMASTER: return 0;
            case (int)ObjectType.SCE_ATKHERO: return 2;
            case (int)ObjectType.SCE_DEFHERO: return 3;
            case (int)ObjectType.SCE_CRYSTAL: return 4;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return 4;
    }
}
