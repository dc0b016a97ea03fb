/*
 * Drives the league tactic arrangement screen: a scrolling list of the hero and tactic-capable
 * units, and a slide-out panel of four slots for the selected matrix. Start caches the
 * GameLevel_LeagueTactic and registers for three events. OnEvent only sets flags, and Update does
 * the unit or matrix refresh on the next frame. Releasing a list entry adds its unit to the
 * selected matrix, releasing a slot removes it, and dragging the list cancels the pending release.
 * ReturnMain submits the changes to the level.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueBattle : GUIUnitSelectBase
{
	public AudioClip m_AudioPutWarrior;
	public Transform[] m_ArrangeUnits = new Transform[4];

	public UIButton	m_ArrangeClose;
	public UILabel	m_ArrangeNum;

	public TweenPosition m_SliderWindow;

	public UILabel m_PopulationLabel;

	public UIButton m_Return;

	public UILabel[] m_TacticsAttribute;
	public UILabel[] m_TacticsName;
	public UILabel[] m_ArmNumCount;


	/// <summary>
	/// Wrappers for the four arrange slots, built in Start from m_ArrangeUnits; releasing one
	/// removes its unit from the selected matrix through BePressedEX.
	/// </summary>
	private _UnitInfo[] _ArrangeUnits = new _UnitInfo[4];


	private bool _BePressed;
	private bool _ArrangeOpen;
	private int _OriginTactics;
	private int _OriginTacticsState;
	private int _CurrentTactics;
	private int _CurrentTacticsState;
	private Color32 _SelectColor;
	/// <summary>
	/// Set when the warrior list panel moves, so the release that ends a drag is swallowed instead
	/// of adding or removing a unit.
	/// </summary>
	private bool _BeDrag;
	/// <summary>
	/// Matrix shown in the arrange panel; while it is null, WarriorAdd and WarriorRemove do
	/// nothing.
	/// </summary>
	private MatrixObject _SelectMat;

	/// <summary>
	/// Flags set by OnEvent and consumed in Update, so a refresh runs at most once per frame
	/// however many events arrive.
	/// </summary>
	private bool _RefreshUnit_Open;

	private bool _RefreshMatrix_Open;
	private MatrixObject _RefreshMatrix_Obj;

	private GameLevel_LeagueTactic _GameLevel;

	private bool _FinishLoad;
	
	void Start()
	{
		_GameLevel = (GameLevel_LeagueTactic)MainProcedure.GetGameLevel();

		_ArrangeOpen = false;

		for(int i=0;i<4;i++)
		{
			if(i<4)
			{
				_ArrangeUnits[i] = new _UnitInfo(m_ArrangeUnits[i]);
				_ArrangeUnits[i].button.onPress += BePressedEX;
				_ArrangeUnits[i].button.onPressArg = _ArrangeUnits[i];
			}
		}

		m_Return.onClick = ReturnMain;

		m_ArrangeClose.onClick += ArrangeClose;

		m_WarriorContainer.GetComponent<UIDraggablePanel>().onMove +=CancelPress;

		EventSystem.NotifyEvent("GUI_EMBATTLE_REFRESHUNIT", new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", new EventDelegate(OnEvent));

		EventSystem.NotifyEvent("GAMELEVEL_FINISHLOAD", new EventDelegate(OnEvent));

		_RefreshMatrix_Open = false;
	}
	void OnEnable()
	{

	}
	void OnDisable()
	{		
	}
	void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_EMBATTLE_REFRESHUNIT", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GAMELEVEL_FINISHLOAD");
	}
	void Update()
	{
		RefreshUnit();
		_RefreshMatrix();
	}
	void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GAMELEVEL_FINISHLOAD":
			_FinishLoad = true;
			break;
		case "GUI_EMBATTLE_REFRESHUNIT":
			// The placement sound plays only after GAMELEVEL_FINISHLOAD has arrived; ReturnMain
			// clears that flag again.
			if(_FinishLoad)	NGUITools.PlaySound(m_AudioPutWarrior,GameData.Config.getUIVolume());
			_RefreshUnit_Open=true;
			break;
		case "GUI_WARRIORARRANGE_REFRESHMATRIX":
			_RefreshMatrix_Open = true;
			// The event's first argument must be a MatrixObject or null, and null later hides the
			// arrange panel.
			_RefreshMatrix_Obj = (MatrixObject)args[0];
			break;
		}
	}
	void InitializeUints()
	{
		RefreshUints(0, _GameLevel.GetUnitList());
	}
	/// <summary>
	/// Fills _UnitInfos from index: first the hero if it has units left, then each unit with num
	/// above zero whose info passes CanTactic. Entries are added when the list runs out, and the
	/// final index goes to the base method.
	/// </summary>
	protected override void RefreshUints(int index, UnitList unitList)
	{
		int scene_id = GameData.League.Battle.GetSceneID();

		Unit hero = _GameLevel.GetHeroUnit();
		if(hero!=null && hero.num>0)
		{
			if(index == _UnitInfos.Count) AddUnit();
			_UnitInfos[index].Reset(hero,true);
			index++;
		}

		for(int i = 0, imax=unitList.GetCount(); i<imax; ++i)
		{
			Unit unit = unitList.GetUnitByIndex(i);
			if(unit!=null && unit.num > 0)
			{
				if(unit.info.CanTactic())
				{
					if(index == _UnitInfos.Count)
						AddUnit();
					_UnitInfos[index].Reset(unit,false);
					index++;
				}
			}
		}

		base.RefreshUints(index,unitList);

		RefreshNumCount(_CurrentTactics);
	}
	void RefreshUnit()
	{
		if(_RefreshUnit_Open)
		{
			InitializeUints();
			_RefreshUnit_Open=false;
		}
	}
	void RefreshMatrix(MatrixObject obj)
	{
		// No matrix, or no tactic cell, clears the selection and slides the panel shut.
		if(obj==null || obj.getTacticCell()==null)
		{
			_SelectMat=null;
			ShowArrange(false);
			return;
		}

		int place = obj.getTacticCell().GetPlace();
		for(int i=0;i<4;i++)
		{
			Unit unit = obj.GetUnit(i);
			if(unit!=null)
			{
				// Tag 0 units get the same true flag that RefreshUints gives the hero; empty slots
				// are reset with null.
				if(unit.info.getTag()==0)
				{
					_ArrangeUnits[i].Reset(unit,true);
				}
				else
				{
					_ArrangeUnits[i].Reset(unit,false);
				}
			}
			else
			{
				_ArrangeUnits[i].Reset(unit,false);
			}
		}

		_SelectMat = obj;
		ShowArrange(true);

		// For example, place 5 shows "5/9"; zero or below hides the label.
		if(place>0)
		{
			m_PopulationLabel.gameObject.SetActive(true);
			m_PopulationLabel.text = place.ToString()+"/9";
		}
		else m_PopulationLabel.gameObject.SetActive(false);
	}
	void _RefreshMatrix()
	{
		if(_RefreshMatrix_Open)
		{
			RefreshMatrix(_RefreshMatrix_Obj);
			_RefreshMatrix_Open = false;
			_RefreshMatrix_Obj = null;
		}
	}
	void ArrangeClose(object arg)
	{	
		GameLevel_LeagueTactic gameLv = (GameLevel_LeagueTactic)MainProcedure.GetGameLevel();
		gameLv.selectMatrixObject(null);
	}
	void ShowArrange(bool show)
	{
		// Toggle flips the tween, so it runs only when the wanted state differs; two calls with
		// true would otherwise close the panel.
		if(_ArrangeOpen != show)
		{
			m_SliderWindow.Toggle();
			_ArrangeOpen = show;
		}
	}
	void WarriorAdd()
	{
		if(_SelectMat!=null)
		{
			_GameLevel.AddUnit(((_UnitInfo)_CurrentButton).unit,_SelectMat);
		}
	}
	void WarriorRemove()
	{
		if(_SelectMat != null)
		{
			_GameLevel.RemoveUnit(((_UnitInfo)_CurrentButton).unit, _SelectMat);
		}
	}
	protected override void BePressed(object arg, bool isPress)
	{
		_CurrentButton = (_WarriorInfo)arg;
		_BePressed = isPress;
		// Only the release acts: a release after a drag just clears _BeDrag, and any other release
		// adds the pressed entry's unit to the selected matrix.
		if(isPress==false)
		{
			if(_BeDrag)
			{
				_BeDrag = false;
				return;
			}
			WarriorAdd();
		}
	}
	protected void BePressedEX(object arg, bool isPress)
	{
		_CurrentButton = (_WarriorInfo)arg;
		_BePressed = isPress;
		if(isPress==false)
		{
			if(_BeDrag)
			{
				_BeDrag = false;
				return;
			}
			WarriorRemove();
		}
	}
	void CancelPress(Vector3 relative)
	{
		_BeDrag = true;
	}
	void RefreshNumCount(int tactics)
	{
		// Labels 0 to Length-2 show arm types 1 upward as count/max, so with four labels label 2
		// is type 3; label 3 shows type 0 from the tactic template.
		for (int i=0; i<m_ArmNumCount.Length-1; i++)
		{
			m_ArmNumCount[i].text = _GameLevel.GetArmTypeCount(i+1) + "/" + _GameLevel.GetTacticTemp().MaxArmNum[i+1];
		}
		m_ArmNumCount[3].text = _GameLevel.GetTacticTemp().GetPlaceByType(0).ToString()+"/"+_GameLevel.GetTacticTemp().MaxArmNum[0];
	}	
	void RefreshTacticsAttribute(int tactics, int state)
	{
	}
	
	void ReturnMain( object arg )
	{
		_FinishLoad = false;
		_GameLevel.SubmitChange();
	}

	public Transform GetUnitTransfrom(int index)
	{
		// index must be below _UnitInfos.Count; an empty list or an empty entry returns null.
		if(_UnitInfos.Count == 0 || _UnitInfos[index] == null) return null;
		return _UnitInfos[index].obj.transform;
	}
	
	public int GetUnitTag(int index)
	{
		if(_UnitInfos.Count == 0) return -1;
		return _UnitInfos[index].unit.info.getTag();
	}
	public int GetTacticState()
	{
		return _CurrentTacticsState;
	}
}
