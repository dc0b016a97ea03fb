/*
 * Attacking hero AI built on AtkHeroAi whose type is -1. It ranks the defending obstacle highest
 * at 6 and the attacking obstacle lowest at 0, gives both masters and the crystal 2, and gives
 * every other type -1.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;

public class AI_0107 : AtkHeroAi
{
    public override int getTargetLevel(int type)
    {

        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 0;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 6;
            case (int)ObjectType.SCE_ATKMASTER: return 2;
            case (int)ObjectType.SCE_DEFMASTER: return 2;
            case (int)ObjectType.SCE_ATKHERO: return 4;
            case (int)ObjectType.SCE_DEFHERO: return 5;
            case (int)ObjectType.SCE_CRYSTAL: return 2;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return (-1);
    }
}
