/*
 * Handles a skill error event by returning true without reading any of its fields, so the event
 * changes no game state.
 */
using System;

/// <summary>
/// 拥有的技能
/// </summary>
//-----------------------------------------------------------------
// ActionSkillError 
//-----------------------------------------------------------------
public class ActionSkillError : Action
{
    //-------------------------------------------------------------
    public ActionSkillError()
	{
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		return true;
    }
}
