/*
 * Invincible trap AI that scans every half second for foes within radius of its spawn point and
 * fires its skill at the first living one with a usable target level. After firing it stops
 * scanning and removes itself five seconds later.
 */
using UnityEngine;
using System.Collections;

public class AI_Trap : AIObject {
	float tickTime = 0;
	float findTime = 0.5f;
	bool isFire;
	float fireTime;
	System.Collections.ArrayList arr = new System.Collections.ArrayList();
	public static bool s_ShowTrapAwake = true;
	public override void onCreate()
	{
		target = this;
		spwanPos = getPosition();
		isInvincible = true;


		if (!s_ShowTrapAwake)
		{

			mCharacter.setHidden(false);
		}
	}

	public override void onTick()
	{
		// Once fired, the trap only counts down, and the return skips any further scans until
		// removal.
		if(isFire)
		{
			fireTime+=Time.deltaTime;
			if(fireTime>5)
			{
				AIObject.RemoveAI(this);
			}
			else
			{
				return;
			}
		}
		tickTime+= Time.deltaTime;
		if(tickTime>findTime)
		{
			tickTime = 0;
			arr = findFoeObject(spwanPos,radius);
			if(arr.Count==0) return;
			AIObject obj = null;
			foreach(GameObject str in arr)
			{
				obj = str.GetComponent<AIObject>();
				if(obj==null)
				{
					continue;
				}
				int level = getTargetLevel(obj.getType());
				// A target level of -1 means this object is ignored.
				if(level==-1)
				{
					continue;
				}
				if(obj !=null && !obj.getDeath())
				{
					if (GameData.Mission.Now!=null && GameData.Mission.Now.GetType() ==typeof(GSInvadeMission))
					{
						GameData.Mission.Now.LoseTrap(mMissionData.fitCell(getPosition()).mat.ID,info.id);
					}
					mCharacter.setHidden(true);
					readySkill().active();
					isFire = true;
					break;
				}
			}
		}
	}
}
