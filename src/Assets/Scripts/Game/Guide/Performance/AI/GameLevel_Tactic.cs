/*
 * Runs the formation-editing level. onCreate resets the combat systems, takes a clone of the
 * scene's TacticInfo as the working copy, loads the city and subscribes to unit-refresh events.
 * Taps select or deselect grid cells, showing a marker and unit decals. Pressing the selected
 * occupied cell and dragging moves its AIs, and the drag end tries to swap cells. AddUnit,
 * RemoveUnit, ChangeTacitcis and SwapMatrix edit the copy's cells, refresh the matching matrix
 * slots and push GUI_EMBATTLE_REFRESHUNIT. SubmitChange sends the copy, and onDestroy removes the
 * event subscription.
 */
using UnityEngine;
using System.Collections;

//==================================================
//二期：布阵 gameLevel
//==================================================
public class GameLevel_Tactic : GameLevel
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
	/// <summary>
	/// Currently selected cell, or null when none is selected.
	/// </summary>
	private MatrixObject _LockMatrix;
	/// <summary>
	/// Set only by pressing the already selected cell while it has a place above 0. A tap on empty
	/// space or on the same cell again clears it.
	/// </summary>
	private bool _BeginDrag = false;//是否是开始拖动

    //temptactic
    private TacticInfo _TacticTemp;
    private UnitList _ArmUnitList;
    private UnitList _TrapUnitList;
    /// <summary>
    /// Arm types 1, 2 and 3 are capped by count in AddUnit. Type 0 is capped by total place
    /// instead.
    /// </summary>
    private ArrayList _TacticArmRestrict;

    public GameLevel_Tactic()
    {
        _ArmUnitList = new UnitList();
        _TrapUnitList = new UnitList();
        _TacticArmRestrict = new ArrayList();
        _TacticArmRestrict.Add(1);
        _TacticArmRestrict.Add(2);
        _TacticArmRestrict.Add(3);
    }

	//====================
	//method
	//====================
	//---------------
	//场景设置
	//---------------
	//UI界面名
	public override string GetUIName()
	{
		return "GUITacticInLevel";
	}
	
	//-------------
	//设置LevelBase回调函数相关
	//-------------
	//创建时
	public override void onCreate()
	{
        GameData.Unit.RequestSelfArmInfo();
        m_SceneID = GameData.Tactic.GetSceneID();
		
		//创建单元格的地方是默认场景的格子
		MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = true;

		Attribute.reset("Att_Level");
		Skill.reset(m_SkillSystem,"Skill_Level");
		Bullet.reset(m_BulletSystem,m_BulletContainer,"Bullet_Level");
		ImpactObject.reset(m_ImpactSystem,"Impact_Level");
		AIObject.reset(m_AtkContainer,m_DefContainer);
		m_Matrix_Note.SetActive(false);
		
        // Every edit in this class goes to this clone.
        _TacticTemp = GameData.Tactic.GetTacticInfo(m_SceneID).Clone();
		
		ChangeCity("City_"+m_SceneID);

        // The handler is removed in onDestroy with the same delegate.
        EventSystem.NotifyEvent("GUI_WARRIORARRANGE_REFRESHUNIT", OnEvent);
	}

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch(evtStr)
        {
            case ("GUI_WARRIORARRANGE_REFRESHUNIT"):
                // Both lists are rebuilt from scratch on every refresh, so repeated events do not
                // double the counts.
                _ArmUnitList.Clear();
                _TrapUnitList.Clear();
                int count = GameData.Unit._SelfArms.getCount();
                for (int i = 0; i < count; ++i)
                {
                    ArmInfo info = GameData.Unit.GetSelfArmInfoByIndex(i);
                    // Arm types 3 and 4 and level 0 arms are excluded. Each remaining arm is
                    // counted once.
                    if (info.getArmType() != 4 && info.getArmType() != 3 && info.level != 0)
                    {
                        _ArmUnitList.IncreaseUnit(info, 1);
                    }
                }

                //放到布阵中的机关，需要统计下数量
                for (int i = 0; i < GameData.Tactic.TacticArm.GetCount(); ++i)
                {
					ArmInfo info = (ArmInfo)GameData.Tactic.TacticArm.GetUnitByIndex(i).info;
					if (info.getArmType() == 3)
					{
						Unit unit = GameData.Tactic.TacticArm.GetUnitByIndex(i);
						_TrapUnitList.IncreaseUnit(unit.info, unit.num);
					}

                }

                EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");
                break;
            default:
                break;
        }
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
        EventSystem.RemoveEvent("GUI_WARRIORARRANGE_REFRESHUNIT", OnEvent);
		GameData.Tactic.onDestroyLevel();
	}

	//------------
	//鼠标处理
	//------------	
	//鼠标按下
	public override void onMouseDown()
	{
		MatrixObject hit = hitMatrix();
		//被锁定的矩阵被选中的话――――开始难过托拽
		if(_LockMatrix != null && hit == _LockMatrix && hit.getTacticCell().GetPlace()>0)
		{
			_BeginDrag = true;
		}
	}

	//鼠标停留
	public override void onMouseStationary()
	{
        
	}

	//鼠标抬起
	public override void onMouseUp()
	{
		MatrixObject hit = hitMatrix();
		// A hit with ID 0 or above toggles selection: the same cell deselects and another cell
		// selects. A miss deselects and cancels any drag.
		if(hit != null && hit.ID >= 0)
		{
			if(_LockMatrix == hit)
			{
				selectMatrixObject(null);	
				_BeginDrag = false;
			}
			else
			{
				selectMatrixObject(hit);	
			}
		}
		else
		{
			selectMatrixObject(null);	
			_BeginDrag = false;

		}
	}

	//鼠标拖拽
	public override void onMouseDrag(Vector2 delta)
	{
		// While dragging a selected occupied cell, its AIs follow the terrain point under the
		// cursor, using only x and z. Otherwise the drag pans the camera.
		if(_BeginDrag && _LockMatrix!=null && _LockMatrix.getAICount()>0)
		{
			RaycastHit hit = new RaycastHit();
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
			// AIs snap back before the drop test, so a refused swap leaves them in their original
			// cell.
			_LockMatrix.resetAIsPostion();
			MatrixObject hit = hitMatrix();

			if(hit != null && hit.ID >= 0 && SwapMatrix(_LockMatrix,hit))
			{
				selectMatrixObject(hit);
			}
			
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
        // Decals are hidden on the old selection before it is replaced, and then shown on the new
        // one.
        HideDecal();
		_LockMatrix = mat;
		m_MatrixContainer.selectMatrix(_LockMatrix);

		if(_LockMatrix == null)
		{
			m_Matrix_Note.SetActive(false);
		}
		else
		{
            showDecal();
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

	private void HideDecal()
	{
		if (null != _LockMatrix)
		{
			AIObject ai = null;
			for (int i = 0; i < _LockMatrix.getAICount(); ++i)
			{
				ai = _LockMatrix.getAI(i);
				ai.HideDecal();
			}
		}
	}

	private void showDecal()
	{
		if (null != _LockMatrix)
		{
			AIObject ai = null;
			for (int i = 0; i < _LockMatrix.getAICount(); ++i)
			{
				ai = _LockMatrix.getAI(i);
				ai.ShowDecal();
			}
		}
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
		// Only layer 11 within 100 units is tested. Null is returned on a miss or when the
		// collider has no MatrixObject.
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
		// Always the first AI of the city.
		return m_MatrixContainer.getMatrixCity().getAI(0);
	}

    public UnitList GetArmUnitList()
    {
        return _ArmUnitList;
    }

	public UnitList GetTrapUnitList()
	{
		return _TrapUnitList;
	}

    public TacticInfo GetTacticTemp()
    {
        return _TacticTemp;
    }

    /// <summary>
    /// Checks run in order: free slot, place cap of 9, arm caps, then defence-cell rules. Only
    /// after all pass is the sidebar count consumed and the unit added.
    /// </summary>
    public void AddUnit(Unit u, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();
        //判断阵法是否已满
        bool isFull = true;
        // The cell is full only when all 4 slots hold a different info. An empty slot, or a slot
        // already holding this info, still accepts the unit.
        for (int i = 0; i < 4; ++i)
        {
			if (cell.GetUnit(i) == null)
            {
                isFull = false;
                break;
            }

			if (u.info == cell.units[i].info)
			{
				isFull = false;
				break;
			}
        }
		if (isFull == true)
		{
			GameData.Message.OpenMessage(2002, null);
			return;
		}

        //判断放置后占位是否超过最大
        bool isMax = false;
        // Example: a unit with place 3 on a cell already at 7 gives 10, which is over 9, so 2001
        // is shown.
        if (u.info.GetPlace() + cell.GetPlace() > 9)
        {
            isMax = true;
        }
        if(isMax == true)
        {
            GameData.Message.OpenMessage(2001, null);
            return;
        }


        int armType = 0;
        if(u.info.getTag() == 1)
        {
            ArmInfo arm = (ArmInfo)u.info;
            armType = arm.getArmType();

			//是否超过最大可上阵上限
			if (armType == 0)//如果是机械士兵，判断其高度是否达到上限
			{
				// Type 0 arms are limited by their summed place against getMaxArm(4). Example: 8
				// placed plus 3 against a cap of 10 is refused with 2005.
				int ySize = _TacticTemp.GetPlaceByType(0);
				if (ySize + u.info.GetPlace() > _TacticTemp.getMaxArm(4))
				{
					GameData.Message.OpenMessage(2005);
					return;
				}
			}
			// Types 1 to 3 are refused once their count reaches the cap for their type.
			if (_TacticArmRestrict.Contains(armType))
			{
				int size = _TacticTemp.getArmSize(armType);
				if (size >= _TacticTemp.getMaxArm(armType))
				{
					GameData.Message.OpenMessage(2005);
					return;
				}
			}
        }
        //判断是否是防守阵法
        int state = cell.state;
        // Defence cells (state 1) refuse tag 0 and tag 2 units and arm type 0.
        if (state == 1)
        {            
            if (u.info.getTag() == 0 || u.info.getTag() == 2)
            {   
                GameData.Message.OpenMessage(2003, null);
                return;
            }
            else if (u.info.getTag() == 1)
            {
                if (((ArmInfo)u.info).getArmType() == 0)
                {
                    GameData.Message.OpenMessage(2003, null);
                    return;
                }
            }
        }

        //从侧边栏删除
        if (u.info.getTag() == 0)
        {
            u.num--;
        }
        if (u.info.getTag() == 1)
        {
			ArmInfo inf = (ArmInfo)u.info;
			if (inf.getArmType() == 3)
			{
                u.num--;
            }
        }


        cell.AddUnit(u.info, 1);
        refreshMatrixObject(cell.slot);

        EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");

		showDecal();
    }

    public void RemoveUnit(Unit u, MatrixObject obj)
    {
        TacticCell cell = obj.getTacticCell();
        cell.RemoveUnit(u.info, 1);
        // Dispatch is on the runtime type name. A removed HeroInfo has its entry in the copy's
        // unit list set back to num 1. A removed trap is returned to _TrapUnitList.
        switch (u.info.GetType().ToString())
        {
            case "HeroInfo":
                for (int i = 0; i < _TacticTemp.units.Length; ++i)
                {
                    if (_TacticTemp.units[i] != null)
                    {
                        if (_TacticTemp.units[i].info == u.info)
                        {
                            _TacticTemp.units[i].num = 1;
                        }
                    }
                }
                break;
            case "ArmInfo":
				ArmInfo inf = (ArmInfo)u.info;
				if (inf.getArmType() == 3)
				{
					_TrapUnitList.IncreaseUnit(u.info, 1);
				}
				break;
        }
        refreshMatrixObject(cell.slot);
        EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");

		showDecal();
    }

	/// <summary>
	/// Same tactic id (code/100): a changed state mirrors the grid by swapping cell i with 24-i for
	/// i from 0 to 11, so 0 swaps with 24 and 11 with 13, and center cell 12 stays. A different id
	/// rebuilds defence states cell by cell.
	/// </summary>
	public void ChangeTacitcis(int code, int state)
	{
		//首先判断是不是城防的8号点
		if(_TacticTemp.tacitcID == code/100)
		{
			//如果本身的状态一致，就不需要进行变化
			if(_TacticTemp.tacitcState == state)
			{
				return;
			}

			_TacticTemp.tacitcState = state;
			for(int i=0; i<12; i++)
			{
				TacticCell swapKey = _TacticTemp.cells[i];
				_TacticTemp.cells[i]	   = _TacticTemp.cells[24-i];
				_TacticTemp.cells[24-i] = swapKey;

				_TacticTemp.cells[i].slot	= i;
				_TacticTemp.cells[24-i].slot = 24-i;

				_TacticTemp.cells[i].Change();
				_TacticTemp.cells[24-i].Change();
				
				refreshMatrixObject(_TacticTemp.cells[i].slot);
                refreshMatrixObject(_TacticTemp.cells[24-i].slot);
			}
		}
		else
		{	
			//通过code，state和格子序号，查表是否是防守的格子
			int id = DBCManager.getDBC("Tactic").findValue("code", "id", code.ToString()).intVal();
			for (int i = 0; i < 25; i++)
			{
				if (TacticInfo.calculateCellType(id, state, i) == 1)
				{
					if (_TacticTemp.cells[i].state == 1)
					{
						continue;
					}
					_TacticTemp.cells[i].Change();
					_TacticTemp.cells[i].state = 1;
					Unit[] units = _TacticTemp.cells[i].units;
					//0  1	2  3
					for (int j = 0; j < units.Length; j++)
					{ 
						if (units[j] != null)
						{
							// Arms other than type 0 stay on a new defence cell. Heroes, type 0
							// arms and other units are removed, and heroes get num 1 back in the
							// copy's unit list.
							if (units[j].info.getTag() == 1 && ((ArmInfo)units[j].info).getArmType() != 0)
							{
								continue;
							}
                            switch (units[j].info.GetType().ToString())
                            {
                                case "HeroInfo":
                                    for (int k = 0; k < _TacticTemp.units.Length; ++k)
                                    {
                                        if (_TacticTemp.units[k] != null)
                                        {
											if (_TacticTemp.units[k].info == units[j].info)
                                            {
                                                _TacticTemp.units[k].num = 1;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
							units[j] = null;
						}
					}
					refreshMatrixObject(_TacticTemp.cells[i].slot);
				}
				else
				{
					if (_TacticTemp.cells[i].state == 0)
					{
						continue;
					}
					// A cell that stops being a defence cell keeps its units and is only marked
					// state 0.
					_TacticTemp.cells[i].state = 0;
					_TacticTemp.cells[i].Change();
					refreshMatrixObject(_TacticTemp.cells[i].slot);
				}
			}

			// The new id and state are stored only after every cell has been updated.
			_TacticTemp.tacitcID = code/100;
			_TacticTemp.tacitcState = state;
		}
		EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");
		
	}

    public bool SwapMatrix(MatrixObject fromMat, MatrixObject toMat)
    {
        // Checked in both directions, because each cell's units move into the other's position.
        if (!CheckCanSwap(fromMat, toMat))
        {
            return false;
        }
        if (!CheckCanSwap(toMat, fromMat))
        {
            return false;
        }

        int fromMatIndex = fromMat.getTacticCell().slot;
        int toMatIndex = toMat.getTacticCell().slot;

        TacticCell tcSwap = _TacticTemp.cells[fromMatIndex];
        _TacticTemp.cells[fromMatIndex] = _TacticTemp.cells[toMatIndex];
        _TacticTemp.cells[toMatIndex] = tcSwap;

        _TacticTemp.cells[fromMatIndex].slot = fromMatIndex;
        _TacticTemp.cells[toMatIndex].slot = toMatIndex;

        // The states are swapped back after the cells swap, so the defence layout stays tied to
        // the slot and only the contents move.
        int state = _TacticTemp.cells[fromMatIndex].state;
        _TacticTemp.cells[fromMatIndex].state = _TacticTemp.cells[toMatIndex].state;
        _TacticTemp.cells[toMatIndex].state = state;

        _TacticTemp.cells[fromMatIndex].Change();
        _TacticTemp.cells[toMatIndex].Change();

        refreshMatrixObject(_TacticTemp.cells[fromMatIndex].slot);
        refreshMatrixObject(_TacticTemp.cells[toMatIndex].slot);

        return true;
    }

    private bool CheckCanSwap(MatrixObject fromMat, MatrixObject toMat)
    {
        TacticCell fromCell = fromMat.getTacticCell();
        TacticCell toCell = toMat.getTacticCell();
        if (toCell.state == 1)
        {
            // Only units[0] is checked against the target defence cell.
            Unit u = fromCell.units[0];//只有一个单位，布阵防守不能释放法师，故不会有多个单位的问题
            if (u == null)
            {
                return true;
            }
            if (u != null)
            {
                if (u.info.getTag() == 0 || u.info.getTag() == 2)
                {
					GameData.Message.OpenMessage(2003, null);
					return false;
                }
            }
			if (u.info.getTag() == 1 && ((ArmInfo)u.info).getArmType() == 0)
            {
                GameData.Message.OpenMessage(2003, null);
                return false;
            }
        }
        return true;
    }

    public void SubmitChange()
    {
        GameData.Tactic.RequestSubmitTactic(_TacticTemp);
    }
    
    /// <summary>
    /// Type 4 reports the summed place of type 0 arms, which is the value AddUnit compares with
    /// getMaxArm(4).
    /// </summary>
    public int GetArmTypeCount(int type)
    {
        if (type == 4)
        {
            return _TacticTemp.GetPlaceByType(0);
        }
        else
        {
            return _TacticTemp.getArmSize(type);
        }
    }
}
