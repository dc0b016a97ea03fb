/*
 * One-shot skill: after fireTime it fires a single bullet at the first friendly object within
 * Range, or at the caster itself if none is found, then stops. On activation, playAction clears
 * the timer and the fire flag; the empty reset does not. playAction plays the caster's action only
 * when the caster has a target.
 */
using UnityEngine;
using System.Collections;

public class Skill_0018 : Skill
{
    private float beginTime;
    private bool fire;

    private int actionID;
    private int bulletID;
    private float Range;

    public Skill_0018()
        : base()
    {
    }

    public override void onCreate()
    {
        beginTime = 0;

        actionID = INT(0);
        fireTime = FLOAT(1);
        bulletID = INT(2);
        Range = FLOAT(3);

        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        // A dead caster ends the skill without firing.
        if (caster.getDeath())
        {
            stop();
            return;
        }

        beginTime += Time.deltaTime;

        if (!fire && beginTime > fireTime)
        {
            genBullet();
            fire = true;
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

    private void playAction()
    {
        beginTime = 0;
        AIObject target = caster.getTarget();

        fire = false;

        if (target != null && actionID != -1)
        {
            if (actionSpeed != 1.0f)
            {
                caster.playMainAction(actionID,fireTime);
            }
            else
            {
                caster.playAction(actionID, fireTime);
            }
        }
    }

    private void genBullet()
    {
        if (caster != null)
        {
            AIObject target = null;
            ArrayList fries = caster.findFriObject(caster.getPosition(), Range);
            // With no friend in range, the caster targets itself. The offset is then zero, and
            // Unity's normalized of a zero vector is zero, so the bullet spawns at the caster's
            // own position.
            if(fries.Count == 0)
            {
                target = caster;
            }
            else
            {
                GameObject fri = (GameObject)fries[0];
                target = fri.GetComponent<AIObject>();
            }

            Vector2 bulletPos = caster.getPosition() + (target.getPosition() - caster.getPosition()).normalized;
            Bullet.NewBullet(caster, bulletID, bulletPos, lvl, (Bullet.BulletFinish)delegate (Bullet bu1)
            {
                Bullet bullet = bu1;
                if (bullet != null)
                {
                    // If the chosen friend has no AIObject, the bullet is destroyed instead of
                    // activated.
                    if (target == null)
                    {
                        Object.Destroy(bullet.gameObject);
                        return;
                    }

                    bullet.target = target;
                    bullet.Active();
                }
            });
        }
    }

}
