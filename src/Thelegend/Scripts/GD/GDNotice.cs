/*
 * Queues server notices in descending priority and shows the head through a single GUINotice
 * window. ResNotice maps the server type to a display flag, and for the shake, world boss and
 * turntable types it also triggers extra events. Every notice with a non-null message is then
 * inserted. NextNotice removes whatever is showing from the list and opens list[0]. It runs on
 * insert when nothing is shown or the new notice is first, and on ENTER_LEVEL, so the queue
 * resumes after level changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using KXSGCodec;

#region gd

public class NoticeInfo
{
	public const int CENTER = 0;
	public const int ROLL 	= 1;
	public const int FLAP 	= 2;
	
    /// <summary>
    /// flag holds one of CENTER, ROLL or FLAP; param is set to 1 for rolling types and otherwise
    /// stays 0.
    /// </summary>
    public int 			flag;
    public int 			param;
    public int 			priority;
    public string 		message;
    public GameObject 	ui;
}

public class GDNotice : GDBase
{
	public const int TYPE_WORLD_ALWAYS = 0;
	public const int TYPE_WORLD_ROLL = 1;
	public const int TYPE_SHAKE = 2;
	public const int TYPE_WORLDBOSS = 3;
	public const int TYPE_TURNTABLE = 4;

    private List<NoticeInfo>	_NoticeList = new List<NoticeInfo>();
    private GUINotice			_Notice;

	public GDNotice()
	{
		// Subscribes in the constructor, and Initialize clears the queue without unsubscribing.
		EventSystem.NotifyEvent("ENTER_LEVEL", OnEvent);
	}
        
    public override void Initialize()
    {
		_NoticeList.Clear();
		_Notice = null;
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
		case "ENTER_LEVEL":
			NextNotice();
			break;
		}
	}

	public void ResNotice(NetEvent evt)
	{
		int type = evt.getInt(4);
		NoticeInfo notice = new NoticeInfo();
		notice.priority = evt.getInt(3);
		notice.message = evt.getString();

		if (notice.message == null)
		{
			return;
		}
		
		switch (type)
		{
		case TYPE_WORLD_ALWAYS:
			notice.flag = NoticeInfo.FLAP;
			break;
		case TYPE_WORLD_ROLL:
			notice.flag = NoticeInfo.ROLL;
			notice.param = 1;
			break;
		case TYPE_SHAKE:
			notice.flag = NoticeInfo.ROLL;
			notice.param = 1;
			ArrayList arrWorldMessage = new ArrayList(){notice.message};
			EventSystem.PushEvent("GUI_EVENTSHAKE_WORLDMESSAGE", arrWorldMessage);
			GameData.Event.Shake.PushInBuff(notice.message);
			break;
		case TYPE_WORLDBOSS:
			// Message "0" starts the world boss and "1" ends it; either way the notice is still
			// queued with the default CENTER flag.
			if (notice.message == "0") {
				GameData.Event.WorldBoss.Start();
				EventSystem.PushEvent("GUI_WORLDBOSS_START");
			} else if (notice.message == "1") {
				GameData.Event.WorldBoss.End();
				EventSystem.PushEvent("EVENT_WORLDBOSS_EXIT");
			}
			break;
        case TYPE_TURNTABLE:
            notice.flag = NoticeInfo.FLAP;
            ArrayList arrTurnMessage = new ArrayList() { notice.message };
            EventSystem.PushEvent("GUI_EVENTSHAKE_WORLDMESSAGE", arrTurnMessage);
            GameData.Event.Shake.PushInBuff(notice.message);
            break;
		default:
			break;
		}
		
		InsertNotice(notice);
	}
	
    public void InsertNotice(NoticeInfo info)
    {
        int i;

        // Stops at the first lower priority, so equal priorities stay first-in-first-out: with
        // [5,3,3], a new 3 lands at index 3 and a new 4 at index 1.
        for (i = 0; i < _NoticeList.Count; i ++)
        {
            if (info.priority > _NoticeList[i].priority)
            {
                break;
            }
        }
        _NoticeList.Insert(i, info);

        // A new head preempts the shown notice: NextNotice removes the shown one from the list
        // rather than re-queuing it.
        if (_Notice == null || i == 0)
        {
            NextNotice();
        }
	}

	public void NextNotice()
	{
		RemoveCurrent();
		ShowFirst();
	}

	private void RemoveCurrent()
	{
		if (_Notice != null)
		{
			_NoticeList.Remove(_Notice.GetNotice());
			_Notice.enabled = false;
			UnityEngine.Object.Destroy(_Notice.gameObject);
			_Notice = null;
		}
	}

	private void ShowFirst()
	{
		// Opens only when a GUI layer is current, or when no layer is current and the level is
		// Pro_Main.
		if (((GUISystem.getCurrentLayer() == null && MainProcedure.GetGameLevel() != null && MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main)) || GUISystem.getCurrentLayer() != null))
		{
			RemoveCurrent();
			if (_NoticeList.Count > 0)
			{
				GameObject ui = null;
				GUISystem.Open("GUINotice", delegate(GameObject objUI)
				{
					ui = objUI;
					if (ui == null)
					{
						return;
					}
					_Notice = ui.GetComponent<GUINotice>();
					// Shows list[0] as it stands when the callback runs.
					_Notice.Show(_NoticeList[0]);
				});
			}
		}
	}
}

#endregion			//!gd
