/*
 * Ranged attacking AI built on AtkNormalAi with type 5. It gives levels only to the two heroes and
 * the crystal (attacking hero 2, defending hero 1, crystal 0), and every other type gets -1.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 远程兵种进攻AI
/// </summary>
public class AI_0015: AtkNormalAi
{
    public override int getTargetLevel(int type)
    {
        switch (type)
        {
            case (int)ObjectType.SCE_ATKHERO: return 2;
            case (int)ObjectType.SCE_DEFHERO: return 1;
            case (int)ObjectType.SCE_CRYSTAL: return 0;
            default:
                return -1;
        }
    }

    public override int getType()
    {
        return 5;
    }
}
