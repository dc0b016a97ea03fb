/*
 * Drives the unit production queue panel: a camp list of produceable arms and a soldier list
 * mirroring GameData.Barrack's queue item by item. Subscriptions made in Awake last until
 * OnDestroy, so list and camp refresh events are handled even while the panel is disabled. SumNum
 * adds one to _SumNum per call and previews the result in a label. AddSoldier or RemoveSoldier
 * then send the accumulated amount in one request. While the queue is non-empty, Update counts
 * down the head item in real time and asks for a fresh list when it ends.
 */
using UnityEngine;
using System.Collections;

public class GUIArmyProduce : GUIArmyBase
{
	private const int _SoldierNum = 11;
	
	public AudioClip	m_AudioFinishAll;
	public UIButton m_FinishAll;
	public UILabel m_TimeTotal;
	public UILabel m_Population;
	public UILabel m_TimeRemain;
	public UISlider m_TimeRemainBar;
	public UILabel m_Notice;
	
	private	float	_LastRecordTimer = 0;
	/// <summary>
	/// Seconds left for the whole queue. It is set from GameData.Barrack.getTotalTime and lowered
	/// by Update between refreshes.
	/// </summary>
	private float	_TimeTotal = 10000;
	private bool	_QueueNotNull = false;
	private int		_PopulationMax = 0;
	/// <summary>
	/// _CountDown is the head item's remaining seconds and _CountDownMax its full production time;
	/// their ratio drives the progress bar.
	/// </summary>
	private float	_CountDown = 1000;
	private float	_CountDownMax = 1000;
	private float	_UpdateTimer = 0;
	/// <summary>
	/// Lets RefreshSoldierList reset the timer baseline only when the queue goes from empty to
	/// non-empty.
	/// </summary>
	private bool	_NullToUnnull = false;
	private BaseInfo _CurrentSoldier = null;
	public bool isEnable = false;
	/// <summary>
	/// Set on confirming finish-all, so the next list refresh plays m_AudioFinishAll once.
	/// </summary>
	private bool _FinishALLOP = false;
	public GameObject _CampModel;
	public GameObject _SoldierModel;

	//---------------------
	
	protected override void Awake(){
		base.Awake();
		isEnable = true;
		m_FinishAll.onClick = FinishAll;
		m_CampDrager.onMove = CancelPress;
		m_SoldierDrager.onMove = CancelPress;
		EventSystem.NotifyEvent("GUI_ARMY_REFRESHLIST",OnEvent);
		EventSystem.NotifyEvent("GUI_ARMY_REFRESHINFO",OnEvent);
		RefreshCampList();
	}
	
	void OnEnable(){
		_PopulationMax = DBCManager.getDBC("UserLevel").findValue("max_unit_num","level",GameData.UserInfo.getInt(GDUserInfo.IDX_level).ToString()).intVal();
		GameData.Barrack.RequestProduceList();
		// realtimeSinceStartup is unaffected by Time.timeScale, so the countdown follows
		// wall-clock time.
		_LastRecordTimer = Time.realtimeSinceStartup;
	}

	void OnDestroy(){
		EventSystem.RemoveEvent("GUI_ARMY_REFRESHLIST",OnEvent);
		EventSystem.RemoveEvent("GUI_ARMY_REFRESHINFO",OnEvent);
	}

	void OnDisable(){
	}

	private void OnEvent( string evtStr , ArrayList args ){
		switch( evtStr ){
		case "GUI_ARMY_REFRESHLIST":
			RefreshSoldierList();
			RefreshPopulation();
			if( _FinishALLOP )
			{
				NGUITools.PlaySound( m_AudioFinishAll, GameData.Config.getUIVolume() );
				_FinishALLOP = false;
			}
			break;
		case "GUI_ARMY_REFRESHINFO":
			_BePressed = false;
			RefreshCampList();
			break;
		}
	}
	
	protected override void Update(){
		base.Update();
		// _LastRecordTimer is not advanced while the queue is empty, which is why
		// RefreshSoldierList resets it when items appear.
		if( !_QueueNotNull ) return;
		float delta = Time.realtimeSinceStartup - _LastRecordTimer;
		_LastRecordTimer = Time.realtimeSinceStartup;
		_UpdateTimer += delta;
		// At most one 0.1 s step runs per frame, and the remainder stays in _UpdateTimer, so a
		// long frame is caught up over later frames. When the head countdown ends, the list is
		// requested again instead of redrawn.
		if( _UpdateTimer >= 0.1f ){
			_TimeTotal -= 0.1f;
			_CountDown -= 0.1f;
			_UpdateTimer -= 0.1f;
			if( _CountDown <= 0 ){
				_TimeTotal = 0;
				_CountDown = 0;
				GameData.Barrack.RequestProduceList();
			}else{
				RefreshTime();
			}
		}
	}
	
	private void FinishAll( object arg ){
		// One unit of price per started minute of total time: 125 s gives ceil(2.08) = 3.
		ArrayList array = new ArrayList()
		{
			Mathf.CeilToInt(_TimeTotal / 60f),//需要的元宝,
			0,
			0,
			0,
			0
		};
		GameData.Message.OpenMessage( 15 , array , ConfirmFinishAll , CancelFinishAll );
		EventSystem.PushEvent( "GUIDE_FINISHALL" );
	}

	private void ConfirmFinishAll(){
		GameData.Barrack.RequestFinishAll();
		_FinishALLOP = true;
	}
	
	private void CancelFinishAll(){
	}

//-------------------------------------------------------------------------------
	
	protected override void SumNum(){
		m_CampDrager.enabled = false;
		m_SoldierDrager.enabled = false;
		// _SumNum is the amount this hold has gathered so far.
		_SumNum ++;
		if( _CurrrentButton >= 1000 ){
			_SoldierInfo si = _SoldierInfos[_CurrrentButton-1000];
			// Soldier slot k mirrors barrack item k, so one offset indexes both.
			Unit u = GameData.Barrack.getBarrackItem( _CurrrentButton-1000 );
			if( u == null ){
				_BePressed = false ;
				return;
			}
			// The label previews the queued count minus the pending removal: 5 queued after 3
			// steps shows x2. At zero, RemoveSoldier sends the whole amount.
			int temp = u.num - _SumNum;
			si.num.text = "x" + temp;
			if( temp <= 0 ){
				_BePressed = false;
				RemoveSoldier();
			}
		}else{
			_SoldierInfo si = null;
			int i = 0;
			for( ; i < _SoldierInfos.Count ; i++ ){
				_SoldierInfo info = _SoldierInfos[i];
				if( info != null && info.u != null && 
					info.u.info == _CampInfos[_CurrrentButton].info ){
					si = info;
					break;
				}
			}
			if( si != null ){
				int temp = GameData.Barrack.getBarrackItem(i).num + _SumNum;
				// The hold stops and sends its amount once population, gold or jade reaches the
				// limit. With population 48, a cap of 50 and a cost of 1, it stops at _SumNum 2,
				// since 48+2 >= 50.
				if( GameData.Barrack.getTotalPopulation()+_SumNum*_CampInfos[_CurrrentButton].info.getPopCost() >= _PopulationMax ||
					_CampInfos[_CurrrentButton].info.getGoldCost()*_SumNum >= GameData.UserInfo.getInt(GDUserInfo.IDX_gold) ||
					_CampInfos[_CurrrentButton].info.getSoulCost()*_SumNum >= GameData.UserInfo.getInt(GDUserInfo.IDX_jade)){
					_BePressed = false;
					AddSoldier();
				}else{
					si.num.text = "x" + temp;
				}
			}else{
				// An arm not yet queued is added at once with amount one, then _SumNum is cleared.
				_SumNum = 1;
				AddSoldier();
				_SumNum = 0;
			}
		}
	}
	
	protected override void RemoveSoldier(){
		if( _SoldierInfos[_CurrrentButton-1000].u != null )
			GameData.Barrack.RequestSubProduce( _SoldierInfos[_CurrrentButton-1000].info.id , _SumNum );
		EventSystem.PushEvent( "GUIDE_SUBARMY" );
	}
	
	protected override void AddSoldier(){
		// Level 0 arms are not produced: the tooltip is shown and the press cancelled.
		if(_CampInfos[_CurrrentButton].info.level==0)
		{
			ShowTip(_CampInfos[_CurrrentButton].info);
			CancelPress(Vector3.zero);
			return;
		}
		GameData.Barrack.RequestAddProduce( _CampInfos[_CurrrentButton].info.id , _SumNum );
		EventSystem.PushEvent( "GUIDE_ADDARMY" );
	}
	
	//-------------------------------
	
	private void RefreshCampList(){
		int temp = 0;
		for( int i = 0 ; i < GameData.Unit._SelfArms.getCount() ; i++ ){
			ArmInfo ai = GameData.Unit.GetSelfArmInfoByIndex( i );
			// Only arms with a positive level and arm type 0 get a camp slot.
			if( ai.level > 0 && ai.getArmType() == 0 ){
				if( temp == _CampInfos.Count )
					AddCampList();
				_CampInfos[ temp++ ].reset( ai );
			}
		}
		if( temp < 13 ){
			_LockCampList = true;
			m_CampContainer.GetComponent<UIDraggablePanel>().enabled = false;
		}else{
			_LockCampList = false;
			m_CampContainer.GetComponent<UIDraggablePanel>().enabled = true;
		}
		EventSystem.PushEvent("GUIDE_REFRESHARMYCAMP");
	}
	
	private void RefreshSoldierList(){
		int temp = 0;
		for( int i = 0 ; i < GameData.Barrack.getBarrackCount() ; i++ ){
			Unit u = GameData.Barrack.getBarrackItem( i );
			if( temp == _SoldierInfos.Count )
				AddSoldierList();
			// Slot index equals barrack item index, which SumNum and RemoveSoldier rely on.
			_SoldierInfos[ temp++ ].reset( u );
		}
		if( temp < 8 ){
			m_SoldierContainer.GetComponent<UIDraggablePanel>().enabled = false;
			SpringPanel spring = m_SoldierContainer.GetComponent<SpringPanel>();
			if( spring != null ){
				spring.target = new Vector3( -14.4f , 109.86f , -1f );
				spring.enabled = true;
			}
			_LockSoldierList = true;
		}else{
			_LockSoldierList = false;
			m_SoldierContainer.GetComponent<UIDraggablePanel>().enabled = true;
		}
		for( int i = temp ; i < _SoldierInfos.Count ; i++ ){
			_SoldierInfos[ i ].reset( (Unit)null );
		}
		
		// Slot 0 drives the timers: a produce time of 30 with 12 elapsed gives _CountDown 18 and a
		// bar value of 1 - 18/30 = 0.4.
		if( _SoldierInfos.Count != 0 && _SoldierInfos[0].u != null ){
			_QueueNotNull = true;
			if(!_NullToUnnull){
				_LastRecordTimer = Time.realtimeSinceStartup;
				_NullToUnnull = true;
			}
			GDBarrack.BarrackItem item = (GDBarrack.BarrackItem)_SoldierInfos[0].u;
			_CountDownMax = ((ArmInfo)item.info).getProduceTime();
			_CountDown = _CountDownMax - item.elapsed;
			m_TimeRemainBar.gameObject.SetActive(true);
			m_TimeRemain.gameObject.SetActive(true);
			m_TimeTotal.gameObject.SetActive(true);
			m_FinishAll.gameObject.SetActive(true);
			m_Notice.gameObject.SetActive(false);
			_TimeTotal = GameData.Barrack.getTotalTime();
			RefreshTime();
		}else{
			_QueueNotNull = false;
			_NullToUnnull = false;
			m_TimeRemainBar.gameObject.SetActive(false);
			m_TimeRemain.gameObject.SetActive(false);
			m_TimeTotal.gameObject.SetActive(false);
			m_FinishAll.gameObject.SetActive(false);
			m_Notice.gameObject.SetActive(true);
		}
		EventSystem.PushEvent("GUIDE_REFRESHARMYSOLDIER");
	}
	
	private void AddCampList(){
		GameObject newObj = (GameObject)Instantiate( _CampModel );
		newObj.SetActive( true );
		newObj.transform.parent = m_CampContainer;
		newObj.transform.localScale = Vector3.one;
		// Same two-row layout as GUIArmyManager but with 89-wide columns: n = 4 gives (-70, 52).
		newObj.transform.localPosition = new Vector3( -248f + Mathf.Floor(_CampInfos.Count/2) * 89f
													, ( -_CampInfos.Count%2*2 + 1 )*52f
													, 0 );
		_SoldierInfo info = new _SoldierInfo( newObj.transform , this );
		
		info.button.onPress = BePressed;
		info.button.onPressArg = _CampInfos.Count;
		info.button.onDrag = CancelPress;
		
		_CampInfos.Add( info );
	}

	private void AddSoldierList(){
		GameObject newObj = (GameObject)Instantiate( _SoldierModel );
		newObj.SetActive( true );
		newObj.transform.parent = m_SoldierContainer;
		newObj.transform.localScale = Vector3.one;
		newObj.transform.localPosition = new Vector3( -248f + _SoldierInfos.Count * 81f
													, 0
													, 0 );
		_SoldierInfo info = new _SoldierInfo( newObj.transform );
		
		info.button.onPress = BePressed;
		info.button.onPressArg = _SoldierInfos.Count + 1000;
		info.button.onDrag = CancelPress;
		
		_SoldierInfos.Add( info );
		if( _SoldierInfos.Count == 1 ){
			// The first queue slot, whose item drives the countdown, has its name label hidden.
			info.name.gameObject.SetActive( false );
		}
	}

	private void RefreshPopulation(){
		// Population here is the barrack total alone, with no unit population added.
		m_Population.text = Dic.get("army_population") + GameData.Barrack.getTotalPopulation() + "/" + _PopulationMax;
		EventSystem.PushEvent( "GUIDE_REFRESHARMYSOLDIER5" );
		EventSystem.PushEvent( "GUIDE_REFRESHARMYSOLDIER10" );
	}
	
	private void RefreshTime(){
		// 3725.4 s gives 1, 2 and 5, shown as 1:2:05; only seconds get a leading zero.
		int hour = Mathf.FloorToInt(_TimeTotal / 3600);
		int minute = Mathf.FloorToInt(_TimeTotal / 60) % 60;
		int second = Mathf.FloorToInt(_TimeTotal) % 60;
		m_TimeTotal.text = Dic.get("army_totaltime") + hour + ":" + minute + ":" + (second > 9?second.ToString():"0"+second);
		// Rounds up, so 0.3 s left still shows 1.
		m_TimeRemain.text = Mathf.CeilToInt(_CountDown) + Dic.get("army_second");
		m_TimeRemainBar.sliderValue = 1 - _CountDown / _CountDownMax;
	}
	
	public bool IsQueueNotNull(){
		return _QueueNotNull;
	}
	
	private void ShowTip( object arg ){
		((ArmInfo)arg).tooltip();
	}
	
	public Transform GetCampPosition(int index){
		return _CampInfos[index].obj.transform;
	}
}
