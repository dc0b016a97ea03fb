/*
 * Defending hero AI built on DefHeroAi whose type is -1. It gives the defending obstacle 5, the
 * defending hero 4, the attacking hero 3, both masters 1 and the attacking obstacle 0; every other
 * type gets -1.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;

public class AI_0104 : DefHeroAi
{
    public override int getTargetLevel(int type)
    {

        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 0;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 5;
            case (int)ObjectType.SCE_ATKMASTER: return 1;
            case (int)ObjectType.SCE_DEFMASTER: return 1;
            case (int)ObjectType.SCE_ATKHERO: return 3;
            case (int)ObjectType.SCE_DEFHERO: return 4;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return (-1);
    }
}
