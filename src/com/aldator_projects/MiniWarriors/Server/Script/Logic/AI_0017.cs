/*
 * Obstacle AI with no creation or tick behaviour; it passes hits to the base handler and pushes
 * the "AI_OBSTACLE_DEAD" event when it dies.
 */
using GameCmd;
using Networks;
using Geometry;
using UnityEngine;

public class AI_0017 : AIObject
{
    public override void onCreate()
    {

    }

    public override void onDead()
    {
        EventSystem.PushEvent("AI_OBSTACLE_DEAD");
    }

    public override void onTick()
    {
    }

    public override void onBeHit(AIObject ai)
    {
        base.onBeHit(ai);
    }
}
