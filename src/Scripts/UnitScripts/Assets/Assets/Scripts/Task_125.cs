/*
 * Reads a kill count with getByte at index 0 and completes once it reaches 5. GoOn opens the copy
 * screen in copy battle mode with parameters 14 and 2.
 */
using UnityEngine;
using System.Collections;

public class Task_125 : Task {

	//第三个城镇击杀超级BOSS(指点霸王:三楼右二)
	//<id>125</id>
	//<notice>第三个城镇击杀超级BOSS(指点霸王:三楼右二)</notice>
	//<startText></startText>
	//<icontext>独霸一方</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">3</iconpanel>
	//<solvejump>第三个城镇击杀超级BOSS</solvejump>
	//<problem>独霸一方</problem>
	//<solve></solve>
	//<level></level>
	//<icon type="int">13</icon>
	//<page type="int">8</page>
	//<leixing type="int">0</leixing>
	//<parameterCode type="int">0</parameterCode>
	//<expiration>3600</expiration>
	//<teacher>36</teacher>
	//<teacher2>250</teacher2>
	//<client_finishscript></client_finishscript>
	
	int killSize = 0;
	
	public Task_125 () : base ()
	{
	}
	
	protected override void BeginTask ()
	{
	}
	
	protected override void onChangeState ()
	{
	}
	
	protected override void onRefreshTask ()
	{
		
		// Every refresh reads the count again before CheckSubmit runs, so the finish test sees the
		// latest value.
		killSize = getByte(0);
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}

	public override bool IsTaskFinish () {

		// Any count of 5 or more finishes the task.
		return killSize >= 5;
	}

	public override string GetNotice () {
		
		string str = string.Empty;

		// Replaces [T0] with the count over 5, e.g. 3 kills gives [FFFF00]3/5[-].
		str = notice.Replace("[T0]","[FFFF00]" + killSize + "/5[-]");
		
		return str;
	}

	public override void GoOn ()
	{
		// The battle mode is set before 14 and 2 are passed to GUICopy.
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList parameters;
		
		parameters = new ArrayList ();
		
		parameters.Add (14);
		
		parameters.Add (2);
		
		GameData.SceneSkip.Skip ("GUICopy", parameters);
	}
}
