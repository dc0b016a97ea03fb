/*
 * Once fireTime has passed since activation, queues AiNum DumpInfo entries with the game level at
 * spots near the caster's map cell, then stops. onCreate reads its settings from INT and FLOAT by
 * index. onActive resets the timer and plays the caster's action, and onTick stops early if the
 * caster is dead.
 */
using UnityEngine;

public class Skill_0016 : Skill
{
    private int actionID = -1;
    
    private int AiNum;
    private float AiExsitTime;

    private float beginTime;
    private bool fire;

    private System.Random r = new System.Random();
    private int Impactid = -1;

    public Skill_0016()
        : base()
    {
    }

    public override void onCreate()
    {
        beginTime = 0;

        actionID = INT(0);
        fireTime = FLOAT(1);

        AiNum = INT(2);
        AiExsitTime = FLOAT(3);
        Impactid = INT(4);

        FireTime = fireTime;
    }

    public override void onActive()
    {
        reset();
        playAction();
    }

    public override void onTick()
    {
        if (caster.getDeath())
        {
            stop();
            return;
        }

        beginTime += Time.deltaTime;

        if (!fire && beginTime > fireTime)
        {
            MissionCell mapCell = caster.mMissionData.fitCell(caster.getPosition()); 
            if(mapCell != null)
            {
                Vector3 cellPos = mapCell.mat.transform.position;

                for(int i = 0; i < AiNum; i++)
                {
                    // Integer division: r.Next(0,48) - 24 lies in -24..23, and /10 truncates
                    // toward zero, so each offset is a whole number from -2 to 2 on x and on z.
                    // For example, 17 gives -7/10 = 0.
                    Vector2 aiPos = new Vector2(cellPos.x + (r.Next(0,48) - 24)/10,cellPos.z + (r.Next(0,48) - 24)/10);
                    DumpInfo dumpinfo = new DumpInfo(caster,aiPos, AiExsitTime, Impactid);
                    GameLevel mGameLevel = MainProcedure.GetGameLevel();
                    if (mGameLevel != null)
                    {
                        mGameLevel.AddDumpAI(dumpinfo);
                    }
                }
            }

            // Stops whether or not a map cell was found under the caster.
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
        beginTime = 0;
        fire = false;
    }

    private void playAction()
    {
        if (actionID != -1)
        {
            caster.playAction(actionID, 0f);
        }
    }
}
