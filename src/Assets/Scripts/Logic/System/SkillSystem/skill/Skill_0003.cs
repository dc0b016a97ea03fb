/*
 * Fires a fan of bullets once after a wind-up. onActive reloads the bullet settings through reset
 * and plays the cast animation. onTick waits until beginTime passes fireTime, then computes
 * bulletNum target points spread around the caster's current facing at distance length. It spawns
 * one bullet per point through genBullet and then stops.
 */
using UnityEngine;

public class Skill_0003 : Skill
{
	#region 技能的状态
    float beginTime;     //记录是否已经达到执行发射的时间阀值

    bool fire;          // 是否已经施放了 

    int actionID;
    int bulletID;
    float offset;
    float length;
    int bulletNum;

    #endregion


    public override void onCreate()
    {
        actionID = INT(0);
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
        // Once the volley is out, further ticks do nothing until the next activation clears fire.
        if (fire) return;

        beginTime += Time.deltaTime;

        if (beginTime> fireTime)
        {      
            Vector3 dirFromSelf = caster.transform.forward.normalized;
            Vector2 newDirV2FromSelf = new Vector2(dirFromSelf.x, dirFromSelf.z);
            Vector2 movePos = caster.getPosition() + newDirV2FromSelf * length;
            Vector3 newDir = new Vector3(newDirV2FromSelf.x, 0f, newDirV2FromSelf.y);
            //本次受击的目标 
            for (int i = 0; i < bulletNum; i++)
			{
                // Rotations accumulate on newDir, alternating in sign and growing in size. With
                // offset 10 the net angles are 0, +10, -10, +20, -20, so the bullets spread evenly
                // on both sides of the facing.
                if (i % 2 == 0)
                {
                    newDir = Quaternion.Euler(0, -(offset * i), 0) * newDir;
                }
                else
                {
                    newDir = Quaternion.Euler(0, offset * i, 0) * newDir;
                }

                newDirV2FromSelf = new Vector2(newDir.x, newDir.z);
                movePos = caster.getPosition() + newDirV2FromSelf * length;

                genBullet(movePos);
			}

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
		beginTime = 0f;
		fire = false;
        // These values are read on every activation rather than once in onCreate.
        bulletID = INT(2);
        offset = FLOAT(3) ;
        length = FLOAT(4);
        bulletNum = INT(5);
    }

	void playAction()
	{
		AIObject ai = caster.getTarget();
		
		if (ai != null && actionID != -1)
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

    void genBullet(Vector2 movePos)
    {
        AIObject target = caster.getTarget();
        Vector3 dirFromSelf = caster.transform.forward.normalized;
        Vector2 newDirFromSelf = new Vector2(dirFromSelf.x, dirFromSelf.z);
        // Every bullet starts one unit ahead of the caster along its facing. Only targetPos, set
        // in the callback, differs between bullets.
        Vector2 buPos = caster.getPosition() + newDirFromSelf;

        Bullet.NewBullet(caster, bulletID, buPos, lvl, (bu1) =>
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
