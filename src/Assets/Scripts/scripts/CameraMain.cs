/*
 * Orbit camera that keeps a look-at point and places itself m_Distance away from it, at angles
 * m_Pitch and m_Direction. Each Update picks one driver in priority order: a running TrackPath,
 * then an animated move to m_TargetPos, then following m_Target, and otherwise pose easing with
 * user drag. It then rebuilds the transform in calculatePhase and pulls the distance back toward
 * the city's preferred range. A City must be supplied through reset before move, scale, pitch,
 * direction or RegDistance do anything, and while a track runs every public control method returns
 * early.
 */
using UnityEngine;
public class CameraMain : MonoBehaviour
{
	public float m_WhellSpeed = 20;
	public float m_RangeRestore = 10;
	public float m_PoseSpeed = 0.06f;
	public float m_RegDeltaUp = 0.05f;
	public float m_RegDeltaDown = 0.05f;
	public float m_Pitch = -0.7f;
	public float m_Distance = 10f;
	public float m_Direction = 3.14f;
	public Vector3 m_LookAt = Vector3.zero;
	public GameObject m_Target;
	public Vector3 m_TargetPos = Vector3.zero;
	public Vector3 m_Offset = Vector3.zero;
	public Vector3 m_InitLookAt = Vector3.zero;
	public float m_InitPitch = -0.5f;
	public AudioClip m_TrackSound;
	private bool m_MoveingTarget = false;
	private bool m_MoveingTargetPos = false;
	private bool m_MoveingPose = false;
	private float m_PosePitch = 0f;
	private float m_PoseDirection = 0f;
	private float m_PoseDistance = 0f;
	private TrackPath m_TrackPath = null;
	private bool _ShowDebug = false;
	private City _City = null;
	/// <summary>
	/// Offset from the look-at point to the camera, rebuilt on each calculatePhase call.
	/// </summary>
	private Vector3 mPhase = Vector3.zero;

	private class ShakeParam
	{
		public float fAmplitude;
		public float fDuration;
		public float fFrequency;
		public float fAge;
		public bool bShaking;
		public ShakeParam()
		{
			fAmplitude = 0;
			fDuration = 0;
			fFrequency = 0;
			fAge = 0;
			bShaking = false;
		}
	}
	/// <summary>
	/// Holds a single shake, and AddShake refuses a new one while bShaking is set.
	/// </summary>
	private ShakeParam _curShakeParam = new ShakeParam();
	private static float sFPSTime = 0;
	private static string sFPS = string.Empty;
	void Start()
	{
		_ShowDebug = GameData.Config.getFloat("Config_ShowDebug") == 1;
	}
	void OnDestroy()
	{
	}

	void Update ()
	{
		if(null != m_TrackPath)
		{
			tickTrack();
		}
		else
		{
			// A target position of exactly Vector3.zero counts as none, so a move to the world
			// origin does not take this branch.
			if(m_TargetPos != Vector3.zero)
			{
				tickTargetPos();
			}
			else if(m_Target != null)
			{
				tickTarget();
			}
			else
			{
				tickDrag();
			}
		}
		// Runs after the driver so that this frame's look-at point and angles are used.
		calculatePhase();
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// On mobile, two or more touches skip the distance pull-back for that frame.
			if(Input.touchCount < 2)
			{
				RegDistance();
			}
		}
		else
		{
			RegDistance();
		}
	}

	void tickTrack()
	{
		if(null != m_TrackPath)
		{
			if(!m_TrackPath.TrackNext())
			{
				StopTrack();
			}
		}
	}

	void tickTarget()
	{
		if(m_MoveingTarget)
		{
			// Closes 5% of the remaining gap each frame toward the target's raw position, without
			// m_Offset. Once within sqrt(0.003) ≈ 0.055 units, the else branch locks onto the
			// position plus m_Offset.
			Vector3 dir = (m_Target.transform.position - m_LookAt) * 0.05f;
			m_LookAt += dir;
			if((m_Target.transform.position - m_LookAt).sqrMagnitude < 0.003f)
			{
				m_MoveingTarget = false;
			}
		}
		else
		{
			m_LookAt = m_Target.transform.position + m_Offset;
		}
	}

	void tickTargetPos()
	{
		if(m_MoveingTargetPos)
		{
			Vector3 dir = (m_TargetPos - m_LookAt).normalized;
			// Moves at 500 units per second divided by Time.timeScale, so deltaTime 0.02 at
			// timeScale 1 gives a 10-unit step. The final step snaps into place and clears
			// m_TargetPos, so Update falls through to the other drivers.
			if( (m_TargetPos - m_LookAt).magnitude > Time.deltaTime * (500/Time.timeScale) )
			{
				m_LookAt += dir * Time.deltaTime *(500/Time.timeScale);
			}
			else
			{
				m_LookAt = m_TargetPos;
				m_TargetPos = Vector3.zero;
				m_MoveingTargetPos = false;
			}
		}
	}

	void tickDrag()
	{
		if(m_MoveingPose)
		{
			int count = 0;
			// Pitch, direction and distance each close m_PoseSpeed of their gap per frame (6% by
			// default) and snap once within 0.001. The pose move ends only when all three snap in
			// the same frame.
			m_Pitch += (m_PosePitch - m_Pitch) * m_PoseSpeed;
			if(Mathf.Abs(m_Pitch - m_PosePitch) < 0.001f)
			{
				m_Pitch = m_PosePitch;
				count++;
			}
			
			m_Direction += (m_PoseDirection - m_Direction) * m_PoseSpeed;
			if(Mathf.Abs(m_Direction - m_PoseDirection) < 0.001f)
			{
				m_Direction = m_PoseDirection;
				count++;
			}
			
			m_Distance += (m_PoseDistance - m_Distance) * m_PoseSpeed;
			if(Mathf.Abs(m_Distance - m_PoseDistance) < 0.001f)
			{
				m_Distance = m_PoseDistance;
				count++;
			}
			
			if(count == 3)
			{
				m_MoveingPose = false;
			}
		}
	}

	void calculatePhase()
	{
		// With distance 10 and pitch -0.7, the height is 10·sin(0.7) ≈ 6.44 and the ground reach
		// is 10·cos(0.7) ≈ 7.65, split by direction. At direction 3.14 the camera sits about 7.65
		// units along +z from the look-at point.
		mPhase.y = m_Distance * Mathf.Sin(-m_Pitch);
		float camLength = m_Distance * Mathf.Cos(-m_Pitch);
		mPhase.x = -camLength * Mathf.Sin(m_Direction);
		mPhase.z = -camLength * Mathf.Cos(m_Direction);
		
		Vector3 target = m_LookAt;
		Vector3 position = m_LookAt + mPhase;

		// The shake raises target and camera by the same amount, so the view moves without
		// tilting. Every call here, including calls from the setters, advances the shake age.
		float fOffset = genShakeOffset();
		target.y += fOffset;
		position.y += fOffset;

		transform.position = position;
		transform.LookAt(target);
	}

	public void setPitch(float pitch)
	{
		m_Pitch = pitch;
		calculatePhase();
	}

	public void setDistance(float distance)
	{
		m_Distance = distance;
		calculatePhase();
	}

	public void setDirection(float direction)
	{
		m_Direction = direction;
		calculatePhase();
	}

	public void setTarget(GameObject target)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		m_Target = target;
	}

	public void moveToTarget(GameObject target)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		m_TargetPos = Vector3.zero;
		m_Target = target;
		m_MoveingTarget = true;
	}

	public void moveToTargetPos(Vector3 pos)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		m_Target = null;
		m_TargetPos = pos;
		m_MoveingTargetPos = true;
	}

	public void moveToPose(float pitch, float dir, float dis)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		// C# % keeps the sign, so the current angles are wrapped into (-2π, 2π) before easing. The
		// goal angles are used as given.
		m_Pitch = m_Pitch % (Mathf.PI * 2f);
		m_Direction = m_Direction % (Mathf.PI * 2f);

		m_PosePitch = pitch;
		m_PoseDirection = dir;
		m_PoseDistance = dis;
		m_MoveingPose = true;
	}

	public void move(Vector2 deltaPos)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		if(m_Target != null)
		{
			return;
		}
		if(_City == null)
		{
			return;
		}
		Vector2 rangeX = _City.rangeX;
		Vector2 rangeZ = _City.rangeZ;

		RaycastHit hitInfo;
		// Only layer 8 is hit, within 100 units of the camera.
		LayerMask g = 1 << 8;
		
		//在拖动的时候找到屏幕中心的点来计算，解决放大缩小拖不动的问题
		Vector3 t_screenPoint = new Vector3(
			Screen.width/2 - deltaPos.x,
			Screen.height/2 - deltaPos.y, 0
			);

		Ray ray = GetComponent<Camera>().ScreenPointToRay(t_screenPoint);
		
		if(Physics.Raycast(ray.origin, ray.direction, out hitInfo, 100f, g.value))
		{
			m_LookAt = hitInfo.point;
			// rangeX and rangeZ hold the minimum in x and the maximum in y, and the hit point is
			// clamped into that box.
			if(m_LookAt.x > rangeX.y)
				m_LookAt.x = rangeX.y;
			if(m_LookAt.x < rangeX.x)
				m_LookAt.x = rangeX.x;
			
			
			if(m_LookAt.z > rangeZ.y)
				m_LookAt.z = rangeZ.y;
			if(m_LookAt.z < rangeZ.x)
				m_LookAt.z = rangeZ.x;
		}
	}

	public void scale(float deltaDist)
	{
		if(m_TrackPath != null)
		{
			return;
		}
		if(_City == null)
		{
			return;
		}
		// Positive deltas zoom in: distance 10, deltaDist 0.1 and wheel speed 20 give 10 − 2 = 8,
		// which is then clamped to the city's min and max distance.
		deltaDist = deltaDist * m_WhellSpeed;
		
		float distance = m_Distance - deltaDist;
		if(distance > _City.maxDistance)
		{
			distance = _City.maxDistance;
		}
		else if( distance < _City.minDistance )
		{
			distance = _City.minDistance;
		}
		else
		{
		}
		setDistance(distance);
	}
	
	public void pitch(float deltaPitch)
	{
		if(m_TrackPath != null || _City == null)
		{
			return;
		}
		// Manual pitch cancels any pose easing, so tickDrag does not pull the value back.
		if(m_MoveingPose)
		{
			m_MoveingPose = false;
		}

		m_Pitch += deltaPitch;
		if(m_Pitch < _City.minPitch)
		{
			m_Pitch = _City.minPitch;
		}
		if(m_Pitch > _City.maxPitch)
		{
			m_Pitch = _City.maxPitch;
		}
	}

	public void direction(float deltaDir)
	{
		if(m_TrackPath != null || _City == null)
		{
			return;
		}
		if(m_MoveingPose)
		{
			m_MoveingPose = false;
		}

		// Direction is not clamped or wrapped here, and moveToPose wraps it later.
		m_Direction += deltaDir;
	}
	
	void RegDistance()
	{
		if(_City == null)
		{
			return;
		}
		// Outside the preferred range the distance drifts back through scale. With the defaults
		// that is 0.05 × 20 = 1 unit per second, still limited by scale's clamps.
		if(m_Distance > _City.maxRegDistance)
		{
			scale(Time.deltaTime * m_RegDeltaDown);
		}
		else if(m_Distance < _City.minRegDistance)
		{
			scale(- Time.deltaTime * m_RegDeltaUp);
		}
	}

	public void Track(TrackPath path)
	{
		// Ends any current track, with its notifications, before the new one is stored.
		StopTrack();

		if(path != null)
		{
			m_TrackPath = path;
			PlayTrackSound();
		}
	}

	public void StopTrack()
	{
		// TrackEnd snaps the camera to the path's last point. The game level and the
		// CAMERA_TRACK_END event are notified only when a track was actually running.
		if(m_TrackPath != null)
		{
			m_TrackPath.TrackEnd();
			Destroy(m_TrackPath.gameObject);
			m_TrackPath = null;
		}
		else
		{
			return ;
		}
		GameLevel gl = MainProcedure.GetGameLevel();
		if(gl != null)
		{
			gl.onTrackEnd();
		}
		EventSystem.PushEvent("CAMERA_TRACK_END");
	}

    public bool IsTrack()
    {
        return m_TrackPath != null;
    }

	private void PlayTrackSound()
	{
		if(m_TrackSound == null){
			return ;
		}
		AudioListener listener = GetComponent<AudioListener>();
		if(listener != null)
		{
			// Plays through the listener's AudioSource and adds one when it is absent.
			AudioSource source = listener.audio;
			if(source == null)
			{
				source = listener.gameObject.AddComponent<AudioSource>();
			}
			source.pitch = 1;
			source.PlayOneShot(m_TrackSound, 1);
		}
	}
    public void reset(City city)
    {
        _City = city;
        // Distance and direction keep their current values, and only the look-at point and pitch
        // return to their initial settings.
        m_LookAt = m_InitLookAt;
        m_Pitch = m_InitPitch;
    }
	void OnGUI()
	{
		if(_ShowDebug)
		{
			sFPSTime += Time.deltaTime;
			// Shows the rate of the single frame that crosses each one-second mark, not an
			// average. The timer and text are static and shared by all instances.
			if(sFPSTime > 1f)
			{
				sFPS = (1f / Time.deltaTime).ToString();
				sFPSTime = 0;
			}
			GUI.Box(new Rect(Screen.width - 100, 0, 100, 20), "FPS: " + sFPS);
		}
	}

	public void AddShake(float fAmplitude, float fDuration, float fFrequency)
	{
		// Non-positive values are ignored, and a running shake is neither replaced nor extended.
		if (fAmplitude <= 0 || fDuration <= 0 || fFrequency <= 0)
			return;
		if (_curShakeParam.bShaking)
			return;
		_curShakeParam.fAge = 0;
		_curShakeParam.fAmplitude = fAmplitude;
		_curShakeParam.fDuration = fDuration;
		_curShakeParam.fFrequency = fFrequency;
		_curShakeParam.bShaking = true;
	}
	private float genShakeOffset()
	{
		//扰动结束
		_curShakeParam.fAge += Time.deltaTime;
		// When idle the duration is 0, so any positive frame time lands here and returns 0.
		if (_curShakeParam.fAge > _curShakeParam.fDuration)
		{
			_curShakeParam.bShaking = false;
			_curShakeParam.fAge = 0;
			_curShakeParam.fAmplitude = 0;
			_curShakeParam.fDuration = 0;
			_curShakeParam.fFrequency = 0;
			return 0;
		}

		//生成正负周弦波
		float fOffset = _curShakeParam.fAmplitude
			* Mathf.Sin(_curShakeParam.fAge * Mathf.PI * 2 * _curShakeParam.fFrequency)
			* (1 - _curShakeParam.fAge / _curShakeParam.fDuration);
		
		// A sine at fFrequency with linear decay to zero at fDuration: amplitude 1, frequency 2
		// and duration 1 at age 0.125 give 1 × sin(π/2) × 0.875 = 0.875.
		return fOffset;
	}
}

/// <summary>
/// Forwards its Inspector values once, on Start, to the current game level's addShake, and does
/// nothing when no game level exists.
/// </summary>
public class ShakeEffect : MonoBehaviour
{
	public float Amplitude = 0;
	public float Duration = 0;
	public float Frequency = 0;
	
	void Start()
	{
		GameLevel gl = MainProcedure.GetGameLevel();
		if (gl != null)
			gl.addShake(Amplitude, Duration, Frequency);
	}
}
