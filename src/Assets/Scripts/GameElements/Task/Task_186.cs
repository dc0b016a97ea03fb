/*
 * Uses the boolean in task data slot 0 directly as the finished state, returns the notice
 * unchanged, and opens GUICopy with 3 and 1.
 */
using UnityEngine;
using System.Collections;

public class Task_186 : Task {
	bool finish;
	public Task_186 ():base(){
	
	}

	protected override void BeginTask( ) {
	}

	protected override void onChangeState( ) {
	}

	protected override void onRefreshTask( ) {
		finish = getBool(0);		
		CheckSubmit();
	}

	protected override void onTickTask( ) {
	}

	protected override void EndTask( ) {
	}

	public override bool IsTaskFinish( ) {
		// This field is written only in onRefreshTask, so the result holds the flag from the last
		// refresh.
		return finish;
	}

	public override string GetNotice( ){
		return notice;
	}

	public override void GoOn( ){
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList data = new ArrayList(){3,1};
		GameData.SceneSkip.Skip("GUICopy",data);
		
	}
}
