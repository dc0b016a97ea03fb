/*
 * Accumulates server-sent notification entries into one string of
 * "tittle=…&message=…&time=…&space=…" records joined by "#", and hands it all to
 * Device.PushNotification. notice_info is never cleared here, so entries from earlier responses
 * stay included.
 */
using System.Net.Sockets;
using UnityEngine;
using KXSGCodec;
using System.Security.Cryptography;

#region gd

public class GDNotification : GDBase
{
	private string notice_info = string.Empty;

	public GDNotification()
	{ }

	public override void Initialize()
	{ }

	private void AddNotification(string tittle, string msg, long time, long space)
	{
		// For example, title "A", message "B", time 60 and space 0 give
		// "tittle=A&message=B&time=60&space=0".
		string oneInfo = "tittle=" + tittle + "&message=" + msg + "&time=" + time + "&space=" + space;

		if (notice_info == string.Empty) {
			notice_info = oneInfo;
			return;
		}

		notice_info += "#" + oneInfo;
	}

	public void ResNotification(NetEvent evt)
	{
		int num = evt.getInt(32);
		for (int i = 0; i < num; i ++) {
			string tittle = evt.getString();
			string msg = evt.getString();
			long time = evt.getLong();
			long space = evt.getLong();
			AddNotification(tittle, msg, time, space);
		}

		PushNotification(true);
	}

	public void PushNotification(bool toggle)
	{
		Device.PushNotification(toggle, notice_info);
	}
}
#endregion //!gd
