/*
 * Handles a skill miss event by returning true straight away, leaving its payload unread and game
 * state untouched.
 */
using System;

/// <summary>
/// 技能数据
/// </summary>
//-----------------------------------------------------------------
// ActionSkillMiss
//-----------------------------------------------------------------
public class ActionSkillMiss : Action
{
	//------------------------------------------------------------- 
	public ActionSkillMiss() {
	}
    
    public override bool execute(Session session, NetEvent evt) 
    {
		return true;
    }
	
}
