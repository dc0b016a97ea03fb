/*
 * Keeps a collapsible list of accepted tasks, one per NoticeActions entry, refreshed whenever the
 * object is enabled and on GUI_TASK_REFRESH; clicking an entry opens that task's information.
 * onTweenAction toggles the panel by playing its position and alpha tweens and swapping the icon,
 * while Hide and Show call it only when _IsNoticeShow differs from the wanted state.
 */
using UnityEngine;
using System.Collections;

public class GUITaskNotice : MonoBehaviour
{

    /// <summary>
    /// Parallel by index with NoticeActions and NoticeDescs, so all three must be at least as long
    /// as NoticeActions.
    /// </summary>
    public Task[] NoticeTasks = new Task[3];
    public UIButton[] NoticeActions;
    public UILabel[] NoticeDescs;
    public UISprite NoticeIcon;

    private bool _IsNoticeShow = false;

    public UIButton TweenAction;
    public TweenPosition PanelTween;
    public TweenAlpha PanelTween2;

    // Use this for initialization
    void Start()
    {
        // The panel counts as shown at start, so the first toggle plays the tweens forward.
        _IsNoticeShow = true;
        TweenAction.onClick = onTweenAction;
        for (int i = 0; i < NoticeActions.Length; i++)
        {
            NoticeActions[i].onClick = NoticeTask;
            NoticeActions[i].onClickArg = i;
        }
        EventSystem.NotifyEvent("GUI_TASK_REFRESH", OnEvent);
    }

    void OnEnable()
    {
        RefreshTasks();
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_TASK_REFRESH", OnEvent);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEvent(string strEvt, ArrayList args)
    {
        switch (strEvt)
        {
            case "GUI_TASK_REFRESH":
                RefreshTasks();
                break;
        }
    }

    void RefreshTasks()
    {
        int index = 0;
        // i advances only when a slot is filled or cleared, while index walks the accepted tasks
        // and skips hidden ones. If task 0 is hidden and task 1 is visible, slot 0 gets task 1.
        // Once GetAcceptTask returns null, each remaining slot is deactivated and emptied.
        for (int i = 0; i < NoticeActions.Length; )
        {
            Task task = Task.GetAcceptTask(index++);
            if (task != null)
            {
                if (!task.Hide())
                {
                    NoticeDescs[i].text = task.GetNotice();
                    NoticeActions[i].gameObject.SetActive(true);
                    NoticeTasks[i] = task;
                    i++;
                }
            }
            else
            {
                NoticeActions[i].gameObject.SetActive(false);
                NoticeTasks[i] = null;
                i++;
            }
        }
    }

    void NoticeTask(object arg)
    {
        // arg is the slot index assigned in Start.
        Task task = NoticeTasks[(int)arg];
        if (task != null)
        {
            task.OpenInfomation();
        }
    }

    void onTweenAction(object arg)
    {
        // The tweens play forward while the panel is shown and in reverse while it is hidden, then
        // the flag flips.
        PanelTween.Play(_IsNoticeShow);
        PanelTween2.Play(_IsNoticeShow);
        if (_IsNoticeShow)
        {
            NoticeIcon.spriteName = "UI_CTRL_renwu_tanchu";
            _IsNoticeShow = false;
        }
        else
        {
            NoticeIcon.spriteName = "UI_CTRL_renwu_shouhui";
            PanelTween.Play(_IsNoticeShow);
            PanelTween2.Play(_IsNoticeShow);
            _IsNoticeShow = true;
        }
    }

    public void Hide()
    {
        if (_IsNoticeShow)
        {
            onTweenAction(null);
        }
    }

    public void Show()
    {
        if (!_IsNoticeShow)
        {
            onTweenAction(null);
        }
    }

    public bool GetIsShow()
    {
        return _IsNoticeShow;
    }
}
