/*
 * Popup offering actions on one league member taken from GameData.League.opInfo. Each button's
 * index picks a branch in Action, and most branches close the popup by destroying its whole
 * object.
 */
using System.Collections;
using UnityEngine;

public class GUILeague_OP : MonoBehaviour {
    public UIButton m_Close;
    public UIButton[] m_OPs;
    public UILabel m_MemberName;

    LeagueMemberInfo _Info;

    void Awake() {
        m_Close.onClick = Close;
        for (int i = 0; i < m_OPs.Length; i++) {
            m_OPs[i].onClick = Action;
            m_OPs[i].onClickArg = i;
        }
        // A null opInfo leaves _Info unset and the active state unchanged.
        SetInfo(GameData.League.opInfo);
    }

    //0：添加好友、1：发送邮件、2：查看资料、3：招募加盟、4：踢出联盟
    void Action(object arg) {
        switch ((int)arg) {
            case 0:
                GameData.Friend.RequestAdd(_Info.uid);
                Close(0);
                break;
            case 1:
                GDMail.OpenWriteMail(_Info.name);
                Close(0);
                break;
            case 2:
                GameData.Friend.RequestSearchPlayer(_Info.name, 4);
                Close(0);
                break;
            case 3:
                // A job below 10 shows message 2124 and keeps the popup open.
                if (_Info.job < 10) {
                    GameData.Message.OpenMessage(2124);
                    return;
                }
                GUISystem.Open("GUILeagueSetRole");
                Close(0);
                break;
            case 4:
                // Kicking waits for confirmation; cancelling does nothing and leaves the popup
                // open.
                GameData.Message.OpenMessage(2121, new ArrayList() { _Info.name }, ConfirmKick, CancelKick);
                break;
        }
    }

    public void ConfirmKick() {
        GameData.League.Manager.RequestKick(_Info.uid);
        Close(0);
    }

    public void CancelKick() { 
    }

    public void SetInfo(LeagueMemberInfo info) {
        if (info == null) {
            return;
        }
        gameObject.SetActive(true);
        _Info = info;
        m_MemberName.text = info.name;
    }

    public void Close(object arg) {
        // Destroys the popup itself, so opening it again needs a new instance.
        Object.Destroy(gameObject);
    }
}
