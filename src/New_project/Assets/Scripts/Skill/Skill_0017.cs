/*
 * A skill with two timelines that run from activation. From fireTime, for lastTime seconds, it
 * applies impactID through ImpactObject.NewImpact to friends or foes within getDistance() every
 * preTime seconds. From BulletTime, it fires bulletwaveNum waves of bulletNum bullets, one wave
 * every bulletpreTime seconds. The skill stops once both timelines have finished, and reset
 * restores the per-activation counters.
 */
using UnityEngine;
using System.Collections;

public class Skill_0017 : Skill
{
    private int actionID;
    private int impactID;
    private int targetType;
    private float angleValue;

    private float tickTime;
    private float preTime;
    private float lastTime;
    private float beginTime;

    private int bulletID =-1;
    private float offset = -1.0f;

    private int bulletNum;
    private int bulletwaveNum;
    private float BulletTime;
    private float bulletpreTime;
    private float bulletlength;

    private float bulletTickTime;

    private bool isFireEnd;
    private bool isBulletEnd;

    public Skill_0017()
        : base()
    {
    }

    public override void onCreate()
    {
        actionID = INT(0);
        fireTime = FLOAT(1);
        impactID = INT(2);
        targetType = INT(3);
        angleValue = FLOAT(4);
        lastTime = FLOAT(5);
        preTime = FLOAT(6);
        BulletTime = FLOAT(7);
        bulletID = INT(8);
        offset = FLOAT(9);
        bulletNum = INT(10);
        bulletwaveNum = INT(11);
        bulletpreTime = FLOAT(12);
        bulletlength = FLOAT(13);

        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        // A missing caster ends the skill and also removes it through Skill.Remove.
        if (caster == null)
        {
            stop();
            Skill.Remove(this);
            return;
        }

        beginTime += Time.deltaTime;
        if (beginTime > fireTime && !isFireEnd)
        {
            tickTime += Time.deltaTime;
            if (tickTime >= preTime)
            {
                hitTarget();
                tickTime = 0;
            }

            // For example, fireTime 0.5 and lastTime 2 keep hitting until beginTime exceeds 2.5.
            if (beginTime-fireTime > lastTime)
            {
                isFireEnd = true;
            }
        }

        if (beginTime > BulletTime)
        {
            bulletTickTime += Time.deltaTime;

            // reset starts bulletTickTime at bulletpreTime, so the first wave fires on the first
            // tick past BulletTime. The impact timeline works the same way with tickTime and
            // preTime.
            if (bulletTickTime >= bulletpreTime)
            {
                bulletTickTime = 0;
                Vector3 v = caster.transform.forward.normalized;
                v = new Vector3(v.x, 0, v.z);
                Vector2 mv = Vector2.zero;

                // v is rotated cumulatively, alternating the sign and growing the angle, which
                // fans the bullets around the facing. With offset 10: i=0 turns by 0, i=1 by +10,
                // i=2 by -20 (net -10), i=3 by +30 (net +20), and i=4 by -40 (net -20).
                for (int i = 0; i < bulletNum; i++)
                {
                    if (i % 2 == 0)
                    {
                        v = Quaternion.Euler(0, -(offset*i), 0) * v; 
                    }
                    else
                    {
                        v = Quaternion.Euler(0, offset * i, 0) * v;
                    }

                    mv = new Vector2(v.x,v.z);
                    genBullet(caster.getPosition() + mv * bulletlength);
                }

                bulletwaveNum--;
            }

            // bulletwaveNum counts down once per wave, which is why reset reloads it from INT(11).
            if (bulletwaveNum <= 0)
            {
                isBulletEnd = true;
            }
        }
        
        if (isFireEnd && isBulletEnd)
        {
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
        isFireEnd = false;
        isBulletEnd = false;

        beginTime = 0;
        tickTime = preTime;
        bulletTickTime = bulletpreTime;
        bulletwaveNum = INT(11);
    }

    private void playAction()
    {
        if (actionID != -1)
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

    private void hitTarget()
    {
        ArrayList findObjects = new ArrayList();
        if (targetType == 0)
        {
            findObjects = caster.findFriObject(caster.getPosition(), getDistance());
        }
        else
        {
            findObjects = caster.findFoeObject(caster.getPosition(), getDistance());
        }

        foreach (GameObject findObj in findObjects)
        {
            AIObject aiObj = findObj.GetComponent<AIObject>();
            // An angleValue of -1 turns off the cone check. Otherwise the dot product uses the
            // unnormalised offset to the target, so the threshold scales with the target's
            // distance.
            if (angleValue != -1)
            {
                Vector2 dir = aiObj.getPosition() - caster.getPosition();
                Vector2 caster_dir = new Vector2(caster.transform.forward.x, caster.transform.forward.z);
                if (Vector2.Dot(dir, caster_dir) < angleValue)
                {
                    continue;
                }
            }

            if (aiObj.getDeath())
            {
                continue;
            }

            if (aiObj != null)
            {
                ImpactObject imp = ImpactObject.NewImpact(caster, aiObj, impactID, lvl);
            }
        }
    }

    private void genBullet(Vector2 movePos)
    {
        if (caster != null)
        {
            // The bullet spawns one unit from the caster toward movePos and, once created, is
            // given movePos as its target point.
            Vector2 bulletPos = caster.getPosition() + (movePos - caster.getPosition()).normalized;
            Bullet.NewBullet(caster, bulletID, bulletPos, lvl, (Bullet.BulletFinish)delegate (Bullet bu1)
            {
                Bullet bullet = bu1;
                if (bullet != null)
                {
                    bullet.targetPos = movePos;
                    bullet.Active();
                }
            });
        }
    }

}
