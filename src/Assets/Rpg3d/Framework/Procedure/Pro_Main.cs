/// <summary>
/// Sets up the main in-level game state and routes player input to the camera. onCreate points the
/// static matrix container at the defending container, calls reset on the attribute, AI, skill,
/// bullet and impact classes with this level's systems and table names, switches to city 0 and
/// hides two scene objects. Drag, scale, pitch and direction input go to the camera's CameraMain
/// component, and a mouse release hands the camera to m_ProOperate.
/// </summary>
public class Pro_Main : GameLevel
{
	public SkillSystem m_SkillSystem;
	public ImpactSystem m_ImpactSystem;
	public BulletSystem m_BulletSystem;
	public CharacterContainer m_BulletContainer;
	UnityEngine.GameObject _Environment;

	public MainProOperate m_ProOperate;
	/// <summary>
	/// Starts at -1 so the first ChangeCity(0) from onCreate is not skipped by the same-id check.
	/// </summary>
	int _CurrentSceneID = -1;
	

	public override string GetUIName()
	{
		return "GUIMainInLevel";
	}

	public override void onCreate()
	{
		MatrixObject.s_MatrixContainer = m_DefContainer;
		
		AI_Trap.s_ShowTrapAwake = true;
		
		Attribute.reset("Att_Level");
		AIObject.reset(m_AtkContainer, m_DefContainer); 
		Skill.reset(m_SkillSystem, "Skill_Level");
		Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
		ImpactObject.reset(m_ImpactSystem, "Impact_Level");

		ChangeCity(0);

		_hideSceneBorder();
	}

	public override void onStartGame()
	{
		
	}

	public override void onTick()
	{
		
	}

	public override void onStopGame()
	{
		
	}

	public override void onDestroy()
	{
		
	}

	public override void onMouseDown()
	{
	}
	public override void onMouseStationary()
	{
	}
	public override void onMouseUp()
	{
		m_ProOperate.hitProOperate(m_Camera);
	}

	public override void onMouseDrag(UnityEngine.Vector2 delta)
	{
		m_Camera.GetComponent<CameraMain>().move(delta);
	}
	public override void onMouseDragEnd()
	{
	}
	
	public override void onScaleCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().scale(delta);
	}
	
	public override void onPitchCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().pitch(delta);
	}
	public override void onDirectionCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().direction(delta);
	}

	public override void refreshMatrixObject(int slot)
	{
		m_MatrixContainer.RefreshMatrixObject(slot);
	}


	void _hideSceneBorder()
	{
		UnityEngine.GameObject obj = UnityEngine.GameObject.Find("chj_biankuang");
		if(obj != null)
		{
			
			obj.SetActive(false);
		}

		obj = UnityEngine.GameObject.Find("chj_biankuang2");
		if(obj != null)
		{
			obj.SetActive(false);
		}
	}

	public override void onChangeCity(City city)
	{
		// Loads by the id stored in ChangeCity(int), not by the city argument.
		LoadEnvironmentByScene(_CurrentSceneID);
	}

	public void ChangeCity(int id)
	{
		// Repeat requests for the current id return early, so ChangeCity(0) called twice loads
		// "City_0" only once.
		if(_CurrentSceneID == id)
			return;

		_CurrentSceneID = id;
		m_SceneID = id;
		ChangeCity("City_"+_CurrentSceneID);

	}
	
	public override AIObject GetFinalTarget()
	{
		return m_MatrixContainer.getMatrixCity().getAI(0);
	}


}
