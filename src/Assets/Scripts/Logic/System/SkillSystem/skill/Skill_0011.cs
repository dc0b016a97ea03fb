/*
 * Lays down waves of bullets that march outward from where the caster stood. onActive plays the
 * animation and records the caster's position and facing. After fireTime, every buDisTime seconds,
 * onTick spawns bulletLineNum bullets at radius offset along spread directions. It then widens
 * offset by budistance and counts buNum down, stopping at 0.
 */
using UnityEngine;

public class Skill_0011 : Skill
{
	#region 技能的状态
    int actionID;
    int impactID;
    int bulletID;
    float budistance;
    float beginTime;
    int buNum;
    float offset;
    Vector3 rota;
    float buDisTime;
    float tickTime;
    Vector2 buPos;
    int isrota;
    int bulletLineNum;
    float Angle;
    #endregion

    public override void onCreate()
    {
        actionID = INT(0);
        fireTime = FLOAT(1);
        bulletID = INT(2);
        budistance = FLOAT(3);
        buDisTime = FLOAT(6);
        isrota = INT(7);
        bulletLineNum = INT(8);
        Angle = FLOAT(9);
        FireTime = fireTime;
    }

    public override void onActive()
    {
        playAction();
        buNum = INT(4);
        offset = FLOAT(5);
        buPos = caster.getPosition();
        // buPos and rota are captured once here, so later waves keep the activation origin and
        // direction even if the caster moves or turns.
        rota = caster.transform.forward.normalized;
    }

    public override void onTick()
    {
        if (caster == null)
        {
            stop();
            return;
        }
        // tickTime also runs during the wind-up. If buDisTime has already passed by fireTime, the
        // first wave goes out on the first tick past fireTime.
        tickTime += Time.deltaTime;
        beginTime += Time.deltaTime;

        if (beginTime > fireTime)
        {
            if (buNum != 0 && tickTime > buDisTime)
            {
                Vector3 newOffset = rota;
                for (int i = 0; i < bulletLineNum; i++)
                {
                    if (i % 2 == 0)
                    {
                        // Rotations accumulate with alternating sign. For i = 0 to 4 the net
                        // angles are 0, -Angle, +Angle, -2Angle, +2Angle.
                        newOffset = Quaternion.Euler(0, Angle * i, 0) * newOffset;
                    }
                    else 
                    {
                        newOffset = Quaternion.Euler(0, -(Angle * i), 0) * newOffset;
                    }
                     
                    genBullet(buPos + new Vector2(newOffset.x, newOffset.z) * offset);
                } 

                // With offset 1, budistance 2 and buNum 3, the waves land at radius 1, 3 and 5.
                offset += budistance;
                buNum--;
                tickTime = 0.0f;
            }
            else if (buNum == 0)
            {
                stop();
            }
        }
    }

    void playAction()
    {
        beginTime = 0f;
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

    public override void onStop()
    {
    }

    public override void onDestroy()
    {
    }

    void reset()
	{
	}

    void genBullet(Vector2 bupos) 
    {
        if (caster != null)
        {   
            Bullet.NewBullet(caster, bulletID, bupos, lvl, (bu1) =>
            {
                Bullet bullet = bu1;

                if (bullet == null)
                {
                    return;
                }

                // With isrota 0, each bullet is turned to face the activation direction; otherwise
                // its orientation at spawn is left unchanged.
                if (isrota == 0)
                {
                    bullet.transform.forward = new Vector3(rota.x, 0f, rota.z);
                }

                bullet.Active();
            });
        }
    }
}
