/*
 * Defensive barracks or turret AI with the same one-time destruction sequence on a hit that leaves
 * HP at zero or below; its trigger enter and exit handlers do nothing.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;
/// <summary>
/// 防御兵营 炮塔
/// </summary>
public class AI_0042 : AIObject
{
    bool isEnter = false;

    public override void onBeHit(AIObject caster)
    {

        if (attribute.HP <= 0 && !isEnter)
        {
            playAction(deadAction);
            isEnter = true;
            MainProcedure.GetGameLevel().onBuildDestroy(gameObject);
            GameData.Mission.Now.KillDef(this);
        }
    }

    public override void onTriggerEnter(AIObject ai)
    {

    }

    public override void onTriggerExit(AIObject ai)
    {

    }
}
