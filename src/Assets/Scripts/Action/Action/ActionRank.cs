/*
 * Passes every rank reply straight to the rank list handler.
 */
using UnityEngine;

public class ActionRank : Action
{
	public ActionRank()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
        GameData.Rank.ResRankList(evt);
		return true;
	}
}
