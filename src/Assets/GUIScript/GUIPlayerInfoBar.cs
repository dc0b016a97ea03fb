/*
 * Drives the player info bar: head icon, name, level, the label bound to user info slot 14, VIP
 * level, and experience and stamina sliders, all read from GameData.UserInfo. OnEnable refreshes
 * the bar and subscribes to the user-info refresh event, and OnDisable unsubscribes and hides the
 * numbers panel, so the bar updates only while active.
 */
using UnityEngine;
using System.Collections;

public class GUIPlayerInfoBar : MonoBehaviour 
{
	public UIButton m_BuffSafe;
	public UILabel m_PlayerName;
	public UISprite m_PlayerHead;
	public UIButton m_ToVIP;
	public GUIVIP_Level m_VIP;
	public UIButton m_PlayerHeadAction;
	public UILabel m_Level;
	public UILabel m_Exp;
	public UILabel m_ExpPersent;
	public UILabel m_Stamina;
	public UISlider m_ExpSlider;
	public UISlider m_StaminaSlider;
	public GameObject m_NumObj; 
	public UIButton	m_ShowNum;
	public UILabel m_Cup;
	
	void Start()
	{
		m_PlayerHead.spriteNameEx = GameData.HeadIcon[GameData.UserInfo.getInt(GDUserInfo.IDX_icon)];		
		m_PlayerName.text = GameData.UserInfo.getString(GDUserInfo.IDX_nickname);
		// += adds HeadAction to any handler already on the button, unlike the other buttons, whose
		// handlers are replaced.
		m_PlayerHeadAction.onClick += HeadAction;
		m_ShowNum.onClick = ShowNum;
		m_ToVIP.onClick = ToVIP;
	}
	
	void OnEnable()
	{
		Refresh();
		EventSystem.NotifyEvent("GUI_USERINFO_REFRESH",OnEvent);
	}
	
	void OnDisable()
	{
		HideNum();
		EventSystem.RemoveEvent("GUI_USERINFO_REFRESH",OnEvent);
	}
	
	void OnEvent( string evtStr,System.Collections.ArrayList args )
	{
		switch( evtStr ) {
		case "GUI_USERINFO_REFRESH":
			Refresh();
			break;
		}
	}
	
	void HeadAction( object arg )
	{
		GameData.PersonalInfo.RequestSign(GameData.Login.mUID);
	}
	
	void Refresh()
	{
		m_Level.text = 	GameData.UserInfo.getInt(GDUserInfo.IDX_level).ToString();
		m_Cup.text = 	GameData.UserInfo.getInt(14).ToString();
		m_VIP.SetLevel(GameData.UserInfo.getInt(GDUserInfo.IDX_vip));
		// The fraction is rounded up to two decimals: 0.12345 gives 1234.5, then 1235, then 12.35,
		// shown as "12.35%".
		m_ExpPersent.text = (Mathf.Ceil(GameData.UserInfo.getExpPercent()*10000.0f)/100.0f).ToString() + "%"; 
		m_ExpSlider.sliderValue = GameData.UserInfo.getExpPercent();
		// The stamina slider gets current energy divided by maximum energy, using float division.
		m_StaminaSlider.sliderValue = (float)GameData.UserInfo.getInt(GDUserInfo.IDX_energy)/(float)GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy);
	}
	
	void ToVIP( object arg )
	{
		GUISystem.Open("GUIVIP");
	}
	
	/// <summary>
	/// The exact numbers are filled in only when the panel is opened, and are not updated by
	/// Refresh while it stays open.
	/// </summary>
	void ShowNum( object arg )
	{
		m_Exp.text = Dic.get("exp_s") + GameData.UserInfo.getInt(GDUserInfo.IDX_exp);
		m_Stamina.text = Dic.get("stm_s") + GameData.UserInfo.getInt(GDUserInfo.IDX_energy) + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy);
		m_NumObj.SetActive(true);
	}
	
	void HideNum()
	{
		m_NumObj.SetActive(false);
	}
	
	
}
