/*
 * Passes every energy reply to the energy-regain handler, whatever its op.
 */
using UnityEngine;

public class ActionEventEnergyRes : Action
{
	public ActionEventEnergyRes()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		GameData.Event.Energy.ResRegainEnergy(evt);		
		return true;
	}
}
