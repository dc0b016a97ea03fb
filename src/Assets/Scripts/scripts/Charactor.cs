/*
 * Drives a character's animation from its movement, skill and death state, and manages its ground
 * decal, hit and skill-name effects, and the weapon models attached at locator bind points. Start
 * calls onCreate, which assigns animation layers and hides the decal. Update calls onUpdate, which
 * runs the base update and then picks between Run and Root. createLocators looks up model IDs in
 * the shared Locators table and spawns those models under the Locators component's binds, and
 * cleanLocators destroys whatever sits under those binds.
 */
using UnityEngine;



public class Charactor : MoveAble
{
	public int D_Hp = 0;
	public int D_MaxHp = 1;
	public int D_Mp = 0;
	public int D_MaxMp = 1;
	public bool m_IsDead = false;
    public Vector3 m_HudOffset = new Vector3(0f, 2f, 0f);
    public float m_HudLenght = 62f;
	
	/// <summary>
	/// Starts true, and setHidden only changes the children when the requested value differs from
	/// this flag.
	/// </summary>
	private bool	m_IsHidden = true;
	private Transform m_BeHitTran;
	/// <summary>
	/// Shared by every character: it is loaded from DBCManager on the first createLocators call and
	/// reused after that.
	/// </summary>
	public static DBCItem s_LocatorsDBC = null;

	private Animation	m_Animation;
	private Movement	m_Movement;
	private SkillAction	m_SkillAction;
	private Locators	m_Locators;
	
	void Awake(){
		ObjTag = "Charactor";
	}
	
	void Start ()
	{
		onCreate();
	}
	
	void Update ()
	{
		onUpdate();
	}

	public void onCreate()
	{
		base.onCreate();
		// define animation	
		Animation anim = gameObject.GetComponent<Animation>();
		
		// Base poses go on layer 0 and Action_0 to Action_4 on layer 1, so the layer-0 CrossFade
		// in updateAnimation leaves a playing action untouched.
		anim["Run"].layer = 0;
		anim["Root"].layer = 0;
		anim["Idle"].layer = 0;
		anim["Dead"].layer = 0;
		anim["Action_0"].layer = 1;
		anim["Action_1"].layer = 1;
		anim["Action_2"].layer = 1;
		anim["Action_3"].layer = 1;
		anim["Action_4"].layer = 1;
		
		// The decal stays switched off until ShowDecal is called.
		HideDecal();
	}
	
	public void onUpdate (){
		base.onUpdate();
		updateAnimation();
	}

	public void rebirth()
	{
		m_IsDead = false;
	}
	
	public void setDeath()
	{
		m_IsDead = true;
	}

	public bool getDeath()
	{
		return m_IsDead;
	}
	//------------------------
	//animation methods
	public void playAnim(string action, float speed)
	{
		Animation anim = gameObject.GetComponent<Animation>();
		anim[action].speed = speed;
		anim.Play(action);
	}
	
	public void stopAnim()
	{
		Animation anim = gameObject.GetComponent<Animation>();
		anim.Stop();
	}
	
	private void updateAnimation()
	{
		// Components are fetched on the first update and cached for later frames.
		if(m_Animation == null)
		{
			m_Animation = gameObject.GetComponent<Animation>();
		}
		if (m_Movement == null)
		{
			m_Movement = gameObject.GetComponent<Movement>();
		}
		if(m_SkillAction == null)
		{
			m_SkillAction = gameObject.GetComponent<SkillAction>();
		}
		if(getDeath())
		{
			return;
		}
		// While a skill action runs, no base clip is cross-faded, so the layer-1 action stays in
		// charge.
		if(m_SkillAction.isAction())
		{
			
		}
		else if(m_Movement.isMoving())
		{
			// Run playback scales with speed: a D_Speed of 10 plays Run at 2x.
			m_Animation["Run"].speed = D_Speed / 5f;
			m_Animation.CrossFade("Run");
		}
		else
		{
			m_Animation.CrossFade("Root");
		}
	}
	//-------------------------

	//------------------------
	//decal methdos
	private Projector getProjector()
	{
		//寻找Decal
		Transform trans = gameObject.transform.FindChild("Decal");
		// Without a child named Decal that carries a Projector, ShowDecal and HideDecal do
		// nothing.
		if(trans != null)
		{
			return trans.GetComponent<Projector>();
		}
		return null;
	}

	public void ShowDecal(Material mat, float size)
	{
		Projector p = getProjector();
		if(p == null)
		{
			return;
		}
		p.enabled = true;
		p.material = mat;
		p.orthographicSize = size;
	}

	public void HideDecal()
	{
		Projector p = getProjector();
		if(p == null)
		{
			return;
		}
		p.enabled = false;
	}
	//---------------------------

	public float getRadius()
	{
		CharacterController cc = GetComponent<CharacterController>();
		if(cc == null)
		{
			return 0;
		}
		return cc.radius;
	}

	public void setHidden(bool hidden)
	{
		if(m_IsHidden != hidden)
		{
			m_IsHidden = hidden;
			
			for(int i=0; i<gameObject.transform.childCount; ++i)
			{
				Transform trans = gameObject.transform.GetChild(i);
				trans.gameObject.SetActive(hidden);
			}
		}
	}
	public bool getHidden()
	{
		return m_IsHidden;
	}

	public void setBeHitTransform(Transform tran)
	{
		m_BeHitTran = tran;
	}
	
	public void actionBeHit(int id, string behit)
	{
		// Both effects need a transform set by setBeHitTransform, and until then both calls are
		// ignored.
		if(m_BeHitTran != null)
		{
			Generator.GenerateBeHit(id, m_BeHitTran, behit);
		}
	}

	public void actionSkillName(string name)
	{
		if(m_BeHitTran != null)
		{
			Generator.GenerateSkillName(m_BeHitTran, name);
		}
	}

	//Locators生成
	public void createLocators(int id, bool isBooth)
	{
		if(Charactor.s_LocatorsDBC == null)
		{
			Charactor.s_LocatorsDBC = DBCManager.getDBC("Locators");
		}
		if(m_Locators == null)
		{
			m_Locators = gameObject.GetComponent<Locators>();
		}
		DBCRecord record = Charactor.s_LocatorsDBC.getRecord("id", id.ToString());
		if(record == null)
		{
			return;
		}

		for(byte index = 0; index < Locators.MAX_LOCATORS; ++index)
		{
			int ModelID = 0;
			if(isBooth)
			{
				// Column names are built from the index, so index 0 reads locator_booth_0 or
				// locator_0, depending on isBooth.
				ModelID = record.get("locator_booth_" + index).intVal();
			}
			else
			{
				ModelID = record.get("locator_" + index).intVal();
			}
			Transform sTran = m_Locators.getBind(index);
			
			//绑定点不存在取下一个
			if(ModelID <= 0)
			{
				// A zero or negative ID means there is no model for this bind, and a bind with no
				// transform is also skipped.
				continue;
			}
			if(sTran == null)
			{
				continue;
			}
			
			GameObject obj = null;
			try
			{
				// Only exceptions thrown by Generate itself reach the catch, which logs them and
				// stops processing the remaining binds.
				Generator.Generate(new Generator.ModelInfo(){
					mModelID = ModelID,
					mParent = sTran,
					mPosition = Vector3.zero,
					mLayer = 18
				}, delegate(GameObject obj1){
					obj = obj1;
					if(obj != null)
					{
                        obj.transform.localRotation = Quaternion.identity;
					}
				});
			}
			catch(System.Exception e)
			{
				string str = "Character create Locators Object error : \n " + e.Message + "\n" + e.StackTrace
					+ ".  id = " + id;
				Logger.LogError(str);
				break;
			}
		}
	}

	public void cleanLocators()
	{
		for(byte index = 0; index < Locators.MAX_LOCATORS; ++index)
		{
			Transform sTran = m_Locators.getBind(index);
			
			if(sTran == null)
			{
				continue;
			}
			
			// Destroy is deferred to the end of the frame, so the child count stays stable while
			// this loop runs.
			for(int j = 0; j < sTran.GetChildCount(); ++j)
			{
				Transform sChildTran = sTran.GetChild(j);

				if(sChildTran != null)
				{
					GameObject obj = sChildTran.gameObject;
					Destroy(obj);
				}
			}
		}
	}
}
