/*
 * Shows an opponent's tactic layout as a GameLevel. onCreate resets the attribute, skill, bullet,
 * impact and AI registries, then changes to the city for the scene that GameData.Tactic picks, and
 * onChangeCity loads that scene's environment. onTick advances the skill, bullet and impact
 * systems. Once a drag has begun on the locked matrix, dragging moves its AI over the terrain and
 * releasing asks GameData.Tactic to move it to another matrix. Otherwise dragging pans the camera.
 */
using UnityEngine;

//==================================================
//二期：查看对手演练 gameLevel
//==================================================
public class GameLevel_OtherTactic : GameLevel
{
	//====================
	//variable
	//====================
	//技能系统的模拟目标
	protected GameObject mMySelf;
	protected GameObject mTarget;


    //技能系统
	public SkillSystem m_SkillSystem;
	public ImpactSystem m_ImpactSystem;
	public BulletSystem m_BulletSystem;
	public CharacterContainer m_BulletContainer;
	
	//方格的标志
	public GameObject m_Matrix_Note;
	private MatrixObject _LockMatrix;
	private bool _BeginDrag = false;//是否是开始拖动

	//====================
	//method
	//====================
	//---------------
	//场景设置
	//---------------
	//UI界面名
	public override string GetUIName()
	{
		return "GUIOtherTacticInLevel";
	}
	
	//-------------
	//设置LevelBase回调函数相关
	//-------------
	//创建时
	public override void onCreate()
	{
		m_SceneID = GameData.Tactic.GetOtherSceneID();
		
		//创建单元格的地方是默认场景的格子
		MatrixObject.s_MatrixContainer = m_DefContainer;
		AI_Trap.s_ShowTrapAwake = false;

		Attribute.reset("Att_Level");
		Skill.reset(m_SkillSystem,"Skill_Level");
		Bullet.reset(m_BulletSystem,m_BulletContainer,"Bullet_Level");
		ImpactObject.reset(m_ImpactSystem,"Impact_Level");
		AIObject.reset(m_AtkContainer,m_DefContainer);
		m_Matrix_Note.SetActive(false);
		
		
		
		ChangeCity("City_"+m_SceneID);

	}

	//开始游戏
	public override void onStartGame()
	{
		
	}

	//时钟
	public override void onTick()
	{
		m_SkillSystem.onTick();
		m_BulletSystem.onTick();
		m_ImpactSystem.onTick();
	}

	//停止游戏时
	public override void onStopGame()
	{
        
	}
	
	//Level销毁的时候进行的操作
	public override void onDestroy()
	{
		GameData.Tactic.onDestroyLevel();
	}

	//------------
	//鼠标处理
	//------------	
	//鼠标按下
	public override void onMouseDown()
	{
	}

	//鼠标停留
	public override void onMouseStationary()
	{
        
	}

	//鼠标抬起
	public override void onMouseUp()
	{
	}

	//鼠标拖拽
	public override void onMouseDrag(Vector2 delta)
	{
		// AI are moved only when all three checks hold. With no locked matrix, or with an empty
		// one, the delta pans the camera instead.
		if(_BeginDrag && _LockMatrix!=null && _LockMatrix.getAICount()>0)
		{
			RaycastHit hit = new RaycastHit();
			// Only x and z of the hit are used, so the AI follow the cursor across the ground. If
			// nothing on mTerrainMask is hit, they stay put for that frame.
			if(GetStaticPos(out hit,mTerrainMask))
			{
				_LockMatrix.changeAIsPosition(new Vector2(hit.point.x,hit.point.z));
			}
		}
		else
		{
			m_Camera.GetComponent<CameraMain>().move(delta);
		}
	}

	
	//鼠标拖拽结束
	public override void onMouseDragEnd()
	{
		if(_BeginDrag && _LockMatrix!=null)
		{
			// Positions are reset before the request, so the dragged AI snap back whether or not
			// the move is accepted.
			_LockMatrix.resetAIsPostion();
			MatrixObject hit = hitMatrix();

			// A miss, a negative ID or a refused request leaves the previous matrix locked.
			if(hit != null && hit.ID >= 0 && GameData.Tactic.RequestMoveTactic(_LockMatrix.ID,hit.ID))
			{
				selectMatrixObject(hit);
			}
			
			// Cleared even when the move fails, so the next drag pans the camera until a drag
			// begins again.
			_BeginDrag = false;
		}
	}
	
	//缩放摄像头
	public override void onScaleCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().scale(delta);
	}

	//拉伸摄像头
	public override void onPitchCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().pitch(delta);
	}

	//设置方向
	public override void onDirectionCamera(float delta)
	{
		m_Camera.GetComponent<CameraMain>().direction(delta);
	}

	//巡礼方格对象
	public override MatrixObject getMatrixObject(int index)
	{
		return m_MatrixContainer.getMatrixObject(index);
	}
	
	//选择矩阵
	public override void selectMatrixObject(MatrixObject mat)
	{
		_LockMatrix = mat;
		m_MatrixContainer.selectMatrix(_LockMatrix);

		// A null matrix clears the lock and hides the marker.
		if(_LockMatrix == null)
		{
			m_Matrix_Note.SetActive(false);
		}
		else
		{
			m_Matrix_Note.SetActive(true);
			m_Matrix_Note.transform.position = _LockMatrix.transform.position;
		}

	}
	
	//重刷格子[母牛数据]
	public override void refreshMatrixObject(int slot)
	{
		m_MatrixContainer.RefreshMatrixObject(slot);
	}

		//改变城市时
	public override void onChangeCity(City city)
	{
        LoadEnvironmentByScene(m_SceneID);
	}

	//---------
	//=帮助函数=
	//---------
	//打击之后，看能不能打击到方格
	private MatrixObject hitMatrix()
	{
		RaycastHit hit;
		Vector3 input = Input.mousePosition;
		Ray ray = m_Camera.ScreenPointToRay(input);
		// Only colliders on layer 11 within 100 units count. The method returns null if the hit
		// object has no MatrixObject.
		LayerMask layer = (1 << 11);

		//如果被射线命中了
		if (Physics.Raycast(ray.origin, ray.direction, out hit,100,layer.value))
		{ 
			GameObject firedObject = hit.collider.gameObject;
			
			return firedObject.GetComponent<MatrixObject>();
		}
		
		return null;
	}
	//==============
	//=自己新加的接口=
	//==============
	
	public MatrixObject getSelectMatrix()
	{
		return _LockMatrix;
	}

	//获得最终的target[此data中是被迫取城内的AI0]
	public override AIObject GetFinalTarget()
	{
		// Always the AI at index 0 of the container's city matrix.
		return m_MatrixContainer.getMatrixCity().getAI(0);
	}
	
}
