/*
 * A* grid cell tied to a MatrixObject. set stores the object and sets top and left to its position
 * minus 2.5, or to -9999 when there is none. getState returns 1 for a cell with no object or with
 * a living arm of type 1 or 2, and 0 otherwise. getCost gives 80 for such an arm and 10 otherwise.
 */
using UnityEngine;

public class MissionCell : AStarUnit 
{
	public MatrixObject mat;
	
	public int xIndex;
	public int yIndex;
	
	public float top;
	public float left;
	
	public MissionCell()
	{
		set(null);
	}
	
	public void set(MatrixObject m)
	{	
		mat = m;
		if(m != null)
		{
			top = m.transform.position.z - 2.5f;
			left = m.transform.position.x- 2.5f;
		}
		else
		{
			top = -9999;
			left = -9999;
		}
	}
	
	public override int getState()
	{
		if(mat == null)
		{
			return 1;
		}
		// With FindMode 1, occupants are ignored and any cell with an object returns 0.
		if(MissionData.FindMode == 1)
		{
			return 0;
		}
		
		AIObject ai = null;
		ai = mat.getAI(0);
		if(ai == null || ai.getDeath())
		{
			return 0;
		}
		if(ai != null && ai.info.getTag() == 1)
		{
			ArmInfo info = (ArmInfo)ai.info;
			if(info.getArmType() == 1 || info.getArmType() == 2)
			{
				return 1;
			}
		}
		return 0;
	}
	
	public override int getCost()
	{
		AIObject ai = null;
		ai = mat.getAI(0);
		if(ai == null || ai.getDeath())
		{
			return 10;
		}
		if(ai != null && ai.info.getTag() == 1)
		{
			ArmInfo info = (ArmInfo)ai.info;
			if(info.getArmType() == 1 || info.getArmType() == 2)
			{
				return 80;
			}
		}
		return 10;
	}
}
