/*
 * Handles a skill use event by returning true without reading the event, so it has no effect on
 * game state.
 */
using System;

/// <summary>
/// 拥有的技能
/// </summary>
//-----------------------------------------------------------------
// ActionSkillUse
//-----------------------------------------------------------------
public class ActionSkillUse : Action
{
    //-------------------------------------------------------------
    public ActionSkillUse()
	{
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		return true;
    }
}
