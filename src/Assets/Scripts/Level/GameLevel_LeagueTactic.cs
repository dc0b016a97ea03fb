/*
 * Edits the team layout for a league battle. onCreate takes a cloned TacticInfo, so every change
 * stays local until SubmitChange sends it and ResetTactic discards it. Clicking selects a matrix
 * and shows a marker on it. Dragging from the selected matrix moves its units, and releasing over
 * another matrix swaps the two cells. Otherwise, dragging pans the camera. AddUnit and RemoveUnit
 * update a cell, then refresh that slot and push GUI_EMBATTLE_REFRESHUNIT. The shared _HeroUnit
 * count records whether the hero is still free to place.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameLevel_LeagueTactic : GameLevel
{
    protected GameObject mMySelf = null;
    protected GameObject mTarget = null;

	public SkillSystem m_SkillSystem;
	public ImpactSystem m_ImpactSystem;
	public BulletSystem m_BulletSystem;
	public CharacterContainer m_BulletContainer;

	public GameObject m_Matrix_Note;

	private MatrixObject _LockMatrix;
	
	/// <summary>
	/// True only while a drag started on the already selected matrix, so the drag moves units
	/// instead of the camera.
	/// </summary>
	private bool _BeginDrag;
	//阵容临时数据
	private TacticInfo _TacticTemp;
	private Unit _HeroUnit;

	private UnitList _UnitList;

	/// <summary>
	/// Arm types whose count per layout is capped in AddUnit. Type 0 is listed, but it gets its own
	/// place-based check first.
	/// </summary>
	ArrayList _TacticArmRestrict;

	public override string GetUIName()
	{
		return "GUILeagueTacticInLevel";
	}

	public GameLevel_LeagueTactic()
	{
		ArrayList arr = new ArrayList();
		arr.Add(0);
		arr.Add(1);
		arr.Add(2);
		arr.Add(3);
		_TacticArmRestrict = arr;
	}

	public override void onCreate()
	{

		m_SceneID = GameData.League.Battle.GetSceneID();
		// Cloned so the stored league tactic is untouched until SubmitChange sends this copy.
		_TacticTemp = GameData.League.Battle.GetLeagueTactic(m_SceneID).Clone();

		HeroInfo info = GameData.League.Unit.getSelfHero( m_SceneID );
		_HeroUnit = new Unit();
		_HeroUnit.info = info;
		// The hero is free to place (num 1) when flag is even, and already placed (num 0) when
		// flag is odd.
		if (info.flag%2 != 1){
			this._HeroUnit.num = 1;
		}else{
			this._HeroUnit.num = 0;
		}
		MatrixObject.s_MatrixContainer = m_DefContainer;
		//布阵要这个
		AI_Trap.s_ShowTrapAwake = true;
		Attribute.reset("Att_Level");
		Skill.reset(this.m_SkillSystem, "Skill_Level");
		Bullet.reset(this.m_BulletSystem, this.m_BulletContainer, "Bullet_Level");
		ImpactObject.reset(this.m_ImpactSystem, "Impact_Level");
		AIObject.reset( this.m_AtkContainer , this.m_DefContainer );
		this.m_Matrix_Note.SetActive( false );

		//切换城市
		ChangeCity("City_" + m_SceneID.ToString());
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
	}

	public override void onStartGame()
	{
	}

	public override void onTick()
	{
		m_SkillSystem.onTick();
		m_BulletSystem.onTick();
		m_ImpactSystem.onTick();
	}

	public override void onStopGame()
	{
	}

	public override void onDestroy()
	{
		GameData.Tactic.onDestroyLevel();
	}

	public override void onMouseDown()
	{
		MatrixObject m =  hitMatrix();
		// A drag arms only when pressing on the selected matrix that already holds placed units.
		if( _LockMatrix != null && m == _LockMatrix  && m.getTacticCell().GetPlace() > 0) {
			_BeginDrag = true;
		}
	}

	public override void onMouseStationary()
	{
	}

	public override void onMouseUp()
	{
		MatrixObject m = hitMatrix();
		// Clicking the selected matrix deselects it, clicking another selects it, and a miss or a
		// negative ID clears the selection.
		if(m != null && m.ID >= 0) {
			if(_LockMatrix == m) {
				this.selectMatrixObject(null);
				_BeginDrag=false;
			} else {
				selectMatrixObject(m);
			}
		}else{
			selectMatrixObject(null);
			_BeginDrag = false;
		}
	}

	public override void onMouseDrag(Vector2 delta)
	{
		if( _BeginDrag && _LockMatrix != null && _LockMatrix.getAICount() > 0 ) {
			RaycastHit hit = new RaycastHit();
		
			// While dragging, the units follow the terrain point under the cursor, using only its
			// x and z.
			if( GetStaticPos(out hit, mTerrainMask) ) {
				this._LockMatrix.changeAIsPosition(new Vector2(hit.point.x,hit.point.z));
			}
		} else {
			m_Camera.GetComponent<CameraMain>().move(delta);
		}
	}

	public override void onMouseDragEnd()
	{
		if( _BeginDrag && _LockMatrix != null ) {
			// Unit positions are reset before the swap, so units that fail to swap snap back. On
			// success, the selection moves with the units to the target.
			_LockMatrix.resetAIsPostion();
			MatrixObject target = this.hitMatrix();
			if(target != null && target.ID >= 0) {
				if(SwapMatrix(_LockMatrix , target)) {
					selectMatrixObject(target);
				}
			}
			_BeginDrag = false;
		}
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

	public override MatrixObject getMatrixObject(int index)
	{
		return m_MatrixContainer.getMatrixObject(index);
	}

	public override void selectMatrixObject( MatrixObject mat )
	{
		this._LockMatrix = mat;
		m_MatrixContainer.selectMatrix( _LockMatrix );
		if( _LockMatrix == null ) {
			this.m_Matrix_Note.SetActive( false );
		} else {
			this.m_Matrix_Note.SetActive( true );
			this.m_Matrix_Note.transform.position	= this._LockMatrix.transform.position;
		}
	}

	public override void refreshMatrixObject(int slot)
	{
		//重新更新slot的AI上来 
		m_MatrixContainer.RefreshMatrixObject(slot);
	}

	public override void onChangeCity( City city ) 
	{
		LoadEnvironmentByScene( m_SceneID );
	}

	private MatrixObject hitMatrix()
	{
		RaycastHit hit;
		Vector3 position = Input.mousePosition;
		Ray r = m_Camera.ScreenPointToRay(position);
		// Same ray as the strike level: layer 11 only (mask 2048), 100 units max.
		LayerMask layer = (LayerMask)(int)Mathf.Pow(2f, 11f);
		if (Physics.Raycast(r.origin, r.direction, out hit, 100f, layer.value))
		{
			GameObject obj = hit.collider.gameObject;
			return obj.GetComponent<MatrixObject>();
		}
		return null;
	}

	public MatrixObject getSelectMatrix()
	{
		return _LockMatrix;
	}

	public override AIObject GetFinalTarget()
	{
		return m_MatrixContainer.getMatrixCity().getAI(0);
	}


	public UnitList GetUnitList()
	{
		// Built once and cached: one entry for each owned arm with level above 0. Later changes to
		// SelfArms are not picked up.
		if (_UnitList == null)
		{
			_UnitList = new UnitList();
			for (int i = 0; i < GameData.League.Unit.SelfArms.getCount(); i++)
			{
				BaseInfo info = GameData.League.Unit.SelfArms.getByIndex(i);
				if (info.level > 0)
				{
					_UnitList.IncreaseUnit(info, 1);
				}
			}
		}
		return _UnitList;
	}

	public Unit GetHeroUnit()
	{
		return _HeroUnit;
	}

	public TacticInfo GetTacticTemp()
	{
		return _TacticTemp;
	}

	public void AddUnit(Unit u, MatrixObject obj)
	{
		TacticCell tc = obj.getTacticCell();
		bool canAdd = false;

		// A cell holds up to four unit entries. Adding is allowed when one is empty or already
		// holds the same info, which stacks onto it; otherwise message 2002 is shown.
		for (int i = 0; i < 4; i ++){
			if( tc.GetUnit(i) == null){
				canAdd = true;
				break;
			}else{
				if(u.info == tc.units[i].info){
					canAdd = true;
					break;
				}
			}
		}

		if (!canAdd){
			GameData.Message.OpenMessage(2002, null);
			return;
		}

		int armtype = 0;
		//检查兵种数量
		if (u.info.getTag() == 1){
			ArmInfo ai = (ArmInfo)u.info;
			armtype = ai.getArmType();
			if (armtype == 0){
				int c = _TacticTemp.GetPlaceByType(0);
				// Arm type 0 is limited by total place: with 6 used, a place-2 unit and a maximum
				// of 7, 6 + 2 = 8 > 7, so it is refused. Types 1 to 3 are limited by how many
				// units of that type are already in the layout.
				if (c + u.info.GetPlace() > _TacticTemp.MaxArmNum[0]){
					GameData.Message.OpenMessage(2005);
					return;
				}
			}else if (_TacticArmRestrict.Contains(armtype)){
				int c = _TacticTemp.getArmSize(armtype);
				if (c >= _TacticTemp.MaxArmNum[armtype]){
					GameData.Message.OpenMessage(2005);
					return;
				}
			}
		}

		// A cell's total place is capped at 9: a cell at 8 rejects a place-2 unit with message
		// 2001.
		if (tc.GetPlace() + u.info.GetPlace() > 9)
		{
			GameData.Message.OpenMessage(2001, null);
			return;
		}

		if (u.info.getTag() == 0){//如果是英雄，要扣掉未上阵的英雄数目
			u.num--;
		}
		EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");

		tc.AddUnit(u.info, 1);
		this.refreshMatrixObject(tc.slot);
	}

	public void RemoveUnit(Unit u, MatrixObject obj)
	{
		TacticCell tc = obj.getTacticCell();

		tc.RemoveUnit(u.info, 1);
		Type t = u.info.GetType();

		// Compares the exact runtime type name, so only a HeroInfo instance, not a subclass,
		// returns the hero to the free pool.
		switch (t.ToString())
		{
		case "HeroInfo":
			_HeroUnit.num = 1;
			break;
		}
		EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");

		this.refreshMatrixObject(tc.slot);
	}

	public bool SwapMatrix(MatrixObject fromMat, MatrixObject toMat)
	{
		// The swap needs the check to pass in both directions.
		if( !CheckCanSwap( fromMat , toMat ) ) {
			return false;
		}
		if( !CheckCanSwap( toMat , fromMat ) ) {
			return false;
		}

		int fSlot = fromMat.getTacticCell().slot;
		int tSlot = toMat.getTacticCell().slot;

		TacticCell tcell = _TacticTemp.cells[ fSlot ];
		_TacticTemp.cells[ fSlot ] = _TacticTemp.cells[ tSlot ];
		_TacticTemp.cells [ tSlot ] = tcell;
		// After the cells swap, each cell's slot is rewritten to its new index. Their states are
		// then swapped back, so state stays with the position: A(slot 1, s1) and B(slot 2, s2) end
		// up as B at slot 1 with s1 and A at slot 2 with s2.
		_TacticTemp.cells [ fSlot ].slot = fSlot;
		_TacticTemp.cells [ tSlot ].slot = tSlot;
		int state = _TacticTemp.cells[ fSlot ].state;
		_TacticTemp.cells[ fSlot ].state = _TacticTemp.cells[ tSlot ].state;
		_TacticTemp.cells[ tSlot ].state = state;
		_TacticTemp.cells[ fSlot ].Change();
		_TacticTemp.cells[ tSlot ].Change();

		this.refreshMatrixObject(_TacticTemp.cells[ fSlot ].slot);
		this.refreshMatrixObject(_TacticTemp.cells[ tSlot ].slot);
		
		return true;
	}

	private bool CheckCanSwap( MatrixObject fromMat , MatrixObject toMat ) {
		return true;
	}

	public void SubmitChange()
	{
		GameData.League.Battle.RequestSubmitLeagueTactic(_TacticTemp);
	}

	public int GetArmTypeCount(int type)
	{
		return _TacticTemp.getArmSize(type);
	}

	public void ResetTactic()
	{
		_TacticTemp = GameData.League.Battle.GetLeagueTactic(m_SceneID).Clone();
		HeroInfo info = GameData.League.Unit.getSelfHero( m_SceneID );
		_HeroUnit = new Unit();
		_HeroUnit.info = info;
		// Here the hero is free unless flag equals exactly 1.
		if (info.flag != 1){
			this._HeroUnit.num = 1;
		}else{
			this._HeroUnit.num = 0;
		}
		// The container is rebound to the new copy, then a fresh MatrixLoader rebuilds the
		// matrices. When loading ends it calls onLoadFinish, which refreshes the GUI again.
		m_MatrixContainer.tacticInfo = _TacticTemp;

		mLoader.reset();
		MatrixLoader ml = new MatrixLoader( m_MatrixContainer , m_SceneID , 1f ,null );
		mLoader.push(ml);
		mLoader.endLoad = this.onLoadFinish ;
		mLoader.action( mBackIndex );
		EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");
	}

	public override void onLoadFinish()
	{
		EventSystem.PushEvent("GUI_EMBATTLE_REFRESHUNIT");
	}

}
