/*
 * Command is the base for per-object commands, and GameCommand runs them. pushCommand calls
 * onCommand once and keeps the command according to the result, and Update then ticks it each
 * frame until it ends. There are two slots, current and next; a new running command replaces the
 * current one without any call to the old one.
 */
using UnityEngine;

public abstract class Command
{
	public GameObject gameObj;
	public GameCommand gameCmd;
	protected string CMDTYPE = "";

	public string Type()
	{
		return CMDTYPE;
	}

	public void PushCommand()
	{
		gameCmd = gameObj.GetComponent<GameCommand>();
		gameCmd.pushCommand(this);
	}

	public abstract GC_RESULT onCommand();
	public abstract GC_RESULT onTick();
};

public class GameCommand : MonoBehaviour 
{
	private Command mNextCmd;
	private Command mCurrentCmd;

	public Command getCurrentCommand()
	{
		return mCurrentCmd;
	}

	/// <summary>
	/// Disabling drops both commands, so re-enabling starts with none.
	/// </summary>
	void OnDisable()
	{
		mCurrentCmd = null;
		mNextCmd = null;
	}
	
	public void pushCommand(Command cmd)
	{
		GC_RESULT VR = cmd.onCommand();
		
		// GC_OK and GC_FAIL are dropped at once; GC_RUN becomes current and GC_WAIT is held as
		// next.
		switch(VR)
		{
		case GC_RESULT.GC_OK:
			break;
		case GC_RESULT.GC_FAIL:
			break;
		case GC_RESULT.GC_RUN:
			mCurrentCmd = cmd;
			break;
		case GC_RESULT.GC_WAIT:
			mNextCmd = cmd;
			break;
		}
	}
	
	void Update()
	{
		if(mCurrentCmd != null)
		{
			GC_RESULT VR = mCurrentCmd.onTick();
			
			switch(VR)
			{
			case GC_RESULT.GC_OK:
				mCurrentCmd = null;
				break;
			case GC_RESULT.GC_FAIL:
				mCurrentCmd = null;
				break;
			case GC_RESULT.GC_RUN:
				break;
			case GC_RESULT.GC_WAIT:
				break;
			}
		}
		
		if(mNextCmd != null)
		{
			// The waiting command is dropped on any result but GC_WAIT, GC_RUN included; it is
			// never moved into the current slot.
			GC_RESULT VR = mNextCmd.onTick();
			
			switch(VR)
			{
			case GC_RESULT.GC_OK:
				mNextCmd = null;
				break;
			case GC_RESULT.GC_FAIL:
				mNextCmd = null;
				break;
			case GC_RESULT.GC_RUN:
				mNextCmd = null;
				break;
			case GC_RESULT.GC_WAIT:
				break;
			}
		}	
	}
};
