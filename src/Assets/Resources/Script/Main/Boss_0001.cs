/*
 * Personal-dungeon boss that keeps AI_PersonalBoss behaviour and reports type 1.
 */
using UnityEngine;

//个人副本boss
public class Boss_0001 : AI_PersonalBoss {

	public override int getType ()
	{
		return 1;
	}
}
