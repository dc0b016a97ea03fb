/// <summary>
/// 激活码
/// </summary>
public class GDActCode : GDBase
{
    public GDActCode()
    {

    }

    public override void Initialize()
    {
        
    }

    /// <summary>
    /// Writes the code as one string into a CW_ACT_CODE event; flip runs after all fields are
    /// written and before the send, the same order every request in these files follows.
    /// </summary>
    public void RequestActCode(string code)
    { 
        NetEvent evt = new NetEvent(Protocol.CW_ACT_CODE);
        evt.putString(code);

        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// The result field is read first and 1 means success; the rest of evt is then read either by
    /// the reward window or as a message ID, so the read order must match the reply layout.
    /// </summary>
    public void ResActCode(NetEvent evt)
    {
        int result = evt.getInt(1);
        if (result == 1)
        {
            //打开奖励
            UnityEngine.GameObject guiReward = null;
            // The window is opened through a callback, so evt is captured and read later; if the
            // opened object lacks a GUIGetReward component it is destroyed instead of being left
            // open.
            GUISystem.Open("GUIGetReward", delegate (UnityEngine.GameObject objUI) 
            {
                guiReward = objUI;
                if (guiReward == null) { return; }

                GUIGetReward reward = guiReward.GetComponent<GUIGetReward>();
                if (reward == null) { UnityEngine.Object.Destroy(guiReward); return; }

                reward.OpenReward(evt);                 
            });
        }
        else
        { 
            //取消消息
            int msgID = evt.getInt(10);
            GameData.Message.OpenMessage(msgID);
        }
    }
}
