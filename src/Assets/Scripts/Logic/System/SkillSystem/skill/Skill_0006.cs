/*
 * After a wind-up, spawns one bullet at the caster's target position and activates it without
 * assigning it a target. onCreate reads the action id, wind-up time and bullet id from params 0–2,
 * and each activation restarts the timer and plays the action when a target exists.
 */
using UnityEngine;

public class Skill_0006 : Skill
{
    int actionID;
    int bulletID;  
    float tickTime;
    public override void onCreate()
    {
        actionID = INT(0);
        fireTime = FLOAT(1);
        FireTime = fireTime;
        bulletID = INT(2);
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        // tickTime is zeroed by reset on each activation, so the wind-up is measured from
        // activation.
        tickTime += Time.deltaTime;
        if (caster == null)
        {
            stop();
        }
        // The bullet is created and stop is called in the same tick once the timer passes
        // fireTime.
        if (tickTime > fireTime)
        {
            genBullet();
            stop();
        }
    }

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
	{
		tickTime = 0;
	}

	void playAction()
	{
		AIObject target = caster.getTarget();
        if (target != null && actionID != -1)
        {
            if (actionSpeed != 1.0f)
            {
                caster.playMainAction(actionID, fireTime);
            }
            else
            {
                caster.playAction(actionID, fireTime);
            }
        }
	}

    void genBullet()
    {
        AIObject target = caster.getTarget();

        if (caster != null && target != null)
        {
            // The target's position is read when the bullet spawns, not when the skill was
            // activated.
            Vector2 pos = target.getPosition(); 

            Bullet.NewBullet(caster, bulletID, pos, lvl, (bu1) =>
            {
                Bullet bullet = bu1;

                if (bullet != null)
                {
                    bullet.Active();
                }

            });
        }
    }
}
