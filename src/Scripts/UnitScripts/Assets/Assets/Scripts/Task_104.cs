using UnityEngine;

public class Task_104 : Task {

	//战力提升(查看你的战斗力)
	//<id>104</id>
	//<notice type="String">战力提升(查看你的战斗力)</notice>
	//<startText></startText>
	//<icontext>战力提升</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">2</iconpanel>
	//<solvejump>打开竞技场</solvejump>
	//<problem>提升战力</problem>
	//<solve>提升战力</solve>
	//<level>12</level>
	//<icon type="int">3</icon>
	//<page type="int">2</page>
	//<leixing type="int">14</leixing>
	//<expiration>3600</expiration>
	//<teacher>185</teacher>
	//<teacher2>267</teacher2>
	//<client_finishscript></client_finishscript>
	//<picture type="int">151</picture>

	bool isfinish = false;
	
	public Task_104 () : base ()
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
		GUISystem.Open ("GUIEmbattleSelector");
	}

}
