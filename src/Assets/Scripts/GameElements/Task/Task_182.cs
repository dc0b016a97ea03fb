/*
 * Reads a byte count from task data slot 0, finishes at 3 or more, shows "n/3" in the notice, and
 * opens GUICopy with the arguments 3 and 0.
 */
using UnityEngine;
using System.Collections;

public class Task_182 : Task {
	int finishIndex;
	public Task_182 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		finishIndex = getByte(0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		// Counts above 3 still finish the task but show as, say, "4/3" in the notice.
		if (finishIndex >= 3) {
			return true;
		}			
		return false;
	}

	public override string GetNotice( ){
		string notices = string.Empty;
		notices = notice.Replace("[T0]","[FFFF00]"+ finishIndex.ToString() + "/" + "3" + "[-]");
		return notices;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){3,0};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
