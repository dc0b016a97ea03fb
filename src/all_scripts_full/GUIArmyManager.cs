/*
 * Shows two lists of unit slots for arranging an army: a camp list built from
 * GameData.Tactic.TacticArm and a soldier list the player fills from it. Enabling requests the
 * player's arm info and subscribes to GUI_BATTLE_REFRESHARM. Each such event empties the soldier
 * slots, rebuilds the camp list and redraws the population label. SumNum routes each press step to
 * AddSoldier or RemoveSoldier, which move one unit between the lists by rewriting the "xN" count
 * labels. Camp counts are always recomputed as tactic count minus the count already in the soldier
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIArmyManager : GUIArmyBase
{
	public UIButton m_Disband;
	public UILabel m_Population;
	
	private int _PopulationMax = 0;
	private BaseInfo _CurrentSoldier = null;
	public GameObject _SoldierModel;
	
	protected override void Awake(){
		base.Awake();
		m_Disband.onClick = Disband;
		m_CampDrager.onMove = CancelPress;
		m_SoldierDrager.onMove = CancelPress;
	}
	
	public void Initialize(){
	}

	void OnEnable(){
		GameData.Unit.RequestSelfArmInfo();
		EventSystem.NotifyEvent( "GUI_BATTLE_REFRESHARM" , OnEvent );
		// Population cap is the max_unit_num value of the UserLevel row matching the player's
		// current level.
		_PopulationMax = DBCManager.getDBC("UserLevel").findValue("max_unit_num","level",GameData.UserInfo.getInt(GDUserInfo.IDX_level).ToString()).intVal();
	}

	void OnDisable(){
		EventSystem.RemoveEvent( "GUI_BATTLE_REFRESHARM" , OnEvent );
		ClearSoldierList();
	}

	private void OnEvent( string evtStr , ArrayList args ){
		switch( evtStr ){
		case "GUI_BATTLE_REFRESHARM":
			// Soldier slots are reset before RefreshCampList so that camp counts are rebuilt
			// against the emptied selection.
			ClearSoldierList();
			RefreshCampList();
			RefreshPopulation();
			break;
		}
	}
	
	private void ClearSoldierList(){
		for( int i = 0 ; i < _SoldierInfos.Count ; i++ ){
			_SoldierInfos[i].reset( (Unit)null );
		}
	}
	
	private void Disband( object arg ){
		if( !_SoldierInfos[0].button.gameObject.activeSelf )
			return;
		GameData.Message.OpenMessage( 17 , null , ConfirmDisband );
	}
	
	private void ConfirmDisband(){
		ArrayList list = new ArrayList();
		for( int i = 0 ; i < _SoldierInfos.Count ; i++ ){
			// Only slots holding a unit with a positive count and a set info are sent to
			// RequestRemove.
			if( _SoldierInfos[i].u != null && _SoldierInfos[i].u.num > 0 && _SoldierInfos[i].info != null )
				list.Add( _SoldierInfos[i].u );
		}
		GameData.Barrack.RequestRemove( list );
	}

//-------------------------------------------------------------------------------

	protected override void SumNum(){
		// Soldier buttons carry their slot index plus 1000 as press argument and camp buttons
		// their plain index, so 1000 and above means a soldier slot.
		if( _CurrrentButton >= 1000 ){
			RemoveSoldier();
		}else{
			AddSoldier();
		}
	}
	
	//-------------------------------
	
	private void RefreshCampList(){
		int temp = 0;
		for( int i = 0 ; i < GameData.Tactic.TacticArm.GetCount() ; i++ ){
			Unit u = GameData.Tactic.TacticArm.GetUnitByIndex( i );
			if( u != null && u.num > 0 ){
				Unit ex = null;
				for( int j = 0 ; j < _CampInfos.Count ; j++ ){
					// A camp slot already showing this arm with the same count lends its Unit
					// object, so no new Unit is built.
					if( u.info == _CampInfos[j].info && u.num == _CampInfos[j].u.num ){
						ex = _CampInfos[j].u;
						break;
					}
				}
				if( ex == null ){
					ex = new Unit();
					ex.num = u.num;
					ex.info = u.info;
				}
				// The camp shows what the soldier list leaves over: 10 in the tactic and 3 in a
				// soldier slot give ex.num = 7. A result of 0 or less keeps the arm out of the
				// camp list.
				for( int j = 0 ; j < _SoldierInfos.Count ; j++ ){
					if( u.info == _SoldierInfos[j].info ){
						ex.num = u.num - _SoldierInfos[j].u.num;
						break;
					}
				}
				if( ex.num > 0 ){
					if( temp == _CampInfos.Count )
						AddCampList();
					_CampInfos[temp++].reset( ex );
				}
			}
		}
		// Under 13 filled slots, dragging is turned off and any SpringPanel pulls the container
		// back to a fixed position.
		if( temp < 13 ){
			m_CampDrager.enabled = false;
			SpringPanel spring = m_CampContainer.GetComponent<SpringPanel>();
			if( spring != null ){
				spring.target = new Vector3( -14.19245f , -91.28f , 0f );
				spring.enabled = true;
			}
			_LockCampList = true;
		}else{
			m_CampDrager.enabled = true;
			_LockCampList = false;
		}
		for( int i = temp ; i < _CampInfos.Count ; i++ ){
			_CampInfos[i].reset( (Unit)null );
		}
	}
	
	private void RefreshSoldierList(){
		List<Unit> units = new List<Unit>();
		for( int i = 0 ; i < _SoldierInfos.Count ; i++ ){
			// Filled units are gathered first so the loop below packs them into slots from index
			// 0, closing gaps left by units that reached zero.
			if( _SoldierInfos[i].u == null || _SoldierInfos[i].u.num == 0 )continue;
			units.Add( _SoldierInfos[i].u );
		}
		int temp = 0;
		for( int i = 0 ; i < units.Count ; i++ ){
			Unit u = units[i];
			if( u != null && u.num > 0 ){
				if( temp == _SoldierInfos.Count )
					AddSoldierList();
				_SoldierInfos[temp++].reset( u );
			}
		}
		if( temp < 8 ){
			m_SoldierDrager.enabled = false;
			SpringPanel spring = m_SoldierContainer.GetComponent<SpringPanel>();
			if( spring != null ){
				spring.target = new Vector3( -14.4f , 109.86f , -1f );
				spring.enabled = true;
			}
			_LockSoldierList = true;
		}else{
			m_SoldierDrager.enabled = true;
			_LockSoldierList = false;
		}
		for( int i = temp ; i < _SoldierInfos.Count ; i++ ){
			_SoldierInfos[i].reset( (Unit)null );
		}
	}

	private _SoldierInfo AddCampList(){
		GameObject newObj = (GameObject)Instantiate( _SoldierModel );
		newObj.SetActive( true );
		newObj.transform.parent = m_CampContainer;
		newObj.transform.localScale = Vector3.one;
		// Two rows, filled column by column: x = -248 + floor(n/2)*81, y = +52 for even n and -52
		// for odd n, where n is the count before adding. For example, n = 3 gives (-167, -52).
		newObj.transform.localPosition = new Vector3( -248f + Mathf.Floor(_CampInfos.Count/2) * 81f
													, ( -_CampInfos.Count%2*2 + 1 )*52f
													, 0 );
		_SoldierInfo info = new _SoldierInfo( newObj.transform , this );
		
		info.button.onPress = BePressed;
		info.button.onPressArg = _CampInfos.Count;
		info.button.onDrag = CancelPress;
		
		_CampInfos.Add( info );
		return info;
	}

	private _SoldierInfo AddSoldierList(){
		GameObject newObj = (GameObject)Instantiate( _SoldierModel );
		newObj.SetActive( true );
		newObj.transform.parent = m_SoldierContainer;
		newObj.transform.localScale = Vector3.one;
		newObj.transform.localPosition = new Vector3( -248f + _SoldierInfos.Count * 81f
													, 0
													, 0 );
		_SoldierInfo info = new _SoldierInfo( newObj.transform );
		
		info.button.onPress = BePressed;
		// The 1000 offset lets SumNum tell soldier slots from camp slots. Soldier slots form one
		// row at x = -248 + n*81.
		info.button.onPressArg = _SoldierInfos.Count + 1000;
		info.button.onDrag = CancelPress;
		
		_SoldierInfos.Add( info );
		return info;
	}
	
	private void RefreshPopulation(){
		m_Population.text = Dic.get("army_population") + ( GameData.Unit.GetPopulation() + GameData.Barrack.getListPopulation()) + "/" + _PopulationMax;
	}

//-------------------------------------------------------------------------------	
	protected override void AddSoldier(){
		_SoldierInfo campInfo = _CampInfos[_CurrrentButton];
		if( campInfo.u == null )
			return;
		ArmInfo arm = campInfo.u.info as ArmInfo;
		_SoldierInfo soldInfo = null;
		int i = 0;
		// i counts filled soldier slots before a match. Since filled slots are packed, slot i is
		// the first empty one, or i equals Count and a new slot is created.
		for( int j = 0 ; j < _SoldierInfos.Count ; j++ ){
			_SoldierInfo info = _SoldierInfos[j];
			if( info != null && info.u != null ){
				if( info.u.info == arm ){
					soldInfo = info;
					break;
				}
				i++;
			}
		}
		if( soldInfo == null ){
			if( i == _SoldierInfos.Count ){
				soldInfo = AddSoldierList();
			}else{
				soldInfo = _SoldierInfos[i];
			}
			Unit u = new Unit();
			u.info = arm;
			u.num = 1;
			soldInfo.reset( u );
			RefreshSoldierList();
			// Counts live in labels as "x" plus a number. Remove(0,1) strips the x before parsing.
			// The camp Unit is left as is. At zero, RefreshCampList recomputes the camp and
			// _BePressed is cleared to end the hold.
			int temp = int.Parse( campInfo.num.text.Remove(0,1) ) - 1;
			if( temp <= 0 ){
				RefreshCampList();
				_BePressed = false;
			}else{
				campInfo.num.text = "x" + temp;
			}
			return;
		}
		if( soldInfo != null ){
			// With a matching soldier slot, labels x2 (soldier) and x5 (camp) become x3 and x4.
			int temp = int.Parse( soldInfo.num.text.Remove(0,1) ) + 1;
			soldInfo.u.num ++;
			int temp1 = int.Parse( campInfo.num.text.Remove(0,1) ) -1;
			if( temp1 <= 0 ){
				RefreshCampList();
				_BePressed = false;
				soldInfo.num.text = "x" + temp;
			}else{
				soldInfo.num.text = "x" + temp;
				campInfo.num.text = "x" + temp1;
			}
		}
	}
	
	protected override void RemoveSoldier(){
		_SoldierInfo soldInfo = _SoldierInfos[_CurrrentButton-1000];
		if( soldInfo.u == null )
			return;
		ArmInfo arm = soldInfo.u.info as ArmInfo;
		_SoldierInfo campInfo = null;
		int i = 0;
		for( int j = 0 ; j < _CampInfos.Count ; j++ ){
			_SoldierInfo info = _CampInfos[j];
			if( info != null && info.u != null ){
				if( info.u.info == arm ){
					campInfo = info;
					break;
				}
				i++;
			}
		}
		// No camp slot shows this arm once its camp count hit zero. After decrementing,
		// RefreshCampList brings the arm back with the returned unit.
		if( campInfo == null ){
			int temp = int.Parse( soldInfo.num.text.Remove(0,1) ) - 1;
			soldInfo.u.num --;
			if( temp <= 0 ){
				RefreshSoldierList();
				_BePressed = false;
			}else{
				soldInfo.num.text = "x" + temp;
			}
			RefreshCampList();
			return;
		}
		if( campInfo != null ){
			int temp1 = int.Parse( soldInfo.num.text.Remove(0,1) ) - 1;
			soldInfo.u.num --;
			int temp = int.Parse( campInfo.num.text.Remove(0,1) ) + 1;
			if( temp1 <= 0 ){
				RefreshSoldierList();
				_BePressed = false;
				campInfo.num.text = "x" + temp;
			}else{
				campInfo.num.text = "x" + temp;
				soldInfo.num.text = "x" + temp1;
			}
		}
	}
}
