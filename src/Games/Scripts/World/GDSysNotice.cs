/*
 * Queues system notices, each holding a type, an icon and an argument list, and fires
 * GUI_SYSNOTICE_REFRESH after every push so the notice display can reread noticeList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysNoticeInfo
{
    public enum TYPE
    {
        NewSystem,
        Shortcut,
        Message,
    }

    public TYPE type;
    public string icon;
    public ArrayList args = new ArrayList();
}

public class GDSysNotice : GDBase
{
    public List<SysNoticeInfo> noticeList = new List<SysNoticeInfo>();

    public override void Initialize()
    {
        noticeList.Clear();
    }

    public void Push(SysNoticeInfo.TYPE type, string icon, ArrayList args)
    {
        SysNoticeInfo info = new SysNoticeInfo();
        info.type = type;
        info.icon = icon;
        // The caller's list reference is stored, replacing the empty list made by the field
        // initializer.
        info.args = args;

        noticeList.Add(info);

        EventSystem.PushEvent("GUI_SYSNOTICE_REFRESH");
    }
}
