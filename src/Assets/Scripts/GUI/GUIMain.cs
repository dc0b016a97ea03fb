/*
 * Runs the main-screen HUD. Start wires button callbacks and event-bus listeners. After that,
 * button visibility and layout, new-event badges and resource labels follow game data each time
 * the bus fires. Feature switches decide which buttons appear, and CheckGUISwich packs the visible
 * ones into fixed slots and sets the slide tween targets from that count. Extend toggles three
 * button-row tweens together and disables the main buttons until row 0's finish callback turns
 * them back on. The defence panel works the same way: the clicked collider is disabled on click
 * and re-enabled from the slide tween's finish callback.
 */
using System.Collections;
using UnityEngine;

public class GUIMain : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Assigned at the end of Start, which Unity runs after the first OnEnable; OnEnable clears it
	/// on every enable.
	/// </summary>
	public static GUIMain m_Singleton;

	/// <summary>
	/// Static, so it keeps its value across instances of this screen; Start sets it so the opening
	/// announcement or free-turntable check runs only once.
	/// </summary>
	public static bool IsShowNotice = false;

	public GUITaskNotice m_TaskNotice;						// 任务提示

	public UILabel[] m_Resource;							// 资源面板
	public Effect_New[] m_Events;							// 事件（排列顺序按照GUISwitch_1.xml）
	public Effect_New m_EventBattle;						// 统一战斗模块下所有GUI有事件
	public Effect_New m_EventExtend;						// 统一扩展菜单下GUI事件有事件
	public Effect_New m_EventMail;							// 统一邮件下GUI事件有事件
	public Effect_New m_EventEvent;							// 统一宝箱下GUI事件有事件
	public Effect_New m_EventFriend;						// 统一好友下GUI事件有事件
	public Effect_New m_EventWanted;						// 悬赏通缉邮件有邮件

	public UIButton[] m_HorizonButtons;						// 功能横排按钮
	public UIButton[] m_VerticalButtons;					// 功能纵列按钮
	public UIButton[] m_TopRightButtons;					// 右上角的三个按钮
	public UIButton m_Extend;								// 扩展功能按钮
	public UIButton m_ShowDefenceInfo;						// 查看防守信息按钮
	public UIButton m_HideDefenceInfo;						// 隐藏防守信息按钮
	public UIButton m_Mail;									// 邮件按钮
	public UIButton m_CloseBattleSelect;					// 关闭战斗选择界面
	public UnityEngine.GameObject m_BattleSelect;			// 战斗模块选择
	public UILabel[] m_BattleOpenLabels;					// 打开显示文本
	public UIButton m_Battle;								// 战斗

	public TweenRotation m_ExtendTween;						// 扩展按钮旋转动作
	public TweenAlpha m_HideDefenceTween;					// 隐藏防守内容后展现小提示
	public TweenPosition m_DefenceTween;					// 防守滑动动作
	/// <summary>
	/// Index 0 drives the horizontal row and index 1 the vertical row; CheckGUISwich rewrites their
	/// end positions, and only index 0's finish callback re-enables input.
	/// </summary>
	public TweenPosition[] m_ButtonTween;					// 横排、纵列动作
	public TweenPosition m_RightSlider;						// 右侧滑动动作

	public UnityEngine.BoxCollider m_ShowDefenceCollider;	// 查看防守信息碰撞体
	public UnityEngine.BoxCollider m_HideDefenceCollider;	// 隐藏防守信息碰撞体

	public UIButton[] m_SystemButton;						// 系统按钮
	public UIButton m_ShowAdvice;							// 提示按钮

	public UnityEngine.GameObject m_Notice;					// 公告按钮

	public UIButton m_ChatAction;							// 聊天按钮
	public UnityEngine.GameObject m_ChatUI;					// 聊天UI

	public UIButton m_CameraReset;							// 相机复位

	/// <summary>
	/// Captured when the extend menu opens so that closing it restores the task notice only if it
	/// was visible before.
	/// </summary>
	bool _IsNeedRestoreTask;								// 是否重新打开任务提醒

	/// <summary>
	/// Slots for visible horizontal buttons, filled left to right in array order, mostly 68 apart;
	/// no more than nine buttons may be active or the lookup runs past the end.
	/// </summary>
	private static Vector3[] _HorizonLocation = new Vector3[]
	{
		new Vector3(-724, 40, 0),
		new Vector3(-656, 40, 0),
		new Vector3(-588, 40, 0),
		new Vector3(-520, 40, 0),
		new Vector3(-452, 40, 0),
		new Vector3(-384, 40, 0),
		new Vector3(-316, 40, 0),
		new Vector3(-248, 40, 0),
		new Vector3(-182, 40, 0)
	};

	/// <summary>
	/// Vertical slots 78 apart, top to bottom; at most three vertical buttons can be placed.
	/// </summary>
	private static Vector3[] _VerticalLocation = new Vector3[]
	{
		new Vector3(-40, 338, 0),
		new Vector3(-40, 260, 0),
		new Vector3(-40, 182, 0)
	};

	/// <summary>
	/// Top-right slots 66 apart, right to left.
	/// </summary>
	private static Vector3[] _TopRightLocation = new Vector3[]
	{
		new Vector3(-36, -40, 0),
		new Vector3(-102, -40, 0),
		new Vector3(-168, -40, 0)
	};

	void Start()
	{
		// A button's array index becomes its click argument, so SelectGame's case numbers are
		// positions in m_SystemButton. Null entries are skipped, and CheckGUISwich later rebinds
		// entries 15, 16 and 18.
		for (int i=0; i<m_SystemButton.Length; i++)
		{
			if (m_SystemButton[i] == null)
				continue;
			m_SystemButton[i].onClick = SelectGame;
			m_SystemButton[i].onClickArg = i;
		}

		m_ShowAdvice.onClick = ShowAdvice;

		m_CloseBattleSelect.onClick = CloseBattleSelect;

		m_ChatAction.onClick = ShowChatUI;		// 聊天按钮

		m_Extend.onClick = Extend;
		m_ExtendTween.onFinished = FinishExtend;
		m_Battle.onClick = ShowBattleSelect;

		m_ShowDefenceInfo.onClick = ShowDefenceInfo;
		// The bool argument tells ShowDefenceInfo which of the two colliders to disable while the
		// slide plays.
		m_ShowDefenceInfo.onClickArg = true;

		m_HideDefenceInfo.onClick = ShowDefenceInfo;
		m_HideDefenceInfo.onClickArg = false;

		m_DefenceTween.onFinished = ShowDefenceBackground;

		// Only row 0's completion re-enables the buttons that Extend disabled, so row 0's duration
		// decides when input comes back.
		m_ButtonTween[0].onFinished = EnableButtons;
		EventSystem.NotifyEvent("GUI_NEWEVENT_REFRESH", OnEvent);
		EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
		EventSystem.NotifyEvent("GUIDE_FUNCTION", OnEvent);
		EventSystem.NotifyEvent("GUI_GUISWITCH_REFRESH", OnEvent);
		EventSystem.NotifyEvent("GUI_TOGGLEBATTLE", OnEvent);
		// Sets the initial layout and resource labels before any refresh event arrives.
		CheckGUISwich();
		RefreshUserInfo();

		m_Singleton = this;

		// 开场公告
		if (!IsShowNotice)
		{
			// Set before the branch, so neither the announcement nor the turntable pop fires on
			// later Starts.
			IsShowNotice = true;
			if (GameData.Login.isEnableNotice())
				GUISystem.Open("GUIAnnouncement");
			else
			{
				// 免费转盘
				GameData.Gacha.TurnTablePopIfFree();
			}
		}
	}

	void OnEnable()
	{
		// GUIDE_SYSTEM is subscribed here on each enable, not in Start; OnDestroy is where it is
		// removed.
		EventSystem.NotifyEvent("GUIDE_SYSTEM", OnEvent);
		EventSystem.PushEvent("GUIDE_ENTERMAIN");
		// Each time the main screen becomes active, it re-checks timers, requests the wanted check
		// and refreshes badges.
		GameData.NewEvent.CheckUpAllTimer();

		// 悬赏
		GameData.Wanted.RequestWantedCheck();
		// 事件
		CheckEvent();
		// 引导任务
		m_TaskNotice.Show();
		// 右侧按钮界面回不去
		m_RightSlider.Play(false);
		m_Singleton = null;
	}

	void OnDisable()
	{
		m_ExtendTween.ToFrom();
		for (int i=0; i<m_ButtonTween.Length; i++)
		{
			m_ButtonTween[i].ToFrom();
		}
	}

	void OnDestroy()
	{
		EventSystem.RemoveEvent("GUIDE_SYSTEM", OnEvent);
		EventSystem.RemoveEvent("GUI_NEWEVENT_REFRESH", OnEvent);
		EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
		EventSystem.RemoveEvent("GUIDE_FUNCTION", OnEvent);
		EventSystem.RemoveEvent("GUI_GUISWITCH_REFRESH", OnEvent);
		EventSystem.RemoveEvent("GUI_TOGGLEBATTLE", OnEvent);
	}

	/// <summary>
	/// Only GUIDE_SYSTEM reads args, and args[0] must be a boxed int that matches a SelectGame
	/// case. GUIDE_FUNCTION flips the extend menu rather than forcing it open.
	/// </summary>
	private void OnEvent(string strEvt, ArrayList args)
	{
		switch (strEvt)
		{
		case "GUI_NEWEVENT_REFRESH":
			CheckEvent();
			break;
		case "GUI_USERINFO_REFRESH":
			RefreshUserInfo();
			break;
		case "GUIDE_FUNCTION":
			Extend(null);
			break;
		case "GUIDE_SYSTEM":
			SelectGame((int)args[0]);
			break;
		case "GUI_GUISWITCH_REFRESH":
			CheckGUISwich();
			break;
		case "GUI_TOGGLEBATTLE":
			ShowBattleSelect(1);
			break;
		}
	}

	private void ShowAdvice(object arg)
	{
		GUISystem.Open("GUIAdvice");
	}

	private void ShowBattleSelect(object arg)
	{
		m_BattleSelect.gameObject.SetActive(true);
	}

	private void CloseBattleSelect(object arg)
	{
		m_BattleSelect.gameObject.SetActive(false);
	}
	
	private void SelectGame(object arg)
	{
		// Unboxing throws if arg is not an int. Indexes with no case, such as 9, 11 or 22, do
		// nothing.
		int index = (int)arg;
		switch (index)
		{
		case 0:
			GUISystem.Open("GUIHeroList");
			break;
		case 1:
			GUISystem.Open("GUICombine");
			break;
		case 2:
			GUISystem.Open("GUIArmy");
			break;
		case 3:
			GUISystem.Open("GUIEmbattleSelector");
			break;
		case 4:
			break;
		case 5:
			GUISystem.Open("GUIGacha");
			break;
		case 6:
			GameData.Resource.RequestResourceInfo();
			break;
		case 7:
			GUISystem.Open("GUIItemBag");
			break;
		case 8:
			// A league ID of 0 means the player has no league, so the league list is requested.
			// Otherwise both the player's own membership info and that league's info are
			// requested.
			int iLeagueID = GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID);
			if (iLeagueID != 0)
			{
				GameData.League.Manager.RequestMyInfo();
				GameData.League.Manager.RequestLeagueInfo(iLeagueID);
			}
			else
				GameData.League.Manager.RequestList();
			break;
		case 10:
			GUISystem.Open("GUIRank");
			break;
		case 12:
			GUISystem.Open("GUIConfiguration");
			break;
		case 13:
			GUISystem.Open("GUIMall");
			break;
		case 14:
			GUISystem.Open("GUIEvent");
			break;
		case 15:
			// The battle mode is stored before the screen opens so the opened screen can read it.
			GameData.Invade.battleMode = GDInvade.modeMatch;
			GUISystem.Open("GUIBattle");
			break;
		case 16:
			GameData.Invade.battleMode = GDInvade.modeCopy;
			GUISystem.Open("GUICopy");
			break;
		case 17:
			GUISystem.Open("GUIReward");
			break;
		case 18:
			GUISystem.Open("GUIWanted");
			break;
		case 19:
			GUISystem.Open("GUIFriend");
			break;
		case 20:
			GUISystem.Open("GUIMail");
			break;
		case 21:
			GUISystem.Open("GUIPay");
			break;
		case 23:
			GUISystem.Open("GUIVIP");
			break;
		}
	}

	private void NotOpen(object arg)
	{
		// The argument is the required level that CheckGUISwich stored for a locked battle button;
		// it is passed as the message's only parameter.
		GameData.Message.OpenMessage(38, new ArrayList{((int)arg).ToString()});
	}

	private void ShowDefenceInfo(object arg)
	{
		// Disabling the clicked button's collider blocks repeat clicks while the slide runs;
		// ShowDefenceBackground turns the matching collider back on when the slide ends.
		m_DefenceTween.Toggle();
		if ((bool)arg)
		{
			m_ShowDefenceCollider.enabled = false;
		}
		else
		{
			m_HideDefenceCollider.enabled = false;
		}
	}
	
	private void ShowDefenceBackground(UITweener tween)
	{
		m_HideDefenceTween.Toggle();
		// A nonzero factor means the slide ended away from its start, so the hide collider becomes
		// live. At 0 it is back at the start, and the show collider is restored instead.
		if (tween.tweenFactor != 0)
		{
			m_ShowDefenceInfo.GetComponent<UISprite>().spriteName = "UI_xianshiyincang_02";
			m_HideDefenceCollider.enabled = true;
		}
		else
		{
			m_ShowDefenceInfo.GetComponent<UISprite>().spriteName = "UI_xianshiyincang_01";
			m_ShowDefenceCollider.enabled = true;
		}
	}

	// 扩展菜单
	private void Extend(object arg)
	{
		// All three rows and the rotation are toggled together so they stay in the same direction;
		// the main buttons stay disabled until EnableButtons runs.
		m_ButtonTween[0].Toggle();
		m_ButtonTween[1].Toggle();
		m_ButtonTween[2].Toggle();
		m_ExtendTween.Toggle();

		for (int i=0; i<m_HorizonButtons.Length; i++)
		{
			m_HorizonButtons[i].isEnabled = false;
		}
		m_Battle.isEnabled = false;
		m_Extend.isEnabled = false;
		m_Mail.isEnabled = false;

		// The extend badge is hidden on every toggle; the next CheckEvent can show it again.
		m_EventExtend.gameObject.SetActive(false);

		// Toggle only reverses direction, so the factor still shows the position before the
		// toggle: 0 means the menu was closed and is now opening.
		if (m_ExtendTween.tweenFactor == 0)
		{
			m_RightSlider.Play(true);
			
			_IsNeedRestoreTask = m_TaskNotice.GetIsShow();
			m_TaskNotice.Hide();
		}
		else
		{
			m_RightSlider.Play(false);
			if (_IsNeedRestoreTask)
				m_TaskNotice.Show();
		}
	}

	private void EnableButtons(UITweener tween)
	{
		for (int i=0; i<m_HorizonButtons.Length; i++)
		{
			m_HorizonButtons[i].isEnabled = true;
		}
		m_Battle.isEnabled = true;
		m_Extend.isEnabled = true;
		m_Mail.isEnabled = true;
	}

	// 根据GUISwitch设置相应按钮是否显示
	private void CheckGUISwich()
	{
		// 横向按钮
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero))
			m_HorizonButtons[0].gameObject.SetActive(true);
		// Switches map to slots out of order (Gacha to 4, Combine to 5, League to 3). Buttons are
		// only ever activated here, so an already-visible button stays visible if its switch later
		// reads false.
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Army))
			m_HorizonButtons[1].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Embattle))
			m_HorizonButtons[2].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Soul))
			m_HorizonButtons[6].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Gacha))
			m_HorizonButtons[4].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Resource))
			m_HorizonButtons[7].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine))
			m_HorizonButtons[5].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Bag_Main))
			m_HorizonButtons[8].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_League))
			m_HorizonButtons[3].gameObject.SetActive(true);
		
		int count = 0;
		// Visible buttons are packed into consecutive slots so hidden ones leave no gaps.
		for (int i=0; i<m_HorizonButtons.Length; i++)
		{
			if (m_HorizonButtons[i].gameObject.activeSelf)
			{
				m_HorizonButtons[i].transform.localPosition = _HorizonLocation[count];
				count++;
			}
		}
		// The slide target moves with the number of visible buttons: for 5 visible, to.x = 680 -
		// 5*66 = 350, and for 9 visible it is 86.
		m_ButtonTween[0].to.x = 680 - count * 66;
		
		// 竖向按钮
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Rank))
			m_VerticalButtons[0].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Friend))
			m_VerticalButtons[1].gameObject.SetActive(true);
		
		count = 0;
		for (int i=0; i<m_VerticalButtons.Length; i++)
		{
			if (m_VerticalButtons[i].gameObject.activeSelf)
			{
				m_VerticalButtons[i].transform.localPosition = _VerticalLocation[count];
				count++;
			}
		}
		// For 3 visible vertical buttons, to.y = 3*78 - 310 = -76; for 2 it is -154.
		m_ButtonTween[1].to.y = count * 78 - 310;

		// 右上按钮
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Event))
			m_TopRightButtons[1].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Mall))
			m_TopRightButtons[0].gameObject.SetActive(true);
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Reward))
			m_TopRightButtons[2].gameObject.SetActive(true);

		count = 0;
		for (int i=0; i<m_TopRightButtons.Length; i++)
		{
			if (m_TopRightButtons[i].gameObject.activeSelf)
			{
				m_TopRightButtons[i].transform.localPosition = _TopRightLocation[count];
				count++;
			}
		}

		// Unlike the row buttons, Battle, Mail and the defence button are also hidden when their
		// switch reads false.
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Battle))
			m_Battle.gameObject.SetActive(true);
		else
			m_Battle.gameObject.SetActive(false);

		// 其他按钮
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Battle_PVP))
		{
			// Index 15 matches SelectGame's PVP case. When locked, the button is grayed, routed to
			// NotOpen with its needed level, and m_BattleOpenLabels[0] is shown. Wanted (18) uses
			// label 1, and PVE (16) has no label.
			var spriteBg = m_SystemButton[15].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.white;
			m_SystemButton[15].onClick = SelectGame;
			m_BattleOpenLabels[0].gameObject.SetActive(false);
			m_SystemButton[15].onClickArg = 15;
		}
		else
		{
			var spriteBg = m_SystemButton[15].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.gray;
			m_SystemButton[15].onClick = NotOpen;
			m_SystemButton[15].onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Battle_PVP);
			m_BattleOpenLabels[0].gameObject.SetActive(true);
		}
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Battle_PVE))
		{
			var spriteBg = m_SystemButton[16].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.white;
			m_SystemButton[16].onClick = SelectGame;
			m_SystemButton[16].onClickArg = 16;
		}
		else
		{
			var spriteBg = m_SystemButton[16].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.gray;
			m_SystemButton[16].onClick = NotOpen;
			m_SystemButton[16].onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Battle_PVE);
		}
		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Battle_Wanted))
		{
			var spriteBg = m_SystemButton[18].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.white;
			m_SystemButton[18].onClick = SelectGame;
			m_BattleOpenLabels[1].gameObject.SetActive(false);
			m_SystemButton[18].onClickArg = 18;
		}
		else
		{
			var spriteBg = m_SystemButton[18].transform.FindChild("Background").GetComponent<UISprite>();
			spriteBg.color = UnityEngine.Color.gray;
			m_SystemButton[18].onClick = NotOpen;
			m_SystemButton[18].onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Battle_Wanted);
			m_BattleOpenLabels[1].gameObject.SetActive(true);
		}

		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Mail))
			m_Mail.gameObject.SetActive(true);
		else
			m_Mail.gameObject.SetActive(false);

		if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Main_SliderBar))
			m_ShowDefenceInfo.gameObject.SetActive(true);
		else
			m_ShowDefenceInfo.gameObject.SetActive(false);
	}

	private void RefreshUserInfo()
	{
		int bind = GameData.UserInfo.getInt(7);
		int fight = GameData.UserInfo.getInt(8);
		int exp = GameData.UserInfo.getInt(6);
		// Values of at least 1,000,000 are shown as whole ten-thousands plus the localized suffix.
		// For example, 1,234,567 gives 123 followed by the suffix, with integer division dropping
		// the rest, while 999,999 is shown in full.
		m_Resource[0].text = bind >= 1000000 ? (bind / 10000).ToString() + Dic.get("resource_wan") : bind.ToString();
		m_Resource[1].text = fight >= 1000000 ? (fight / 10000).ToString() + Dic.get("resource_wan") : fight.ToString();
		m_Resource[2].text = exp >= 1000000 ? (exp / 10000).ToString() + Dic.get("resource_wan") : exp.ToString();
	}

	// 调整tween播放速度适应不同分辨率
	private void FinishExtend(UITweener tween)
	{
		// A factor of 1 means the menu finished opening, so the guide is notified. After a close,
		// the durations are fixed to these values for all later plays.
		if (tween.tweenFactor == 1f)
			EventSystem.PushEvent("GUIDE_OPENMAINTOOL");
		else
		{
			tween.duration = 0.3f;
			m_ButtonTween[0].duration = 0.4f;
			m_ButtonTween[1].duration = 0.4f;
			m_ButtonTween[2].duration = 0.35f;
		}
	}

	// 检查并播放新事件
	public void CheckEvent()
	{
		bool flagExtend = false;
		// 按钮事件的顺序按照GUISwitch_1.xml排列
		for (int i=0; i<m_Events.Length; i++)
		{
			// Indexes 2, 3 and 6 are skipped because they are handled below with extra conditions.
			if (i == 3 || i == 6 || i == 2)
				continue;
			if (GameData.NewEvent.CheckNewEvent(i))
			{
				m_Events[i].Reset();
				m_Events[i].gameObject.SetActive(true);
				// Badges 8 and 9 show on their own buttons without lighting the extend badge; any
				// other active badge does light it.
				if (i != 9 && i != 8)
					flagExtend = true;
			}
			else
				m_Events[i].gameObject.SetActive(false);
		}

		// 活动一个一个显示
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventEmbattle) && GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Embattle))
		{
			// The embattle badge needs both a new event and the embattle switch.
			flagExtend = true;
			m_Events[2].Reset();
			m_Events[2].gameObject.SetActive(true);
		}
		else
			m_Events[2].gameObject.SetActive(false);

		// 邮件事件按邮件分类
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventNorMail) || GameData.NewEvent.CheckNewEvent(GDNewEvent.eventDefMail) || GameData.NewEvent.CheckNewEvent(GDNewEvent.eventAsisMail))
		{
			// Any of the three mail kinds lights the mail badge; mail does not set the extend
			// flag.
			m_EventMail.Reset();
			m_EventMail.gameObject.SetActive(true);
		}
		else
			m_EventMail.gameObject.SetActive(false);

		// 日常任务
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventSoul) || GameData.NewEvent.CheckNewEvent(GDNewEvent.eventStove))
		{
			// Soul or stove events show badge 3 only once the hero-soul feature is unlocked.
			if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Hero_Soul))
			{
				flagExtend = true;
				m_Events[3].Reset();
				m_Events[3].gameObject.SetActive(true);
			}
			else
				m_Events[3].gameObject.SetActive(false);
		}
		else
			m_Events[3].gameObject.SetActive(false);

		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventMainBag))
		{
			flagExtend = true;
			m_Events[6].Reset();
			m_Events[6].gameObject.SetActive(true);
		}
		else
			m_Events[6].gameObject.SetActive(false);
		
		// 统一战斗GUI事件
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventCity) || GameData.NewEvent.CheckNewEvent(GDNewEvent.eventWanted))
		{
			// A wanted event lights both this battle badge and the separate wanted badge below.
			m_EventBattle.Reset();
			m_EventBattle.gameObject.SetActive(true);
		}
		else
			m_EventBattle.gameObject.SetActive(false);

		// 统一宝箱GUI事件
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventDailyMission))
		{
			m_EventEvent.Reset();
			m_EventEvent.gameObject.SetActive(true);
		}
		else
			m_EventEvent.gameObject.SetActive(false);
		
		// 统一好友GUI事件
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventFriend))
		{
			flagExtend = true;
			m_EventFriend.Reset();
			m_EventFriend.gameObject.SetActive(true);
		}
		else
			m_EventFriend.gameObject.SetActive(false);
		
		// 悬赏通缉邮件有事件
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventWanted))
		{
			m_EventWanted.Reset();
			m_EventWanted.gameObject.SetActive(true);
		}
		else
			m_EventWanted.gameObject.SetActive(false);

		// 统一扩展按钮GUI事件
		if (flagExtend)
		{
			m_EventExtend.Reset();
			m_EventExtend.gameObject.SetActive(true);
		}
		else
			m_EventExtend.gameObject.SetActive(false);
	}

	private void ShowChatUI(object obj)
	{
		// 打开chatUI
		m_ChatUI.SetActive(true);
	}

	// 增加主界面按钮上的新事件显示
	public bool ShowChatNewEffect(bool isShow)
	{
		// Returns false when there is no child named Effect_New or the chat UI is already open; in
		// both cases the badge is left unchanged. Otherwise it sets the badge's visibility and
		// returns true.
		Transform newEffectTransform = m_ChatAction.transform.FindChild("Effect_New");
		if (newEffectTransform)
		{
			if (m_ChatUI.activeSelf)
				return false;
			newEffectTransform.gameObject.SetActive(isShow);
			return true;
		}

		return false;
	}
}
