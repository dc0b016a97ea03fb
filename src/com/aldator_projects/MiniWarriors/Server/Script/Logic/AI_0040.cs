/*
 * Defensive structure AI that runs its destruction sequence once, when a hit leaves HP at or below
 * zero. That sequence plays the dead action, tells the game level the building is destroyed and
 * credits the kill to the current mission. It also ranks six object kinds from 5 for the defending
 * obstacle down to 0 for the defending hero, and gives the rest -1.
 */
using GameCmd;
using UnityEngine;

public class AI_0040 : AIObject
{

    /// <summary>
    /// Set when destruction starts, so that later hits at zero HP do not report the same building
    /// again.
    /// </summary>
    bool isEnter = false;
    //发现敌人最大时间
    float findTime = 0.0f;

    public override void onBeHit(AIObject caster)
    {

        if (attribute.HP <= 0&&!isEnter)
        {
            playAction(deadAction);
            isEnter = true;
            MainProcedure.GetGameLevel().onBuildDestroy(gameObject);
            GameData.Mission.Now.KillDef(this);
        }
    }
    public override int getTargetLevel(int type)
    {
        switch (type)
        {
            case (int)ObjectType.SCE_ATKOBSTACLE: return 4;
            case (int)ObjectType.SCE_DEFOBSTACLE: return 5;
            case (int)ObjectType.SCE_ATKMASTER: return 3;
            case (int)ObjectType.SCE_DEFMASTER: return 2;
            case (int)ObjectType.SCE_ATKHERO: return 1;
            case (int)ObjectType.SCE_DEFHERO: return 0;
            default:
                return -1;
        }
    }
}
