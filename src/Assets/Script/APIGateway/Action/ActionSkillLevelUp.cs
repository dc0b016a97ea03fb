/*
 * Accepts a skill level-up event and returns true at once; none of the event's fields are read or
 * applied.
 */
using System;

/// <summary>
/// 拥有的技能
/// </summary>
//-----------------------------------------------------------------
// ActionSkillLevelUp 
//-----------------------------------------------------------------
public class ActionSkillLevelUp : Action
{
    //-------------------------------------------------------------
    public ActionSkillLevelUp()
	{
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		return true;
    }
}
