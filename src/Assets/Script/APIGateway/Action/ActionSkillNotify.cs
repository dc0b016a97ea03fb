/*
 * Reads a skill state push and passes it to the current game level.
 */
using System;

/// <summary>
/// 技能状态变化推送
/// </summary>
//-----------------------------------------------------------------
// ActionSkillNotify
//-----------------------------------------------------------------
public class ActionSkillNotify : Action
{
    //-------------------------------------------------------------
    public ActionSkillNotify()
	{
    }
    
    public override bool execute(Session session, NetEvent evt)
    {
		// Three fields are read in order: a 32-wide skill ID, then two 1-wide flags for on and
		// float, which are handed to skillNotify unchanged.
		int skillId = evt.getInt(32);
		int isOn = evt.getInt(1);
		int isFloat = evt.getInt(1);
		GameLevel level = MainProcedure.GetGameLevel();
		level.skillNotify(skillId, isOn, isFloat);
		return true;
    }
}
