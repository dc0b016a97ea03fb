/*
 * One-shot command that adds an impact with its id, serial and duration, or removes one by serial,
 * depending on operate. Any other operate value does nothing. It returns GC_OK straight away, so
 * GameCommand never keeps it.
 */
using UnityEngine;

public class ImpactCommand : Command 
{
	public int impactID = 0;
	public string serial = "";
	public float lastTime = 0.0f;
	public string operate = "ADD";

	public ImpactCommand()
	{
		CMDTYPE = "Impact";
	}

	public override GC_RESULT onCommand ()
	{
		Impact impactComp = gameObj.GetComponent<Impact>();
		
		if(operate == "ADD")
		{
			impactComp.addImpact(impactID, serial, lastTime);
		}
		
		if(operate == "REMOVE")
		{
			impactComp.removeImpact(serial);
		}

		return GC_RESULT.GC_OK;
	}

	public override GC_RESULT onTick ()
	{
		return GC_RESULT.GC_OK;
	}
}
