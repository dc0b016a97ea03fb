/*
 * Shows a player's profile panel (name, level, head icon, power, VIP level and signature) and lets
 * the user switch tabs, edit the signature, and send or clear messages. Awake fills the panel from
 * GameData.PersonalInfo and chooses between own-profile and other-profile behaviour before Start
 * runs. Start requests the message and event lists, which arrive later through EventSystem
 * callbacks that OnEvent routes to the rebuild or prepend methods. The subscriptions made in Start
 * are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class GUIPersonalInfo : MonoBehaviour
{
	public UISprite m_PlayerHead;
	public UILabel m_PlayerName;
	public UILabel m_PlayerPower;
	public GUIVIP_Level m_PlayerVIP;
	public UIInput m_Sign;
	public UILabel m_SignCaption;
	public GameObject[] m_Interfaces;
	public UILabel m_EventText;
	public UILabel m_MessageText;
	public UIInput m_MessageSendInput;	
	public UIButton[] m_ToInterfaces;
	public UIButton m_SendMessage;
	public UIButton m_Close;
	public UIButton m_ShowCity;
	public UIButton m_ClearMessage;
	
	int _LastInterface = 0;
	void Start()
	{
		GameData.PersonalInfo.RequestMessage();
		GameData.PersonalInfo.RequestEvent();
		for( int i = 0;i<m_ToInterfaces.Length;i++ )
		{
			m_ToInterfaces[i].onClick = ToInterface;
			m_ToInterfaces[i].onClickArg = i;
		}
		m_Sign.onSubmit = SubmitSign;
		m_SendMessage.onClick = Send;
		m_Close.onClick = KillSelf;
		m_ClearMessage.onClick = Clear;
		EventSystem.NotifyEvent("GUIPERSONALINFO_REFRESHMESSAGE",OnEvent);
		EventSystem.NotifyEvent("GUIPERSONALINFO_REFRESHEVENT",OnEvent);
		EventSystem.NotifyEvent("GUIPERSONALINFO_REFRESHMESSAGE_ADD",OnEvent);
	}
	void OnDestroy()
	{
		EventSystem.RemoveEvent("GUIPERSONALINFO_REFRESHMESSAGE",OnEvent);
		EventSystem.RemoveEvent("GUIPERSONALINFO_REFRESHEVENT",OnEvent);
		EventSystem.RemoveEvent("GUIPERSONALINFO_REFRESHMESSAGE_ADD",OnEvent);
	}
	void Awake()
	{
		// Comparing the profile's uid with the logged-in uid decides whether tab 2 is hidden and
		// what the city button does.
		if( GameData.PersonalInfo.uid == GameData.Login.mUID ) {
			m_ToInterfaces[2].gameObject.SetActive(false);
			m_ShowCity.onClick = ToCopy;
		}
		else {
			// For another player's profile, the caption keeps only its first five characters.
			// Disabling the collider stops clicks from reaching the signature input, so it cannot
			// be edited.
			m_SignCaption.text = m_SignCaption.text.Remove(5);
			m_Sign.transform.GetComponent<BoxCollider>().enabled = false;			
			m_ShowCity.onClick = ShowCity;
		}
		m_PlayerName.text = GameData.PersonalInfo.name + " Lv." + GameData.PersonalInfo.level.ToString();
		m_PlayerHead.spriteNameEx = GameData.HeadIcon[GameData.PersonalInfo.head];
		m_PlayerPower.text = Dic.get("heroatt_power3") + GameData.PersonalInfo.power;
		m_Sign.text = GameData.PersonalInfo.sign;
		m_PlayerVIP.SetLevel(GameData.PersonalInfo.vip);
	}
	/// <summary>
	/// OnEvent is one shared callback for all three subscriptions, so it switches on the event
	/// name; any other name is ignored.
	/// </summary>
	void OnEvent( string evtStr,System.Collections.ArrayList args ) 
	{
		switch( evtStr ) {
			case "GUIPERSONALINFO_REFRESHMESSAGE":
				RefreshMessage(args);
				break;
			case "GUIPERSONALINFO_REFRESHEVENT":
				RefreshEvent(args);
				break;
			case "GUIPERSONALINFO_REFRESHMESSAGE_ADD":
				MessageAdd(args);
				break;
		}
	}
	/// <summary>
	/// The event log is rebuilt in full from a list of MsgInfo. The bracketed hex codes and [-] are
	/// label colour tags, so each time stamp is coloured.
	/// </summary>
	void RefreshEvent( System.Collections.ArrayList args ) 
	{
		m_EventText.text = string.Empty;
		for( int i = 0;i<args.Count;i++ )
		{
			MsgInfo _Info = (MsgInfo)args[i];
			m_EventText.text += "[270800]" + GameData.GetTimeString(_Info.time) +"\n[-]";
			m_EventText.text += Dic.get("space") + _Info.msg+"\n";
		}
	}
	void RefreshMessage( System.Collections.ArrayList args )
	{
		m_MessageText.text = string.Empty;
		for( int i = 0;i<args.Count;i++ )
		{
			MsgInfo _Info = (MsgInfo)args[i];
			m_MessageText.text += "[FFE000]" + _Info.name + "[-]" + " - ";
			m_MessageText.text += "[270800]" + GameData.GetTimeString(_Info.time) +"\n[-]";
			m_MessageText.text += Dic.get("space") + _Info.msg+"\n";
		}
	}
	/// <summary>
	/// Only args[0] is read, and the entry is placed in front of the existing text so the newest
	/// message is shown first.
	/// </summary>
	void MessageAdd( System.Collections.ArrayList args )
	{
		MsgInfo _Info = (MsgInfo)args[0];
		string str = string.Empty;
		str += "[FFE000]" + _Info.name + "[-]" + " - ";
		str += "[270800]" + GameData.GetTimeString(_Info.time) +"\n[-]";
		str += Dic.get("space") + _Info.msg+"\n";
		m_MessageText.text = str + m_MessageText.text;
	}
	/// <summary>
	/// The previous tab's content is hidden and its button sprite reset before the chosen one is
	/// shown. _LastInterface starts at 0, so interface 0 is treated as the open tab on the first
	/// switch.
	/// </summary>
	void ToInterface( object arg )
	{
		if( _LastInterface != -1 ) {
			m_Interfaces[_LastInterface].SetActive(false);
			m_ToInterfaces[_LastInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_gerenxinxi02";
		}
		_LastInterface = (int)arg;
		m_Interfaces[_LastInterface].SetActive(true);
		m_ToInterfaces[_LastInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_gerenxinxi01";
	}
	void SubmitSign( string str )
	{
		// The filtered text is written back to the input before it is sent, so the user sees the
		// same text the server receives.
		m_Sign.text = GameData.ProcessBanWord( str );
		GameData.PersonalInfo.RequestSignSet(m_Sign.text);
		m_Sign.selected = false;
	}
	void Send( object arg )
	{
		// An empty input sends nothing; otherwise the filtered text is sent and the input is
		// cleared and deselected.
		if( m_MessageSendInput.text == string.Empty ) {
			return;
		}
		GameData.PersonalInfo.RequestMessageSend(GameData.ProcessBanWord(m_MessageSendInput.text));
		m_MessageSendInput.text = string.Empty;
		m_MessageSendInput.selected = false;
	}
	void KillSelf( object arg )
	{
		GameObject.Destroy(gameObject);
	}
	void ShowCity( object arg )
	{
		GameData.City.RequestOtherCityList(GameData.PersonalInfo.uid);
		KillSelf(0);
	}
	void ToCopy( object arg )
	{
		GameData.Invade.battleMode = GDInvade.modeCopy;
		GUISystem.Open("GUICopy");
		KillSelf(0);
	}
	void Clear( object arg )
	{
		// The label is emptied at once, without waiting for the server's reply to the clear
		// request.
		m_MessageText.text	 = string.Empty;
		GameData.PersonalInfo.RequestClear();
	}
}
