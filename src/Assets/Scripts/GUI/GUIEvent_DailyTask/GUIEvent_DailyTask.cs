/*
 * Lists the daily tasks the player's level allows, one reusable row per task, and shows each row's
 * progress and which action button applies. RefreshTask walks the Daily_Task table, skips tasks
 * above the player's level and grows the row pool on demand; each row then picks its buttons in
 * CheckTargetState. Before each pass, CheckCanAccept counts the tasks accepted today against the
 * configured limit plus the VIP extra, and updates the count label as a side effect. Rows are
 * rebuilt when the level changes; on daily-data updates they only re-evaluate their state. Button
 * presses forward the task id to GameData.Event.DailyTask.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GUIEvent_DailyTask : GUIEvent_Base {
	public Transform	m_DailyTemplate;
	public AudioClip	m_AudioGetAward;
	public TweenAlpha	m_AlphaList;
	public UILabel		m_TaskCount;
	
	private List<_TaskInfo>	_TaskInfos = new List<_TaskInfo>();
	/// <summary>
	/// Level seen at the last rebuild; a refresh event rebuilds the rows only when the level
	/// differs from it.
	/// </summary>
	private int				_CurrentLevel;

	protected override void onCreate ()
	{
	}
	
	protected override void onDestroy()
	{
	}
	
	private void OnEnable()
	{
		_CurrentLevel = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
		
		RefreshTask();
		
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
		EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
	}
	
	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
		EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
	}
	
	private void OnEvent(string strEvt, ArrayList args)
	{
		switch(strEvt)
		{
		case "GUI_USERINFO_DAILY":
			// A daily-data update plays the award sound and re-evaluates the buttons without
			// rebuilding any rows.
			NGUITools.PlaySound(m_AudioGetAward, GameData.Config.getUIVolume());
			RefreshTargetState();
			
			break;
			
		case "GUI_USERINFO_REFRESH":
			if (_CurrentLevel != GameData.UserInfo.getInt(GDUserInfo.IDX_level))
			{
				_CurrentLevel = GameData.UserInfo.getInt(GDUserInfo.IDX_level);
				RefreshTask();
			}
			break;
		}
	}
	
	protected override void onOpen()
	{
		m_AlphaList.Play(true);
	}
	
	protected override void onClose()
	{
		m_AlphaList.Play(false);
	}

	protected override void onTick ()
	{
	}
	
	private void RefreshTargetState()
	{
		bool canAccept = CheckCanAccept();
		for (int i = 0; i < _TaskInfos.Count; ++i)
		{
			_TaskInfos[i].CheckTargetState(canAccept);
		}
	}
	
	private void RefreshTask()
	{
		DBCItem taskDbc = DBCManager.getDBC("Daily_Task");
		bool canAccept = CheckCanAccept();
		// i walks every table record, while j counts only the visible ones and doubles as the row
		// index, so rows stay packed with no gaps for skipped tasks.
		for (int i = 0, j = 0; i < taskDbc.getRecordCount(); ++i)
		{
			DBCRecord record = taskDbc.getRecord(i);
			
			if (record.get("level_limit").intVal() > GameData.UserInfo.getInt(GDUserInfo.IDX_level))
			{
				continue;
			}
			
			// The pool only grows: a new row is made when the visible count passes the number of
			// rows already created.
			if (j == _TaskInfos.Count)
			{
				AddNew();
			}
			
			_TaskInfos[j].Reset(record, canAccept);
			
			j++;
		}
	}
	
	private bool CheckCanAccept()
	{
		DBCItem taskDbc = DBCManager.getDBC("Daily_Task");
		int count = 0;
		for (int i = 0; i < taskDbc.getRecordCount(); ++i)
		{
			// A set target_accept flag means the task was accepted today, so count is the number
			// of tasks taken so far.
			if (GameData.UserInfo.checkDaily(taskDbc.getRecord(i).get("target_accept").intVal()))
			{
				count++;	
			}
		}
		
		int numOfCanAccept = DBCManager.getDBC("Conf").findValue("value", "name", "num_accept_daily_task").intVal();
		int numOfExtra = DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("daily_task").intVal();
		
		m_TaskCount.text = Dic.get("task_count") + count + "/" + (numOfCanAccept + numOfExtra);
		
		// Example: a base limit of 5 plus a VIP extra of 2 allows 7 tasks; once 7 are accepted
		// this returns false, and unaccepted tasks hide their Accept button.
		if (count < numOfCanAccept + numOfExtra)
		{
			return true;
		}
		
		return false;
	}
	
	private void AddNew()
	{
		GameObject go = (GameObject)Instantiate(m_DailyTemplate.gameObject);
		_TaskInfo info = new _TaskInfo(go.transform);
		
		go.transform.parent = m_AlphaList.transform;
		// Rows stack downward 88 units apart from y = 100: row 0 at 100, row 1 at 12, row 2 at
		// -76.
		go.transform.localPosition = new Vector3(0, 100 - (_TaskInfos.Count * 88), 0);
		go.gameObject.SetActive(true);
		// Scale is reset to one after reparenting under the list.
		go.transform.localScale = Vector3.one;
		
		_TaskInfos.Add(info);
	}
	
	private class _TaskInfo
	{
		public UIButton		get;
		public UIButton		accept;
		public UIButton		abandon;
		public UIButton		go;
		public UILabel		name;
		public UILabel		target;
		public UISprite		geted;
		public UILabel		count;
		public UILabel		countName;
		public _Reward[]		rewards = new _Reward[3];
		
		public DBCRecord	record;
		
		public GameObject	obj;
		
		public _TaskInfo(Transform trans)
		{
			obj = trans.gameObject;
			get = trans.FindChild("Task_Get").GetComponent<UIButton>();
			get.onClick = GetReward;
			accept = trans.FindChild("Task_Accept").GetComponent<UIButton>();
			accept.onClick = Accept;
			abandon = trans.FindChild("Task_Abandon").GetComponent<UIButton>();
			abandon.onClick = Abandon;
			go = trans.FindChild("Task_Go").GetComponent<UIButton>();
			go.onClick = GoTo;
			name = trans.FindChild("Task_Name").GetComponent<UILabel>();
			target = trans.FindChild("Task_Target").GetComponent<UILabel>();
			geted = trans.FindChild("Task_Geted").GetComponent<UISprite>();
			count = trans.FindChild("Task_Count").GetComponent<UILabel>();
			countName = trans.FindChild("Task_Count_Name").GetComponent<UILabel>();
			
			for (int i = 0; i < rewards.Length; ++i)
			{
				rewards[i] = new _Reward(trans.FindChild("Task_Reward_" + i));
			}
		}
		
		public void Reset(DBCRecord record, bool canAccept)
		{
			this.record = record;
			// A null record hides the row and returns before any field is read.
			if (record == null)
			{
				obj.SetActive(false);
				return;
			}
			obj.SetActive(true);
			
			name.text = Dic.get(record.get("dic_name").strVal());
			target.text = Dic.get(record.get("dic_target").strVal());
			countName.text = Dic.get(record.get("dic_target_name").strVal());
			
			int rewardCount = 0;
			for (int i = 0; i < rewards.Length; ++i)
			{
				string str = record.get("reward_" + i).strVal();
				if (rewards[i].Reset(str))
				{
					rewardCount++;
				}
			}
			
			// Visible rewards are stacked 24 units apart and centred on y = 0: with three, y is
			// 24, 0 and -24; with two, 12 and -12; with one, 0.
			for (int i = 0, j = 0; i < rewards.Length; ++i)
			{
				if (!rewards[i].obj.activeSelf)
				{
					continue;
				}
				Vector3 pos = rewards[i].obj.transform.localPosition;
				pos.y = 12 * (rewardCount - 1) - 24 * j;
				rewards[i].obj.transform.localPosition = pos;
				j++;
			}
			
			CheckTargetState(canAccept);
		}
		
		private void GetReward(object arg)
		{
			GameData.Event.DailyTask.RequestSubmit(record.get("id").intVal());
		}
		
		private void Abandon(object arg)
		{
			GameData.Event.DailyTask.RequestAbandon(record.get("id").intVal());
		}
		
		private void Accept(object arg)
		{
			GameData.Event.DailyTask.RequestAccept(record.get("id").intVal());
		}
		
		private void GoTo(object arg)
		{
			string guiName = record.get("go").strVal();
			// GUIBattle sets the battle mode from go_parma before opening the window. GUIEvent
			// instead pushes an event carrying go_parma and returns without opening a window. Any
			// other value is opened directly as a GUI name.
			switch (guiName)
			{
			case "GUIBattle":
				GameData.Invade.battleMode = record.get("go_parma").intVal();
				break;
			case "GUIEvent":
				string evtStr = "GUI_GUIEVENT_TOEVENT";
				ArrayList args = new ArrayList();
				args.Add(record.get("go_parma").intVal());
				EventSystem.PushEvent(evtStr, args);
				return;
			}
			GUISystem.Open(guiName);
		}
		
		public void CheckTargetState(bool canAccept)
		{
			// target_count holds an index into the user's integer counters, which gives the
			// current progress.
			int cur = GameData.UserInfo.getIntNum(record.get("target_count").intVal());
			int target = record.get("target").intVal();
			// Progress at or past the target is shown capped as target/target; target_finish then
			// decides between the claimed mark and the Get button.
			if (cur >= target)
			{
				count.text = target + "/" + target;
				if (GameData.UserInfo.checkDaily(record.get("target_finish").intVal()))
				{
					geted.gameObject.SetActive(true);
					get.gameObject.SetActive(false);
					go.gameObject.SetActive(false);
					accept.gameObject.SetActive(false);
					abandon.gameObject.SetActive(false);
				}
				else
				{
					geted.gameObject.SetActive(false);
					get.gameObject.SetActive(true);
					go.gameObject.SetActive(false);
					accept.gameObject.SetActive(false);
					abandon.gameObject.SetActive(false);
				}
			}
			else
			{
				count.text = cur + "/" + target;
				// An unfinished, accepted task shows Go and Abandon; an unfinished task not yet
				// accepted shows only Accept, and only while canAccept is true.
				if (GameData.UserInfo.checkDaily(record.get("target_accept").intVal()))
				{
					geted.gameObject.SetActive(false);
					get.gameObject.SetActive(false);
					go.gameObject.SetActive(true);
					accept.gameObject.SetActive(false);
					abandon.gameObject.SetActive(true);
				}
				else
				{
					geted.gameObject.SetActive(false);
					get.gameObject.SetActive(false);
					go.gameObject.SetActive(false);
					accept.gameObject.SetActive(canAccept);
					abandon.gameObject.SetActive(false);
				}
			}
		}
		
		public class _Reward
		{
			public UISprite		icon;
			public UILabel		reward;
			public GameObject	obj;
			public _Reward(Transform trans)
			{
				obj = trans.gameObject;
				icon = trans.FindChild("Task_Reward_Icon").GetComponent<UISprite>();
				reward = trans.FindChild("Task_Reward_Num").GetComponent<UILabel>();
			}
			
			/// <summary>
			/// Parses "type|base|factor"; an empty string hides the slot and returns false, so the
			/// slot is left out of the layout count.
			/// </summary>
			public bool Reset(string str)
			{
				if (str == string.Empty)
				{
					obj.gameObject.SetActive(false);
					return false;
				}
				obj.gameObject.SetActive(true);
				
				string[] rewardString = str.Split('|');
				
				int type = int.Parse(rewardString[0]);
				int baseNum = int.Parse(rewardString[1]);
				// The invariant culture makes the factor use '.' as its decimal separator.
				float levelFactor = float.Parse(rewardString[2], System.Globalization.CultureInfo.InvariantCulture);
				
				// The amount is base plus floor(factor × level); e.g. "1|100|2.5" at level 10
				// gives 125. Type 3 scales by the maximum experience instead of the level. Other
				// types leave the icon and text unchanged but still count as shown.
				switch (type)
				{
				case 0:
					icon.spriteNameEx = "UI_juwai_yuanbao";
					reward.text = (baseNum + Mathf.FloorToInt(levelFactor * GameData.UserInfo.getInt(GDUserInfo.IDX_level))).ToString();
					break;
				case 1:
					icon.spriteNameEx = "UI_shangcheng_jinqian";
					reward.text = (baseNum + Mathf.FloorToInt(levelFactor * GameData.UserInfo.getInt(GDUserInfo.IDX_level))).ToString();
					break;
				case 2:
					icon.spriteNameEx = "UI_juwai_yu";
					reward.text = (baseNum + Mathf.FloorToInt(levelFactor * GameData.UserInfo.getInt(GDUserInfo.IDX_level))).ToString();
					break;
				case 3:
					icon.spriteNameEx = "UI_ICON_Exp";
					reward.text = (baseNum + Mathf.FloorToInt(levelFactor * GameData.UserInfo.getMaxExp())).ToString();
					break;
				case 4:
					icon.spriteNameEx = "UI_juwai_youqing";
					reward.text = (baseNum + Mathf.FloorToInt(levelFactor * GameData.UserInfo.getInt(GDUserInfo.IDX_level))).ToString();
					break;
				}
				return true;
			}
		}
	}
}
