/*
 * Converts the boolean in task data slot 0 into a 0/1 int, finishes at 1, shows "n/1" in the
 * notice, and opens GUICopy with the arguments 0 and 0.
 */
using UnityEngine;
using System.Collections;

public class Task_199 : Task {
	int city2;
	public Task_199 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		city2 = (byte)(getBool(0)?1:0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		// Only 0 or 1 is ever stored, so this is true exactly when the flag was true.
		if (city2 >= 1) {
			return true;
		}			
		return false;
	}

	public override string GetNotice( ){
		string notices = string.Empty;
		notices = notice.Replace("[T0]","[FFFF00]"+ city2.ToString() + "/" + "1" + "[-]");
		return notices;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){0,0};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
