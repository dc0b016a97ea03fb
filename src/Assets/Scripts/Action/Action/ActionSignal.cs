/*
 * Pushes LOGIN_CLOSEWAIT first, then has the login data enter the world.
 */
using UnityEngine;

public class ActionSignal : Action
{
	public ActionSignal()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		EventSystem.PushEvent("LOGIN_CLOSEWAIT");
        GameData.Login.onEnterWorld();
		return true;
	}
}
