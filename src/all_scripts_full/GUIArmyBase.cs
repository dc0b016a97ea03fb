/*
 * Base for army screens that show soldier and camp lists of icon slots and turn taps or long
 * presses on those slots into add or remove actions. Each _SoldierInfo wraps one slot's child
 * widgets and fills them from an ArmInfo or a Unit, then calls the owner's ResetEx hook. BePressed
 * starts a press, Update repeats SumNum while it is held, drag callbacks cancel it, and the
 * release calls RemoveSoldier or AddSoldier. Those hooks are empty virtual methods here.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIArmyBase : GUIBase
{
	/// <summary>
	/// One list slot. Its widget fields stay null when the matching child is absent.
	/// </summary>
	protected class _SoldierInfo
	{
		public Unit u;
		public ArmInfo info;
		public GameObject obj;
		public UISprite icon;
		public UISprite background;
		public UILabel level;
		public UILabel num;
		public UILabel name;
		public UIButton button;
		/// <summary>
		/// Null when built with the one-argument constructor, so reset then skips the ResetEx
		/// callback.
		/// </summary>
		private GUIArmyBase armyBase;

		public _SoldierInfo( Transform trans , GUIArmyBase armyBase )
		{
			this.armyBase = armyBase;
			Initialize( trans );
		}

		public _SoldierInfo( Transform trans )
		{
			Initialize( trans );
		}

		//---------------------
		
		private void Initialize( Transform trans ){
			u = null;
			obj = trans.gameObject;
			
			// icon and background are later used without null checks, so every slot needs those
			// children.
			Transform temp = trans.FindChild("GUISoliderList_Icon");
			if( temp )icon = temp.GetComponent<UISprite>();
			temp = trans.FindChild("GUISoliderList_Level");
			if( temp )level = temp.GetComponent<UILabel>();
			temp = trans.FindChild("GUISoliderList_Name");
			if( temp )name = temp.GetComponent<UILabel>();
			temp = trans.FindChild("GUISoliderList_Num");
			if( temp )num = temp.GetComponent<UILabel>();
			temp = trans.FindChild("GUISoliderList_IconBackground");
			if( temp )background = temp.GetComponent<UISprite>();
			button = trans.GetComponent<UIButton>();
		}

		/// <summary>
		/// A null arm hides the slot and clears both info and u. Level 0 shows the icon name plus
		/// "01" and the "_01" background variant.
		/// </summary>
		public void reset( ArmInfo arm ){
			info = arm;
			
			if( info != null ){
				icon.spriteNameEx = info.GetIcon();
				if( level != null )level.text = "Lv." + info.level.ToString();
				if( name != null )name.text = info.GetName();
				obj.SetActive(true);
				if( arm.level > 0 ){
					icon.spriteNameEx = info.GetIcon();
					background.spriteNameEx = "UI_ICON_dikuang_xia01";
				}else{
					icon.spriteNameEx = info.GetIcon() + "01";
					background.spriteNameEx = "UI_ICON_dikuang_xia01_01";
				}
				if( armyBase != null )
					armyBase.ResetEx( this );
			}else{
				info = null;
				u = null;
				obj.SetActive(false);
			}
			
		}
		
		/// <summary>
		/// Also shows the count as "x" plus num. The cast means u.info must be an ArmInfo.
		/// </summary>
		public void reset( Unit u ){
			this.u = u;
			if( u != null ){
				icon.spriteNameEx = u.info.GetIcon();
				info = (ArmInfo)u.info;
				if( level != null )level.text = "Lv." + u.info.level.ToString();
				if( name != null )name.text = u.info.GetName();
				if( num != null )num.text = "x" + u.num.ToString();
				if( info.level > 0 ){
					icon.spriteNameEx = info.GetIcon();
					background.spriteNameEx = "UI_ICON_dikuang_xia01";
				}else{
					icon.spriteNameEx = info.GetIcon() + "01";
					background.spriteNameEx = "UI_ICON_dikuang_xia01_01";
				}
				obj.SetActive(true);
				if( armyBase != null )
					armyBase.ResetEx( this );
			}else{
				u = null;
				info = null;
				obj.SetActive(false);
			}
		}
	}

	public Transform	m_CampContainer;
	public Transform	m_SoldierContainer;
	public UIDraggablePanel m_SoldierDrager;
	public UIDraggablePanel m_CampDrager;
	
	protected List<_SoldierInfo> _SoldierInfos = new List<_SoldierInfo>();
	protected List<_SoldierInfo> _CampInfos = new List<_SoldierInfo>();
	protected bool	_BePressed = false;
	protected float _PressTimer = 0;
	protected float	_AddTimer = 0;
	protected float	_AddCounter = 1;
	protected int	_SumNum = 0;
	protected bool	_NewArm = false;
	/// <summary>
	/// Taken from the press argument. Ids of 1000 or more mean removal on release.
	/// </summary>
	protected int	_CurrrentButton = -1;
	protected DBCItem _UnitData = null;
	protected bool	_BeScrolling = false;
	protected bool	_LockSoldierList = false;
	protected bool	_LockCampList = false;
	protected Vector2 _DragLength = Vector2.zero;

	//-------------------------
	
	protected virtual void Awake(){
		_UnitData = DBCManager.getDBC( "Unit" );
	}
	
	protected virtual void Update(){
		if(_BePressed){
			_PressTimer += Time.deltaTime;
			// The first repeat fires once the hold passes 0.5s and the 0.2s set on press runs out,
			// so at about 0.7s. Later gaps are 0.2/1.0, then 0.2/1.2≈0.167, then 0.2/1.4≈0.143, so
			// repeats speed up. Both panels stop dragging so the lists do not scroll mid-hold.
			if(_PressTimer >= 0.5f){
				_AddTimer -= Time.deltaTime;
				if(_AddTimer <= 0){
					SumNum();
					m_CampContainer.transform.GetComponent<UIDraggablePanel>().enabled = false;
					m_SoldierContainer.transform.GetComponent<UIDraggablePanel>().enabled = false;
					_AddTimer = 0.2f / _AddCounter;
					_AddCounter += 0.2f;
				}
			}
		}
	}
	
	protected virtual void BePressed( object arg , bool isPress ){
		if( isPress ){
			_AddCounter = 1;
			_BeScrolling = false;
			_BePressed = true;
			_SumNum = 0;
			_PressTimer = 0;
			_AddTimer = 0.2f;
			_NewArm = false;
			_CurrrentButton = (int)arg;
			_DragLength = Vector2.zero;
		}else{
			if(!_LockSoldierList)
				m_SoldierDrager.enabled = true;
			if(!_LockCampList)
				m_CampDrager.enabled = true;
			// A release after CancelPress ends here, because _BePressed is already false.
			if(!_BePressed)
				return;
			_BePressed = false;
			if( _BeScrolling )return;
			// A plain tap with no repeats still moves one unit.
			if(_SumNum == 0){
				_SumNum = 1;
			}
			if(_CurrrentButton >= 1000){
				RemoveSoldier();
			}else{
				AddSoldier();
			}
		}
	}

	/// <summary>
	/// Setting _BeScrolling also blocks any later release logic for this press.
	/// </summary>
	protected void CancelPress( Vector3 relative ){
		_BeScrolling = true;
		_BePressed = false;
	}

	protected void CancelPress( object arg , Vector2 vec2 ){
		_DragLength += vec2;
		// Drag deltas add up across calls. For example, x moves of 20 then 15 total 35, which
		// passes 32 and cancels the press.
		if( Mathf.Abs(_DragLength.x) > 32f ||
			Mathf.Abs(_DragLength.y) > 32f ){
			CancelPress( Vector3.zero );
		}
	}
	
	protected virtual void Initialize(){
	}
	
	protected virtual void SumNum(){
	}
	
	protected virtual void RemoveSoldier(){
	}
	
	protected virtual void AddSoldier(){
	}
	
	protected virtual void ResetEx( _SoldierInfo info ){
	}
}
