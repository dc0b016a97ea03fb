/*
 * Fires one projectile after a wind-up. onCreate reads the action id, wind-up time, bullet id and
 * spawn offset from params 0–3. Activation zeroes the timer and plays the caster's action only if
 * there is a target. onTick counts time and, once the wind-up passes, spawns one bullet aimed at
 * the caster's target and stops the skill.
 */
using UnityEngine;

public class Skill_0001 : Skill
{
	#region 技能的状态
    float beginTime;     //记录是否已经达到执行发射的时间阀值

    bool fire;          // 是否已经施放了 

    int actionID;
    int bulletID;
    float offset;

    #endregion


    public override void onCreate()
    {
        beginTime = 0f;
        actionID = INT(0);
        bulletID = INT(2);
        offset = FLOAT(3);
        // FireTime keeps the unscaled copy that changeSpeed divides.
        fireTime = FLOAT(1);
        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        // Checked before time accrues, so a dead caster never fires.
        if (caster.getDeath()) //当施放者死亡的时候, 修改其Play状态 
        {
            stop();
            return ;
        }
        beginTime += Time.deltaTime;

        // The fire flag limits each activation to one bullet even if ticks continue after stop.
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

    void reset()
    {
    }

    void playAction()
	{
        beginTime = 0f;
		AIObject ai = caster.getTarget();
		fire = false;
		if (ai != null && actionID != -1)
		{
            // Any speed other than exactly 1 uses playMainAction.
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
        if (caster != null && caster.getTarget() != null)
        {
            AIObject target = caster.getTarget();

            // The spawn point is offset units from the caster toward the target; for a caster at
            // (0,0), a target at (3,4) and an offset of 1, it is (0.6,0.8).
            Vector2 pos = caster.getPosition() + (target.getPosition() - caster.getPosition()).normalized * offset;
            
            Bullet.NewBullet(caster, bulletID, pos, lvl, (bu1) =>
            {
                // The callback reads the caster's target again, so the bullet follows whatever
                // target the caster has when it spawns.
                if (caster != null)
                {
                    Bullet bullet = bu1;
                    bullet.target = caster.getTarget();
                    bullet.Active();
                }
            });
        }
    }
}
