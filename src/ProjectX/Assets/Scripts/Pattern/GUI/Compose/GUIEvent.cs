/*
 * Shows one event panel at a time from a row of tab buttons. Each tab is gated by GUI switch 23
 * plus its index. Awake reopens the panel recorded in GameData.Event.lastInterface, and OnEnable
 * falls back to panel 0 when that panel's switch is off. The switch-to-event listener is added in
 * Awake and removed in OnDestroy, so it stays active while the panel is disabled.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIEvent : GUIBase
{
	public GUIEvent_Base[] _EventItems;
	public UIButton[] _EventButtons;

	public Effect_New m_EventDailyMission;

	private GUIEvent_Base _CurrentEvent;

	private void Awake()
	{
		_CurrentEvent = null;

		ChangeEvent(GameData.Event.lastInterface);

		EventSystem.NotifyEvent("GUI_GUIEVENT_TOEVENT", new EventDelegate(OnEvent));
	}

	private void OnEnable()
	{
		EventSystem.NotifyEvent("GUI_GUISWITCH_REFRESH", new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_NEWEVENT_REFRESH", new EventDelegate(OnEvent));
		CheckEvent();
		RefreshButtons();
		if (!GameData.GUISwitch.CheckSwitch(23 + GameData.Event.lastInterface))
			ChangeEvent(0);
	}

	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_GUISWITCH_REFRESH", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_NEWEVENT_REFRESH", new EventDelegate(OnEvent));
	}

	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_GUIEVENT_TOEVENT", new EventDelegate(OnEvent));
	}

	private void OnEvent(string strEvt, ArrayList args)
	{
		switch (strEvt)
		{
		case "GUI_NEWEVENT_REFRESH":
			CheckEvent();
			break;
		case "GUI_GUISWITCH_REFRESH":
			RefreshButtons();
			break;
		case "GUI_GUIEVENT_TOEVENT":
			ChangeEvent(args[0]);
			break;

		}
	}

	/// <summary>
	/// Closes the previous panel before opening the new one, and records the index so the same
	/// panel reopens later.
	/// </summary>
	private void ChangeEvent(System.Object arg)
	{

		if (_CurrentEvent != null)
		{
			_CurrentEvent.Close();
		}

		GameData.Event.lastInterface = (int)arg;
		_CurrentEvent = _EventItems[(int)arg];
		_CurrentEvent.gameObject.SetActive(true);
		_CurrentEvent.Open();
	}

	private void CheckEvent()
	{
		if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventDailyMission))
		{
			m_EventDailyMission.gameObject.SetActive(true);
		}
		else
		{
			m_EventDailyMission.gameObject.SetActive(false);
		}
	}

	private void RefreshButtons()
	{
		for (int i = 0; i < _EventButtons.Length; i++)
		{
			if (GameData.GUISwitch.CheckSwitch(23 + i))
			{
				_EventButtons[i].onClick = ChangeEvent;
				_EventButtons[i].onClickArg = i;
			}
			else
			{
				// Closed tabs show a message that carries the level the switch needs.
				_EventButtons[i].onClick = NotOpen;
				_EventButtons[i].onClickArg = GameData.GUISwitch.GetNeedLevel(23 + i);
			}
		}
	}

	private void NotOpen(System.Object arg)
	{
		GameData.Message.OpenMessage(38, new ArrayList { ((int)arg).ToString() });
	}
}
