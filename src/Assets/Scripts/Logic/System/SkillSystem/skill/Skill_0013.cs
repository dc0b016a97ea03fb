/*
 * Fires several waves of bullet fans after a wind-up. reset sets the wave count from INT(6) and
 * primes the timers. Each tick past fireTime that has also waited preTime since the last wave
 * sends out bulletNum bullets spread around the caster's current facing. waveNum is then
 * decremented, and the skill stops when it reaches 0.
 */
using UnityEngine;

public class Skill_0013 : Skill
{
	#region 技能的状态
    float beginTime;     //记录是否已经达到执行发射的时间阀值

    int actionID;
    int bulletID;
    float offset;
    float length;
    int bulletNum;
    int waveNum;
    float preTime;

    float tickTime;
    #endregion

    public override void onCreate()
    {
        actionID = INT(0);
        bulletID = INT(2);
        offset = FLOAT(3);
        length = FLOAT(4);
        bulletNum = INT(5);
        preTime = FLOAT(7);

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
         tickTime += Time.deltaTime;
         beginTime += Time.deltaTime;
       

        if (beginTime > fireTime)
        {
            if (tickTime < preTime)
            {
                return;
            }
            tickTime = 0f;
            waveNum--;

            Vector2 movePos = Vector2.zero;
            // The facing is read fresh for each wave and flattened onto the ground plane, so the
            // fan follows the caster if it turns between waves.
            Vector3 dirFromSelf = caster.transform.forward.normalized;
            dirFromSelf = new Vector3(dirFromSelf.x, 0f, dirFromSelf.z);
            Vector2 newDirFromSelfV2 = Vector2.zero;
            
            for (int i = 0; i < bulletNum; i++)
			{
                // Rotations accumulate as in a simple fan. With offset 15 the net angles are 0,
                // +15, -15, +30, -30.
                if (i % 2 == 0)
                {
                    dirFromSelf = Quaternion.Euler(0, -(offset * i), 0) * dirFromSelf;
                }
                else
                {
                    dirFromSelf = Quaternion.Euler(0, offset * i, 0) * dirFromSelf;
                }
                
                newDirFromSelfV2 = new Vector2(dirFromSelf.x, dirFromSelf.z);
                movePos = caster.getPosition() + newDirFromSelfV2 * length;
                genBullet(movePos);
			}

            if (waveNum == 0)
            {
                stop();
            }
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
        // Priming tickTime to preTime makes the first wave fire on the first tick past fireTime.
        // With waveNum 3 and preTime 0.4, waves go out at about 0, 0.4 and 0.8 seconds after that
        // point.
        tickTime = preTime;
        waveNum = INT(6);
    }

    void playAction()
	{
        if (actionID != -1)
        {
            if (actionSpeed != 1)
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
        if (caster != null)
        {
            // Each bullet starts one unit from the caster toward its own target point, so its
            // spawn point already lies along its fan direction.
            Vector2 currentPos = caster.getPosition() + (movePos - caster.getPosition()).normalized;
            Bullet.NewBullet(caster, bulletID, currentPos, lvl, (bu1) =>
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
