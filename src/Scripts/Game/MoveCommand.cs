/*
 * Starts moving the object from currentPos to targetPos at its MoveAble speed and stays running
 * while Movement reports it is moving.
 */
using UnityEngine;

public class MoveCommand : Command 
{
	public Vector2 targetPos = Vector2.zero;
	public Vector2 currentPos = Vector2.zero;

	public int serial;

	public MoveCommand()
	{
		CMDTYPE = "Move";
	}

	public override GC_RESULT onCommand ()
	{
		Movement move = gameObj.GetComponent<Movement>();
		MoveAble ableComp = gameObj.GetComponent<MoveAble>();

		move.startMove(currentPos, targetPos, ableComp.D_Speed, true);

		return GC_RESULT.GC_RUN;
	}

	public override GC_RESULT onTick ()
	{
		Movement move = gameObj.GetComponent<Movement>();
		
		if(move.isMoving() == true)
		{
			return GC_RESULT.GC_RUN;
		}

		// Returning GC_OK once movement stops frees GameCommand's current slot.
		return GC_RESULT.GC_OK;
	}
}
