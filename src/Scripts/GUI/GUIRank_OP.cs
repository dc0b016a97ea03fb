/*
 * Popup of actions on the ranked player held in GameData.Rank.opInfo, whose name it shows. Each
 * button's index picks one action in ActionOP: that user's tactic, hero list, sign, a friend
 * request, or a mail addressed to their name. The popup destroys itself after any action or on
 * close.
 */
using UnityEngine;

public class GUIRank_OP : MonoBehaviour
{
    public UIButton[] m_RankOPs;
    public UILabel m_RankOPName;
    public UIButton m_RankOPClose;

    void Awake()
    {
        for (int i = 0; i < m_RankOPs.Length; i++)
        {
            m_RankOPs[i].onClick = ActionOP;
            // The index is the click argument, so button order must match the cases in ActionOP;
            // an index above 4 does nothing but still closes the popup.
            m_RankOPs[i].onClickArg = i;
        }
        m_RankOPClose.onClick = CloseOP;
        m_RankOPName.text = GameData.Rank.opInfo.GetName();
    }

    void CloseOP(object arg)
    {
        Destroy(gameObject);
    }
    void ActionOP(object arg)
    {
        RankInfo target = GameData.Rank.opInfo;
        int action = (int)arg;
        switch (action)
        {
            case 0:
                GameData.Tactic.RequestOtherTactic(target.GetUserID());
                break;
            case 1:
                GameData.Unit.RequestViewHeroList(target.GetUserID(),target.GetName());
                break;
            case 2:
                GameData.PersonalInfo.RequestSign(target.GetUserID());
                break;
            case 3:
                GameData.Friend.RequestAdd(target.GetUserID());
                break;
            case 4:
                GDMail.OpenWriteMail(target.GetName());
                break;
        }
        CloseOP(0);
    }
}
