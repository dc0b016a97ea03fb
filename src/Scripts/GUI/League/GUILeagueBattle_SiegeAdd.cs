/*
 * Lets the player donate tactic units to a siege point. Each slot i pairs an _ArmInfo display with
 * an _AddArmInfo slider, both for unit id 101+i. OnEnable requests the player's arm info and
 * subscribes to two events. GUI_BATTLE_REFRESHARM resets the sliders to the tactic-arm unit
 * counts, and GUI_LEAGUE_REFRESHDEFINFO redraws the point's HP and defending arm counts. Confirm
 * sends the chosen counts in slot order.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueBattle_SiegeAdd : GUIBase
{
	/// <summary>
	/// Keeps a count num in 0..max, changed by plus, minus or dragging. Each change shows num ×
	/// creep{index} as "+N" on the paired display. The creep value comes from the League_ArmyDonate
	/// row for the player's arm level.
	/// </summary>
	private class _AddArmInfo
	{
		public UISprite icon;
		public UISlider slider;
		public UILabel number;
		public UIButton plus;
		public UIButton minus;
		public int num;
		private _ArmInfo arm;
		private int max;
		private int index;
		private DBCRecord record;
		public _AddArmInfo(Transform trans)
		{
		    slider = trans.GetComponent<UISlider>();
		    icon = trans.FindChild("GUILeagueBattle_Arm_Icon").GetComponent<UISprite>();
		    number = trans.FindChild("Num").GetComponent<UILabel>();
		    plus = trans.FindChild("Increase").GetComponent<UIButton>();
		    minus = trans.FindChild("Substract").GetComponent<UIButton>();
		    plus.onClick = Plus;
		    minus.onClick = Minus;
			slider.onValueChange = OnDrag;
		}
		/// <summary>
		/// record stays null when the player has no arm info for id 101+index. In that case plus,
		/// minus and drag do nothing.
		/// </summary>
		public void Initialize(_ArmInfo arm, int index)
		{
			this.arm = arm;
			this.index = index;
		    icon.spriteNameEx = arm.icon.spriteName;
			ArmInfo info = GameData.Unit.GetSelfArmInfo(101 + index);
			if (info != null)
				record = DBCManager.getDBC("League_ArmyDonate").getRecord(info.level);
		}
		/// <summary>
		/// Sets numberOfSteps to max+1 so that each step is one unit: max 4 gives the stops 0,
		/// 0.25, 0.5, 0.75 and 1. num goes back to 0, so the "+" label is hidden.
		/// </summary>
		public void Reset(Unit u)
		{
		    num = 0;
		    max = u == null ? 0 : u.num;
			slider.numberOfSteps = max + 1;
			if (record != null)
				arm.SetPlus(num * record.get("creep" + index.ToString()).intVal());
            Refresh();
		}
		private void Plus(object arg)
		{
		    if (max == 0||record == null||num == max)
		        return;
			// An arm whose max is 0 refuses donations: message 2138 is shown and the count stays
			// as it was.
			if (arm.max == 0)
			{
				GameData.Message.OpenMessage(2138);
				return;
			}
		    num++;
		    Refresh();
			arm.SetPlus(num * record.get("creep" + index.ToString()).intVal());
		}
		private void Minus(object arg)
		{
		    if (max == 0 || record == null || num == 0)
		        return;
			if (arm.max == 0)
			{
				GameData.Message.OpenMessage(2138);
				return;
			}
		    num--;
		    Refresh();
			arm.SetPlus(num * record.get("creep" + index.ToString()).intVal());
		}
		private void OnDrag(float val)
		{
			if (record == null)
				return;
			// Only a non-zero value is refused, so the slider can still sit at 0.
			if (arm.max == 0 && val != 0)
			{
				slider.sliderValue = 0f;
				GameData.Message.OpenMessage(2138);
				return;
			}
			// Rounds up: with max 4, a value of 0.3 gives 2.
			num = Mathf.CeilToInt(val * max);
			number.text = num.ToString() + "/" + max.ToString();
			arm.SetPlus(num * record.get("creep" + index.ToString()).intVal());
		}
		/// <summary>
		/// When max is 0, the thumb and track colliders and the slider itself are disabled so
		/// nothing can be dragged. The num/max division runs only when max is non-zero.
		/// </summary>
		private void Refresh()
		{
			number.text = num.ToString() + "/" + max.ToString();
			if (max != 0)
			{
				((BoxCollider)slider.transform.FindChild("Thumb").GetComponent<BoxCollider>()).enabled = true;
				slider.GetComponent<BoxCollider>().enabled = true;
				slider.enabled = true;
				slider.sliderValue = (float)num / (float)max;
			}
			else
			{
				((BoxCollider)slider.transform.FindChild("Thumb").GetComponent<BoxCollider>()).enabled = false;
				slider.GetComponent<BoxCollider>().enabled = false;
				slider.enabled = false;
				slider.sliderValue = 0f;
			}
		}
	}
	private class _ArmInfo : GUILeagueBattle_SiegeView._ArmInfo
	{
		public UILabel plus;
		public _ArmInfo(Transform trans) : base(trans)
		{
			plus = trans.FindChild("GUILeagueBattle_Arm_Plus").GetComponent<UILabel>();
		}
		/// <summary>
		/// A total of 0 hides the label. Otherwise it reads like "+120".
		/// </summary>
		public void SetPlus(int ps)
		{
			if (ps != 0)
			{
				plus.gameObject.SetActive(true);
				plus.text = "+" + ps.ToString();
			}
			else
			{
				plus.gameObject.SetActive(false);
			}
		}
	}
	public Transform[] m_Arms;
	public UISlider[] m_ArmSliders;
	public UILabel m_Level;
	public UISlider m_Slider;
	public UILabel m_HP;
	public UILabel m_HPPersent;
	public UILabel m_Kingdom;
	public UIButton m_Confrim;
	public UIButton m_ToArmy;
    public UIButton m_ShowManual;
	private _ArmInfo[] _Arms;
	private _AddArmInfo[] _AddArms;
	private DBCRecord record;
	string townName;
	string kingdomName;
	void Awake()
	{
		m_Confrim.onClick = Confirm;
		m_ToArmy.onClick = ToArmy;
        m_ShowManual.onClick = ShowManual;
		Initialize();
	}
	void OnEnable()
	{
		GameData.Unit.RequestSelfArmInfo();
		RefreshArms();
		EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);
		EventSystem.NotifyEvent("GUI_BATTLE_REFRESHARM", OnEvent);
	}
	void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHDEFINFO", OnEvent);
		EventSystem.RemoveEvent("GUI_BATTLE_REFRESHARM", OnEvent);
	}
	void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
			case "GUI_LEAGUE_REFRESHDEFINFO":
				RefreshArms();
				break;
			case "GUI_BATTLE_REFRESHARM":
				RefreshAdd();
				break;
		}
	}
	/// <summary>
	/// The loop uses m_Arms.Length to index m_ArmSliders as well, so there must be at least as many
	/// sliders as arms. Each display starts from a generated unit for id 101+i.
	/// </summary>
	void Initialize()
	{
		int level = GameData.League.Battle.GetSiegeLevel();
		record = DBCManager.getDBC("League_Level").getRecord(level);
		_Arms = new _ArmInfo[m_Arms.Length];
		_AddArms = new _AddArmInfo[m_ArmSliders.Length];
		for (int i = 0; i < m_Arms.Length; i++)
		{
			_Arms[i] = new _ArmInfo(m_Arms[i]);
			ArmInfo u = (ArmInfo)BaseInfo.Gen(1, 101 + i, 1);
			_Arms[i].Reset(u);
			_AddArms[i] = new _AddArmInfo(m_ArmSliders[i].transform);
			_AddArms[i].Initialize(_Arms[i], i);
		}
		m_Level.text = "Lv." + level.ToString();
		// Takes the first two characters of the kingdom's dictionary name, so that text must be at
		// least two characters long.
		kingdomName = Dic.get(DBCManager.getDBC("League_Kingdom").getRecord(GameData.League.Battle.GetSiegeKingdom()).get("dic_name").strVal()).Substring(0, 2);
		townName = GameData.League.Kingdom.kingdomList[GameData.League.Battle.GetSiegeKingdom()].GetCapitalName();
	}
	void RefreshAdd()
	{
		for (int i = 0; i < _AddArms.Length; i++)
		{
			_AddArms[i].Reset(GameData.Tactic.TacticArm.GetUnitByID(101 + i));
		}
	}
	void RefreshArms()
	{
		SiegeDefInfo info = GameData.League.Battle.siegeDefInfo;
		// HP is shown against tactic{scene} from the League_Level row for the siege level. For
		// example, hp 300 of 1200 sets the slider to 0.25 and shows "25%".
		m_HP.text = info.hp.ToString() + "/" + record.get("tactic" + info.scene.ToString()).strVal();
		m_Slider.sliderValue = (float)info.hp / (float)record.get("tactic" + info.scene.ToString()).intVal();
		// Rounds up, so 0.251 shows as 26%.
		m_HPPersent.text = (Mathf.CeilToInt(m_Slider.sliderValue * 100)).ToString() + "%";
		m_Kingdom.text = townName + Dic.get("point2") + Dic.get("league_pos" + info.scene.ToString()) + "(" + kingdomName + ")";
		for (int i = 0; i < _Arms.Length; i++)
		{
			// armNum and armNumMax must have at least as many entries as there are arm slots.
			_Arms[i].SetNum(info.armNum[i], info.armNumMax[i]);
		}
	}
	void Confirm(object arg)
	{
		int numTotal = 0;
		int[] num = new int[_AddArms.Length];
		for (int i = 0; i < _AddArms.Length; i++)
		{
			num[i] = _AddArms[i].num;
			numTotal += num[i];
		}
        // If no units were chosen, message 2137 is shown and no request is sent.
        if (numTotal == 0)
        {
            GameData.Message.OpenMessage(2137);
            return;
        }
		GameData.League.Battle.RequestAID(num);
	}
	void ToArmy(object arg)
	{
		GUISystem.Open("GUIArmy");
	}
    void ShowManual(object arg)
    {
        GUISystem.Open("GUILeagueBattle_Manual");
    }
}
