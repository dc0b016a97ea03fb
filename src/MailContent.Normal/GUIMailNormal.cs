/*
 * Shows the current mail from GameData.Mail. On each enable it marks the mail read and fills the
 * title and body. It then shows either the system section, with up to four reward items and a
 * claim button, or the player section, with reply and add-friend buttons. Claiming sends a mail
 * request over the network, and the GUI_MAIL_PICKITEM event then re-reads the mail to switch to
 * the already-picked marker. The panel destroys itself when closed, including just before opening
 * the reply form.
 */
using UnityEngine;
using System.Collections;

public class GUIMailNormal : MonoBehaviour {

	public UIButton m_Close;
	public GUIRewardItem[] m_ItemList;
	public GameObject m_HavePick;
	public UIButton m_GetMailItem;

    public UIButton m_AddFriendButton;
    public UIButton m_ReturnMailButton;

	void Start () {
		m_Close.onClick = Close;
	}
	
	void OnEnable () {
		EventSystem.NotifyEvent("GUI_MAIL_PICKITEM",OnEvent);
		RefreshMail(GameData.Mail.GetMailInfo());
	}
	void OnDisable () {
		EventSystem.RemoveEvent("GUI_MAIL_PICKITEM",OnEvent);
	}
	
	void OnEvent (string evt, System.Collections.ArrayList arg) {
		switch(evt){
		case "GUI_MAIL_PICKITEM":
			RefreshGetButton();
			break;
		}
	}
	
	/// <summary>
	/// Only the picked case is handled; while the mail is still unpicked, the buttons stay as
	/// RefreshMail set them.
	/// </summary>
	void RefreshGetButton() {
		MailContent mail = GameData.Mail.GetMailInfo();
		if(mail.isPick){
			m_HavePick.SetActive(true);
			m_GetMailItem.gameObject.SetActive(false);
		}
	}
	
	private void RefreshMail(MailContent m)
    {
		// The read request is sent once per mail, because the local flag is set right after
		// sending.
		if(m.isRead == false)
		{
			GameData.Mail.SendReadMail(2,m.id);
			m.isRead = true;
		}
        transform.Find("GUIMain_MailRes_NormalInfo/GUIMain_MailRes_Content").GetComponent<UILabel>().text = m.info;
		transform.Find("GUIMain_MailRes_NormalInfo/GUIMain_MailRes_Title").GetComponent<UILabel>().text = m.Title;
		if(m.isSystem)
		{
			// There are four reward slots, and slots at or past itemNum are hidden: for example,
			// itemNum 2 shows slots 0 and 1 and hides 2 and 3.
			for(int i = 0; i < 4; i ++)
			{
				if(i < m.itemNum)
				{
					m_ItemList[i].SetData((int[])m.ItemList[i]);
					m_ItemList[i].gameObject.SetActive(true);
				}
				else
				{
					m_ItemList[i].gameObject.SetActive(false);
				}
			}
			transform.Find("GUIMain_MailRes_PlayerInfo").gameObject.SetActive(false);
			transform.Find("GUIMain_MailRes_SystemInfo").gameObject.SetActive(true);
			
			if(m.isPick)
			{
				m_HavePick.SetActive(true);
				m_GetMailItem.gameObject.SetActive(false);
			}
			else
			{
				m_HavePick.SetActive(false);
				// An unpicked system mail with no items gets no claim button.
				if(m.itemNum == 0)
					m_GetMailItem.gameObject.SetActive(false);
				else
				{
					m_GetMailItem.gameObject.SetActive(true);
					m_GetMailItem.onClick = GetItem;
					m_GetMailItem.onClickArg = m;
				}
			}
		}
		else{
			transform.Find("GUIMain_MailRes_PlayerInfo/PlayerName").GetComponent<UILabel>().text = m.SendPlayer;
            m_ReturnMailButton.onClick = ReturnMail;
            m_ReturnMailButton.onClickArg = m.SendPlayer;
            m_AddFriendButton.onClick = AddFriend;
            m_AddFriendButton.onClickArg = m.PlayerID;
			transform.Find("GUIMain_MailRes_PlayerInfo").gameObject.SetActive(true);
			transform.Find("GUIMain_MailRes_SystemInfo").gameObject.SetActive(false);
		}
        }
	
    private void ReturnMail(object arg)
    {
        // The panel is destroyed first, and then the write form opens addressed to the sender's
        // name.
        Close(0);
        string playerName = (string)arg;
        OpenWriteForm(playerName);
    }
    private void AddFriend(object arg)
    {
        int playerId = (int)arg;
        GameData.Friend.RequestAdd(playerId);
    }

	private void GetItem(object arg)
	{
		NetEvent e = new NetEvent(Protocol.CW_MAIL);
		// The request holds the value 3 in 8 bits followed by the mail id in 32 bits, and flip is
		// called before sending.
		e.putInt(3,8);
		MailContent m = (MailContent)arg;
		e.putInt(m.id,32);
		e.flip();
		NetWork.sendWorldEvent(e);
	}

    private void OpenWriteForm(object arg)
    {
        string PlayerName = (string)arg;
        GDMail.OpenWriteMail(PlayerName);
    }

    void Update () {
	}

    void Close(object arg)
    {
        GameObject.Destroy(this.gameObject);
    }
}
