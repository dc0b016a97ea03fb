using System;
using UnityEngine;

public class Skill_0014 : Skill
{
    int BulletId;
    int BulletNum;
    float LastTime;
    float TickTime;
    float TickTime2;
    float PreTime;
    int ActionID;
    int raduis;
    System.Random r = new System.Random();

    public override void onCreate()
    {
        BulletId = INT(0); 
        BulletNum = INT(1);
        LastTime = FLOAT(2);
        PreTime = FLOAT(3);
        ActionID = INT(4);
        // FLOAT(5) is scaled to whole hundredths so Random.Next can pick integer offsets, e.g. 1.5
        // becomes 150.
        raduis = Mathf.FloorToInt(FLOAT(5) * 100);
    }

    public override void onActive()
    {
        if (ActionID != -1)
        {
            caster.playAction(ActionID, 0f);
        }

        // Starting at PreTime makes the first volley fire on the first tick, since TickTime then
        // already meets the threshold.
        TickTime = PreTime;
        TickTime2 = 0f;
    }

    public override void onTick()
    {
        if (caster == null || caster.getDeath())
        {
            stop();  
            return;
        }
        TickTime += Time.deltaTime;
        // TickTime2 counts total time since activation and ends the skill once it passes LastTime.
        TickTime2 += Time.deltaTime;
        if (TickTime >= PreTime)
        {
            for (int i = 0; i < BulletNum; i++)
            {
                GenBullet();
            }

            // Resetting to zero spaces later volleys PreTime seconds apart.
            TickTime = 0f;
        } 

        if (TickTime2 > LastTime)
        {
            stop();
            return;
        }

    }

    void GenBullet()
    {
        // Next's upper bound is exclusive, so with raduis 150 each axis offset runs from -1.5 to
        // 1.49, and a radius of 0 gives no offset.
        Vector2 pos = caster.getPosition() + new Vector2(r.Next(-raduis,raduis)/100.0f, r.Next(-raduis,raduis)/100.0f);
        Bullet.NewBullet( caster, BulletId, pos, lvl, (bu) =>
        {
        });
    }

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
    {
    }
}
