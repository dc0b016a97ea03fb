/*
 * Turns the boolean in task data slot 0 into a byte of 0 or 1, finishes at 1, shows "n/1" in the
 * notice, and opens GUICopy with the arguments 3 and 1.
 */
using UnityEngine;
using System.Collections;

public class Task_19 : Task {
	byte finish;
	public Task_19 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		finish = (byte)(getBool(0)?1:0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		// This is the same as testing the flag, because the byte can only be 0 or 1.
		if (finish >= 1) {
			return true;
		}			
		return false;
	}

	public override string GetNotice( ){
		string notices = string.Empty;
		notices = notice.Replace("[T0]","[FFFF00]"+ finish.ToString() + "/" + "1" + "[-]");
		return notices;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){3,1};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
