/*
 * Decodes a skill-animation event from the server into an ActionCommand and queues it with
 * PushCommand, while the dodge action below accepts its event without reading it. Fields are read
 * strictly in wire order. The actor comes first, then the skill. After that come an optional
 * fire-time block and an optional movement block, each introduced by a flag that is 1 when the
 * block is present.
 */
using System;

/// <summary>
/// 有技能播放
/// </summary>
//-----------------------------------------------------------------
// ActionSkillAnimation 
//-----------------------------------------------------------------
public class ActionSkillAnimation : Action
{
    //-------------------------------------------------------------
    public ActionSkillAnimation()
	{
    }
    
    public override bool execute(Session session, NetEvent evt) 
    {
		// 4 << 3 is 32, the same width ActionSkillNotify passes as a literal; the actor ID is read
		// before the skill ID.
		int actorID = evt.getInt(4 << 3);
		int skillID = evt.getInt(4 << 3);
		
		ActionCommand command = new ActionCommand();
		command.actionID = skillID;
		command.gameObj = MainProcedure.GetGameLevel().findObject(actorID);
		
		int isTime = evt.getInt(1);
		if (isTime == 1)
		{
			// 2 << 3 is 16; the integer read here is converted to float before it becomes
			// fireTime.
			float time = (float)evt.getInt(2 << 3);
			command.fireTime = time;
		}
		
		int isMove = evt.getInt(1);
		if (isMove == 1)
		{
			UnityEngine.Vector2 curPos = new UnityEngine.Vector2();
			UnityEngine.Vector2 tarPos = new UnityEngine.Vector2();
			float moveSpeed = 0.0f;

			curPos.x = evt.getFloat();
			curPos.y = evt.getFloat();
			tarPos.x = evt.getFloat();
			tarPos.y = evt.getFloat();
			moveSpeed = evt.getFloat();

			command.needMove = true;
			command.curPos = curPos;
			command.tarPos = tarPos;
			command.moveSpeed = moveSpeed;
		}

		command.PushCommand();
		
		return true;
    }
}
//-----------------------------------------------------------------
// ActionSkillDodge
//-----------------------------------------------------------------
public class ActionSkillDodge : Action
{
    //-------------------------------------------------------------
    public ActionSkillDodge() {
    }
    public override bool execute(Session session, NetEvent evt) 
    {
		return true;
    }
}
