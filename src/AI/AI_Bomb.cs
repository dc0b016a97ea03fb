/*
 * Invincible, self-targeting AI that fires its skill at creation and is removed after one second
 * once its action ends.
 */
using UnityEngine;

public class AI_Bomb : AIObject {
	float TickTime;
	public override void onCreate()
	{
		isInvincible = true;
		target = this;
		readySkill().active();
	}
	
	public override void onTick()
	{
		TickTime += Time.deltaTime;
		if(TickTime>1)
		{
			if(isEndAction())
			{
				AIObject.RemoveAI(this);
			}
		}
	}
}
