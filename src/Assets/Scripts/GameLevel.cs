/*
 * Base MonoBehaviour for a battle level. On Awake it registers with MainProcedure; on Start it
 * runs the subclass's onCreate and then reads camera tuning values from config. Every frame it
 * turns touch or mouse input into abstract pointer and camera callbacks, then calls onTick and
 * ticks the shared GameLoader. Subclasses supply the abstract hooks, while the base keeps the
 * running flag, switches cities between cached and freshly loaded objects, steps game speed,
 * cycles camera poses and tracking, plays one-shot sounds, and feeds an anger meter from a count
 * of heroes on the level's own camp. DumpInfo holds queued parameters that TickDump hands to
 * AIObject.DumpAi in one batch.
 */
using UnityEngine;
using System;
using System.Collections;


public abstract class GameLevel : MonoBehaviour {
    /// <summary>
    /// Set by StartGame and ResumeGame, cleared by PauseGame and StopGame; AngryTick does nothing
    /// while it is false.
    /// </summary>
    private bool _IsGameRunnig = false;
    /// <summary>
    /// Base anger gain per second, multiplied by the AngrySpeedScale entry for the current hero
    /// count.
    /// </summary>
    private const float AngrySpeed = 20f;

    protected bool _StopDispatch = false;

	/// <summary>
	/// 阵营，敌军或者友军
	/// </summary>
	public string	mCamp;
	/// <summary>
	/// Passed to mLoader.action each time ChangeCity starts a load.
	/// </summary>
	public int 		mBackIndex;

	/// <summary>
	/// Single-layer masks: bits 8, 10 and 9 select Unity layers 8, 10 and 9 for raycasts such as
	/// GetStaticPos.
	/// </summary>
	protected LayerMask mTerrainMask 		= (LayerMask)(1 << 8);
	protected LayerMask mBuildingMask 		= (LayerMask)(1 << 10);
	protected LayerMask mMoveAbleMask 		= (LayerMask)(1 << 9);
	
	// 鼠标拖动判定
	private float mCurrentMouseDownDelta	= 0f;
	/// <summary>
	/// mStartStationary marks a touch that already fired onMouseStationary, so its lift does not
	/// also fire onMouseUp; mDragTolerance sums squared pixel movement since the press and is
	/// compared to MaxDragTolerance on touch or to fixed limits on mouse.
	/// </summary>
	private bool mStartStationary 			= false;
	private float mDragTolerance			= 0f;
	private float MaxDragTolerance			= 2500f;
	/// <summary>
	/// mLastMouseDragPos only advances once a drag step fires, so the first drag delta is measured
	/// from the press point.
	/// </summary>
	private Vector3 mMouseDownPos;
	private Vector3 mLastMouseDragPos;
	private Vector3 mLastMouseRightPos;

    // 触屏检测
    Vector2 mOldTouchPos1;
    /// <summary>
    /// Per-finger positions from the previous two-touch frame, compared with the current frame to
    /// classify the gesture.
    /// </summary>
    Vector2 mOldTouchPos2;
	Vector2 mLastTouchDragPos;
	
	// 判定是否缩放地图
	bool mStartScale	= false;
	/// <summary>
	/// mStartScale stays set while two or more touches are down, so the next single-touch frame
	/// rebases its reference points instead of jumping by the distance the finger travelled during
	/// the gesture.
	/// </summary>
	bool mStartDrag		= false;
	
	// 摄像机操控
    public Vector3[] CameraPose;
    /// <summary>
    /// Index of the next CameraPose that ResetCamera applies; wraps to 0 after the last.
    /// </summary>
    private int mCameraPoseIndex = 0;
    /// <summary>
    /// These defaults are overwritten in Start from config; CameraKeepPress is compared against a
    /// squared pixel distance.
    /// </summary>
    private float CameraKeepPress = 2f;
    private float CameraPitchSpeed = 0.0009f;
    private float CameraDirSpeed   = 0.004f;
    private float CameraScaleSpeed = 0.003f;

	private float StationaryTolerance		= 4500f;
	/// <summary>
	/// Seconds a press must stay put before onMouseStationary fires.
	/// </summary>
	private float MaxStationaryDelta		= 0.2f;

	public Camera m_Camera;

	public MatrixContainer m_MatrixContainer;
	public int m_SceneID;
	public CharacterContainer m_AtkContainer;
	public CharacterContainer m_DefContainer;
	public CharacterContainer m_FriContainer;
	
	protected bool CanGenArm = true;
    protected AudioListener mAudioListene;

    private AsyncOperation _CityAsync;

    /// <summary>
    /// Shared loader queue; ChangeCity resets and refills it and Update ticks it every frame.
    /// </summary>
    protected GameLoader mLoader = new GameLoader();

	public void setCanGenArm(bool b) 
	{
		CanGenArm = b;
	}

	#region Game Level Interfaces
	public abstract void onMouseDown();
	public abstract void onMouseUp();
	public abstract void onMouseStationary();
	
	public abstract void onMouseDrag(Vector2 delta);
	public abstract void onMouseDragEnd();

    public abstract void onScaleCamera(float delta);

    public abstract void onPitchCamera(float delta);

    public abstract void onDirectionCamera(float delta);

	public abstract string GetUIName();
	public abstract void onCreate();
	public abstract void onStartGame();
	public abstract void onTick();
	public abstract void onStopGame();
	public abstract void onDestroy();
	public abstract void onChangeCity(City city);
	public abstract AIObject GetFinalTarget();

	#endregion
	
	// Use this for initialization
	void Awake () 
	{
        // Awake runs before Start, so MainProcedure knows this level and the static model cache is
        // empty before onCreate runs.
        MainProcedure.getSingleton().onEnterLevel(this);
		CharacterContainer.ModelHash.Clear();
	}

    void Start()
    {
        // Order: generator setup, then onCreate and the create event, then the config reads, so
        // the tuning fields still hold their defaults while onCreate runs.
        Generator.GenerateMain();
        _IsGameRunnig = false;
        onCreate();
        EventSystem.PushEvent("GAMELEVEL_CREATEGAME");
        MaxDragTolerance    = GameData.Config.getFloat("Config_Camera_DragTolerance");
        CameraKeepPress     = GameData.Config.getFloat("Config_Camera_KeepPress");
        CameraPitchSpeed    = GameData.Config.getFloat("Config_Camera_PitchSpeed");
        CameraDirSpeed      = GameData.Config.getFloat("Config_Camera_DirSpeed");
        CameraScaleSpeed    = GameData.Config.getFloat("Config_Camera_ScaleSpeed");
        StationaryTolerance = GameData.Config.getFloat("Config_Camera_StationaryTolerance");
        MaxStationaryDelta  = GameData.Config.getFloat("Config_Camera_MaxStationaryDelta");

        // Every new level starts at time speed 1.0 with the speed step at NORMAL.
        ResetGameSpeed();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is processed first so the subclass's onTick sees this frame's pointer and camera
        // callbacks; the loader advances last.
        updateInput();

        onTick();

        mLoader.onTick();
    }

	void OnDestroy()
	{
		onDestroy();
	}

	#region Input
	void updateInput()
	{
		// Only iOS and Android players use touch; editor and desktop builds use the mouse path.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			TouchInput();
		else
			MouseInput();
	}

	void TouchInput()
	{
        Vector2 oP1;
        Vector2 oP2;
		Vector2 nP1;
		Vector2 nP2;
		// Single-finger path: a press starts a tap, movement past MaxDragTolerance turns it into a
		// drag, and holding still past MaxStationaryDelta fires onMouseStationary.
		if (Input.touchCount == 1)
		{
            if ( mStartScale )
            {
                // Returning from a two-finger gesture: rebase on the current point so the first
                // Moved delta is not the whole distance covered meanwhile.
                mOldTouchPos1 = mLastTouchDragPos = Input.GetTouch(0).position;
                mStartScale = false;
            }
			switch (Input.GetTouch(0).phase)
			{
			case TouchPhase.Began:
                mOldTouchPos1 = mLastTouchDragPos = Input.GetTouch(0).position;
				// References are stored even when the touch lands on UI, but no pointer callback
				// fires and the tolerances are not reset.
				if (UICamera.isEventOnGUI) return;

				onMouseDown();
				mDragTolerance = 0;
				mCurrentMouseDownDelta = 0f;
				break;
			case TouchPhase.Ended:

				// A finished drag ends only with onMouseDragEnd; a tap fires onMouseUp only if
				// movement stayed under the tolerance and no long-press fired.
				if (mStartDrag)
				{
					onMouseDragEnd();
					mStartDrag = false;
				}
				else
				{
					if (UICamera.isEventOnGUI) return;
	
					if (mDragTolerance < MaxDragTolerance && mStartStationary == false)
						onMouseUp();
					mDragTolerance = 0;
					mCurrentMouseDownDelta = 0f;
					mStartStationary = false;
				}
									
				break;
			case TouchPhase.Moved:
                if (UICamera.isEventOnGUI) return;

				// Before the drag starts, mLastTouchDragPos is still the press point, so each
				// Moved frame adds the full squared offset from it. Example: with MaxDragTolerance
				// 2500 and a finger held 30 px away, three Moved frames add 900 each, reach 2700
				// and start the drag.
				Vector2 delta = Input.GetTouch(0).position - mLastTouchDragPos;
				mDragTolerance += delta.sqrMagnitude;
				if (mDragTolerance > MaxDragTolerance)
				{
					if (delta.sqrMagnitude > 0)
					{
						mStartDrag = true;
						onMouseDrag(delta);
						mLastTouchDragPos = Input.GetTouch(0).position;
					}
				}
				break;
			case TouchPhase.Stationary:
				if (UICamera.isEventOnGUI) return;
				// The timer restarts after each firing, so a long hold fires onMouseStationary
				// about every MaxStationaryDelta seconds.
				mCurrentMouseDownDelta += Time.deltaTime;
				if (mCurrentMouseDownDelta > MaxStationaryDelta)
				{
					mCurrentMouseDownDelta = 0f;
					mStartStationary = true;
					onMouseStationary();
				}
				break;
			}
		}
		// Two-finger path: each finger's movement since the stored positions decides between
		// pitch, direction and zoom.
		if (Input.touchCount > 1)
		{
            mStartScale = true;
            // When a second finger lands, both reference points are rebased so the first Moved
            // frame starts from zero motion.
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                mOldTouchPos1 = Input.GetTouch(0).position;
                mOldTouchPos2 = Input.GetTouch(1).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                nP1 = Input.GetTouch(0).position;
                nP2 = Input.GetTouch(1).position;

                Vector2 old = nP1 - mOldTouchPos1;
                Vector2 no  = nP2 - mOldTouchPos2;

                // If the first finger moved less than CameraKeepPress squared pixels it counts as
                // anchored, and the second finger's motion alone drives pitch (vertical) and
                // direction (horizontal).
                if (old.sqrMagnitude < CameraKeepPress)//map pitch mode
                {
                    Vector2 delta = nP2 - mOldTouchPos2;
                    onPitchCamera(delta.y * CameraPitchSpeed);
                    onDirectionCamera(delta.x * CameraDirSpeed);
                }
                else
                {
                    oP1 = mOldTouchPos1;
                    oP2 = mOldTouchPos2;

                    
                    // Angle of the summed finger motion from screen-up: under 15 degrees both
                    // fingers move up, over 165 both move down, and in either case pitch follows
                    // the average vertical motion; anything in between is treated as a pinch.
                    float fAngle = Vector2.Angle(old + no, Vector2.up);
                    if (fAngle < 15f)//up
                    {
                        Vector2 ocenter = old + no;
                        ocenter = ocenter / 2;
                        onPitchCamera(ocenter.y * CameraPitchSpeed);
                    }
                    else if (fAngle > 165f)//down
                    {
                        Vector2 ocenter = (old + no) / 2;
                        onPitchCamera(ocenter.y * CameraPitchSpeed);
                    }
                    else//scale mode
                    {
                        // isEnlarge is old spread minus new spread, so spreading the fingers gives
                        // a negative value and, after negation, a positive zoom delta. Example: a
                        // spread going from 100 to 140 px gives -40, and onScaleCamera gets 40 *
                        // CameraScaleSpeed.
                        float value    = isEnlarge(oP1, oP2, nP1, nP2);
                        onScaleCamera(-value * CameraScaleSpeed);
                    }
                }

                //We save current position for the next iteration.
                mOldTouchPos1 = nP1;
                mOldTouchPos2 = nP2;
            }
		}
	}
	
	void MouseInput()
	{
		// Left button: a press resets the timers, holding without dragging fires onMouseStationary
		// repeatedly, release fires onMouseUp only under 15 squared pixels of movement, and
		// accumulated movement above 0.05 drags. The right button rotates and the wheel zooms.
		if (Input.GetMouseButtonDown(0))
		{
			mCurrentMouseDownDelta = 0f;
			
			// Both references start at the press point so the first drag delta is measured from
			// there.
			mLastMouseDragPos = mMouseDownPos = Input.mousePosition;

			if (UICamera.isEventOnGUI == false)
			{
				onMouseDown();
                // The tolerance resets only for presses off the UI; a press on UI keeps the
                // previous value.
                mDragTolerance = 0;
			}
		}

        // 按住左键不放
        if (mStartDrag == false && Input.GetMouseButton(0))
        {
            mCurrentMouseDownDelta += Time.deltaTime;

            if (mCurrentMouseDownDelta > MaxStationaryDelta)
            {
                mCurrentMouseDownDelta = 0f;
                if (UICamera.isEventOnGUI == false)
                    onMouseStationary();
            }
        }

        // 放开左键
		if (Input.GetMouseButtonUp(0))
		{
			if (mStartDrag)
			{
				mStartDrag = false;
				onMouseDragEnd();
			}
			
			// Checked after the drag-end branch, so a small drag whose total stays under 15 also
			// fires onMouseUp after onMouseDragEnd.
			if (mDragTolerance < 15f)
			{
				if (UICamera.isEventOnGUI == false)
					onMouseUp();
				
				mDragTolerance = 0;
			}
		}
				
		// 左键拖拽
		if (Input.GetMouseButton(0))
		{
			if (UICamera.isEventOnGUI) return;
			
			Vector3 delta = Input.mousePosition - mLastMouseDragPos;
			mDragTolerance += delta.sqrMagnitude;
			// The threshold is tiny, so almost any movement starts a drag; the sqrMagnitude check
			// skips frames with no motion, including the press frame where the delta is zero.
			if (mDragTolerance > 0.05f)
			{
				if (delta.sqrMagnitude > 0)
				{
					mStartDrag = true;
					onMouseDrag(new Vector2(delta.x, delta.y));
					
					mLastMouseDragPos = Input.mousePosition;
				}
			}
		}		
		
        if (Input.GetMouseButtonDown(1))
        {
            mLastMouseRightPos = Input.mousePosition;
        }

		// 右键拖拽
		if (Input.GetMouseButton(1))
		{
			// Delta since the previous frame; pitch here uses twice the pitch speed of the touch
			// path.
			Vector3 delta = Input.mousePosition - mLastMouseRightPos;
            onPitchCamera(delta.y * CameraPitchSpeed * 2);
			onDirectionCamera(delta.x * CameraDirSpeed);
			mLastMouseRightPos = Input.mousePosition;
		}
		
		// 前后缩进
		float d = Input.GetAxis("Mouse ScrollWheel");
		// The raw wheel axis is passed unscaled, unlike the touch pinch, which is multiplied by
		// CameraScaleSpeed.
		if (d != 0)
		{
            onScaleCamera(d);
		}
	}
    /// <summary>
    /// Returns the distance between the old pair minus the distance between the new pair: positive
    /// when the fingers close, negative when they spread, zero for equal spreads.
    /// </summary>
    float isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2) {
	    //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势

	    float leng1 = Mathf.Sqrt((oP1.x-oP2.x)*(oP1.x-oP2.x) + (oP1.y-oP2.y)*(oP1.y-oP2.y));
	    float leng2 = Mathf.Sqrt((nP1.x-nP2.x)*(nP1.x-nP2.x) + (nP1.y-nP2.y)*(nP1.y-nP2.y));
	    return (leng1 - leng2);
    }
	#endregion

	#region Game Level Flow

	/// <summary>
	/// The running flag and anger reset come before the start event and onStartGame, so listeners
	/// and the subclass see a running game with an empty anger meter.
	/// </summary>
	public void StartGame(){
		_IsGameRunnig = true;
        AngryReset();
		EventSystem.PushEvent("GAMELEVEL_STARTGAME");
		onStartGame();
	}

    /// <summary>
    /// Only the running flag changes; time speed is untouched.
    /// </summary>
    public void PauseGame()
    {
        _IsGameRunnig = false;
    }

    public void ResumeGame()
    {
        _IsGameRunnig = true;
    }

	/// <summary>
	/// onStopGame runs while IsGameRunning still reports true.
	/// </summary>
	public void StopGame(){
		onStopGame();
		_IsGameRunnig = false;
		EventSystem.PushEvent("GAMELEVEL_STOPGAME");
	}

	public bool IsGameRunning(){
		return _IsGameRunnig;
	}

	/// <summary>
	/// Casts from the current mouse position through m_Camera, up to 100 units; hit only holds a
	/// result when this returns true.
	/// </summary>
	public bool GetStaticPos(out RaycastHit hit, LayerMask FinalMask)
	{
		Vector3 vpos = Input.mousePosition;
		
		Ray ray  = m_Camera.ScreenPointToRay(vpos);
		
		if (Physics.Raycast(ray.origin, ray.direction, out hit, 100f, FinalMask.value))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Default hooks for network and selection events do nothing or return null, so callers get
	/// null unless a subclass overrides them.
	/// </summary>
	public virtual GameObject createObject(int classid, int serial, int id)
	{
		return null;
	}
	
	public virtual void removeObject(int serial)
	{
		
	}
	
	public virtual void moveObject(int serial, Vector2 curPos, Vector2 targetPos)
	{
		
	}
	
	public virtual void setMySelf(int serial,int[] skills)
	{
		
	}
	
	public virtual GameObject findObject(int serial)
	{
		return null;
	}
	
	public virtual void updateObject(int serial,NetEvent evt)
	{
		
	}
	
	public virtual void onSelectSome(RaycastHit hit)
	{
		
	}
	
	public virtual void breakAction(Vector2 pos, int serial)
	{
		
	}
	
	public virtual void skillNotify(int skillid, int cdStart, int skillTurnOn)
	{
		
	}
	
	public virtual void objectDead(int serial)
	{

	}
	
	public virtual GameObject getMyself()
	{
		return null;
	}

    public virtual void updateEquip(int length, int objSerial, NetEvent evt)
	{
		
	}

	/// <summary>
	/// The default reaction to a destroyed building stops the current mission level, if there is
	/// one.
	/// </summary>
	public virtual void onBuildDestroy(GameObject build)
	{
        if (GameData.Mission.Now != null)
            GameData.Mission.Now.StopLevel();
	}
	
	public virtual MatrixObject getMatrixObject(int index)
	{
		return null;
	}
	
	public virtual void selectMatrixObject(MatrixObject mat)
	{
		
	}
	
	public virtual void refreshMatrixObject(int slot)
	{
		
	}
	
	public virtual void setGenUnit(Unit u)
	{
		
	}
	
	public void LoadEnvironmentByScene(int scene)
	{
		// Picks one of three consecutive environment ids per scene from server time: hours 5
		// through 17 add 2, all others add 1. Example: scene 4 at 10:00 gives 14, and at 20:00
		// gives 13.
		DateTime now = MainProcedure.getServerTime();
		int id = scene * 3;
		if (now.Hour >= 5 && now.Hour < 18)
			id += 2;
		else
			id += 1;
	
		LoadEnvironmentByID(id);
	}
	
    public void LoadEnvironmentByID(int id)
    {
        // Reads the sky column of the Environment row whose id matches, loads that Material from
        // Resources and assigns an instantiated copy as the skybox.
        string file = DBCManager.getDBC("Environment").findValue("sky", "id", id.ToString()).strVal();
        
        RenderSettings.skybox = (Material)Material.Instantiate(Resources.Load(file, typeof(Material)));
    }              
    
    public Camera getCamera() { return m_Camera; }

    public virtual void onTrackEnd()
    {
    }

    public void TrackCamera(int id)
    {
        // Ignored without a camera; otherwise the camera's CameraMain builds the path for id and
        // starts tracking it.
        if (m_Camera == null) return;
        CameraMain cameraComp = m_Camera.GetComponent<CameraMain>();

        cameraComp.Track(TrackPath.GenTrackPath(cameraComp, id));
    }

    public void TrackEnd()
    {
        if (m_Camera == null)
        {
            return;
        }

        CameraMain cameraComp = m_Camera.GetComponent<CameraMain>();
        if (cameraComp == null)
        {
            return;
        }

        if (cameraComp.IsTrack())
        {
            cameraComp.StopTrack();
        }
    }

    /// <summary>
    /// Each call moves the camera to the next stored pose and advances the index with wrap-around,
    /// so with three poses successive calls use 0, 1, 2, 0; no camera or an empty array does
    /// nothing.
    /// </summary>
    public void ResetCamera()
    {
        if (m_Camera == null)
        {
            return;
        }
        if (this.CameraPose.Length <= 0)
        {
            return;
        }
        CameraMain cameraComp = m_Camera.GetComponent<CameraMain>();
        var Pos = this.CameraPose[mCameraPoseIndex];
        cameraComp.moveToPose(Pos.x, Pos.y, Pos.z);
        mCameraPoseIndex++;
        if (mCameraPoseIndex >= this.CameraPose.Length)
        {
            mCameraPoseIndex = 0;
        }
    }

    /// <summary>
    /// The shake is skipped when the camera has no CameraMain.
    /// </summary>
    public void addShake(float Amplitude,float Duration,float Frequency)
    {
        CameraMain cameraComp = m_Camera.GetComponent<CameraMain>();
        if (cameraComp != null)
        {
            cameraComp.AddShake(Amplitude, Duration, Frequency);
        }
    }

    public AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null)
        {
            return null;
        }
        // The listener is looked up once and cached; sounds play from an AudioSource on the
        // listener's object, which is added on first use.
        if (mAudioListene == null)
        {
            mAudioListene = FindObjectOfType(typeof(AudioListener)) as AudioListener;

        }
        if (mAudioListene != null)
        {
            AudioSource asrc = mAudioListene.audio;
            if (asrc == null)
            {
                asrc = mAudioListene.gameObject.AddComponent<AudioSource>();
            }
            // Pitch is set on the single shared source before each one-shot.
            asrc.pitch = pitch;
            asrc.PlayOneShot(clip, volume);
            return asrc;
        }
        return null;
    }
    /// <summary>
    /// The shorter overloads default pitch and volume to 1.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip,float volume)
    {
        return PlaySound(clip, volume, 1);
    }

    public AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1, 1);
    }

    /// <summary>
    /// _CityHash maps a scene name to its loaded city object, kept under this level; _CurrentCity
    /// is the active one and _AsyncCity the one being loaded.
    /// </summary>
    string _AsyncCity = string.Empty;
    string _CurrentCity = string.Empty;
    Hashtable _CityHash = new Hashtable();

    public void ChangeCity(string scene)
    {
        // Cached city: swap the active objects at once and queue only a matrix reload. New city:
        // queue UI, city, matrix and arm loaders, and let OnLoadCityFinish activate and cache it.
        if (_CityHash.Contains(scene))
        {
            GameObject  old = null;
            // An empty string means no city is active yet.
            if (_CurrentCity != string.Empty)
            {
                old = (GameObject)_CityHash[_CurrentCity];
                old.SetActive(false);
            }
            
            old = (GameObject)_CityHash[scene];
            old.SetActive(true);
            finishChangeCity(old.GetComponent<City>());
            _CurrentCity = scene;
			
		    mLoader.reset();
		    MatrixLoader ml = new MatrixLoader(m_MatrixContainer, m_SceneID, 1.0f, null);
		    mLoader.push(ml);
		    mLoader.endLoad = onLoadFinish;
            mLoader.action(mBackIndex);
        }
        else
        {
            // Remembered for OnLoadCityFinish, which finds the loaded object by this name.
            _AsyncCity = scene;

            mLoader.reset();
			
		    UILoader ur = new UILoader(GetUIName(), 0.0f, null);
		    mLoader.push(ur);
			
		    CityLoader cl = new CityLoader(scene, 0.5f, OnLoadCityFinish);
		    mLoader.push(cl);
			
		    MatrixLoader ml = new MatrixLoader(m_MatrixContainer, m_SceneID, 0.5f, null);
		    mLoader.push(ml);
			
		    ArmLoader al = new ArmLoader(0.0f, null);
		    mLoader.push(al);
		
		    mLoader.endLoad = onLoadFinish;
            mLoader.action(mBackIndex);
        }
    }

    void finishChangeCity(City city)
    {
        // Without a camera, both the camera reset and onChangeCity are skipped.
        if (m_Camera != null)
        {
            m_Camera.GetComponent<CameraMain>().reset(city);
            onChangeCity(city);
        }
    }

	/// <summary>
	/// ChangeCity assigns this to mLoader.endLoad; an override that skips the base call sends no
	/// finish event.
	/// </summary>
	public virtual void onLoadFinish()
	{
        EventSystem.PushEvent("GAMELEVEL_FINISHLOAD");
	}

    public virtual void GameLose()
    {

    }
	
	public virtual void onResScoreEvent(bool isWin)
	{
	}
	
	public virtual void onStoryEnd()
	{	
	}
	
    public void OnLoadCityFinish(ArrayList arg)
    {
        // Requires an object named exactly _AsyncCity to exist; it is reparented under this level,
        // cached, made current and handed to finishChangeCity.
        _CityAsync = null;

        GameObject old = null;
        if (_CurrentCity != string.Empty)
        {
            old = (GameObject)_CityHash[_CurrentCity];
            old.SetActive(false);
        }
        old = GameObject.Find(_AsyncCity);
        old.transform.parent = this.transform;
        _CityHash[_AsyncCity] = old;
        _CurrentCity = _AsyncCity;
        finishChangeCity(old.GetComponent<City>());
    }

    public virtual void OnLoadUIFinish(ArrayList arg)
    {

    }
	#endregion
    #region Speed

    /// <summary>
    /// Holds a SPEED value as an int; ChangeGameSpeed steps it and ReturnGameSpeed reapplies it.
    /// </summary>
    private int CurrentGameSpeed = (int)SPEED.NORMAL;
    /// <summary>
    /// Anger multipliers indexed by hero count minus one, covering 1 to 10 heroes.
    /// </summary>
    private float[] AngrySpeedScale = { 1.0f, 1.5f, 1.9f, 2.2f, 2.4f, 2.5f, 2.6f, 2.7f, 2.8f, 2.9f };
	
	public void ResetGameSpeed()
	{
		MainProcedure.SetTimeSpeed(1.0f);
        CurrentGameSpeed = (int)SPEED.NORMAL;
	}
	
    public int GetGameSpeed()
    {
        return CurrentGameSpeed;
    }
	
	/// <summary>
	/// Reapplies the time speed of the stored step without changing the step: 1.0, 1.4 or 1.8.
	/// </summary>
	public void ReturnGameSpeed()
	{
        switch (CurrentGameSpeed)
        {
            case (int)SPEED.NORMAL:
                MainProcedure.SetTimeSpeed(1.0f);
                break;

            case (int)SPEED.FAST:
                MainProcedure.SetTimeSpeed(1.4f);
                break;

            case (int)SPEED.SUPERFAST:
                MainProcedure.SetTimeSpeed(1.8f);
                break;
        }
	}

	public int ChangeGameSpeed() 
	{ 
        // NORMAL goes to FAST if the vip or level threshold is met, otherwise a message shows and
        // nothing changes. FAST goes to SUPERFAST if both are met, otherwise back to NORMAL.
        // SUPERFAST goes to NORMAL, and the resulting step is returned.
        switch (CurrentGameSpeed)
        {
            case (int)SPEED.NORMAL:
                if (GameData.UserInfo.getInt(GDUserInfo.IDX_vip) >= (int)SPEED.NEEDVIP ||
                    GameData.UserInfo.getInt(GDUserInfo.IDX_level) >= (int)SPEED.NEEDITEM)
                {
                    CurrentGameSpeed = (int)SPEED.FAST;
                    MainProcedure.SetTimeSpeed(1.4f);
                }
                else
                    GameData.Message.OpenMessage((int)MessageData.OT_COMINGSOON);
                break;

            case (int)SPEED.FAST:
                if (GameData.UserInfo.getInt(GDUserInfo.IDX_level) >= (int)SPEED.NEEDITEM &&
                    GameData.UserInfo.getInt(GDUserInfo.IDX_vip) >= (int)SPEED.NEEDVIP)
                {
                    CurrentGameSpeed = (int)SPEED.SUPERFAST;
                    MainProcedure.SetTimeSpeed(1.8f);
                }
                else
                {
                    CurrentGameSpeed = (int)SPEED.NORMAL;
                    MainProcedure.SetTimeSpeed(CurrentGameSpeed);
                }
                break;

            case (int)SPEED.SUPERFAST:
                CurrentGameSpeed = (int)SPEED.NORMAL;
                MainProcedure.SetTimeSpeed(CurrentGameSpeed);
                break;
        }
		return CurrentGameSpeed;
    }
	
	#endregion

    /// <summary>
    /// Sets the protected _StopDispatch flag that subclasses can read.
    /// </summary>
    public void endDispatch(bool stopDispatch)
    {
        _StopDispatch = stopDispatch;
    }

    public virtual void GenUnit(RaycastHit hit,BaseInfo info)
    {
        // Tag 0 marks a hero and its info is cast to HeroInfo; support heroes go to the friendly
        // container and all others to the attack container, spawned at the hit's x and z.
        if (info.getTag() == 0 && ((HeroInfo)info).isSupportHero)
        {
            AIObject.GeneratorAI(m_FriContainer, info, new Vector2(hit.point.x, hit.point.z), delegate(GameObject obj)
            {
                AiGenFinish(obj, info);
            });
        }
        else
        {
            AIObject.GeneratorAI(m_AtkContainer, info, new Vector2(hit.point.x, hit.point.z), delegate(GameObject obj)
            {
                AiGenFinish(obj, info);
            });
        }
    }

    void AiGenFinish(GameObject obj, BaseInfo info)
    {
        // Runs once generation finishes: a hero increments the count through AtkHeroCreate, the
        // mission is told, and the UI refresh event carries the info and -1.
        AIObject Ai = obj.GetComponent<AIObject>();
        if (Ai.info.getTag() == 0)
        {
            AtkHeroCreate(Ai);
        }
        if (GameData.Mission.Now != null)
            GameData.Mission.Now.onGeneratorAtkAI(Ai);

        ArrayList data = new ArrayList();
        data.Add(info);
        data.Add(-1);
        EventSystem.PushEvent("GUI_ONBATTLE_REFRESHUNIT", data);
    }

    /// <summary>
    /// Heroes counted on this level's own camp; it selects the AngrySpeedScale entry in AngryTick
    /// and is cleared by AngryReset.
    /// </summary>
    private int HeroNum = 0;

    public void AtkHeroCreate(AIObject ai)
    {
        // Heroes from a container whose camp differs from mCamp are neither counted nor announced.
        if (mCamp != m_AtkContainer.mCamp)
            return;

		HeroNum++;
	
        // Only heroes whose isFinalAct is true produce ONBATTLE_HERO_ADD.
        if (ai.isFinalAct())
        {
            ArrayList data = new ArrayList();
            data.Add(ai);
            EventSystem.PushEvent("ONBATTLE_HERO_ADD", data);
        }
    }

	public void AtkHeroDead(AIObject ai)
	{
        ArrayList data = new ArrayList();
        data.Add(ai);

		// An other-camp death raises only the enemy-removal event; an own-camp death raises the
		// removal event and decrements HeroNum.
		if (mCamp != m_AtkContainer.mCamp)
        {
            EventSystem.PushEvent("ONBATTLE_HERO_REMOVE_ENEMY", data);
        }
        else
        {
			EventSystem.PushEvent("ONBATTLE_HERO_REMOVE", data);
			HeroNum--;
        }
	}

    public void DefHeroCreate(AIObject ai)
    {
        if (mCamp != m_DefContainer.mCamp)
            return;

        HeroNum++;

        if (ai.isFinalAct())
        {
            ArrayList data = new ArrayList();
            data.Add(ai);
            EventSystem.PushEvent("ONBATTLE_HERO_ADD", data);
        }
    }

    public void DefHeroDead(AIObject ai)
    {
        ArrayList data = new ArrayList();
        data.Add(ai);

        if (mCamp != m_DefContainer.mCamp)
            EventSystem.PushEvent("ONBATTLE_HERO_REMOVE_ENEMY", data);
        else
        {
            EventSystem.PushEvent("ONBATTLE_HERO_REMOVE", data);
            HeroNum--;
        }
    }

    private float AngryTickTime;

    /// <summary>
    /// Each call adds deltaTime * AngrySpeedScale[HeroNum - 1] * 20 to the mission's anger and
    /// broadcasts the value every half second. Example: 3 heroes and a 0.02 s frame add 0.02 * 1.9
    /// * 20 = 0.76.
    /// </summary>
    protected void AngryTick()
    {
        if (!IsGameRunning())
            return;

        if (GameData.Mission.Now != null)
        {
            // Zero heroes or more than 10 add nothing, which also keeps the index inside the
            // ten-entry table.
            if (HeroNum != 0 && HeroNum <= 10)
                GameData.Mission.Now.AngryIncrease(Time.deltaTime * AngrySpeedScale[HeroNum - 1] * AngrySpeed);
            AngryTickTime += Time.deltaTime;
            // The timer resets to 0 instead of subtracting, so broadcasts come just over 0.5 s
            // apart.
            if (AngryTickTime > (0.5f))
            {
                AngryTickTime = 0;
                float val = GameData.Mission.Now.GetAngryValue();
                ArrayList data = new ArrayList();
                data.Add(val);
                EventSystem.PushEvent("EXSKILL_ANGER_UPDATE", data);
            }
        }
    }

    public virtual void UseFinalSkill(AIObject ai)
    {
        // Expects GameData.Mission.Now to be set; the current anger is broadcast before
        // OnUseFinalSkill runs.
        float val = GameData.Mission.Now.GetAngryValue();
        ArrayList data = new ArrayList();
        data.Add(val);
        EventSystem.PushEvent("EXSKILL_ANGER_UPDATE", data);

        OnUseFinalSkill(ai);
    }

    public virtual void OnUseFinalSkill(AIObject ai)
    {
        
    }

    /// <summary>
    /// Clears the hero count and the mission's anger; StartGame calls it.
    /// </summary>
    protected void AngryReset()
    {
        HeroNum = 0;
        if (GameData.Mission.Now != null)
        {
            GameData.Mission.Now.ClearAngry();
        }
    }

    #region Dump

    /// <summary>
    /// DumpInfo entries waiting for TickDump.
    /// </summary>
    ArrayList m_DumpList = new ArrayList();

    public void AddDumpAI(DumpInfo d)
    {
        m_DumpList.Add(d);
    }

    protected void TickDump()
    {
        // Each queued entry generates once and then the list empties; AddDumpAI must not run from
        // inside GenDump, since changing an ArrayList during foreach throws.
        foreach (DumpInfo d in m_DumpList)
            d.GenDump();
        m_DumpList.Clear();
    }
    #endregion
}

/// <summary>
/// Captures a caster, position, duration and impact id so AIObject.DumpAi can run later from
/// TickDump with an empty completion callback.
/// </summary>
public class DumpInfo
{
    public DumpInfo(AIObject ai, Vector2 v, float time, int impact)
    {
        caster = ai;
        pos = v;
        ExsitTime = time;
        ImpactID = impact;
    }
    AIObject caster;
    Vector2 pos = new Vector2(0, 0);
    float ExsitTime = 0;
    int ImpactID = -1;
    static Generator.FinishGenerator mq;
    public void GenDump()
    {
        AIObject.DumpAi(caster, pos, ExsitTime, ImpactID, delegate(GameObject obj)
        {
        });
    }
}
