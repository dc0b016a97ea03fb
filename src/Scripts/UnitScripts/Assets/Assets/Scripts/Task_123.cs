/*
 * Completes once flag 0 of the task data is set. GoOn opens the copy screen in copy battle mode
 * with parameters 14 and 1.
 */
using UnityEngine;
using System.Collections;

public class Task_123 : Task {

	//第三个城镇击杀BOSS(指点霸王:三楼左一)
	//<id>123</id>
	//<notice>第三个城镇击杀BOSS(指点霸王:三楼左一)</notice>
	//<startText></startText>
	//<icontext>独霸一方</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">3</iconpanel>
	//<solvejump>第三个城镇击杀BOSS</solvejump>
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

	int city2 = 0;
	
	public Task_123 () : base ()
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
		
		// Turns the flag into a 0-or-1 count for the threshold check and for the notice progress
		// text.
		city2 = getBool(0) ? 1 : 0;
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}

	public override bool IsTaskFinish () {

		return city2 >= 1;
	}

	public override string GetNotice () {
		
		string str = string.Empty;

		// Replaces [T0] with the count over 1 in yellow, e.g. [FFFF00]0/1[-] before the flag is
		// set.
		str = notice.Replace("[T0]","[FFFF00]" + city2.ToString () + "/1[-]");
		
		return str;
	}

	public override void GoOn ()
	{
		// The battle mode is set first, then 14 and 1 are passed, in that order, to GUICopy.
		GameData.Invade.battleMode = GDInvade.modeCopy;
		ArrayList parameters;
		
		parameters = new ArrayList ();
		
		parameters.Add (14);
		
		parameters.Add (1);
		
		GameData.SceneSkip.Skip ("GUICopy", parameters);
	}

}
