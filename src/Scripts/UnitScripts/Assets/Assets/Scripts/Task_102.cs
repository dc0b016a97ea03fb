using UnityEngine;
using System.Collections;

public class Task_102 : Task {

	//强化神将侠侣(战力  +)
	//<id>102</id>
	//<notice type="String">强化神将侠侣(战力  +)</notice>
	//<startText></startText>
	//<icontext>强化神将侠侣</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">2</iconpanel>
	//<solvejump>打开侠客</solvejump>
	//<problem>强化神将侠侣</problem>
	//<solve>提升战力</solve>
	//<level>11</level>
	//<icon type="int">3</icon>
	//<page type="int">2</page>
	//<leixing type="int">0</leixing>
	//<parameterCode type="int">140001</parameterCode>
	//<expiration>3600</expiration>
	//<teacher>158</teacher>
	//<teacher2>267</teacher2>
	//<client_finishscript></client_finishscript>
	//<picture type="int">1</picture>

	bool isfinish = false;
	
	public Task_102 () : base ()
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
		
		isfinish = getBool (0);
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}
	
	public override bool IsTaskFinish ()
	{
		return isfinish;
	}
	
	public override string GetNotice() {
		
		return notice;
	}
	
	public override void GoOn ()
	{
		ArrayList parameters;

		parameters = new ArrayList ();
		
		parameters.Add (0);

		parameters.Add (4);

		GameData.SceneSkip.Skip ("GUIHero", parameters);
	}

}
