/*
 * Forwards the received event to GameData.Notification.ResNotification and always returns true.
 */
using System;

public class ActionNotificationRes : Action
{
    public override bool execute(Session session, NetEvent evt)
    {
        GameData.Notification.ResNotification(evt);
        return true;
    }
}
