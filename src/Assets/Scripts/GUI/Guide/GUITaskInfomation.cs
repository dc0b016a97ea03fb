/*
 * Popup that shows a task's name, notice, description and reward. Submit appears only when the
 * task is finished, and GoOn only when the task allows it. Every button destroys the popup after
 * acting: Submit asks GameData.Task to submit the task id, and GoOn calls the task's own GoOn.
 */
using UnityEngine;

public class GUITaskInfomation : GUIRewardBase
{
    public UIButton Close;
    public UIButton Submit;
    public UIButton GoOn;

    public UILabel _TaskDesc;
    public UILabel _TaskNotice;
    public UILabel _TaskName;
    Task _Task;

    void Start()
    {
        Close.onClick = CloseAction;
        Submit.onClick = SubmitAction;
        GoOn.onClick = GoOnAction;
    }

    public void OpenTask(Task task)
    {
        _Task = task;
        // A null task destroys the popup before any label or reward is touched.
        if (_Task == null)
        {
            Destroy(gameObject);
            return;
        }
        _Reward = _Task.reward;
        _TaskNotice.text = task.GetNotice();
        _TaskName.text = task.GetName();
        _TaskDesc.text = task.GetDesc();


        if (task.IsTaskFinish())
            Submit.gameObject.SetActive(true);
        else
            Submit.gameObject.SetActive(false);


        if (task.EnableGoOn())
            GoOn.gameObject.SetActive(true);
        else
            GoOn.gameObject.SetActive(false);


        ShowReward();
        // Same placement rule as the finish popup, with offsets -84 when items are shown and 23
        // otherwise.
        if (_ItemIndex > 0)
        {
            Vector3 pos = _RewardResources.localPosition;
            pos.y = -84;
            _RewardResources.localPosition = pos;
        }
        else
        {
            Vector3 pos = _RewardResources.localPosition;
            pos.y = 23;
            _RewardResources.localPosition = pos;
        }
    }

    void CloseAction(object arg)
    {
        Destroy(gameObject);
    }

    void SubmitAction(object arg)
    {
        if (_Task != null)
        {
            GameData.Task.RequestSubmitTask(_Task.id);
        }
        Destroy(gameObject);
    }

    void GoOnAction(object arg)
    {
        if (_Task != null)
        {
            _Task.GoOn();
        }
        Destroy(gameObject);
    }
}
