/*
 * Plays an optional caster animation, waits a configured delay, then spawns up to six bullets at
 * the caster's position and ends itself. Config slot 0 is the action, slot 1 the delay, and slots
 * 2–7 the bullet ids. A value of -1 disables the action or any bullet after the first. Each
 * bullet's finish callback does nothing. The skill fires only once per activation because it stops
 * right after spawning.
 */
using UnityEngine;

public class Skill_0015 : Skill
{
    private int BulletID_0 ;
    private int BulletID_1 ;
    private int BulletID_2 ;
    private int BulletID_3 ;
    private int BulletID_4 ;
    private int BulletID_5 ;

    private float tickTime;

    private int ActionID;
    public Skill_0015()
        : base()
    {
    }

    public override void onCreate()
    {
        // The first bullet id has no -1 check in onTick, so it is always fired.
        BulletID_0 = INT(2);
        BulletID_1 = INT(3);
        BulletID_2 = INT(4);
        BulletID_3 = INT(5);
        BulletID_4 = INT(6);
        BulletID_5 = INT(7);
        fireTime = FLOAT(1);

        ActionID = INT(0);

        // The delay is copied into FireTime as well as the local field that onTick compares
        // against.
        FireTime = fireTime;
    }

    public override void onActive()
    {
        if (ActionID != -1)
        {
            caster.playAction(ActionID, 0f);
        }
        // Resetting the timer makes every activation wait the full delay.
        tickTime = 0;
    }

    public override void onTick()
    {
        // Ends the skill without firing if the caster is gone or dead before the delay elapses.
        if (caster == null || caster.getDeath())
        {
            stop();
            return;
        }

        tickTime += Time.deltaTime;

        // The comparison is strict, so a delay of 0 fires on the first tick with a positive frame
        // time.
        if (tickTime > fireTime )
        {
            Bullet.NewBullet(caster, BulletID_0, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
            {
                return;
            });

            if (BulletID_1 != -1)
            {
                Bullet.NewBullet(caster, BulletID_1, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
                {
                    return;
                });
            }

            if (BulletID_2 != -1)
            {
                Bullet.NewBullet(caster, BulletID_2, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
                {
                    return;
                });
            }

            if (BulletID_3 != -1)
            {
                Bullet.NewBullet(caster, BulletID_3, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
                {
                    return;
                });
            }

            if (BulletID_4 != -1)
            {
                Bullet.NewBullet(caster, BulletID_4, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
                {
                    return;
                });
            }

            if (BulletID_5 != -1)
            {
                Bullet.NewBullet(caster, BulletID_5, caster.getPosition(), lvl, (Bullet.BulletFinish)delegate (Bullet bu)
                {
                    return;
                });
            }

            // Stopping right after spawning keeps later ticks from firing the volley again.
            stop();
        }
    }

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    private void reset()
    {
    }
}
