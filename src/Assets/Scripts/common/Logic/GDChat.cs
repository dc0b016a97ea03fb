/*
 * Buffers recent chat messages and fans each new one out to the chat panel, the speaker banner,
 * the world-chat popup and the main bar's notice. Server replies are parsed into GSChatMessage and
 * passed to SendMessage, which appends them to a list capped at MAX_SIZE. AwakeUI replays that
 * list into a newly attached panel. Initialize must run before any message arrives, because
 * SendMessage drops messages while the list is null.
 */
using UnityEngine;

public class GSChatMessage
{
    public int    channel;
    public int    uid;
    public long   tm;
    public string nickname;
    public string context;
    public bool   canOprate;
    public int leagueId;
}

public class GDChat : GDBase
{
    public const int ITEM_SPEAKER = 100010;
    public const int CHN_WORLD = 0;
    public const int CHN_CLAN = 1;
    public const int CHN_PRIVATE = 2;
    public const int CHN_SPEAKER = 3;
    public const int CHN_HELP = 4;
    public const int CHN_NUM = 5;
    public const int MAX_SIZE = 50;
    /// <summary>
    /// Holds the last speaker-channel line, wrapped in colour tags, and is set before GUISpeaker is
    /// opened.
    /// </summary>
    public string speakerMsg;
    public System.Collections.Generic.List<GSChatMessage> messages;              //服务器保留最近50条聊天记录
    private GUIChat _ChatUI = null;
    private GUIWorldChatMessage _WorldChatMessage = null;

    public GDChat()
    {

    }

    public override void Initialize()
    {
        messages = new System.Collections.Generic.List<GSChatMessage>();
    }

    public void AwakeUI( GUIChat ui )
    {
        _ChatUI = ui;

        // Buffered messages are added one by one and the panel is refreshed only once at the end.
        for (int i = 0; i < messages.Count; ++i)
        {
            _ChatUI.AddMessage( messages[i] );
        }
        _ChatUI.RefreshPanel();
    }

    public void SendChatMessage( int channel, string nickname, string content )
    {
        NetEvent evt = new NetEvent(Protocol.CW_CHAT);
        // The channel is packed into 8 bits, followed by the nickname and content strings.
        evt.putInt( channel, 8 );
        evt.putString( nickname );
        evt.putString( content );
        evt.flip();
        NetWork.sendWorldEvent( evt );
    }

    public void ResChatMessage( NetEvent evt )
    {
        // Fields must be read in the server's order: channel, time, uid, nickname, league id,
        // content.
        if (evt.getInt(1) == 1)
        {
            int channel = evt.getInt(8);
            long tm = evt.getLong();
            int uid = evt.getInt( 32 );
            string nickname = evt.getString();
            int leagueId = evt.getInt( 32 );
            string content = evt.getString();

            GSChatMessage msg = new GSChatMessage();
            msg.channel = channel;
            msg.tm = tm;
            msg.uid = uid;
            msg.nickname = nickname;
            msg.context = content;
            msg.leagueId = leagueId;
            msg.canOprate = true;
            SendMessage( msg );
        }
        else
        {
            GameData.Message.OpenMessage( evt.getInt( 10 ) );
        }
    }

    public void SendMessage( GSChatMessage msg )
    {
        if (null == messages)
            return;

        messages.Add( msg );
        // On the 51st message the oldest one is removed, so the list never holds more than 50.
        if (messages.Count > MAX_SIZE)
        {
            messages.RemoveAt( 0 );
        }

        if (null != _ChatUI)
        {
            _ChatUI.AddMessage( msg );
            _ChatUI.RefreshPanel();
        }

        if (msg.channel == CHN_SPEAKER)
        {
            speakerMsg = "[FFFF00][" + Dic.get("chat_channel_3") + "]"
                         + msg.nickname + ":"
                         + msg.context + "[-]";

            GUISystem.Open("GUISpeaker");
        }
		// The popup appears only for world chat, with no GUI layer open, while the current level
		// is Pro_Main, and only when the chat panel is absent or hidden.
		if( msg.channel == CHN_WORLD 

			&& GUISystem.getCurrentLayer() == null
			
			&& MainProcedure.GetGameLevel() != null 

			&& MainProcedure.GetGameLevel() != null
			
			&& MainProcedure.GetGameLevel().GetType() == typeof(Pro_Main) 

			&& ( _ChatUI == null || !_ChatUI.gameObject.activeSelf ) )
		{
			// Any existing popup is deleted first so that only one is on screen at a time.
			if( _WorldChatMessage != null )
			{
				_WorldChatMessage.DeleteSelf();
				_WorldChatMessage = null;
			}
			GameObject pop = null ;
			GUISystem.Open( "GUIWorldChatMessage" , delegate ( GameObject objUI ){
				pop = objUI ;
				_WorldChatMessage = pop.GetComponent<GUIWorldChatMessage>();
				// The text is built inside the callback, which captures msg, so it uses that
				// message's channel, nickname and content.
				string content = "[FEF564][" + Dic.get("chat_channel_" + msg.channel) + "][-][FEF564][" + msg.nickname + "][-]:" + msg.context;
				_WorldChatMessage.Open( content );

			} );
		}

        // A private message lights the main bar's chat indicator, but only if both the object and
        // its GUIMain component are found.
        if (msg.channel == GDChat.CHN_PRIVATE)
        {
            GameObject gameMain = GameObject.Find("Main/UICamera/GUIMainBar");
            if (gameMain != null)
            {
                GUIMain gui = gameMain.GetComponent<GUIMain>();
                if (gui != null)
                {
					gui.ShowChatNewEffect(true);
                }
            }
        }
    }
}
