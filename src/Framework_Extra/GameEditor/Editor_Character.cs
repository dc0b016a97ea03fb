/*
 * Provides an on-screen tool for previewing characters. It waits for the resource manager's
 * RESOURCE_INITIALIZE event, then reads the Models, Action and Effect tables and spawns the model
 * from the first Models row under this object. OnGUI draws three rows of '<' and '>' buttons. The
 * hero row destroys and respawns the model at the new index, while the action and effect rows only
 * move a row index and cache that row's id. Clicking the middle action or effect button pushes an
 * ActionCommand or ImpactCommand aimed at the spawned model.
 */
using UnityEngine;

public class Editor_Character : MonoBehaviour {

	public GUIStyle mStyle;

	private DBCItem mModelDBC;
	private GameObject mHero;
	/// <summary>
	/// Row index into the Models table, kept within 0..mHeroCount-1 by the HeroUI buttons.
	/// </summary>
	private int mCurHero;
	private int mHeroCount;

	private DBCItem mActionDBC;
	private int mActionCount;
	private int mCurAction;

	private string mHeroName=string.Empty;
	private int mCurActionID;

	private DBCItem mEffectDBC;
	private int mImpactCount;
	private int mCurImpact;
	private int mCurImpactID;
	


	
	/// <summary>
	/// Static, so it is shared by every instance; it numbers impact commands so that each one gets
	/// a distinct serial.
	/// </summary>
	static int SerialIndex=0;
	
	public void HeroUI()
	{
		// Before the tables load, mHeroCount is 0 and mCurHero is 0, so neither arrow does
		// anything yet.
		if(GUI.Button(new Rect(10,20,30,30),"<",mStyle) )
		{
			if(mCurHero > 0)
			{
				mCurHero--;
				createHero();
			}
		}
		GUI.Label(new Rect(40,20,150,30),mHeroName,mStyle);
		if(GUI.Button(new Rect(190,20,30,30),">",mStyle) )
		{
			if(mCurHero < mHeroCount -1)
			{
				mCurHero++;
				
				createHero();
			}
		}
		
		
	}

	/// <summary>
	/// The model id comes from the "id" column at row mCurHero, and the display name is looked up
	/// by that id. Generator.Generate hands the object back through a callback, so mHero and
	/// mHeroName change only when the callback runs.
	/// </summary>
	public void createHero()
	{
		destroyHeor();

		Generator.ModelInfo info = new Generator.ModelInfo();
		int modelid = mModelDBC.getValue("id",mCurHero).intVal();
		info.mModelID = modelid;
		info.mParent = gameObject.transform;
		info.mPosition = new Vector3(0,1,0);
		info.mLayer = 9;
		Generator.Generate(info,(GameObject obj)=>
		{
			// The components are added here because the object exists only inside the callback.
			mHero = obj;

		mHero.AddComponent("Movement");
		mHero.AddComponent("GameCommand");
		mHero.AddComponent("SkillAction");
		mHero.AddComponent("Impact");
		mHero.AddComponent<Hero>();
		
		mHeroName = mModelDBC.findValue("name","id",modelid.ToString()).strVal();
		}
		);
	}



	public void destroyHeor()
	{
		// Does nothing when no model has been spawned.
		if(mHero != null)
		{
			stopImpact();
			GameObject.Destroy(mHero);
			mHero = null;
		}		
	}

	public void ActionUI()
	{
		if(GUI.Button(new Rect(10,50,30,30),"<",mStyle) )
		{
			if(mCurAction > 0)
			{
				mCurAction --;
				mCurActionID = mActionDBC.getValue("id",mCurAction).intVal();
			}
		}
		
		if(GUI.Button(new Rect(190,50,30,30),">",mStyle) )
		{
			if(mCurAction < mActionCount -1)
			{
				mCurAction ++;
				mCurActionID = mActionDBC.getValue("id",mCurAction).intVal();
			}
		}
		
		// Sends the cached id, not the row index, and does nothing while no model exists.
		if(GUI.Button(new Rect(40,50,150,30),"Action: "+ mCurActionID,mStyle) )
		{
			if(mHero != null)
			{
				ActionCommand cmd = new ActionCommand();
				cmd.gameObj = mHero;
				Logger.LogInfo("Action:"+mCurActionID);
				cmd.actionID = mCurActionID;
				cmd.PushCommand();
			}
		}
	}

	public void ImpactUI()
	{


		if(GUI.Button(new Rect(10,80,30,30),"<",mStyle) )
		{
			if(mCurImpact > 0)
			{
				mCurImpact --;
				mCurImpactID = mEffectDBC.getValue("id",mCurImpact).intVal();
			}
		}
		
		if(GUI.Button(new Rect(190,80,30,30),">",mStyle) )
		{
			if(mCurImpact < mImpactCount -1)
			{
				mCurImpact ++;
				mCurImpactID = mEffectDBC.getValue("id",mCurImpact).intVal();
			}
		}


		if(GUI.Button(new Rect(40,80,150,30),"Effect: "+mCurImpactID,mStyle) )
		{
			if(mHero != null)
			{
				ImpactCommand cmd = new ImpactCommand();
				cmd.gameObj = mHero;
				// Successive clicks produce the serials "Serial0", "Serial1" and so on, and each
				// click adds a new impact rather than replacing the last one.
				cmd.serial = "Serial"+SerialIndex;
				cmd.impactID = mCurImpactID;
				cmd.operate = "ADD";
				cmd.lastTime=10;
				cmd.PushCommand();

				SerialIndex++;
			}
		}

	}

	public void stopImpact()
	{

	}

	// Use this for initialization
	void Start () {

		// The listener is registered before initialize starts, so the RESOURCE_INITIALIZE event
		// pushed at the end of the resource loading chain reaches OnEvent.
		EventSystem.NotifyEvent("RESOURCE_INITIALIZE", OnEvent);
		ResourceManager.getSingleton().initialize(GameData.Login.mResourceUrl,this);
	}

	void OnEvent(string evtStr, System.Collections.ArrayList args)
	{
		// Removes itself so a later RESOURCE_INITIALIZE does not reload the tables and respawn the
		// model.
		EventSystem.RemoveEvent("RESOURCE_INITIALIZE", OnEvent);
		onResourceManagerInitialize();
	}

	void onStreamNodeLoaded()
	{
	}
	void onServerNodeLoaded()
	{
	}

	void onResourceManagerInitialize()
	{

		// With mCurHero still 0, createHero spawns the model from the first Models row.
		mModelDBC = DBCManager.getDBC("Models");
		mHeroCount = mModelDBC.getRecordCount();
		createHero();

		mActionDBC = DBCManager.getDBC("Action");
		mActionCount = mActionDBC.getRecordCount();
		// Seeds the action and effect ids from row 0 so the middle buttons show a real id before
		// any stepping.
		mCurActionID = mActionDBC.getValue("id",0).intVal();


		mEffectDBC = DBCManager.getDBC("Effect");
		mImpactCount = mEffectDBC.getRecordCount();
		mCurImpactID = mEffectDBC.getValue("id",0).intVal();
	}

	// Update is called once per frame
	void Update () {

	
	}

	/// <summary>
	/// Runs for every GUI event and draws all three rows each time, at y = 20, 50 and 80.
	/// </summary>
	void OnGUI()
	{
		HeroUI();
		ActionUI();
		ImpactUI();

	}
}
