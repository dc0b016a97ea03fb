/*
 * Implements a named publish-subscribe hub. Handlers are registered under an event string, and
 * PushEvent calls every handler for that string synchronously with an optional argument list.
 * EventSystem maps each string to an EventObject holding a multicast delegate and creates that
 * object on first registration.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventObject
{
	public event EventDelegate evt;

	public void NotifyEvent(EventDelegate del)
	{
		this.evt += del;
	}

	public void RemoveEvent(EventDelegate del)
	{
		this.evt -= del;
	}

	/// <summary>
	/// Handlers run in registration order inside one try. If one throws, the exception is logged
	/// and the remaining handlers for that push are skipped.
	/// </summary>
	public void DoEvent(string evtStr, ArrayList agrs)
	{
		if (this.evt != null)
		{
			try
			{
				this.evt(evtStr, agrs);
			}
			catch (Exception ex)
			{
				string text = string.Concat(new string[]
				{
					"Do Event [",
					evtStr,
					"]!\n ",
					ex.Message,
					"\n",
					ex.StackTrace
				});
				Logger.LogError(text);
			}
		}
	}
}

public class EventSystem
{
	private Hashtable mEventHash = new Hashtable();

	private static EventSystem singleton = null;

	public static EventSystem getSingleton()
	{
		if (EventSystem.singleton == null)
		{
			EventSystem.singleton = new EventSystem();
			EventSystem.singleton.initialize();
		}
		return EventSystem.singleton;
	}

	public bool initialize()
	{
		return true;
	}

	/// <summary>
	/// Registering the same delegate twice makes it run twice per push.
	/// </summary>
	public static void NotifyEvent(string evtStr, EventDelegate del)
	{
		EventObject eventObject = EventSystem.getSingleton()._getEvent(evtStr);
		if (eventObject == null)
		{
			eventObject = EventSystem.getSingleton()._addEvent(evtStr);
		}
		eventObject.NotifyEvent(del);
	}

	public static void RemoveEvent(string evtStr, EventDelegate del)
	{
		EventObject eventObject = EventSystem.getSingleton()._getEvent(evtStr);
		if (eventObject != null)
		{
			eventObject.RemoveEvent(del);
		}
	}

	/// <summary>
	/// Drops the name and all its handlers at once. A later NotifyEvent starts a fresh, empty
	/// entry.
	/// </summary>
	public static void RemoveEvent(string evtStr)
	{
		EventObject eventObject = EventSystem.getSingleton()._getEvent(evtStr);
		if (eventObject != null)
		{
			EventSystem.getSingleton().mEventHash.Remove(evtStr);
		}
	}

	public static void PushEvent(string evtStr)
	{
		// Handlers receive null as their argument list.
		EventSystem.getSingleton()._doEvent(evtStr, null);
	}

	public static void PushEvent(string evtStr, ArrayList agrs)
	{
		EventSystem.getSingleton()._doEvent(evtStr, agrs);
	}

	private EventObject _addEvent(string evtStr)
	{
		EventObject eventObject = new EventObject();
		this.mEventHash.Add(evtStr, eventObject);
		return eventObject;
	}

	private EventObject _getEvent(string evtStr)
	{
		if (this.mEventHash.Contains(evtStr))
		{
			return (EventObject)this.mEventHash[evtStr];
		}
		return null;
	}

	/// <summary>
	/// Pushing a name that nobody registered does nothing.
	/// </summary>
	private void _doEvent(string evtStr, ArrayList agrs)
	{
		if (this.mEventHash.Contains(evtStr))
		{
			EventObject eventObject = (EventObject)this.mEventHash[evtStr];
			eventObject.DoEvent(evtStr, agrs);
		}
	}
}
