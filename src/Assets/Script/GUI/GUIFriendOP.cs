/*
 * Drives a popup of actions on another player. OPOpen fills the shared player card, then shows a
 * caption and a set of buttons chosen by an integer mode. Each button handler then sends a request
 * through GameData for that player, or opens another UI for them. Most handlers then close the
 * popup, which clears the friend data's support hero and destroys this object. Awake must run
 * before OPOpen. SetReportID only counts when called after OPOpen, because OPOpen resets the
 * report id.
 */
using System.Security.Cryptography;
using UnityEngine;

public class GUIFriendOP : MonoBehaviour
{

    public Transform m_OPFriend;
    public UILabel m_OPCaption;
    public UIButton m_OPAddFriend;
    public UIButton m_OPDeleteFriend;
    public UIButton m_OPAddBlack;
    public UIButton m_OPDeleteBlack;
    public UIButton m_OPMail;
    public UIButton m_OPSuppress;
    public UIButton m_OPClose;

    public UIButton m_OPAcceptFriend;
    public UIButton m_OPRejectFriend;

    public UIButton m_OPToWanted;
    public UIButton m_OPPresent;

    public UIButton m_WatchTactics;
    public UIButton m_WatchHeros;
    public UIButton m_WatchInfo;

    /// <summary>
    /// Player card bound to m_OPFriend. It is created in Awake and refilled by OPOpen, and its info
    /// supplies the uid, name or id that each handler sends.
    /// </summary>
    private GUIFriend._FriendInfo _OPInfo;
    /// <summary>
    /// Battle type that OPSuppress passes to EnterBattle: BattleType_Assist in mode 6 and
    /// BattleType_Direct in the other listed modes. An unlisted mode leaves the previous value in
    /// place.
    /// </summary>
    private int _BattleType;
    /// <summary>
    /// Report id passed to EnterBattle. OPOpen sets it to -1, so it stays -1 unless SetReportID is
    /// called afterwards.
    /// </summary>
    private long _IDEX;
    void Awake()
    {
        // Each handler ignores its argument and reads the target player from _OPInfo.
        m_OPClose.onClick = OPClose;
        m_OPMail.onClick = OPSendMail;
        m_OPAddFriend.onClick = OPAddFriend;
        m_OPDeleteFriend.onClick = OPDeleteFriend;
        m_OPAddBlack.onClick = OPAddBlack;
        m_OPDeleteBlack.onClick = OPDeleteBlack;
        m_OPSuppress.onClick = OPSuppress;
        m_OPAcceptFriend.onClick = OPAcceptFriend;
        m_OPRejectFriend.onClick = OPRejectFriend;

        m_OPToWanted.onClick = OPToWanted;
        m_OPPresent.onClick = OPPresent;

        m_WatchTactics.onClick = WatchTactics;
        m_WatchHeros.onClick = WatchHeros;
        m_WatchInfo.onClick = WatchInfo;
		
        // OPOpen calls Reset on this card, so OPOpen would throw a NullReferenceException if Awake
        // had not run first.
        _OPInfo = new GUIFriend._FriendInfo(m_OPFriend);
    }

    //打开玩家操作界面
    public void OPOpen(FriendInfo info, int op)
    {
        // A null player leaves the caption, the buttons, _IDEX and _BattleType untouched.
        if (info == null)
            return;
        _OPInfo.Reset(info);
        _IDEX = -1;
        // Each mode only turns buttons on and never off, so buttons not named in a case keep the
        // active state they already had. For example, mode 2 shows accept and reject plus the
        // three watch buttons. A mode outside 0 to 7 sets neither the caption nor any buttons.
        switch (op)
        {
            case 0:
                //好友操作
                m_OPCaption.text = Dic.get("friend_friend");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);
				
                m_OPDeleteFriend.gameObject.SetActive(true);
                m_OPMail.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 1:
                //推荐朋友
                m_OPCaption.text = Dic.get("friend_recommond");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);

                m_OPAddFriend.gameObject.SetActive(true);
                m_OPMail.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 2:
                //申请朋友
                m_OPCaption.text = Dic.get("friend_request");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);

                m_OPAcceptFriend.gameObject.SetActive(true);
                m_OPRejectFriend.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 3:
                //黑名单
                m_OPCaption.text = Dic.get("friend_blacklist");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);

                m_OPDeleteBlack.gameObject.SetActive(true);
                m_OPSuppress.gameObject.SetActive(true);
                m_OPToWanted.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 4:
                //搜索的朋友(被加为好友的)
                m_OPCaption.text = Dic.get("friend_search");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);
				
                // Same buttons as mode 1; only the caption differs.
                m_OPAddFriend.gameObject.SetActive(true);
                m_OPMail.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 5:
                //搜索的玩家(没有被加为好友的)
                m_OPCaption.text = Dic.get("friend_search");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);
				
                // Same buttons as mode 3, except that add-to-blacklist takes the place of
                // remove-from-blacklist.
                m_OPAddBlack.gameObject.SetActive(true);
                m_OPSuppress.gameObject.SetActive(true);
                m_OPToWanted.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
            case 6:
                //查看Support Hero
                m_OPCaption.text = Dic.get("friend_assist");
                m_WatchInfo.gameObject.SetActive(true);
                m_WatchHeros.gameObject.SetActive(true);
                m_WatchTactics.gameObject.SetActive(true);
                m_OPSuppress.gameObject.SetActive(true);
                // This is the only mode with the assist battle type, so suppressing from here
                // enters an assist battle.
                _BattleType = GDInvade.BattleType_Assist;
                break;
            case 7:
                //推荐朋友
                m_OPCaption.text = Dic.get("friend_recommond");
                // Unlike mode 1, this mode shows no watch buttons, only add friend and mail.
                m_OPAddFriend.gameObject.SetActive(true);
                m_OPMail.gameObject.SetActive(true);
                _BattleType = GDInvade.BattleType_Direct;
                break;
        }
    }
    /// <summary>
    /// Must be called after OPOpen, because OPOpen resets _IDEX to -1.
    /// </summary>
    public void SetReportID(long id)
    {
        _IDEX = id;
    }

    void OPClose(object arg)
    {
        // Cleared on every close, whichever handler triggered it. Destroy then removes the popup's
        // GameObject at the end of the current frame.
        GameData.Friend.supportHero = null;
        Destroy(gameObject);
    }

    void OPSendMail(object arg)
    {
        // Opens the mail composer addressed by player name and, unlike most handlers, leaves this
        // popup open.
        GDMail.OpenWriteMail(_OPInfo.info.name);
    }

    void OPSuppress(object arg)
    {
        // Uses the battle type chosen by OPOpen and the report id from SetReportID, or -1 if none
        // was set.
        GameData.Invade.EnterBattle(2, _OPInfo.info.uid, _BattleType, _IDEX, -1, -1);
        OPClose(null);
    }

    void OPAddFriend(object arg)
    {
        // Passes the whole info object, while delete and the blacklist requests pass only the uid
        // (and the name).
        GameData.Friend.RequestAdd(_OPInfo.info);
        OPClose(null);
    }

    void OPDeleteFriend(object arg)
    {
        GameData.Friend.RequestDelete(_OPInfo.info.uid);
        OPClose(null);
    }

    void OPAddBlack(object arg)
    {
        GameData.Friend.RequestAddBlackList(_OPInfo.info.uid, _OPInfo.info.name);
        OPClose(null);
    }

    void OPDeleteBlack(object arg)
    {
        GameData.Friend.RequestDeleteBlackList(_OPInfo.info.uid);
        OPClose(null);
    }

    void OPAcceptFriend(object arg)
    {
        // Uses the request's id rather than the player's uid. Accept passes 1 and reject passes 2.
        GameData.Friend.RequestAnswer(_OPInfo.info.id, 1);
        OPClose(null);
    }

    void OPRejectFriend(object arg)
    {
        GameData.Friend.RequestAnswer(_OPInfo.info.id, 2);
        OPClose(null);
    }
	
    void OPToWanted(object arg)
    {
        GUIWanted_SelectLevel wanted;
        GameObject obj = null;
        // The popup closes only inside this callback, after the wanted screen has opened and
        // received this player's uid, so it stays up until then.
        GUISystem.Open("GUIWanted_SelectLevel", (objUI) =>
        {
            obj = objUI;
            wanted = obj.GetComponent<GUIWanted_SelectLevel>();
            wanted.SetInfo(_OPInfo.info.uid, 1, 0, 0);
            OPClose(null);
        });
    }

    void OPPresent(object arg)
    {
    }
    void WatchTactics(object arg)
    {
        // Each of the three watch handlers sends one request keyed by uid (heroes also by name)
        // and closes at once, without waiting for a reply.
        GameData.Tactic.RequestOtherTactic(_OPInfo.info.uid);
        OPClose(null);
    }
    void WatchHeros(object arg)
    {
        GameData.Unit.RequestViewHeroList(_OPInfo.info.uid, _OPInfo.info.name);
        OPClose(null);
    }

    void WatchInfo(object arg)
    {
        GameData.PersonalInfo.RequestSign(_OPInfo.info.uid);
        OPClose(null);
    }
}
