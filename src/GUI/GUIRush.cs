/*
 * Runs the sweep ("rush") screen for one city stage. On enable it reads the rush city, stage and
 * cooldown from GameData.Copy and fills in the stamina, cost, cooldown and enemy-unit grid;
 * RefreshCD rebinds the Rush button to ClearCD while a cooldown remains and to Rush once it ends.
 * The GUI_RUSH_REWARD event brings a list of per-battle rewards. PopNext then builds one hidden
 * reward panel, Update fills the progress bar, and PopReward shows the panel; Skip shows all
 * remaining panels at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIRush : GUIBase
{
	/// <summary>
	/// Wraps one instantiated reward panel: a caption, a text body and the TweenAlpha on the
	/// caption.
	/// </summary>
	private class _Reward
	{
		public UILabel caption;

		public UILabel text;

		public TweenAlpha alpha;

		public Transform trans;

		public _Reward(Transform trans)
		{
			this.trans = trans;
			caption = trans.FindChild("GUIRush_Reward_Caption").GetComponent<UILabel>();
			text = trans.FindChild("GUIRush_Reward_Text").GetComponent<UILabel>();
			alpha = caption.GetComponent<TweenAlpha>();
		}

		/// <summary>
		/// The caption replaces the "s%" placeholder with the battle number. The body is appended
		/// to rather than assigned, so it adds to whatever the template label already holds. Items
		/// go two per line: a comma after even indexes and a newline after odd ones and after the
		/// last. Three items give "a,b\nc\n".
		/// </summary>
		public void Reset(CopyReward reward, int count)
		{
			caption.text = Dic.get("city_reward").Replace("s%", count.ToString());
			text.text += reward.gold + Dic.get("gold") + "," + reward.jade + Dic.get("jade") + "\n";
			text.text += reward.exp + Dic.get("exp") + "," + reward.honour + Dic.get("honour") + "\n";
			for (int i = 0; i < reward.items.Length; i++)
			{
				// Each item is prefixed by its quality entry from GameData.ItemQuality and closed
				// with "[-]", NGUI's markup for ending a colour run.
				text.text += GameData.ItemQuality[reward.items[i].getQuality()];
				text.text += reward.items[i].getDicName() + "x" + reward.items[i].tile + "[-]";
				if (i + 1 != reward.items.Length)
				{
					if (i % 2 == 0)
					{
						text.text += ",";
					}
					else
					{
						text.text += "\n";
					}
				}
				else
				{
					text.text += "\n";
				}
			}
		}
	}

	/// <summary>
	/// One cell of the unit grid. Cells are pooled, and Reset(null) hides a cell instead of
	/// destroying it.
	/// </summary>
	private class _Unit
	{
		public UILabel num;

		public UISprite icon;

		public GameObject obj;

		public Unit unit;

		public _Unit(Transform trans)
		{
			obj = trans.gameObject;
			num = trans.FindChild("GUIRush_Unit_Num").GetComponent<UILabel>();
			icon = trans.FindChild("GUIRush_Unit_Icon").GetComponent<UISprite>();
		}

		public void Reset(Unit u)
		{
			unit = u;
			if (u != null)
			{
				obj.SetActive(true);
				icon.spriteNameEx = u.info.GetIcon();
				num.text = "x" + u.num;
			}
			else
			{
				obj.SetActive(false);
			}
		}
	}

	public AudioClip m_AudioFull;

	public float m_BPIncrease = 0.02f;

	public UILabel m_CityName;

	public UILabel m_BattleLeft;

	public UISlider m_BattleProgress;

	public UIDraggablePanel m_RewardDragger;

	public UICheckbox[] m_ModeSelect;

	public UIInput m_TimeInput;

	public UIDraggablePanel m_UnitsDragger;

	public UILabel m_CD;

	public UILabel m_StaminaCost;

	public UILabel m_StaminaCostPer;

	public UILabel m_Stamina;

	public UILabel m_Turn;

	public UIButton m_Rush;

	public UIButton m_Skip;

	public UIButton m_BuyStamina;

	public BoxCollider m_SkipBox;

	private CopyCity _City;

	private int _Level;

	/// <summary>
	/// -1 means no mode checkbox is selected yet, so SelectMode has nothing to uncheck.
	/// </summary>
	private int _Mode = -1;

	/// <summary>
	/// Number of battles to request. _MaxTime is how many battles the current energy affords.
	/// </summary>
	private int _RushTime;

	private int _MaxTime;

	private _Reward _CurrentReward;

	private List<CopyReward> _RewardList = new List<CopyReward>();

	/// <summary>
	/// One-based battle number used for the caption of the next reward panel.
	/// </summary>
	private int _BattleCount;

	private List<_Unit> _Units = new List<_Unit>();

	private UnitList _UnitList = new UnitList();

	/// <summary>
	/// Cooldown seconds left. _OriginTime is the realtime stamp of the previous frame, and
	/// _UpdateCDTimer holds real seconds not yet taken off the cooldown.
	/// </summary>
	private float _TotalCD;

	private float _OriginTime;

	private float _UpdateCDTimer;

	/// <summary>
	/// While true, Update fills the progress bar before revealing the current reward.
	/// </summary>
	private bool _StartPopReward;

	public GameObject _RushRewardModel;

	public GameObject _RushUnitModel;

	/// <summary>
	/// The reward listener is added here and removed in OnDestroy, so it stays registered while the
	/// panel is disabled. The other two listeners follow OnEnable/OnDisable.
	/// </summary>
	private void Awake()
	{
		m_BuyStamina.onClick = BuyStamina;
		m_TimeInput.onSubmit = RefreshStaminaCost;
		m_Skip.onClick = Skip;
		for (int i = 0; i < m_ModeSelect.Length; i++)
		{
			m_ModeSelect[i].transform.GetComponent<UIButton>().onClick = SelectMode;
			m_ModeSelect[i].transform.GetComponent<UIButton>().onClickArg = i;
		}
		EventSystem.NotifyEvent("GUI_RUSH_REWARD", OnEvent);
	}

	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_RUSH_REWARD", OnEvent);
	}

	/// <summary>
	/// Clears both panels and selects typed-count mode. SetInfo then loads the city, stage and
	/// cooldown.
	/// </summary>
	private void OnEnable()
	{
		RewardPanelToInit();
		UnitsPanelToInit();
		SelectMode(1);
		m_SkipBox.enabled = false;
		_StartPopReward = false;
		EventSystem.NotifyEvent("GUI_RUSH_SHOW", OnEvent);
		EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
		SetInfo(GameData.Copy.getRushCity(), GameData.Copy.getRushStage(), GameData.Copy.getRushCD());
	}

	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_RUSH_SHOW", OnEvent);
		EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
		// Hides every pooled unit cell; RefreshUnits reactivates the ones it fills.
		for (int i = 0; i < _Units.Count; i++)
		{
			_Units[i].obj.SetActive(false);
		}
	}

	private void OnEvent(string strEvt, ArrayList args)
	{
		switch (strEvt)
		{
		case "GUI_RUSH_REWARD":
			// A new reward batch clears the old panels and restarts numbering at 1. PopNext
			// removes entries from the received list as it goes.
			RewardPanelToInit();
			_BattleCount = 1;
			_CurrentReward = null;
			_RewardList = (List<CopyReward>)args[0];
			PopNext();
			break;
		case "GUI_RUSH_SHOW":
			InitCD((DateTime)args[0]);
			break;
		case "GUI_USERINFO_REFRESH":
			RefreshStamina();
			break;
		}
	}

	/// <summary>
	/// The cooldown ticks in whole seconds from realtimeSinceStartup deltas, so Time.timeScale does
	/// not affect it. With 0.4 s frames the timer reads 0.4, 0.8, 1.2; then one second is taken off
	/// and 0.2 carries over. At most one second is removed per frame.
	/// </summary>
	private void Update()
	{
		if (_TotalCD > 0f)
		{
			_UpdateCDTimer += Time.realtimeSinceStartup - _OriginTime;
			if (_UpdateCDTimer > 1f)
			{
				_TotalCD -= 1f;
				_UpdateCDTimer -= 1f;
				if (_TotalCD < 0f)
				{
					_TotalCD = 0f;
				}
				RefreshCD();
			}
			_OriginTime = Time.realtimeSinceStartup;
		}
		if (_StartPopReward)
		{
			// deltaTime * 2 fills the bar in about half a second. The return keeps the reward
			// hidden until the bar is full.
			if (m_BattleProgress.sliderValue < 1f)
			{
				m_BattleProgress.sliderValue += 2f * Time.deltaTime;
				return;
			}
			_StartPopReward = false;
			PopReward();
		}
	}

	private void PopReward()
	{
		NGUITools.PlaySound(m_AudioFull, GameData.Config.getUIVolume());
		_CurrentReward.trans.gameObject.SetActive(true);
	}

	/// <summary>
	/// An empty list turns off the skip collider and stops. Otherwise a hidden panel is built from
	/// the first reward, the bar is reset, and Update takes over.
	/// </summary>
	private void PopNext()
	{
		if (_RewardList.Count == 0)
		{
			m_SkipBox.enabled = false;
			return;
		}
		m_SkipBox.enabled = true;
		_StartPopReward = true;
		m_BattleProgress.sliderValue = 0f;
		GameObject rewardObject = (GameObject)UnityEngine.Object.Instantiate(_RushRewardModel);
		rewardObject.gameObject.SetActive(false);
		rewardObject.transform.parent = m_RewardDragger.transform;
		rewardObject.transform.localScale = Vector3.one;
		_Reward reward = new _Reward(rewardObject.transform);
		reward.Reset(_RewardList[0], _BattleCount);
		_RewardList.RemoveAt(0);
		reward.alpha.eventReceiver = base.gameObject;
		// Each panel sits above the previous one: previous y (114 for the first) plus text height
		// * 16 + 16. With a previous y of 114 and relativeSize.y of 3, that is 114 + 48 + 16 =
		// 178.
		rewardObject.transform.localPosition = new Vector3(0f, ((_CurrentReward == null) ? 114 : _CurrentReward.trans.localPosition.y) + reward.text.relativeSize.y * 16f + 16f, 0f);
		_CurrentReward = reward;
		// The count is taken after RemoveAt, so it shows the battles still to reveal.
		SetLeftBattle(_RewardList.Count);
		_BattleCount++;
		SpringPanel spring = m_RewardDragger.GetComponent<SpringPanel>();
		if (spring != null)
		{
			// Moves the spring target down by the same height the new panel was raised, scrolling
			// it into view.
			spring.target -= new Vector3(0f, reward.text.relativeSize.y * 16f + 16f, 0f);
			spring.enabled = true;
		}
	}

	private void RewardPanelToInit()
	{
		SpringPanel spring = m_RewardDragger.GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.target = Vector3.zero;
			spring.enabled = false;
		}
		UIPanel.ScrollTo(m_RewardDragger.GetComponent<UIPanel>(), new Vector3(0f, 0f, 0f));
		// Object.Destroy is deferred to the end of the frame, so the child count stays fixed and
		// indexing by i stays valid during this loop.
		for (int i = 0; i < m_RewardDragger.transform.GetChildCount(); i++)
		{
			UnityEngine.Object.Destroy(m_RewardDragger.transform.GetChild(i).gameObject);
		}
		m_BattleProgress.sliderValue = 0f;
		SetLeftBattle(0);
	}

	private void UnitsPanelToInit()
	{
		SpringPanel spring = m_UnitsDragger.GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		UIPanel.ScrollTo(m_UnitsDragger.GetComponent<UIPanel>(), new Vector3(0f, 0f, 0f));
	}

	private void SetLeftBattle(int left)
	{
		m_BattleLeft.text = Dic.get("city_leftbattle").Replace("s%", left.ToString());
	}

	/// <summary>
	/// Must run before anything that uses _City or _Level; RefreshStamina divides by this city's
	/// stamina cost.
	/// </summary>
	public void SetInfo(CopyCity city, int level, DateTime cdTime)
	{
		base.gameObject.SetActive(true);
		_City = city;
		_Level = level;
		m_StaminaCostPer.text = city.GetStaminaCost(level).ToString();
		// The position key counts down from the level: level 0 reads "tactic_pos_2" and level 2
		// reads "tactic_pos_0".
		m_CityName.text = Dic.get("city_city") + city.GetName() + Dic.get("point") + Dic.get("tactic_pos_" + (2 - level));
		m_TimeInput.text = "1";
		RefreshStamina();
		InitCD(cdTime);
		RefreshUnits(city, level);
	}

	/// <summary>
	/// Loads the stage into GameData.Copy and sums every unit in 76 cells by 4 slots of each
	/// tactic. Units whose info.id / 100 is 5 come first, then other arms, and arm type 3 comes
	/// last.
	/// </summary>
	private void RefreshUnits(CopyCity city, int level)
	{
		_UnitList.Clear();
		UnitList typeThreeUnits = new UnitList();
		UnitList otherUnits = new UnitList();
		GameData.Copy.loadCopy(city.cityCopys[level].get("id").intVal());
		for (int i = 0; i < GameData.Copy.getTacticCount(); i++)
		{
			TacticInfo copyInfo = GameData.Copy.GetCopyInfo(i);
			if (copyInfo == null)
			{
				continue;
			}
			for (int j = 0; j < 76; j++)
			{
				for (int k = 0; k < 4; k++)
				{
					Unit unit = copyInfo.cells[j].units[k];
					if (unit != null && unit.num != 0)
					{
						if (unit.info.id / 100 == 5)
						{
							_UnitList.IncreaseUnit(unit.info, unit.num);
						}
						else if (((ArmInfo)unit.info).getArmType() == 3)
						{
							typeThreeUnits.IncreaseUnit(unit.info, unit.num);
						}
						else
						{
							otherUnits.IncreaseUnit(unit.info, unit.num);
						}
					}
				}
			}
		}
		for (int i = 0; i < otherUnits.GetCount(); i++)
		{
			Unit otherUnit = otherUnits.GetUnitByIndex(i);
			_UnitList.IncreaseUnit(otherUnit.info, otherUnit.num);
		}
		for (int i = 0; i < typeThreeUnits.GetCount(); i++)
		{
			Unit typeThreeUnit = typeThreeUnits.GetUnitByIndex(i);
			_UnitList.IncreaseUnit(typeThreeUnit.info, typeThreeUnit.num);
		}
		// Grows the cell pool to the list size. The pool never shrinks; surplus cells get whatever
		// GetUnitByIndex returns for their index.
		for (int i = _Units.Count; i < _UnitList.GetCount(); i++)
		{
			AddUnit();
		}
		for (int i = 0; i < _Units.Count; i++)
		{
			Unit listedUnit = _UnitList.GetUnitByIndex(i);
			_Units[i].Reset(listedUnit);
		}
	}

	/// <summary>
	/// Whole battles affordable by integer division: 57 energy at cost 6 gives 9. Reapplying the
	/// mode re-clamps the typed count to the new limit.
	/// </summary>
	private void RefreshStamina()
	{
		m_Stamina.text = GameData.UserInfo.getInt(GDUserInfo.IDX_energy) + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy);
		_MaxTime = GameData.UserInfo.getInt(GDUserInfo.IDX_energy) / _City.GetStaminaCost(_Level);
		m_Turn.text = _MaxTime.ToString();
		SelectMode(_Mode);
	}

	/// <summary>
	/// Empty input is ignored, and typing leaves max mode. SelectMode(1) calls back into this
	/// method once with the input text. "0" becomes 1, unparsable text shows message 58 and falls
	/// back to 1, and anything above _MaxTime is clamped. At cost 6, input 20 with a max of 9
	/// becomes 9, costing 54.
	/// </summary>
	private void RefreshStaminaCost(string str)
	{
		if (str == string.Empty)
		{
			return;
		}
		if (_Mode == 0)
		{
			SelectMode(1);
		}
		if (str == "0")
		{
			str = "1";
		}
		try
		{
			m_TimeInput.text = str;
			_RushTime = int.Parse(str);
		}
		catch (Exception)
		{
			GameData.Message.OpenMessage(58);
			m_TimeInput.text = "1";
			_RushTime = 1;
		}
		if (_RushTime > _MaxTime)
		{
			m_TimeInput.text = _MaxTime.ToString();
			_RushTime = _MaxTime;
		}
		m_StaminaCost.text = (_City.GetStaminaCost(_Level) * _RushTime).ToString();
	}

	private void SetRushTime(string str)
	{
		SelectMode(1);
	}

	/// <summary>
	/// A cooldown time already past gives a negative total, which RefreshCD treats as no cooldown.
	/// </summary>
	private void InitCD(DateTime cdTime)
	{
		TimeSpan timeSpan = cdTime - MainProcedure.getServerTime();
		_TotalCD = (float)timeSpan.TotalSeconds;
		_OriginTime = Time.realtimeSinceStartup;
		_UpdateCDTimer = 0f;
		RefreshCD();
	}

	/// <summary>
	/// 125.7 s shows minutes 2 and seconds 5, printed "2:5" without zero padding.
	/// </summary>
	private void RefreshCD()
	{
		if (_TotalCD > 0f)
		{
			m_CD.gameObject.SetActive(true);
			int minutes = Mathf.FloorToInt(_TotalCD / 60f);
			int seconds = Mathf.FloorToInt(_TotalCD) % 60;
			m_CD.text = Dic.get("city_rushcd") + minutes + ":" + seconds;
			m_Rush.onClick = ClearCD;
		}
		else
		{
			m_CD.gameObject.SetActive(false);
			m_Rush.onClick = Rush;
		}
	}

	/// <summary>
	/// Lays cells out five per row, 50 apart from x = -100, with rows 51 apart from y = 25.5. Index
	/// 7 lands at (0, -25.5).
	/// </summary>
	private void AddUnit()
	{
		GameObject unitObject = (GameObject)UnityEngine.Object.Instantiate(_RushUnitModel);
		unitObject.transform.parent = m_UnitsDragger.transform;
		unitObject.transform.localScale = Vector3.one;
		unitObject.transform.localPosition = new Vector3(-100 + _Units.Count % 5 * 50, 25.5f - _Units.Count / 5 * 51, 0f);
		_Unit item = new _Unit(unitObject.transform);
		_Units.Add(item);
	}

	/// <summary>
	/// A count of 0 means energy does not cover one battle, so the stamina shop and message 60 open
	/// instead of a request.
	/// </summary>
	private void Rush(object arg)
	{
		if (_RushTime == 0)
		{
			BuyStamina(0);
			GameData.Message.OpenMessage(60);
		}
		else
		{
			GameData.Copy.RequestRush(_City.cityCopys[_Level].get("id").intVal(), _RushTime, _UnitList);
		}
	}

	/// <summary>
	/// The number passed to message 59 is the cooldown divided by 300 s, or 600 s when the player's
	/// VIP record has rush 1, rounded up. 700 s gives 3, or 2 at 600.
	/// </summary>
	private void ClearCD(object arg)
	{
		if (_RushTime == 0)
		{
			BuyStamina(0);
			GameData.Message.OpenMessage(60);
			return;
		}
		float secondsPerCost = 300f;
		if (DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("rush").intVal() == 1)
		{
			secondsPerCost = 600f;
		}
		ArrayList messageArgs = new ArrayList();
		messageArgs.Add(Mathf.CeilToInt(_TotalCD / secondsPerCost).ToString());
		GameData.Message.OpenMessage(59, messageArgs, ComfirmClear, CancelClear);
	}

	private void ComfirmClear()
	{
		Rush(0);
	}

	private void CancelClear()
	{
	}

	/// <summary>
	/// Moves the check mark to the chosen checkbox. Mode 0 takes the maximum count directly,
	/// without touching the input or the cost label.
	/// </summary>
	private void SelectMode(object arg)
	{
		if (_Mode >= 0)
		{
			m_ModeSelect[_Mode].isChecked = false;
		}
		_Mode = (int)arg;
		m_ModeSelect[_Mode].isChecked = true;
		switch (_Mode)
		{
		case 0:
			_RushTime = _MaxTime;
			break;
		default:
			RefreshStaminaCost(m_TimeInput.text);
			break;
		}
	}

	/// <summary>
	/// Reveals the current panel, then builds and shows each remaining one immediately, and leaves
	/// the bar full with popping stopped.
	/// </summary>
	private void Skip(object arg)
	{
		_CurrentReward.trans.gameObject.SetActive(true);
		while (_RewardList.Count != 0)
		{
			PopNext();
			PopReward();
		}
		m_SkipBox.enabled = false;
		_StartPopReward = false;
		m_BattleProgress.sliderValue = 1f;
	}

	private void BuyStamina(object arg)
	{
		GUISystem.Open("GUIBuyStamina");
	}
}
