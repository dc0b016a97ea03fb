/*
 * Reads a byte count from task data slot 0, finishes at 5 or more, shows "n/5" in the notice, and
 * opens GUICopy with the arguments 2 and 2.
 */
using UnityEngine;
using System.Collections;

public class Task_191 : Task {
	int killSize;
	public Task_191 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		killSize = getByte(0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		if (killSize >= 5) {
			return true;
		}			
		return false;
	}

	public override string GetNotice( ){
		string notices = string.Empty;
		// String concatenation turns the int and the literal 5 into text, giving for example
		// "[FFFF00]3/5[-]".
		notices = notice.Replace("[T0]","[FFFF00]"+ killSize + "/" + 5 + "[-]");
		return notices;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){2,2};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
