using UnityEngine;

public class Task_100 : Task {

	//开启阵法(【】     ————战力50000；[3195c2]开启阵法[-])
	//<id>100</id>
	//<notice type="String">开启阵法(【[66C449]${ItemName('140000')}[-]】     ————战力[FFFF00]50000[-]；[3195c2]开启阵法[-])</notice>
	//<startText></startText>
	//<icontext>开启阵法</icontext>
	//<mapnpcid type="int">0</mapnpcid>
	//<iconpanel type="int">2</iconpanel>
	//<solvejump>打开阵法</solvejump>
	//<problem>开启阵法</problem>
	//<solve>付出战力</solve>
	//<level>11</level>
	//<icon type="int">3</icon>
	//<page type="int">2</page>
	//<leixing type="int">0</leixing>
	//<parameterCode type="int">140003</parameterCode>
	//<expiration>3600</expiration>
	//<teacher>158</teacher>
	//<teacher2>268</teacher2>
	//<client_finishscript></client_finishscript>
	//<picture type="int">180</picture>

	bool isfinish = false;

	public Task_100 () : base ()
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

	public override string GetNotice () {

		return notice;
	}
	
	public override void GoOn ()
	{
		GUISystem.Open ("GUIEmbattleSelector");
	}

}
