/*
 * Controls the chat window: the send form, the channel filter and a capped list of GUIChatMessage
 * rows. Awake hands this component to GameData.Chat, which feeds messages to AddMessage.
 * RefreshPanel then stacks the rows that pass the _showFlag bit mask and scrolls the panel.
 * _sendFlag holds the send channel picked in the popup. A system tip on channel 4 is posted on
 * wake and then every 180 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIChat : MonoBehaviour
{
    #region ALONE_DATA
    /// <summary>
    /// Show mask with every bit set, where bit n stands for channel n. Of the masks OnChangeChannel
    /// can set, only this one shows channels 3 and 4.
    /// </summary>
    public const int ALL_CHN	= 0xFF;
    /// <summary>
    /// Serves both as the text length limit and as the row cap in AddMessage.
    /// </summary>
    public const int MaxContextLength = 50;
    #endregion

    public UIButton	    _SendAction;
    public GameObject   _ChatPanel;
    public UIInput	    _ChatContext;
    public UIInput      _ChatNickName;
    public UIPopupList  _ChannelAction;
    public UIButton	    _Close;
    public UICheckbox[] _Channels;

    private float _Offset;

    private List<GUIChatMessage> _Messages;

    private int _showFlag;
    private int _sendFlag;
    public GameObject _ChatMessageModel;

    void Awake()
    {
        _Messages = new List<GUIChatMessage>();
        _Close.onClick = CloseAction;
        _SendAction.onClick = SendAction;
        _Offset = 0;
        _showFlag = 0;
        _showFlag = ALL_CHN;
        _sendFlag = 0;
        _ChatNickName.text = Dic.get("chat_nickname");

        GameData.Chat.AwakeUI(this);
        // Starts the repeating system tip; SendHelp schedules itself again with Invoke.
        SendHelp();
    }

    void OnEnable()
    {
        if(_Messages!=null)
            RefreshPanel();
    }

    void OnSelectionChange()
    {
        // The selected item's index is the channel number. Case 2 (private) moves the input right
        // by 122 and narrows it from 500 to 380 to make room for the nickname field. The other
        // cases restore the full width.
        int select = _ChannelAction.items.FindIndex(FindChannel);

        Vector3 vec;
        BoxCollider _IBox = _ChatContext.transform.GetComponent<BoxCollider>();
        Transform _IBack = _ChatContext.transform.FindChild("Background");
        UILabel _ILab = _ChatContext.transform.FindChild("Label").GetComponent<UILabel>();

        switch (select)
        {
        case 0:
            _sendFlag = 0; 
            vec = _ChatContext.transform.localPosition;
            vec.x = -216;
            _ChatContext.transform.localPosition = vec;
            _ChatNickName.gameObject.SetActive(false); 
            _IBox.center = new Vector3(250, 0, 0); 
            _IBox.size = new Vector3(500, 38.0f, 0); 
            _IBack.localScale = new Vector3(500, 30, 1); 
            _ILab.lineWidth = 490;
            break;
        case 1:
            _sendFlag = 1; 
            vec = _ChatContext.transform.localPosition;
            vec.x = -216;
            _ChatContext.transform.localPosition = vec;
            _ChatNickName.gameObject.SetActive(false); 
            _IBox.center = new Vector3(250, 0, 0); 
            _IBox.size = new Vector3(500, 38.0f, 0); 
            _IBack.localScale = new Vector3(500, 30, 1);
            _ILab.lineWidth = 490;
            break;
        case 2:
            _sendFlag = 2; 
            vec = _ChatContext.transform.localPosition;
            vec.x = -94;
            _ChatContext.transform.localPosition = vec;
            _ChatNickName.gameObject.SetActive(true); 
            _IBox.center = new Vector3(190, 0, 0); 
            _IBox.size = new Vector3(380, 38.0f, 0);
            _IBack.localScale = new Vector3(380, 30, 1); 
            _ILab.lineWidth = 370;
            break;
        case 3:
            _sendFlag = 3; 
            vec = _ChatContext.transform.localPosition;
            vec.x = -216;
            _ChatContext.transform.localPosition = vec;
            _ChatNickName.gameObject.SetActive(false); 
            _IBox.center = new Vector3(250, 0, 0); 
            _IBox.size = new Vector3(500, 38.0f, 0); 
            _IBack.localScale = new Vector3(500, 30, 1);
            _ILab.lineWidth = 490;
            break;
        }
    }

    bool FindChannel(string name)
    {
        return (name == _ChannelAction.selection);
    }

    void SendAction(object arg)
    {
        // An empty entry shows a prompt and sends nothing; the text is cleared only after a send
        // is accepted.
        if (_ChatContext.text == string.Empty)
        {
            GameData.Message.OpenMessage(370);
            return;
        }

        string context = _ChatContext.text;
        // Text starting with '/' skips the ban-word filter. The length check runs on the filtered
        // text, so 50 characters or more are rejected.
        if (!context.StartsWith("/"))
        {
            context = GameData.ProcessBanWord(_ChatContext.text);
        }
        if (context.Length >= MaxContextLength)
        {
            GameData.Message.OpenMessage(380);
            return;
        }

        string nickname = _ChatNickName.text;
        int channel = _ChannelAction.items.FindIndex(FindChannel);
        switch (channel)
        {
        case 0:
            {
                GameData.Chat.SendChatMessage(channel, string.Empty, context);
                _ChatContext.text = string.Empty;
            }
            break;
        case 1:
            {
                // Channel 1 requires the player to be in a league.
                if (GameData.UserInfo.getInt(GDUserInfo.IDX_leagueID) == 0)
                {
                    GameData.Message.OpenMessage(369);
                    break;
                }

                GameData.Chat.SendChatMessage(channel, string.Empty, context);
                _ChatContext.text = string.Empty;
            }
            break;
        case 2:     //私聊按钮
            {
                // PrivateToMe checks the target and posts a local echo before the real send.
                if (PrivateToMe(nickname, context))
                {
                    GameData.Chat.SendChatMessage(2, nickname, context);
                    _ChatContext.text = string.Empty;
                }
            }           
            break;
		case 3:  //喇叭按钮
			{
				// Channel 3 needs one item. When it is missing, CheckUp opens a purchase window
				// and returns false, so the player has to send again.
				if( CheckUp(1) )
				{
					GameData.Chat.SendChatMessage(channel, string.Empty, context);
					_ChatContext.text = string.Empty;
				}
            }
            break;
        }
    }

    void CloseAction(object arg)
    {
        gameObject.SetActive(false);
        // Also turns off the new-message effect on the main bar when that object and component are
        // found.
        GameObject maincam = GameObject.Find("Main/UICamera/GUIMainBar");
        if (maincam != null)
        {
            GUIMain main = maincam.GetComponent<GUIMain>();
            if (main != null)
            {
                main.ShowChatNewEffect(false);
            }
        }
    }

    public void AddMessage(GSChatMessage msg)
    {
        GUIChatMessage message = null;

        // Until 50 rows exist, each new message clones a row under the panel. After that, the
        // oldest row is moved to the end and refilled, so the list stays oldest first. Rows are
        // only positioned by RefreshPanel.
        if(_Messages.Count < MaxContextLength)
        {

            GameObject go = (GameObject)GameObject.Instantiate(_ChatMessageModel);
            go.SetActive(true);
            go.transform.parent = _ChatPanel.transform;
            message = go.GetComponent<GUIChatMessage>();
            _Messages.Add(message);
			
        }
        else    // Move the oldest message to the end and reuse it.
        {
			message = _Messages[0];
			_Messages.RemoveAt(0);
			_Messages.Add(message);
        }
		
        message.setMessage(msg, this);
    }

    void OnChangeChannel()
    {
        int selectindex = 0;
        int flag = 0;
        // The first checked box wins, and its index picks the mask below.
        for (; selectindex < _Channels.Length; selectindex++)
        {
            if (_Channels[selectindex].isChecked)
            {
                break;
            }
        }

        // Example: box 2 gives 1 << 1 = 2, so only channel 1 lines stay visible. An index past 3
        // leaves flag at 0, which hides every line.
        switch (selectindex)
        {
        case 0: flag = ALL_CHN; break;
        case 1: flag = 1 << 0; break;
        case 2: flag = 1 << 1; break;
        case 3: flag = 1 << 2; break;
        }
        // The panel is rebuilt only when the mask actually changes.
        if (flag != _showFlag)
        {
            _showFlag = flag;
            RefreshPanel();
        }
    }

    public void RefreshPanel()
    {
        ///< set position.
        Vector3 pos = _ChatPanel.transform.localPosition;
        // The panel's x follows the aspect ratio: 16:9 gives 1.78 * -235, about -418.
        pos.x = (float)Screen.width / (float)Screen.height * -235.0f;
        _ChatPanel.transform.localPosition = pos;
        
        _Offset = 0;
        for (int i = 0; i < _Messages.Count; i++)
        {
            GUIChatMessage message = _Messages[i];
            GSChatMessage msg = message.Message;
            // Example: with flag 2, a channel 1 row passes (2 & 2) and a channel 0 row fails (1 &
            // 2 = 0) and is hidden.
            if ((_showFlag & (1 << msg.channel)) != 0)
            {
                message.transform.localPosition = new Vector3(0, _Offset, 0);
                message.transform.localScale = Vector3.one;
                message.Reset();

                // Rows stack downward from y 0; each visible row pushes the next one down by its
                // height plus an 8-unit gap.
                _Offset -= message.getHeight();
                _Offset -= 8;

                message.gameObject.SetActive(true);
            }
            else
            {
                message.gameObject.SetActive(false);
            }
        }

        // Runs _DragAmount 0.1 s later to set the drag amount to (0, 1).
        Invoke("_DragAmount", 0.1f);
    }

    //系统提示
    void SendHelp()
    {
        GSChatMessage msg = new GSChatMessage();
        msg.channel = 4;
        msg.tm = 0;
        msg.nickname = string.Empty;
        // Random.Range with int bounds excludes the maximum, so help_1 to help_101 can be picked.
        msg.context = Dic.get("help_" + UnityEngine.Random.Range(1, 102));
        // With canOprate false, the row's name colliders are disabled, and the empty nickname
        // leaves the name blank.
        msg.canOprate = false;
 
        GameData.Chat.SendMessage(msg);
        Invoke("SendHelp", 180);
    }

    //私聊别人
    bool PrivateToMe(string nickname, string context)
    {
        // Rejects an empty target and the player's own name, each with its own prompt.
        if (nickname == string.Empty)
        {
            GameData.Message.OpenMessage(379);
            return false;
        }

        string local_nickname = GameData.UserInfo.getString(GDUserInfo.IDX_nickname);
        if (nickname == local_nickname)
        {
            GameData.Message.OpenMessage(378);
            return false;
        }

        GSChatMessage msg = new GSChatMessage();
        msg.channel = 2;
        // The echo's name reads 'sender->target' and it cannot be operated, so setMessage gives it
        // no popup and the self name colour.
        msg.nickname = local_nickname + "->" + nickname;
        msg.context = context;
        msg.canOprate = false;
        GameData.Chat.SendMessage(msg);
        return true;
    }

    //拖拽功能
    void _DragAmount()
    {
        UIDraggablePanel draggable = _ChatPanel.GetComponent<UIDraggablePanel>();
        draggable.SetDragAmount(0.0f, 1.0f, false);
    }

    public void changePrivate(string nickname)
    {
        _ChatNickName.text = nickname;
        _ChannelAction.selection = Dic.get("chat_channel_2");
    }

    bool CheckUp(int need)
    {
        // Counts item 100010 in the bag. If there are too few, the Mall record for the same code
        // fills a buy dialog for the shortfall; for example, need 1 with none held buys 1.
        int num = GameData.Bag.GetItemNumByCode(100010);

        if (num >= need) return true;

        DBCRecord record = DBCManager.getDBC("Mall").getRecord("code", 100010.ToString());   

        GameObject gobj = null;

        GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
        {
            gobj = objUI;

            GUINumSelect num_select = gobj.GetComponent<GUINumSelect>();

            num_select.SetBuy(99, record.get("tid").intVal(),
                                record.get("currency").intVal(),
                                record.get("money").intVal(),
                                need - num,
                                GameData.ItemQuality[record.get("quality").intVal()] + Dic.get(record.get("dic_name").strVal()) + "[-]"
            );
        });


        // Returns false after the prompt; the send is not retried from here.
        GameData.Message.OpenMessage(351);

        return false;
    }

    public void setPrivateNickName(string nickname)
    {
        // Clicked names only fill the target while private is the send channel.
        if (_sendFlag != 2) return;

        _ChatNickName.text = nickname;
    }
}
