/*
 * Melee AI built on DefNormalAi that reports type 1 and gives buildings target level -1 and every
 * other object type level 0.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 近战兵种Ai
/// </summary>
public class AI_0002 : DefNormalAi
{
    public override int getType()
    {
        return 1;
    }

    public override int getTargetLevel(int type)
    {

        if (type == (int)ObjectType.SCE_BUILDING)
            return (-1);
        return 0;
    }
}
