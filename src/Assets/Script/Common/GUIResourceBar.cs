/*
 * Animates a row of resource counters. Refresh reads gold, energy, jade, level and leadership from
 * GameData.UserInfo into _OriginValues and writes them to each active entry's
 * "GUIResourceBar_Value" label. When "GUI_USERINFO_REFRESH" arrives while the bar is enabled,
 * JumpRefresh computes a per-step increment toward the new values. Update then applies that
 * increment through RefreshPlus on a timer, and a final Refresh snaps the labels to the exact
 * values. Awake must size the arrays first, and the refresh methods index m_Resources 0 to 4, so
 * it needs at least five entries.
 */
using UnityEngine;
using System.Collections;

public class GUIResourceBar : MonoBehaviour
{
	/// <summary>
	/// Number of steps in one animation: JumpRefresh divides each difference by it, and Update runs
	/// m_JumpTime - 1 increments before the final snap.
	/// </summary>
	public int m_JumpTime = 64;
	public float m_JumpInterval = 0.01f;
	public GameObject[] m_Resources;
	/// <summary>
	/// When true, the refresh event is ignored, and labels keep their values until Refresh or
	/// JumpRefresh is called directly.
	/// </summary>
	public bool delayUpdate = false;
    /// <summary>
    /// Offsets 118 units apart, handed out in order to active entries so that hidden ones leave no
    /// gap.
    /// </summary>
    private Vector3[] _Position = new Vector3[4]{new Vector3(0,0,0),
                                                 new Vector3(-118,0,0),
                                                 new Vector3(-236,0,0),
                                                 new Vector3(-354,0,0)};

	private int _JumpCount = 0;
	private float _JumpTimer;
	private bool _StartJump = false;
	private float[] _JumpValues;
	/// <summary>
	/// Value currently shown for each resource, stored as a float so that fractional increments add
	/// up across steps.
	/// </summary>
	private float[] _OriginValues;

	
	void Awake()
	{
		_OriginValues = new float[m_Resources.Length];
		_JumpValues = new float[m_Resources.Length];
		RefreshPosition();
	}
	
	// Use this for initialization
	void OnEnable ()
	{	
		// Shows exact values at once, so a bar that is re-enabled after missing events starts from
		// current data and does not animate.
		Refresh();
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", new EventDelegate(this.OnEvent));	
	}

    void OnDisable()
    {
		_StartJump = false;
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", new EventDelegate(this.OnEvent));
    }

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_USERINFO_REFRESH":
			if (delayUpdate) return;
			JumpRefresh();
			break;
		}
	}

	public void RefreshPosition()
	{
		// Only the first four entries are placed; if only entries 0 and 2 are active, entry 2 goes
		// to x -118.
		for (int i = 0, index = 0; i < 4; i++) {
			if (m_Resources[i].activeSelf) {
				m_Resources[i].transform.localPosition = _Position[index];
				index++;
			}
		}
	}

	/// <summary>
	/// Values of 1,000,000 or more are shown divided by 10000 with the "resource_wan" suffix, so
	/// 2,345,678 shows as 234 plus the suffix. Inactive entries keep their previous stored value.
	/// </summary>
	public void Refresh()
	{
		if (m_Resources[0].activeSelf) {
			_OriginValues[0] = GameData.UserInfo.getInt(GDUserInfo.IDX_gold);
			m_Resources[0].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[0] >= 1000000 ? ((int)_OriginValues[0] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[0]).ToString();
		}
		
		if (m_Resources[1].activeSelf) {
			_OriginValues[1] = GameData.UserInfo.getInt(GDUserInfo.IDX_energy);
			m_Resources[1].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[1] >= 1000000 ? ((int)_OriginValues[1] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[1]).ToString();
		}
		
		if (m_Resources[2].activeSelf) {
			_OriginValues[2] = GameData.UserInfo.getInt(GDUserInfo.IDX_jade);
			m_Resources[2].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[2] >= 1000000 ? ((int)_OriginValues[2] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[2]).ToString();
		}
		
		if (m_Resources[3].activeSelf) {
			_OriginValues[3] = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
			m_Resources[3].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[3] >= 1000000 ? ((int)_OriginValues[3] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[3]).ToString();
		}

        if (m_Resources[4].activeSelf)
        {
            _OriginValues[4] = GameData.UserInfo.getInt(GDUserInfo.IDX_leadership);
            m_Resources[4].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[4] >= 1000000 ? ((int)_OriginValues[4] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[4]).ToString();
        }
	}

	/// <summary>
	/// Adds one step to each active value and shows the result truncated to an int, using the same
	/// million threshold as Refresh.
	/// </summary>
	private void RefreshPlus()
	{
		if (m_Resources[0].activeSelf) {
			_OriginValues[0] += _JumpValues[0];
			m_Resources[0].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[0] >= 1000000 ? ((int)_OriginValues[0] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[0]).ToString();
		}
		
		if (m_Resources[1].activeSelf) {
			_OriginValues[1] += _JumpValues[1];
			m_Resources[1].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[1] >= 1000000 ? ((int)_OriginValues[1] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[1]).ToString();
		}
		
		if (m_Resources[2].activeSelf) {
			_OriginValues[2] += _JumpValues[2];
			m_Resources[2].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[2] >= 1000000 ? ((int)_OriginValues[2] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[2]).ToString();
		}
		
		if (m_Resources[3].activeSelf) {
			_OriginValues[3] += _JumpValues[3];
			m_Resources[3].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[3] >= 1000000 ? ((int)_OriginValues[3] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[3]).ToString();
		}

        if (m_Resources[4].activeSelf)
        {
            _OriginValues[4] += _JumpValues[4];
            m_Resources[4].transform.FindChild("GUIResourceBar_Value").GetComponent<UILabel>().text = _OriginValues[4] >= 1000000 ? ((int)_OriginValues[4] / 10000).ToString() + Dic.get("resource_wan") : ((int)_OriginValues[4]).ToString();
        }
	}

	/// <summary>
	/// Each step is (target - shown) / m_JumpTime, so going from 100 to 740 with m_JumpTime 64
	/// gives 10 per step. Calling this mid-animation restarts from the partly advanced values.
	/// </summary>
	public void JumpRefresh()
	{
		_StartJump = true;
		_JumpCount = 0;

		if (m_Resources[0].activeSelf) {
			int value = GameData.UserInfo.getInt(GDUserInfo.IDX_gold);
			_JumpValues[0] = ((float)value - _OriginValues[0]) / (float)m_JumpTime;
		}

		if (m_Resources[1].activeSelf) {
			int value = GameData.UserInfo.getInt(GDUserInfo.IDX_energy);
			_JumpValues[1] = ((float)value - _OriginValues[1]) / (float)m_JumpTime;
		}

		if (m_Resources[2].activeSelf) {
			int value = GameData.UserInfo.getInt(GDUserInfo.IDX_jade);
			_JumpValues[2] = ((float)value - _OriginValues[2]) / (float)m_JumpTime;
		}

		if (m_Resources[3].activeSelf) {
			int value = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
			_JumpValues[3] = ((float)value - _OriginValues[3]) / (float)m_JumpTime;
		}

        if (m_Resources[4].activeSelf)
        {
            int value = GameData.UserInfo.getInt(GDUserInfo.IDX_leadership);
            _JumpValues[4] = ((float)value - _OriginValues[4]) / (float)m_JumpTime;
        }
	}

	// Update is called once per frame
	void Update ()
	{
		if (_StartJump) {
			// With m_JumpTime 64, increments run while _JumpCount is 0 to 62. That is 63 steps,
			// which reach 730 in the example, and the next interval calls Refresh, landing exactly
			// on 740 and clearing float rounding.
			if (_JumpCount < m_JumpTime - 1) {
				if (_JumpTimer >= m_JumpInterval) {
					// The timer is zeroed before this frame's deltaTime is added, so at most one
					// step happens per frame, however small the interval.
					_JumpTimer = 0;
					RefreshPlus();
					_JumpCount++;
				}
				_JumpTimer += Time.deltaTime;
			} else {
				if (_JumpTimer >= m_JumpInterval) {
					Refresh ();
					_StartJump = false;
				}
				_JumpTimer += Time.deltaTime;
			}
		}
	}
}
