/*
 * Shows the league's army units in a two-row grid, with a detail panel and a skill-upgrade panel
 * for the selected unit. Start loads the League_Army and League_ArmySkill tables, builds both
 * panel helpers, subscribes to GUI_LEAGUE_ARM and requests the creep list. Each GUI_LEAGUE_ARM
 * event runs RefreshArmList, which fills or reuses one grid item per army record and then
 * reselects the current item. Selecting an item sends its ArmInfo and army record to the detail
 * panel, and its ArmInfo and four computed skill costs to the skill panel. The upgrade buttons
 * only send requests, and the shown code redraws only when these events arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILeagueUnit_Arm : GUIBase {
	/// <summary>
	/// Grid items in army-table row order: item i shows record i. Items are reused across refreshes
	/// and never removed.
	/// </summary>
	private List<_UIArmItem> _ArmList = null;
	private _UIArmInfo _SelectedInfo = null;
	private _UIArmIntensify _SelectedIntensify = null;
	
	public Transform m_UIArmList = null;
	public GameObject m_UIArmItem = null;
	public float m_UIArmItemWidth;
	public float m_UIArmItemHeight;
	public GameObject m_UIArmInfo = null;
	public GameObject m_UIArmIntensify = null;
	
	public UILabel m_UILeagueFound = null;
	
	DBCItem m_ArmyDBC = null;
	DBCItem m_ArmySkillDBC = null;
	
	/// <summary>
	/// Survives refreshes, so RefreshArmList reselects the same grid slot and redraws both panels
	/// with fresh data.
	/// </summary>
	private _UIArmItem m_SelectItem = null;
	
	private static Dictionary<string, int> hh = null;

	#region Class _UIArmItem
	/// <summary>
	/// One grid cell that caches its child widgets and reports clicks to onSelectedArm.
	/// </summary>
	private class _UIArmItem {
		GUILeagueUnit_Arm _UIBase = null;
		GameObject _Obj = null;
		ArmInfo _Info;
		
		UILabel _Name = null;
		UILabel _Level = null;
		UISprite _Icon = null;
		
		UIButton _Action = null;
		
		public _UIArmItem(GUILeagueUnit_Arm uiBase, GameObject obj) {
			_UIBase = uiBase;
			_Obj = obj;
			
			_Action = _Obj.GetComponent<UIButton>();
			
			_Level = _Obj.transform.FindChild("Level").GetComponent<UILabel>();
			_Name = _Obj.transform.FindChild("Name").GetComponent<UILabel>();
			_Icon = _Obj.transform.FindChild("Icon").GetComponent<UISprite>();
			
			_Action.onClick = uiBase.onSelectedArm;
			// onSelectedArm casts this argument back to _UIArmItem, so it must be the wrapper
			// itself and not the GameObject.
			_Action.onClickArg = this;
		}
		
		public void setArmInfo(ArmInfo info) {
			_Info = info;
			
			_Name.text = _Info.GetName();
			_Level.text = "" + _Info.level;
			_Icon.spriteNameEx = _Info.GetIcon();
		}
		
		public ArmInfo getArmInfo() { return _Info; }
	}
	#endregion
	#region Class _UIArmInfo
	/// <summary>
	/// Detail panel for the selected unit; its button sends a level-up request for the shown
	/// ArmInfo.
	/// </summary>
	private class _UIArmInfo {
		GUILeagueUnit_Arm _UIBase = null;
		ArmInfo _Info;
		UISprite _Icon = null;
		UILabel _Level = null;
		UILabel _HP = null;
		UILabel _ATK = null;
		UILabel _DEF = null;
		UIButton _Action = null;
		UILabel _Cost = null;
		UILabel _NeedLevel = null;
		
		public _UIArmInfo(GUILeagueUnit_Arm uiBase, GameObject obj) {
			_UIBase = uiBase;
			_Action = obj.transform.FindChild("Action").GetComponent<UIButton>();
			_Icon = obj.transform.FindChild("Icon").GetComponent<UISprite>();
			_Level = obj.transform.FindChild("Level").GetComponent<UILabel>();
			_HP = obj.transform.FindChild("HP").GetComponent<UILabel>();
			_ATK = obj.transform.FindChild("ATK").GetComponent<UILabel>();
			_DEF = obj.transform.FindChild("DEF").GetComponent<UILabel>();
			_Cost = obj.transform.FindChild("Cost_0").GetComponent<UILabel>();
			_NeedLevel = obj.transform.FindChild("Cost_1").GetComponent<UILabel>();
			
			_Action.onClick = uiBase.onArmLevelUp;
		}
		
		public void setArmInfo(ArmInfo info, DBCRecord record) {
			// Level-up cost is lvup_cost0 + level * lvup_cost1; for example, 100 + 3 * 20 = 160.
			int cost = record.get("lvup_cost0").intVal() + info.level * record.get("lvup_cost1").intVal();
			_Info = info;
			DBCRecord attribute = Attribute.getAttributeRecord(_Info.GetAttributeID());
			_Icon.spriteNameEx = _Info.GetIcon();
			_Level.text = "Lv." + _Info.level;
			_HP.text = attribute.get("maxhp").strVal();
			_ATK.text = attribute.get("maxatk").strVal();
			_DEF.text = attribute.get("phyDef").strVal();
			_Cost.text = cost.ToString();
			// Uses integer division; with level 7 and lvup_cost0 of 5, this shows 7 / 5 + 1 = 2.
			_NeedLevel.text = ((_Info.level / record.get("lvup_cost0").intVal()) + 1).ToString();
			// Rebound on every call, so onArmLevelUp receives whichever unit is currently shown.
			_Action.onClickArg = _Info;
		}
	}
	#endregion
	#region Class _UIArmIntensify
	/// <summary>
	/// Skill panel with four slot buttons; the chosen slot's icon, name, description and cost are
	/// copied into the shared widgets.
	/// </summary>
	private class _UIArmIntensify {
		GUILeagueUnit_Arm _UIBase = null;
		ArmInfo _Info;
		UIButton _Action = null;
		UILabel _Name = null;
		UILabel _Desc = null;
		UISprite _Icon = null;
		UILabel _Cost = null;
		
		UIButton[] _SelectButton;
		UISprite[] _SelectIcon;
		string[] _SelectName;
		string[] _SelectDesc;
		int[] _SelectCost;
		GameObject _Panel;
		
		int _SelectedIndex;
		
		public _UIArmIntensify(GUILeagueUnit_Arm uiBase, GameObject obj) {
			_SelectedIndex = 0;
			_Panel = obj;
			
			_UIBase = uiBase;
			_Action = obj.transform.FindChild("Action").GetComponent<UIButton>();
			_Name = obj.transform.FindChild("Name").GetComponent<UILabel>();
			_Desc = obj.transform.FindChild("Desc").GetComponent<UILabel>();
			_Icon = obj.transform.FindChild("Icon").GetComponent<UISprite>();
			_Cost = obj.transform.FindChild("Cost").GetComponent<UILabel>();
			
			_Action.onClick = uiBase.onArmSkillLevelUp;
			// Starts at slot 0; selectSkill replaces it whenever the selection changes.
			_Action.onClickArg = _SelectedIndex;
			
			_SelectButton = new UIButton[4];
			_SelectIcon = new UISprite[4];
			_SelectName = new string[4];
			_SelectDesc = new string[4];
			_SelectCost = new int[4];
			for (int i = 0; i < 4; i++) {
				_SelectButton[i] = obj.transform.FindChild("Select_Icon_" + i).GetComponent<UIButton>();
				_SelectIcon[i] = _SelectButton[i].transform.FindChild("Icon").GetComponent<UISprite>();

				_SelectButton[i].onClick = onSelectedSkill;
				// Each slot button carries its own index, which onSelectedSkill unboxes as an int.
				_SelectButton[i].onClickArg = i;
			}
		}
		
		public void setArmInfo(ArmInfo info, int[] cost) {
			_Info = info;
			// Stays hidden unless selectSkill runs, which happens only when at least one slot has
			// a skill record.
			_Panel.SetActive(false);
			
			int count = 0;
			DBCRecord record = null;
			// Slots whose default skill has no record are hidden, and their cached name,
			// description and cost are left unchanged.
			for (int i = 0; i < 4; i++) {
				record = Skill.getSkillRecord(_Info.GetDefaultSkill(i));
				if (record != null) {
					_SelectButton[i].gameObject.SetActive(true);
					
					_SelectCost[i] = cost[i];
					_SelectIcon[i].spriteName = record.get("icon").strVal();
					_SelectName[i] = Dic.get(record.get("name").strVal());
					_SelectDesc[i] = GUISkill.GetDesc(record, _Info.skills[i]);
					
					count++;
				} else {
					_SelectButton[i].gameObject.SetActive(false);
				}
			}
			
			// Compares the kept index against the number of present skills, not against slot
			// positions. If only slots 0 and 2 exist, count is 2, so a kept index of 2 falls back
			// to 0.
			if (_SelectedIndex < count) {
				selectSkill(_SelectedIndex);
			} else if (count > 0) {
				selectSkill(0);
			}
		}
		
		private void selectSkill(int index) {
			_Panel.SetActive(true);
			
			_SelectedIndex = index;
			// Keeps the action button's argument in step with the shown slot, so onArmSkillLevelUp
			// receives this index.
			_Action.onClickArg = _SelectedIndex;
			_Icon.spriteName = _SelectIcon[_SelectedIndex].spriteName;
			_Name.text = _SelectName[_SelectedIndex] + " Lv." + _Info.skills[index];
			_Desc.text = _SelectDesc[_SelectedIndex];
			_Cost.text = "" + _SelectCost[_SelectedIndex];
		}
		
		private void onSelectedSkill(object arg) {
			selectSkill((int)arg);
		}
	}
	#endregion
	
	private void Start() {
		m_ArmyDBC = DBCManager.getDBC("League_Army");
		m_ArmySkillDBC = DBCManager.getDBC("League_ArmySkill");
		if (m_ArmyDBC == null && m_ArmySkillDBC == null) {
			Logger.LogError("GUILeagueUnit_Arm create error by league_army dbc!");
			return ;
		}
		
		_ArmList = new List<_UIArmItem>();
		_SelectedInfo = new _UIArmInfo(this, m_UIArmInfo);
		_SelectedIntensify = new _UIArmIntensify(this, m_UIArmIntensify);
		
		// Removed only in OnDestroy, so list refreshes are handled even while the component is
		// disabled.
		EventSystem.NotifyEvent("GUI_LEAGUE_ARM", OnEvent);
		
		// The grid stays empty until the resulting GUI_LEAGUE_ARM event reaches OnEvent.
		GameData.League.Unit.RequestCreepList();
		
		RefreshMoney();
	}
	
	private void OnDestroy() {
		EventSystem.RemoveEvent("GUI_LEAGUE_ARM", OnEvent);
	}
	
	private void OnEnable() {
		// Fund updates are handled only while the component is enabled.
		EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
	}
	
	private void OnDisable() {
		EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
	}
	
	private void OnEvent(string evtStr, System.Collections.ArrayList args) {
		switch(evtStr) {
		case "GUI_LEAGUE_ARM":
			RefreshArmList();
			break;
		case "GUI_LEAGUE_REFRESHMYLEAGUE":
			RefreshMoney();
			break;
		}
	}
	
	private void RefreshMoney() {
		m_UILeagueFound.text = "" + GameData.League.Manager.myLeague.fund;
	}
	
	/// <summary>
	/// Lays items out column by column in two rows. Index 5 gives x = 2 * width and y = -height,
	/// which is the third column of the second row. The caller must add the item to _ArmList,
	/// because the next position is taken from its Count.
	/// </summary>
	private _UIArmItem genArmItem() {
		int index = _ArmList.Count;
		float x = (index / 2) * m_UIArmItemWidth;
		float y = (index % 2) * m_UIArmItemHeight;
		
		GameObject obj = (GameObject)Instantiate(m_UIArmItem);
		obj.transform.parent = m_UIArmList;
		obj.transform.localPosition = new Vector3(x, -y, 0);
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		
		_UIArmItem item = new _UIArmItem(this, obj);
		return item;
	}
	
	private void RefreshArmList() {
		for (int i = 0; i < m_ArmyDBC.getRecordCount(); i++) {
			DBCRecord record = m_ArmyDBC.getRecord(i);
			int armId = record.get("creepid").intVal();
			ArmInfo arm = GameData.League.Unit.getSelfArm(armId);
			if (arm == null) {
				// Units missing from getSelfArm are generated from their id, so every record still
				// gets an item.
				arm = (ArmInfo)BaseInfo.Gen(BaseInfo.TYPE_ARM, armId, 0);
			}
			
			_UIArmItem item = null;
			if (i >= _ArmList.Count) {
				item = genArmItem();
				_ArmList.Add(item);
			} else {
				item = _ArmList[i];
			}
			
			item.setArmInfo(arm);
		}
		
		// The first refresh selects the first item. Later refreshes re-run onSelectedArm on the
		// kept item so both panels pick up the new levels.
		if (m_SelectItem == null)
			m_SelectItem = _ArmList[0];
		
		onSelectedArm(m_SelectItem);
		
		RefreshMoney();
	}
	
	/// <summary>
	/// Finds the army record whose creepid matches the unit, then reads skill0 to skill3. Each
	/// skill id is looked up in the skill table to price the next level.
	/// </summary>
	private void onSelectedArm(object arg) {
		m_SelectItem = (_UIArmItem)arg;
		
		DBCRecord record = m_ArmyDBC.getRecord("creepid", m_SelectItem.getArmInfo().id.ToString());
		_SelectedInfo.setArmInfo(m_SelectItem.getArmInfo(), record);
		
		int[] cost = new int[4];
		DBCRecord skillRecord = null;
		for (int i = 0; i < 4; i++) {
			int skillId = record.get("skill" + i).intVal();
			skillRecord = m_ArmySkillDBC.getRecord("skill_id", skillId.ToString());
			// Uses the same formula as the unit cost, with the current skill level: level 2,
			// lvup_cost0 50 and lvup_cost1 10 give 70.
			cost[i] = skillRecord.get("lvup_cost0").intVal() + m_SelectItem.getArmInfo().skills[i] * skillRecord.get("lvup_cost1").intVal();
		}
		_SelectedIntensify.setArmInfo(m_SelectItem.getArmInfo(), cost);
	}
	
	private void onArmLevelUp(object arg) {
		// The argument is the ArmInfo bound in _UIArmInfo.setArmInfo.
		ArmInfo info = (ArmInfo)arg;
		GameData.League.Unit.RequestArmLevelUp(info.id);
	}
	
	private void onArmSkillLevelUp(object arg) {
		if (m_SelectItem == null) {
			Logger.LogError("GUILeagueUnit_Arm onArmSkillLevelUp without item!");
			return;
		}
		
		ArmInfo info = m_SelectItem.getArmInfo();
		// The unit comes from the selected grid item, and arg is the slot index 0 to 3 bound by
		// selectSkill.
		GameData.League.Unit.RequestArmSkillLevelUp(info.id, (int)arg);
	}
}
