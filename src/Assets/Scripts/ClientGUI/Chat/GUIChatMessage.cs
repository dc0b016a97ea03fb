/*
 * Renders one chat line as three NGUI labels (channel tag, coloured sender name, message text)
 * with a clickable name that opens an action popup. GUIChat calls setMessage to fill the labels
 * from a GSChatMessage, then calls Reset during layout to place the labels and size the name's
 * popup collider. getHeight tells GUIChat how far down to place the next line. Reset decides which
 * of the two popup lists is live and stores it in _CurrentPop, which OnSelectionChange later
 * reads.
 */
using UnityEngine;

public class GUIChatMessage : MonoBehaviour 
{
    /// <summary>
    /// Colour tags are indexed as [isSelf ? 1 : 0, channel]; each row has five entries, so channels
    /// 0 to 4 are the only valid indexes.
    /// </summary>
    public static string[,] MC_CHN = {
        {"[FEF564]", "[55BAFA]", "[EA5DFF]", "[FFFF00]", "[FF7C00]"},
        {"[FEF564]", "[55BAFA]", "[EA5DFF]", "[FFFF00]", "[FF7C00]"}
    };

    /// <summary>
    /// Name colours; setMessage also uses row 1 for channel 2 lines that cannot be operated, so the
    /// private echo gets the self colour.
    /// </summary>
    public static string[,] MC_NAME = {
        {"[FEF564]", "[2CFF6D]", "[2CFF6D]", "[FFFF00]", "[FF7C00]"},
        {"[FEF564]", "[55BAFA]", "[EA5DFF]", "[FFFF00]", "[FF7C00]"}
    };

    public static string[,] MC_CONTEXT = {
        {"[FEF564]", "[55BAFA]", "[EA5DFF]", "[FFFF00]", "[FF7C00]"},
        {"[FEF564]", "[55BAFA]", "[EA5DFF]", "[FFFF00]", "[FF7C00]"}
    };

    public UILabel _UIChannel;
    public UILabel _UIUser;
    public UILabel _UIContext;
    public UIButton _UIPopupAction;
    public BoxCollider _UIPopupBox;
    public UIPopupListEx  _UIPopupList;
    public UIButton _UIPopupAction2;
    public BoxCollider _UIPopupBox2;
    public UIPopupListEx  _UIPopupList2;
    private UIPopupListEx _CurrentPop = null;

    public GSChatMessage Message;
    public GUIChat UIChat;

    void Start()
    {
        // Both name buttons only forward the nickname; GUIChat.setPrivateNickName ignores it
        // unless private is the current send channel.
        _UIPopupAction.onClick = UserPopup;
        _UIPopupAction2.onClick = UserPopup;
    }

    void UserPopup(object arg)
    {
        UIChat.setPrivateNickName(Message.nickname);
    }

    public void Reset()
    {
        // Each width is label size times scale, so channelsize is where the name starts and
        // usersize is where the name ends.
        float channelsize = _UIChannel.relativeSize.x * _UIChannel.transform.localScale.x;
        float usersize = channelsize + _UIUser.relativeSize.x * _UIUser.transform.localScale.x;

        /// 重新设置位置
        Vector3 pos = _UIUser.transform.localPosition;
        pos.x = channelsize;
        _UIUser.transform.localPosition = pos;

        pos = _UIContext.transform.localPosition;
        // The text label starts at the same x as the name because setMessage puts the name at the
        // front of the text.
        pos.x = channelsize;
        _UIContext.transform.localPosition = pos;

        // The width follows the aspect ratio: at 1920x1080 it is 1.78 * 480 = 853, less the
        // channel width and a 50-unit margin.
        _UIContext.lineWidth = (int)((float)Screen.width / (float)Screen.height * 480 - channelsize - 50);

        /// 重新设置范围
        BoxCollider activeBox = null;
        UIPopupListEx activePop = null;
        // The player's own lines get no popup; this early return leaves the colliders and lists
        // untouched.
        if (GameData.Login.mUID == Message.uid)
        {
            _UIPopupAction.gameObject.SetActive(false);
            _UIPopupAction2.gameObject.SetActive(false);
            return;   /// 自己不显示菜单
        }
        else if (GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) == 0 
            && Message.leagueId != 0 )
        {
            _UIPopupAction.gameObject.SetActive(false);
            _UIPopupAction2.gameObject.SetActive(true);
            activeBox = _UIPopupBox2;
            activePop = _UIPopupList2;
            _CurrentPop = _UIPopupList2;
        }
        else
        {
            _UIPopupAction.gameObject.SetActive(true);
            _UIPopupAction2.gameObject.SetActive(false);
            activeBox = _UIPopupBox;
            activePop = _UIPopupList;
            _CurrentPop = _UIPopupList;
        }

        // The collider is as wide as the name and centred at half that width, so it covers the
        // name from its left edge.
        Vector3 size = activeBox.size;
        size.x = _UIUser.relativeSize.x;
        activeBox.size = size;
        pos = activeBox.center;
        pos.x = _UIUser.relativeSize.x / 2;
        activeBox.center = pos;
        activeBox.transform.localPosition = _UIUser.transform.localPosition;

        pos = activePop.offset;
        // The popup opens at the right end of the name.
        pos.x = usersize;
        activePop.offset = pos;

        activePop.eventReceiver = gameObject;
    }

    public void setMessage(GSChatMessage msg, GUIChat ui)
    {
        UIChat = ui;
        Message = msg;
        bool isSelf = msg.nickname == GameData.UserInfo.getString(GDUserInfo.IDX_nickname);
        _UIChannel.text = MC_CHN[isSelf ? 1 : 0, msg.channel] + "[" + Dic.get("chat_channel_" + msg.channel) + "][-]";
        if (msg.canOprate)
        {
            _UIContext.text = _UIUser.text + MC_CHN[isSelf ? 1 : 0, msg.channel] + msg.context + "[-]";
        }
        else
        {
            // Lines that cannot be operated get no clickable name.
            _UIPopupBox.enabled = false;
            _UIPopupBox2.enabled = false;
        }

        //玩家信息
        if (msg.nickname == string.Empty)
        {
            _UIUser.text = string.Empty;
        }
        else
        {
            int type = 0;
            // Example: the private echo has channel 2 and canOprate false, and its name 'me->them'
            // never equals the local name, so type 1 is forced here.
            if (msg.channel == 2 && !msg.canOprate)
            {
                type = 1;
            }
            else
            {
                type = isSelf ? 1 : 0;
            }
            _UIUser.text = MC_NAME[type, msg.channel] + "[" + msg.nickname + "]:[-]";
        }

        //聊天内容
        _UIContext.text = _UIUser.text + MC_CONTEXT[isSelf ? 1 : 0, msg.channel] + msg.context + "[-]";
    }

    public float getHeight()
    {
        return _UIContext.transform.localScale.y * _UIContext.relativeSize.y;
    }


    bool FindOp(string name)
    {
        return (name == _CurrentPop.selection);
    }

    void OnSelectionChange()
    {
        // FindIndex returns -1 when no item matches, and -1 falls through the switch; indexes 0 to
        // 4 map to the actions below in list order.
        int select = _CurrentPop.items.FindIndex(FindOp);
        switch (select)
        {
        case 0:
            UIChat.changePrivate(Message.nickname);
            break;
        case 1:
            GameData.Friend.RequestAdd(Message.nickname);
            break;
        case 2:
            GameData.Friend.RequestAddBlackList(Message.uid, Message.nickname);
            break;
        case 3:
            GameData.Unit.RequestViewHeroList(Message.uid, Message.nickname);
            break;
        case 4:
            GameData.League.Manager.RequestAsk(Message.leagueId);
            break;
        }
    }
}
