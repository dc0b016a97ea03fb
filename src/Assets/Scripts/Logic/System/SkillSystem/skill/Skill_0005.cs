/*
 * Launches one bullet at the target's current position and plays the cast animation with no delay,
 * but only if the caster has a target when activated. onTick does nothing, so all of the skill's
 * work happens in onActive.
 */
using UnityEngine;

public class Skill_0005 : Skill
{
	#region 技能的状态
    int actionID;
    int bulletID;

    #endregion

    public override void onCreate()
    {
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
 
    } 

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
	{
        actionID = INT(0);
        bulletID = INT(1);
    }

	void playAction()
	{
		AIObject target = caster.getTarget();
        if (target != null)
        {
            caster.playAction(actionID, 0f);
            genBullet();
        }
	}

    void genBullet()
    {
        AIObject target = caster.getTarget();

        // The target is fetched again here, so the bullet aims at the target's position at spawn
        // time.
        if (caster != null && target != null)
        {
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
