/*
 * Dispatches training-hall responses on an 8-wide opcode: 0x0 is info, 0x1 is train and 0x2 is
 * reset, each sent to GameData.Train. Any other code is ignored, and the result is always true.
 */
using System;

/// <summary>
/// 演武修炼馆返回
/// </summary>
//-----------------------------------------------------------------
// ActionTrainData
//-----------------------------------------------------------------
public class ActionTrainData : Action
{
	//------------------------------------------------------------- 
    public ActionTrainData() {
    }
    public override bool execute(Session session, NetEvent evt) 
    {
		int op = evt.getInt(8);
		switch(op)
		{
			case 0x0:
				GameData.Train.ResInfo(evt);
				break;
			case 0x1:
				GameData.Train.ResTrain(evt);
				break;
			case 0x2:
				GameData.Train.ResReset(evt);
				break;
		}
		return true;
    }
}
