/*
 * Runs the compose-mail panel. Awake wires the send and close buttons, and OnDisable blanks the
 * three labels so the next opening starts empty. SendMail finds its inputs by child path, checks
 * them, runs the title and body through the ban-word filter, sends one mail packet to the world
 * server and hides the panel.
 */
using UnityEngine;

public class GUIWriteMail : MonoBehaviour 
{
	public UILabel playerName;
	public UILabel title;
    public UILabel content;
	public UIButton sendMail;
	public UIButton close;

	void Start () 
	{
	}
	
	void Awake()
	{
		sendMail.onClick = SendMail;
		close.onClick = Close;
	}
	void OnEnable () 
	{
	}

	private void OnDisable() 
	{
		playerName.text = string.Empty;
		title.text = string.Empty;
		content.text = string.Empty;
	}
	
	public void SetPlayerName(string s)
	{
	    playerName.text = s;
	}

	private void Close(object arg)
	{
		this.gameObject.SetActive(false);
	}

	private void SendMail(object arg)
	{
		string name = this.transform.FindChild("PlayerInput").FindChild("Info").GetComponent<UILabel>().text;
		string tem1 = this.transform.FindChild("TitleInput").FindChild("Info").GetComponent<UILabel>().text;
		string tem2 = this.transform.FindChild("GUIMain_MailSend_Input").FindChild("Label").GetComponent<UILabel>().text;

		// The checks run in the order recipient, title, body; the first empty field shows its
		// message and nothing is sent.
		if(name == string.Empty)
		{
			GameData.Message.OpenMessage(3001);
			return;
		}
		if(tem1 == string.Empty)
		{
			GameData.Message.OpenMessage(3000);
			return;
		}
		if(tem2 == string.Empty)
		{
			GameData.Message.OpenMessage(3002);
			return;
		}

		tem1 = GameData.ProcessBanWord(tem1);
	    tem2 = GameData.ProcessBanWord(tem2);

	    // The packet holds putInt(1, 8), then name, title and body in that order, and is flipped
	    // before it is sent.
	    NetEvent e = new NetEvent(Protocol.CW_MAIL);
	    e.putInt(1, 8);
	    e.putString(name);
	    e.putString(tem1);
	    e.putString(tem2);
	    e.flip();

	    NetWork.sendWorldEvent(e);

		this.gameObject.SetActive(false);
	}
}
