using UnityEngine;

//世界boss
public class WorldBoss_0001 : AI_WorldBoss
{
	/////////////////////////////////////非反射调用//////////////////////////////////////
	public override int getType()
	{
		//1 - G_boss100001
		return 1 ;
	}
	
}
