using UnityEngine;

public class Task_110 : Task {

	//等级提升((还有[ffff00]6[-]关没开启))
	//<id>110</id>
	//<notice type="String">等级提升((还有[ffff00][T0][-]关没开启))</notice>
	//<startText></startText>
	//<icontext>等级提升</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">2</iconpanel>
	//<solvejump>打开冒险</solvejump>
	//<problem>提升等级</problem>
	//<solve>等级提升</solve>
	//<level>12</level>
	//<icon type="int">3</icon>
	//<page type="int">2</page>
	//<leixing type="int">8</leixing>
	//<expiration>3600</expiration>
	//<teacher>158</teacher>
	//<teacher2>265</teacher2>
	//<client_finishscript></client_finishscript>
	//<picture type="int">102</picture>

	int level = 0;
	
	public Task_110 () : base ()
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
		
		level = getByte (0);
		
		CheckSubmit ();
	}
	
	protected override void onTickTask ()
	{
	}
	
	protected override void EndTask ()
	{
	}

	public override bool IsTaskFinish () {

		return level >= 50;
	}

	public override string GetNotice () {

		string str = string.Empty;
		
		str = notice.Replace("[T0]","[FFFF00]" + level.ToString () + "/50[-]");

		return str;
	}
	
	public override void GoOn ()
	{
		GUISystem.Open ("GUICopy");
	}

}
