/*
 * Provides a base class for quest types plus a static registry of every quest. GenTaskHash builds
 * one instance per Mission row by creating the class named "Task_" plus its tid, and files every
 * id as undone. ChangeState then moves ids between the undone, accepted and finished lists and
 * calls the subclass hooks; it is ignored until the registry is built. DumpTask copies server
 * progress into a task's flags and eight data bytes, which subclasses decode with isset and the
 * get accessors. The remaining helpers open guide overlays and the finish and information windows.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class Task
{
    public UnityEngine.GameObject CurrentGuide = null;

    public const int MAX_DATA_SIZE = 8;

    public const int FLAG_SUBMITABLE = (1 << 0);

    /// <summary>
    /// Used as distinct values in ChangeState's switch, not combined as bits.
    /// </summary>
    public const byte STATE_UNDONE = 1;
    public const byte STATE_ACCEPT = 2;
    public const byte STATE_FINISH = 4;

    // Data In
    public int id;
    public DBCRecord info;
    public byte state;
    public byte flags;
    /// <summary>
    /// Eight progress bytes filled by DumpTask and decoded by getBool, getByte, getShort and
    /// getInt.
    /// </summary>
    public byte[] data = new byte[MAX_DATA_SIZE];


    public int needLevel;
    public int needTask;
    public string name;
    public string desc;
    public string notice;
    /// <summary>
    /// Four reward rows of up to five numbers, filled by RefreshReward with -1 for unused entries.
    /// </summary>
    public int[,] reward = new int[4, 5];

    protected abstract void BeginTask();
    protected abstract void onChangeState();
    protected abstract void onRefreshTask();
    protected abstract void onTickTask();
    protected abstract void EndTask();
    public abstract bool IsTaskFinish();

    public virtual string GetDesc()
    {
        return desc;
    }

    public virtual string GetNotice()
    {
        return notice;
    }

    public virtual bool EnableGoOn()
    {
        return true;
    }

    public virtual void GoOn()
    {
    }

    #region Global Methods

    private static DBCItem _TaskDBC = null;
    private static Hashtable _TaskHash = new Hashtable();
    private static List<int> _UnDoneList = new List<int>();
    private static List<int> _AcceptList = new List<int>();
    private static List<int> _FinishList = new List<int>();
    private static bool _IsGenTaskHash = false;
    private static UnityEngine.GameObject finishUI = null;
    private static UnityEngine.GameObject infoUI = null;

    public static bool IsGenTaskHash()
    {
        return _IsGenTaskHash;
    }

    public static void GenTaskHash()
    {
        if (_TaskDBC == null)
            _TaskDBC = DBCManager.getDBC("Mission");

        // Cleared while rebuilding so ChangeState ignores calls until the new registry is
        // complete.
        _IsGenTaskHash = false;

        _TaskHash.Clear();

        _UnDoneList.Clear();
        _AcceptList.Clear();
        _FinishList.Clear();

        for (int i = 0; i < _TaskDBC.getRecordCount(); ++i)
        {
            DBCRecord record = _TaskDBC.getRecord(i);
            if (record == null)
                continue;

			int id = record.get("tid").intVal();

            // A row whose class cannot be found or created, or whose tid is already registered,
            // throws here. It is logged and skipped so the other rows still load.
            try
            {
                // Generate Mission's Struct
				string value = "Task_" + id;
                Type type = Type.GetType(value);
                Task t = (Task)Activator.CreateInstance(type);

                t.id = record.get("tid").intVal();
                t.needLevel = record.get("need_level").intVal();
                t.needTask = record.get("need_mission").intVal();
                t.name = Dic.get("Mission_Name_" + t.id.ToString());
                t.desc = Dic.get("Mission_Desc_" + t.id.ToString());
                t.notice = Dic.get("Mission_Notice_" + t.id.ToString());
                t.info = record;
                // Every task starts undone; accepted and finished states arrive later through
                // ChangeState.
                t.state = STATE_UNDONE;

                _TaskHash.Add(t.id, t);
                _UnDoneList.Add(t.id);
            }
            catch (Exception ex)
            {
				string str = "Gen Task error [" + id + "]!\n " + ex.Message + "\n" + ex.StackTrace;
				Logger.LogError(str);
            }
        }

        _IsGenTaskHash = true;
    }

    public static Task GetTask(int id)
    {
        if (_TaskHash.Contains(id))
            return (Task)_TaskHash[id];
        return null;
    }

    /// <summary>
    /// Reads a 32-bit task id, 8 flag bits and eight data bytes, then lets the task refresh. An
    /// unknown id leaves t null, and the exception path returns -1.
    /// </summary>
    public static int DumpTask(NetEvent evt)
    {
        try
        {
            Task t = GetTask(evt.getInt(32));
            t.flags = (byte)evt.getInt(8);
            for (int i = 0; i < MAX_DATA_SIZE; ++i)
                t.data[i] = (byte)evt.getInt(8);

            t.onRefreshTask();
			Logger.LogInfo("Task info : id[" + t.id + "] flag[" + t.flags + "] data["
				+ t.data[0] + " " + t.data[1] + " " + t.data[2] + " " + t.data[3] + "]");

            return t.id;
        }
        catch (Exception ex)
        {
			string str = "Dump Task error !\n " + ex.Message + "\n" + ex.StackTrace;
			Logger.LogError(str);
            return -1;
        }
    }

    public static void ChangeState(int id, byte state)
    {
        if (!IsGenTaskHash())
            return;

        Task task = GetTask(id);
        if (task == null)
            return;

        // Removes the id from the list for its old state. Finished ids stay in the finished list.
        switch (task.state)
        {
            case STATE_ACCEPT:
                _AcceptList.Remove(id);                
                break;
            case STATE_UNDONE:
                _UnDoneList.Remove(id);
                break;
        }

        // Only ACCEPT and FINISH add the id to a list.
        switch (state)
        {
            case STATE_ACCEPT:
                _AcceptList.Add(id);
                task.BeginTask();
                task.RefreshReward();
                break;
            case STATE_FINISH:
                _FinishList.Add(id);
                // The finish hooks run only if the task was previously accepted. This works
                // because task.state still holds the old state here and is updated after the
                // switch.
                if (task.state == STATE_ACCEPT)
                {
                    task.EndTask();

                    task.FininshTask();

                    AcceptTasks();
                }
                break;
        }

        task.state = state;
    }

    /// <summary>
    /// Hooks called here and in TickAcceptTask must not change task state. ChangeState edits
    /// _AcceptList, and modifying a List during foreach throws.
    /// </summary>
    public static void ChangeAcceptTaskState()
    {
        foreach (int id in _AcceptList)
        {
            Task t = GetTask(id);
            t.onChangeState();
        }
    }
    public static void TickAcceptTask()
    {
        foreach (int id in _AcceptList)
        {
            Task t = GetTask(id);
            t.onTickTask();
        }
    }

    /// <summary>
    /// Requests acceptance of each undone task whose level and prerequisite are met.
    /// </summary>
    public static void AcceptTasks()
    {
        foreach (int id in _UnDoneList)
        {
            Task t = GetTask(id);
            if (t.CanAccept())
                GameData.Task.RequestAcceptTask(id);
        }
    }

    public static int GetAcceptSize()
    {
        return _AcceptList.Count;
    }

    /// <summary>
    /// Indexes the accepted list in acceptance order; indexes past the end return null.
    /// </summary>
    public static Task GetAcceptTask(int index)
    {
        if (index >= GetAcceptSize())
            return null;
        return GetTask(_AcceptList[index]);
    }

    #endregion


    /// <summary>
    /// For example, isset(0) tests FLAG_SUBMITABLE.
    /// </summary>
    public bool isset(int idx)
    {
        return ((flags & (1 << idx)) != 0);
    }

    /// <summary>
    /// Reads bit idx across the data bytes: byte idx &gt;&gt; 3, bit idx &amp; 7. For example, idx
    /// 10 reads bit 2 of data[1], so idx runs 0 to 63.
    /// </summary>
    public bool getBool(int idx)
    {
        return ((data[idx >> 3] & (1 << (idx & 7))) != 0);
    }

    public int getByte(int idx)
    {
        return (data[idx] & 255);
    }

    /// <summary>
    /// Little-endian 16-bit value at bytes 2·idx and 2·idx+1, so idx runs 0 to 3 and the result is
    /// never negative.
    /// </summary>
    public int getShort(int idx)
    {
        int a = idx << 1;
        int rs = ((data[a]) & 255)
            | (((data[a + 1]) & 255) << 8);
        return rs;
    }

    /// <summary>
    /// Little-endian 32-bit value at bytes 4·idx to 4·idx+3, so idx is 0 or 1. For example, bytes
    /// 1, 2, 0, 0 give 513.
    /// </summary>
    public int getInt(int idx)
    {
        int a = idx << 2;
        int rs = ((data[a]) & 255)
            | (((data[a + 1]) & 255) << 8)
            | (((data[a + 2]) & 255) << 16)
            | (((data[a + 3]) & 255) << 24);
        return rs;
    }

    /// <summary>
    /// A negative needTask means no prerequisite. Otherwise the prerequisite task must exist and be
    /// finished.
    /// </summary>
    private bool CanAccept()
    {
        // Level is enough
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_level) >= needLevel)
        {
            // not need other task first
            if (needTask < 0)
                return true;

            // find another task
            Task t = GetTask(needTask);
            if (t != null && t.state == STATE_FINISH)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A task without a table record counts as hidden.
    /// </summary>
    public bool Hide()
    {
        if (info == null)
            return true;
        return info.get("hide").intVal() == 1;
    }

    public void CheckSubmit()
    {
        if (IsTaskFinish())
            GameData.Task.RequestSubmitTask(id);
    }

    public string GetName()
    {
        return name;
    }

    #region Guide Methods

    /// <summary>
    /// Calls fun with null when the target is null. Otherwise the guide is parented beside the
    /// target so localPosition shares its space, rotated rotation × 90 degrees about Z, offset by
    /// offsetX and offsetY, moved -800 on local z and scaled 1.25.
    /// </summary>
    public static void GenGuide(UnityEngine.GameObject obj, float rotation, float offsetX, float offsetY, GUISystem.GeneratedObj fun)
    {
        if (obj == null)
        {
            fun(null);
            return;
        }

        UnityEngine.GameObject guide = null;
        GUISystem.Open("GUIGuide", (objUI) =>
            {
                guide = objUI;

                if (guide != null)
                {
                    guide.transform.parent = obj.transform.parent;
                    guide.transform.eulerAngles = new UnityEngine.Vector3(0f, 0f, rotation * 90f);
                    guide.transform.localPosition = obj.transform.localPosition + new UnityEngine.Vector3(offsetX, offsetY, 0f - 800f);
                    guide.transform.localScale = new UnityEngine.Vector3(1.25f, 1.25f, 1f);
                }

                fun(guide);
            });
    }

    /// <summary>
    /// Like GenGuide, but places the guide at the given local position and writes the text into its
    /// Panel/Label child.
    /// </summary>
    public static void GenTextGuide(UnityEngine.GameObject obj, string text, UnityEngine.Vector3 v, GUISystem.GeneratedObj fun)
    {
        if (obj == null)
        {
            fun(null);
            return;
        }

        UnityEngine.GameObject guide = null;
        GUISystem.Open("GUITextGuide", (objUI) =>
            {
                guide = objUI;

                if (guide != null)
                {
                    guide.transform.parent = obj.transform.parent;
                    guide.transform.localScale = UnityEngine.Vector3.one;
                    guide.transform.localPosition = v;
                    // Turns the two-character sequence backslash-n from data into real line
                    // breaks.
                    text = text.Replace(@"\n", "\n");
                    guide.transform.Find("Panel/Label").GetComponent<UILabel>().text = text;
                }

                fun(guide);
            });
    }

    /// <summary>
    /// Keeps one active guide icon per task. Showing a new one hides the previous one first, and
    /// showing the current one again does nothing.
    /// </summary>
    public void ShowGuideIcon(UnityEngine.GameObject obj)
    {
        if (obj == null)
            return;

        if (CurrentGuide == obj)
            return;

        if (CurrentGuide != null)
            HideGuideIcon(CurrentGuide);

        CurrentGuide = obj;
        obj.SetActive(true);
    }

    public void HideGuideIcon(UnityEngine.GameObject obj)
    {
        if (obj == null)
            return;

        // Clears CurrentGuide even if obj was not the current guide.
        CurrentGuide = null;
        obj.SetActive(false);
    }

    #endregion

    public void RefreshReward()
    {
        if (info == null)
            return;

        for (int i = 0; i < 4; ++i)
        {
            string value = info.get("bonus" + i).strVal();
            // For example, "1:2,3" splits into 1, 2, 3, filling reward[i,0..2] and leaving
            // reward[i,3] and reward[i,4] at -1. Entries past the fifth are ignored.
            string[] vs = value.Split(new char[] { ':', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < 5; ++j)
            {
                if (j >= vs.Length)
                {
                    reward[i, j] = -1;
                    continue;
                }

                reward[i, j] = int.Parse(vs[j]);
            }
        }
    }

    /// <summary>
    /// finishUI is static, so only one finish window exists across all tasks. An open one is
    /// destroyed before the new one opens.
    /// </summary>
    public void FininshTask()
    {
        if (finishUI != null)
        {
            UnityEngine.Object.Destroy(finishUI);
            finishUI = null;
        }

        GUISystem.Open("GUITaskFinish", (objUI) =>
        {
            finishUI = objUI;
            if (finishUI != null)
            {
                GUITaskFinish gui = finishUI.GetComponent<GUITaskFinish>();
                gui.OpenTask(this);
            }
        });
    }

    /// <summary>
    /// Follows the same single-window rule as FininshTask, using the shared infoUI.
    /// </summary>
    public void OpenInfomation()
    {
        if (infoUI != null)
        {
            UnityEngine.Object.Destroy(infoUI);
            infoUI = null;
        }

        GUISystem.Open("GUITaskInfoMation", (objUI) =>
            {
                infoUI = objUI;
                if (infoUI != null)
                {
                    GUITaskInfomation info = infoUI.GetComponent<GUITaskInfomation>();
                    info.OpenTask(this);
                }
            });
    }
}
