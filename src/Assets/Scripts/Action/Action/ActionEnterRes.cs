/*
 * Logs the reply and switches the game into its main procedure.
 */
using UnityEngine;

public class ActionEnterRes : Action
{
	public ActionEnterRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		Console.Log("Res Enter Main!");
		MainProcedure.EnterMain();
		return true;
	}
}
