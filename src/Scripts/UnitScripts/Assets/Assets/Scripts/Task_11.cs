using UnityEngine;

public class Task_11 : Task {

	//等级开放(等级到达[ffff00]10级[-])
	//<id>11</id>
	//<notice>等级开放(等级到达[ffff00][T0][-]级)</notice>
	//<level>5</level>
	//<icon type="int">3</icon>
	//<page type="int">2</page>
	//<leixing type="int">8</leixing>
	//<expiration>3600</expiration>
	//<teacher>158</teacher>
	//<teacher2>265</teacher2>
	//<solvejump>打开侠客列表</solvejump>
	//<problem>等级开放</problem>
	//<solve>等级开放</solve>
	//<icontext>等级开放</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">2</iconpanel>
	//<startText></startText>
	//<client_finishscript></client_finishscript>
	//<picture type="int">102</picture>

	int heroLevel = 0;

	public Task_11 () : base ()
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
		
		heroLevel = getByte (0);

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
		return heroLevel >= 10;
	}
	
	public override string GetNotice () {

		string str = string.Empty;

		str = notice.Replace("[T0]","[FFFF00]" + heroLevel.ToString () + "/10[-]");
		
		return str;
	}

	public override void GoOn ()
	{
		GUISystem.Open ("GUIHeroList");
	}

}
