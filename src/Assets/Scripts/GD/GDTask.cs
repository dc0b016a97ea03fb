/*
 * Sends mission requests to the server as bit-packed CW_MISSION events (an 8-bit opcode, then
 * fields) and feeds the replies into the Task store. Every reply handler ends by pushing
 * GUI_TASK_REFRESH, which reaches OnEvent; there, if Task.IsGenTaskHash() is true,
 * Task.AcceptTasks runs. RequestAcceptTask sends nothing until ResUpdateTask has run at least
 * once, because only that handler sets CanAcceptTask. onTick forwards to Task.TickAcceptTask.
 */
using System.Collections;

/// <summary>
/// 每日/每天 任务GD
/// </summary>
public class GDTask : GDBase
{
    public GDTask()
    {
        // Registering here means each reply handler's GUI_TASK_REFRESH push also triggers the
        // automatic accept check in OnEvent.
        EventSystem.NotifyEvent("GUI_TASK_REFRESH", new EventDelegate(OnEvent));
    }

    public override void Initialize()
    {
    }

    void OnEvent(string strEvt, ArrayList args)
    {
        switch (strEvt)
        {
            case "GUI_TASK_REFRESH":
                if (Task.IsGenTaskHash()) {
                    Task.AcceptTasks();
                }
                break;
        }
    }

    #region Net

    public const int
            MAX_MISSION_NUM = 320;      //服务器最多只支持5*64个任务（位宏的机制）

    public const int
        DIRTY_ACCEPT            = 0     // 任务数据变化（接取，删除等）
        , DIRTY_DONE            = 1     // 任务完成标志变化
        , DIRTY_MISSION_LIST    = 2     // 全部任务列表发送
        , DIRTY_MARKS_NUM       = 3     // 任务标志发送
        ;

    /// <summary>
    /// CW_MISSION 操作码
    /// </summary>
    public const int
        OP_UPDATE       = 16,            // 任务数据刷新
        OP_ACCEPT       = 17,            // 接取任务
        OP_SUBMIT       = 18             // 提交任务
    ;

    /// <summary>
    /// 向服务器请求更新任务状态
    /// 
    ///  CW_MISIION
    /// </summary>
    /// <param name="isAll"> 是否全数据刷新(有新增)</param>
    public void RequestUpdateTask(bool isAll)
    {
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(GDTask.OP_UPDATE, 8);
        evt.putInt((isAll ? 1 : 0), 1);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// False until the first update reply. ResUpdateTask is the only place that sets it, and
    /// nothing clears it.
    /// </summary>
    bool CanAcceptTask;
    /// <summary>
    /// 接取任务
    /// </summary>
    /// <param name="id"></param>
    public void RequestAcceptTask(int id)
    {
        if (!CanAcceptTask)return;
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(GDTask.OP_ACCEPT, 8);
        evt.putInt(id, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
        Logger.LogInfo("Request Accept Task ["+id+"]");
    }

    /// <summary>
    /// 提交任务
    /// </summary>
    /// <param name="id"></param>
    public void RequestSubmitTask(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_MISSION);
        evt.putInt(GDTask.OP_SUBMIT, 8);
        evt.putInt(id, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// 响应任务数据刷新回包
    /// </summary>
    /// <param name="evt"></param>
    public void ResUpdateTask(NetEvent evt)
    {
        // Replies are read bit by bit in a fixed order, so each read must match the sender's
        // layout. If this leading flag is 0, all three sections are skipped, but acceptance is
        // still enabled and the refresh still fires.
        if (evt.getInt(1) == 1)
        {
            if (evt.getInt(1) == 1)
            {
                // First section: 320 one-bit flags, where flag i belongs to mission id i. For
                // example, if only bit 5 is set, this calls Task.ChangeState(5, 2). The second
                // section has the same shape and sets state 4.
                for (int i = 0; i < GDTask.MAX_MISSION_NUM; i++)
                {
                    if (evt.getInt(1) == 1) {
                        Task.ChangeState(i, 2);
                    }
                }
            }

            if (evt.getInt(1) == 1)
            {
                for (int i = 0; i < GDTask.MAX_MISSION_NUM; i++)
                {
                    if (evt.getInt(1) == 1)
                    {
                        Task.ChangeState(i, 4);
                    }
                }
            }

            if (evt.getInt(1) == 1)
            {
                // Third section: an 8-bit count (0 to 255), then a 1-bit flag for each entry. Only
                // flagged entries carry a task body, which Task.DumpTask reads from evt.
                int num = evt.getInt(8);
                for (int i = 0; i < num; i++)
                {
                    if (evt.getInt(1) == 1) {
                        Task.DumpTask(evt);
                    }
                }
            }
        }
        CanAcceptTask = true;
        EventSystem.PushEvent("GUI_TASK_REFRESH");
    }

    /// <summary>
    /// 任务接取响应
    /// </summary>
    /// <param name="evt"></param>
    public void ResAcceptTask(NetEvent evt)
    {
        // 成功
        if (evt.getInt(1) == 1)
        {
            // DumpTask consumes the task body and returns its id, which then gets state 2.
            int id = Task.DumpTask(evt);
            Task.ChangeState(id, 2);
        }
        else
        {
            // On failure, a 10-bit message id follows and is shown to the player.
            int msgid = evt.getInt(10);
            GameData.Message.OpenMessage(msgid);
            Logger.LogInfo("Accept Task Fail [" + msgid + "]");
        }

        EventSystem.PushEvent("GUI_TASK_REFRESH");
    }

    /// <summary>
    /// 任务提交响应
    /// </summary>
    /// <param name="evt"></param>
    public void ResSubmitTask(NetEvent evt)
    {
        // 成功
        if (evt.getInt(1) == 1)
        {
            int id = evt.getInt(32);
            Task.ChangeState(id, 4);
            Logger.LogInfo("Task Submit finish : id["+id+"]");
        }
        else
        {
            int msgid = evt.getInt(10);
            GameData.Message.OpenMessage(msgid);
            Logger.LogInfo("Submit Task Fail [" + msgid + "]");
        }

        EventSystem.PushEvent("GUI_TASK_REFRESH");
    }

    public void onTick()
    {
        Task.TickAcceptTask();
    }

    #endregion
}
