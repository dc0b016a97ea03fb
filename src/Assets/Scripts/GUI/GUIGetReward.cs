/*
 * Shows a reward popup from a reward table, or from one read out of a network event, and destroys
 * itself when OK is pressed. The display itself comes from ShowReward in the base class; this
 * class sets the table, plays a sound and places the resources block.
 */
using UnityEngine;

public class GUIGetReward : GUIRewardBase
{
    public AudioClip m_AudioGet;

    public UIButton _OK;

    void Start()
    {
        _OK.onClick = onOKAction;
    }

    void onOKAction(object arg)
    {
        Destroy(gameObject);
    }

    public void OpenReward(int[,] reward)
    {
        NGUITools.PlaySound(m_AudioGet, GameData.Config.getUIVolume());
        _Reward = reward;
        ShowReward();

        // The resources block drops to y = -76 when _ItemIndex is above zero, and otherwise sits
        // at y = 15.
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

    public void OpenReward(NetEvent evt)
    {
        // Builds four rows of five: column 0 is the reward type and the other columns hold values
        // for that type. Rows at or past the count read here get type -1, so a count of 2 marks
        // rows 2 and 3 empty.
        int[,] reward = new int[4, 5];
        int count = evt.getInt(4);
        for (int i = 0; i < 4; ++i)
        {
            if (i >= count)
            {
                reward[i, 0] = -1;
            }
            else
            {
                reward[i, 0] = evt.getInt(3);
                switch (reward[i, 0])
                {
                    case 0:
                        reward[i, 1] = evt.getInt(5);
                        reward[i, 2] = evt.getInt(32);
                        break;
                    case 1:
                        reward[i, 1] = evt.getInt(20);
                        reward[i, 2] = evt.getInt(10);
                        // The result is dropped, but the value is still read at this point in the
                        // order.
                        evt.getInt(7);
                        break;
                    case 2:
                        reward[i, 1] = evt.getInt(11);
                        reward[i, 2] = evt.getInt(3);
                        reward[i, 3] = evt.getInt(7);
                        reward[i, 4] = evt.getInt(10);
                        evt.getInt(6);
                        break;
                    case 3:
                        reward[i, 1] = evt.getInt(14);
                        reward[i, 2] = evt.getInt(10);
                        evt.getInt(13);
                        break;
                }
            }
        }
        OpenReward(reward);
    }
}
