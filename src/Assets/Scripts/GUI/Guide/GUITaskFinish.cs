/*
 * Shows a finished task's name and reward through the GUIRewardBase display, moves the reward
 * block according to whether ShowReward placed any items, and destroys itself on OK or when given
 * no task.
 */
using UnityEngine;

public class GUITaskFinish : GUIRewardBase
{

    public UIButton _OK;
    public UILabel _TaskName;

    public void OpenTask(Task task)
    {
        if (task == null)
        {
            Destroy(gameObject);
            return;
        }
        _Reward = task.reward;
        _TaskName.text = task.GetName();
        _TaskName.gameObject.SetActive(true);
        ShowReward();
        // An _ItemIndex above zero after ShowReward means item entries are shown, so resources
        // drop to y -76; otherwise they sit at y 15.
        if (_ItemIndex > 0)
        {
            Vector3 pos = _RewardResources.localPosition;
            pos.y = -76;
            _RewardResources.localPosition = pos;
        }
        else
        {
            Vector3 pos = _RewardResources.localPosition;
            pos.y = 15;
            _RewardResources.localPosition = pos;
        }
    }

    // Use this for initialization
    void Start()
    {
        _OK.onClick = onOKAction;
    }

    void onOKAction(object arg)
    {
        Destroy(gameObject);
    }
}
