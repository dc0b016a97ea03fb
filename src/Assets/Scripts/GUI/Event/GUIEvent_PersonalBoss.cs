/*
 * Shows the daily personal boss list. Refresh lays out one slot per unlocked boss record, and each
 * slot shows the level gate, power, free count and cost taken from the daily attempt counter.
 * Refresh runs again whenever the daily user info event fires while the panel is enabled. Starting
 * a fight checks the attempt limit, asks the player to confirm a paid fight, then opens hero
 * selection for that slot's boss; the tip button opens a detail panel. On creation, a win recorded
 * for a current boss opens that boss's three bonuses as an award.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIEvent_PersonalBoss : GUIEvent_Base
{
	/// <summary>
	/// Binds one instantiated slot's widgets by child name; Reset fills them from a boss record, or
	/// hides the slot when given null.
	/// </summary>
	public class _BossInfo
	{
		public UISprite				icon;
		public UILabel				name;
		public UILabel				power;
		public UILabel				cost;
		public UILabel				freeCount;
		public UIButton				startgame;
		public UIButton				tip;
		public int					tid;
		public GameObject			obj;
		public DBCRecord			record;
		public _BossInfo(Transform trans)
		{
			obj				= trans.gameObject;
			tip				= trans.GetComponent<UIButton>();
			icon			= trans.FindChild("PersonalBoss_Icon").GetComponent<UISprite>();
			name			= trans.FindChild("PersonalBoss_Name").GetComponent<UILabel>();
			power			= trans.FindChild("PersonalBoss_Power").GetComponent<UILabel>();
			startgame		= trans.FindChild("PersonalBoss_StartBattle").GetComponent<UIButton>();
			cost			= trans.FindChild("PersonalBoss_Cost").GetComponent<UILabel>();
			freeCount		= trans.FindChild("PersonalBoss_CountFree").GetComponent<UILabel>();
		}
		/// <summary>
		/// Today's attempts come from a per-boss daily byte. The first attempt is free, so while
		/// the count is zero the cost shows 0 and the free count shows 1/1. Later attempts cost
		/// base plus (count - 1) times factor: base 100, factor 50 and 3 attempts give 200.
		/// </summary>
		public void Reset(DBCRecord	record)
		{
			this.record = record;
			if( record != null )
			{
				obj.gameObject.SetActive(true);
				tid = record.get("tid").intVal();
				int needLevel = record.get("need_level").intVal();
				// Below the record's need_level the button is greyed out and disabled, and its
				// label shows the level required.
				if( GameData.UserInfo.getInt(GDUserInfo.IDX_level) < needLevel)
				{
					startgame.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("boss_needlevel")+needLevel;
					startgame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
					startgame.isEnabled = false;
				}
				else
				{
					startgame.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("boss_startbattle");
					startgame.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
					startgame.isEnabled = true;
				}
				icon.spriteNameEx = record.get("icon").strVal();
				name.text = Dic.get(record.get("dic_name").strVal())+" Lv."+needLevel;
				power.text = Dic.get("heroatt_power") + record.get("power").strVal();
				int bossTime = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BYTE_PBOSSTIME_START + tid);
				freeCount.text = Dic.get("boss_free")+((bossTime == 0) ? "1/1" : "0/1");
				cost.text = Dic.get("boss_cost")+((bossTime == 0)	? "0" : ((record.get("cost_money_base").intVal() + (bossTime - 1) * record.get("cost_money_factor").intVal()).ToString() ) );
				// The tip button carries the boss tid, and ShowTip passes it on.
				tip.onClickArg = tid;
			}
			else
			{
				obj.gameObject.SetActive( false );
			}
		}
	}
	
	public	Transform				m_BossTemplate;
	public	TweenAlpha				m_AlphaList;
	private int						_CurrentBoss;
	private List<_BossInfo>			_BossList = new List<_BossInfo>();

	protected override void onCreate()
	{
		if( GameData.Event.PersonalBoss.isWin &&
			GameData.Event.PersonalBoss.currentBoss != -1 )
		{
			string[] awards = new string[3];
			for( int i = 0 ; i < 3 ; i++ )
			{
				awards[i] = GameData.Event.PersonalBoss.record[GameData.Event.PersonalBoss.currentBoss].get("bonus"+i).strVal();
			}
			GameData.Event.OpenAward( awards );
			// Setting this back to -1 stops the same award from opening again on the next
			// creation.
			GameData.Event.PersonalBoss.currentBoss = -1;
		}
	}
	
	protected override void onDestroy()
	{
	}
	
	/// <summary>
	/// New slots are created only to grow the list to the record count, so each start button's
	/// argument is its slot index, bound once. Records are then packed into slots in order, keeping
	/// those whose need_boss is -1 or whose required boss has a nonzero daily attempt count. Slots
	/// left over are hidden.
	/// </summary>
	void Refresh()
	{
		for( int i = _BossList.Count ; i < GameData.Event.PersonalBoss.record.Length ; i++ )
		{
			AddNew();
			_BossList[i].startgame.onClick = StartGame;
			_BossList[i].startgame.onClickArg = i;
			_BossList[i].tip.onClick = ShowTip;
		}
		int bossCount = 0;
		for( int i = 0 ; i < GameData.Event.PersonalBoss.record.Length ; i++ )
		{
			int needBossID = GameData.Event.PersonalBoss.record[i].get("need_boss").intVal();
			if(needBossID == -1)
			{
				_BossList[bossCount].Reset(GameData.Event.PersonalBoss.record[i]);
				bossCount++;
			}
			else if(GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BYTE_PBOSSTIME_START+needBossID)	!=	0)
			{
				_BossList[bossCount].Reset(GameData.Event.PersonalBoss.record[i]);
				bossCount++;
			}
		}
		
		for( int i = bossCount ; i < GameData.Event.PersonalBoss.record.Length ; i++)
		{
			_BossList[i].Reset(null);
		}
	}
	
	void AddNew()
	{
		GameObject bossNew		= (GameObject)GameObject.Instantiate(m_BossTemplate.gameObject);
		_BossInfo bossInfo		= new _BossInfo(bossNew.transform);
		bossNew.transform.parent		= m_AlphaList.transform;
		// Slots step 180 units right from -266, so the third slot (Count 2) lands at x 94.
		bossNew.transform.localPosition = new Vector3(-266f + _BossList.Count * 180f, 28f, 0f);
		bossNew.gameObject.SetActive(true);
		bossNew.transform.localScale 	= Vector3.one;
		_BossList.Add(bossInfo);
	}
	
	void OnEvent(string strEvt, ArrayList args)
	{
		switch(strEvt)
		{
		case "GUI_USERINFO_DAILY":
			Refresh();
			break;
		}
	}
	
	void OnEnable()
	{
		Refresh();
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY",new EventDelegate(OnEvent));
	}
	
	void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY",new EventDelegate(OnEvent));
	}
	
	protected override void onOpen()
	{
		m_AlphaList.Play(true);
	}

	protected override void onClose()
	{
		m_AlphaList.Play(false);
	}

	protected override void onTick()
	{
		
	}
	
	/// <summary>
	/// The limit is the config base plus the VIP level's act_pboss. At or above it, a warning opens
	/// and nothing starts. A nonzero count asks for confirmation, using the same cost formula as
	/// the slot label; a zero count goes straight to the hero selector.
	/// </summary>
	void StartGame(object arg)
	{
		// Kept in a field because the confirm callback takes no argument and reads the slot from
		// here.
		_CurrentBoss	= (int)arg;

		int bossTime = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BYTE_PBOSSTIME_START + _BossList[(int)arg].tid);
		int act_pboss_base									= DBCManager.getDBC("Conf").findValue("value","name","num_act_pboss").intVal();
		int act_pboss_vip									= DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("act_pboss").intVal();
		if(bossTime >= act_pboss_base + act_pboss_vip)
		{
			GameData.Message.OpenMessage(EGUIMessage.MO_BOSS_TOOMANY_START);
			return;
		}
		else if(bossTime != 0)
		{
			var args = new ArrayList{_BossList[_CurrentBoss].record.get("cost_money_base").intVal() + (bossTime - 1) * _BossList[_CurrentBoss].record.get("cost_money_factor").intVal()};
			GameData.Message.OpenMessage(EGUIMessage.MO_BOSS_START,args,ConfirmStartGame,CancelStartGame);
		}
		else
		{
			ConfirmStartGame();
		}
	}
	
	void ConfirmStartGame()
	{
		GameData.Event.OpenHeroSelector(0,_BossList[_CurrentBoss].tid,3,GameData.Event.PersonalBoss.selectedHeros);
	}
	
	void CancelStartGame()
	{
	}
	
	void ShowTip(object arg)
	{
		GameData.Event.OpenPersonalBossTip((int)arg);
	}
}
