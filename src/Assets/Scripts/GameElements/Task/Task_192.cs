/*
 * Reads a short from task data slot 0 as progress toward 500, shows "n/500" in the notice, and
 * opens GUICopy with 2 and 0 on go-on.
 */
using UnityEngine;
using System.Collections;

public class Task_192 : Task {
	int finishIndex;
	public Task_192 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		finishIndex = getShort(0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		// For example, 499 is not finished and shows "499/500"; 500 or more finishes.
		if (finishIndex >= 500) {
			return true;
		}			
		return false;
	}

	public override string GetNotice( ){
		string notices = string.Empty;
		notices = notice.Replace("[T0]","[FFFF00]"+ finishIndex.ToString() + "/" + "500" + "[-]");
		return notices;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){2,0};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
