/*
 * Shows a four-tab mailbox: defence reports, attack reports, normal mail and a list of assist
 * requests. Picking a tab pulls that tab's list from GameData and fills a pool of reusable row
 * objects, each wrapped by the nested Mailinfo class. Row buttons carry either the row index or
 * the data item as their click argument, and the handlers use it to open, delete or act on mail
 * through GameData or direct network events. Events from EventSystem refresh the list, the
 * new-item markers or open the lucky window, and they are only subscribed while the window is
 * enabled.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GUIMail : GUIBase {

    /// <summary>
    /// Index of the tab whose list is on screen, or -1 when none is. SelectTab only rebuilds when
    /// the requested tab differs from this value.
    /// </summary>
    private int m_MailType = -1;

    /// <summary>
    /// Pool of Mailinfo rows, where position i holds row i. Rows are hidden and reused between
    /// refreshes rather than destroyed, and new ones are added only when a list is longer than the
    /// pool.
    /// </summary>
    private ArrayList MailList = new ArrayList();
	/// <summary>
	/// New-item markers for the tabs, shown or hidden by CheckEvent.
	/// </summary>
	public Effect_New m_EventNormal;
	public Effect_New m_EventDefence;
    public Effect_New m_EventAttack;
    public Effect_New m_EventAssis;

	public Transform m_MailList;
	public UIButton[] m_OptionButton;
	public UISprite[] m_OptionIcon;
	public UIButton m_ClearButton;
	public UIButton m_WriteMailButton;
	public GameObject m_MailTemplate;
   
    /// <summary>
    /// Number of rows in the current list. resetList uses it to decide whether dragging is allowed,
    /// and ConfirmDeleteAllMail uses it as its loop bound.
    /// </summary>
    private int m_MailNum;

    private int CurrentMailIndex = -1;

    private string[] ArmyName = { "army_type_daodunbing", "army_type_changqiangbing", "army_type_gongjianbing"
                                , "army_type_zhongqibing" , "army_type_qiangqibing" , "army_type_gongqibing"
                                , "army_type_nuche" , "army_type_toushiche" , "army_type_juma"
                                , "army_type_juma2"
                                , "army_type_jianta" , "army_type_jianta" , "army_type_jianta"
                            };
    private string[] HeroName = { "name_fanzeng", "name_hanxin", "name_zhangliang", "name_xiangyu", "name_yingbu", "name_qifuren", "name_qifuren"
                                , "name_shangren" , "name_xiahouying" , "name_jujianshi" , "name_cishazhe" , "name_shaonv", "name_hongyinvzi"};

    // Use this for initialization
    void Awake()
    {
        // Wires the first four tab buttons to SelectTab, each passing its own index, so both
        // arrays need at least four entries.
        for (int i = 0; i < 4; i++)
        {
            m_OptionButton[i].onClick = SelectTab;
            m_OptionButton[i].onClickArg = i;
        }
        m_ClearButton.onClick = DeleteAllMail;
        m_WriteMailButton.onClick = OpenWriteForm;
        // The write button passes an empty recipient name, while the reply buttons in the list
        // pass the sender's name to the same handler.
        m_WriteMailButton.onClickArg = string.Empty;
    }
   
    void Start()
    {
    }

    void OnEnable()
    {
        // Updates the markers before SelectTab(0), because SelectTab then clears the defence
        // marker for the tab it opens.
        CheckEvent();
        // This always rebuilds, since OnDisable put m_MailType back to -1.
        SelectTab(0);
        EventSystem.NotifyEvent("GUI_MAIL_REFURBISH", OnEvent);
        EventSystem.NotifyEvent("GUI_NEWEVENT_REFRESH", OnEvent);
        EventSystem.NotifyEvent("GUI_MAIL_OPENLUCKY", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_MAIL_REFURBISH", OnEvent);
        EventSystem.RemoveEvent("GUI_NEWEVENT_REFRESH", OnEvent);
        EventSystem.RemoveEvent("GUI_MAIL_OPENLUCKY", OnEvent);
        // Forgetting the tab makes the SelectTab(0) in the next OnEnable pass its "same tab" guard
        // and reload fresh data.
        m_MailType = -1;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Sends each subscribed event name to its handler and ignores the args list.
    /// </summary>
    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_MAIL_REFURBISH":
                RefreshList();
                break;
            case "GUI_NEWEVENT_REFRESH":
                CheckEvent();
                break;
            case "GUI_MAIL_OPENLUCKY":
                EnterLucky();
                break;
        }
    }

    /// <summary>
    /// arg is the boxed tab index set in Awake. Choosing the tab already shown does nothing.
    /// </summary>
    private void SelectTab(object arg)
    {
        int i = (int)arg;
        if (i != m_MailType)
        {
            m_MailType = i;
            switch (i)
            {
                // Each case clears that tab's new-item flag. Only tab 2 shows the write button,
                // and there the clear button moves left (x -92.2 instead of -19.4).
                case 0:
                    GameData.NewEvent.CloseNewEvent(GDNewEvent.eventDefMail);
                    m_ClearButton.transform.localPosition = new Vector3(-19.4f, -185f, -20f);
                    m_WriteMailButton.gameObject.SetActive(false);
                    break;
                case 1:
                    GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAtkMail);
                    m_ClearButton.transform.localPosition = new Vector3(-19.4f, -185f, -20f);
                    m_WriteMailButton.gameObject.SetActive(false);
                    break;
                case 2:
                    GameData.NewEvent.CloseNewEvent(GDNewEvent.eventNorMail);
                    m_ClearButton.transform.localPosition = new Vector3(-92.2f, -185f, -20f);
                    m_WriteMailButton.gameObject.SetActive(true);
                    break;
                case 3:
                    GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAsisMail);
                    m_ClearButton.transform.localPosition = new Vector3(-19.4f, -185f, -20f);
                    m_WriteMailButton.gameObject.SetActive(false);
                    break;
            }
            // Highlights the chosen tab's icon and resets the other three.
            for (int j = 0; j < 4; j++)
            {
                if (j == m_MailType)
                    m_OptionIcon[j].spriteName = "UI_CTRL_junying01";
                else
                    m_OptionIcon[j].spriteName = "UI_CTRL_junying02";
            }
            RefreshList();
        }
    }
    /// <summary>
    /// Hides every pooled row, then fetches the list for the current tab. Tab 3 is handed off to
    /// ResetHelpList because its items are AssistInfo and not MailContent.
    /// </summary>
    private void RefreshList()
    {
        ClearList();
        ArrayList ml = null;

        switch (m_MailType)
        {
            case 0:
                ml = GameData.Mail.getDefReport();
                break;
            case 1:
                ml = GameData.Mail.getAtkReport();
                break;
            case 2:
                ml = GameData.Mail.getNormalMail();
                break;
            case 3:
                List<AssistInfo> ai = GameData.Wanted.assistMeList;
                ResetHelpList(ai);
                return;
        }
        // Counts the rows before resetList, which decides from this count whether the panel can be
        // dragged.
        m_MailNum = ml.Count;

        resetList();

        if ( ml.Count == 0 )
            return;


        // Each row is either reused from the pool or created at index i. The click handlers get
        // the index, which matches positions in the list fetched here until the next
        // GUI_MAIL_REFURBISH refresh.
        for (int i = 0; i < ml.Count; i++)
        {
            MailContent m = (MailContent)ml[i];
            Mailinfo mi = null;
            if (MailList.Count > i)
            {
                mi = (Mailinfo)MailList[i];
            }
            else
            {
                mi = new Mailinfo(i, m_MailList, m_MailTemplate);
                MailList.Add(mi);
            }
            // Open and delete pass the index, and the handlers look the mail up again in GameData
            // by that position.
            mi.m_MailButton.onClick = OpenMail;
            mi.m_MailButton.onClickArg = i;
            mi.m_Delete.onClick = DeleteMail;
            mi.m_Delete.onClickArg = i;
            // On the normal tab the first button replies to the sender, or accepts a league invite
            // using the mail id. Mailinfo.SetActive decides whether the button is visible.
            if (m_MailType == 2)
            {
                if (m.isLeagueInvide == false)
                {
                    mi.m_FirstButton.onClick = OpenWriteForm;
                    mi.m_FirstButton.onClickArg = m.SendPlayer;
                }
                else
                {
                    mi.m_FirstButton.onClick = AgreeLeagueInvide;
                    mi.m_FirstButton.onClickArg = m.id;
                }
            }
            // On the defence tab the first button starts a reward-revenge for lost fights or opens
            // the lucky reward for won fights. The second button always goes to Avenge, with
            // visibility again left to SetActive.
            if (m_MailType == 0)
            {
                if (!m.isWin)
                {
                    mi.m_FirstButton.onClick = Rewardrevenge;
                    mi.m_FirstButton.onClickArg = m;
                }
                else
                {
                    mi.m_FirstButton.onClick = OpenLucky;
                    mi.m_FirstButton.onClickArg = m.id;
                }

                mi.m_SecondButton.onClick = Avenge;
                mi.m_SecondButton.onClickArg = m;
            }

            mi.SetActive(m_MailType, m);
        }

    }
    
    /// <summary>
    /// Only asks GameData for the lucky reward of this mail id. The window itself opens in
    /// EnterLucky when GUI_MAIL_OPENLUCKY arrives.
    /// </summary>
    private void OpenLucky(object arg)
    {
        GameData.Lucky.RequestMailLucky((int)arg);
    }
    private void EnterLucky()
    {
        GUISystem.Open("GUIMailLucky");
    }

    /// <summary>
    /// Fills rows from the assist list the same way RefreshList does for mail. Clicking a row
    /// passes the whole AssistInfo, and delete passes its idInvide.
    /// </summary>
    private void ResetHelpList(List<AssistInfo> list)
    {
        m_MailNum = list.Count;

        resetList();

        if (list.Count == 0)
            return;

        for (int i = 0; i < list.Count; i++)
        {            
            AssistInfo ai = list[i];
            Mailinfo mi = null;
            if (MailList.Count > i)
            {
                mi = (Mailinfo)MailList[i];
            }
            else
            {
                mi = new Mailinfo(i, m_MailList, m_MailTemplate);
                MailList.Add(mi);
            }
            mi.SetActive(3, ai);
            mi.m_MailButton.onClick = AcessHelp;
            mi.m_MailButton.onClickArg = ai;
            mi.m_Delete.onClick = RemoveHelp;
            mi.m_Delete.onClickArg = ai.idInvide;
        }
    }

    /// <summary>
    /// Searches for the player by tagName, passing 6 and the invite id along with it.
    /// </summary>
    private void AcessHelp(object arg)
    {
        AssistInfo ai = (AssistInfo)arg;

        GameData.Friend.RequestSearchPlayer(ai.tagName, 6, ai.idInvide);
    }
    private void RemoveHelp(object arg)
    {
        // The delete button's argument was boxed as idInvide, so it is unboxed as long here.
        long id = (long)arg;

        GameData.Wanted.RequestAssistMeRemove(id);
    }

    /// <summary>
    /// Opens the level-select window. The window is loaded asynchronously, so its component is set
    /// up inside the callback with the attacker's id and this report's id.
    /// </summary>
    private void Rewardrevenge(object arg)
    {
        MailContent m = (MailContent)arg;
        GameObject UIObj = null;
        GUIWanted_SelectLevel wanted;
        GUISystem.Open("GUIWanted_SelectLevel", (GameObject objUI) =>
        {
            UIObj = objUI;
            wanted = UIObj.GetComponent<GUIWanted_SelectLevel>();
            wanted.SetInfo(m.PlayerID, 0, -1, m.id);
        });
  
    }
    /// <summary>
    /// Starts a battle against the report's player directly, passing the report id along.
    /// </summary>
    private void Avenge(object arg)
    {
        MailContent m = (MailContent)arg;
        GameData.Invade.EnterBattle(1, m.PlayerID, 0, -1, m.id, -1);
    }

    /// <summary>
    /// Hides all pooled rows but keeps them for reuse, and zeroes the count until the next list
    /// sets it again.
    /// </summary>
    private void ClearList()
    {
        foreach (Mailinfo mi in MailList)
        {
            mi.HideMail();
        }
        m_MailNum = 0;
    }

    /// <summary>
    /// Stops any running SpringPanel so it can't pull the panel away after the ScrollTo back to the
    /// origin. Dragging is enabled only from five rows up, so with 4 mails the list stays fixed and
    /// with 5 it scrolls.
    /// </summary>
    private void resetList()
    {
        SpringPanel sp = m_MailList.GetComponent<SpringPanel>();
        if (sp != null)
            sp.enabled = false;
        UIPanel panel = m_MailList.GetComponent<UIPanel>();
        UIPanel.ScrollTo(panel, new Vector3(0f, 0f, 0f));
        if (m_MailNum < 5)
            m_MailList.GetComponent<UIDraggablePanel>().enabled = false;
        else
            m_MailList.GetComponent<UIDraggablePanel>().enabled = true;
    }

    /*-------------------------------MailList-------------------------------------*/

    private class Mailinfo
    {

        /// <summary>
        /// The state last passed to SetActive (0–2 for mail, 3 for assist).
        /// </summary>
        private int MailState;
        private int index = -1;
        //UI control

        private Transform m_Mail;
        private GameObject m_FightInfo;
        private GameObject m_NormalInfo;
        private UISprite m_Icon;
        private UISprite m_MailBack;
        private UISprite m_IsWin;
        private UISprite m_Mode;
        private UILabel m_PlayerLevel;
        private UILabel m_PlayerName;
        private UILabel m_PlayerPower;
        private UILabel m_MailContent;
        private UILabel m_Date;
        private UILabel m_Time;
        private UILabel m_Title;
        public bool isRead;
        public UIButton m_FirstButton;
        public UIButton m_SecondButton;
        public UIButton m_Delete;
        public UIButton m_MailButton;   
      
        /// <summary>
        /// Tint for read rows. Unread rows get plain white.
        /// </summary>
        private Color32 m_ReadColor = new Color32(202,172,172,255);

        /// <summary>
        /// Clones the template under the list and stacks rows 80 units apart from y=132, so row 0
        /// sits at 132 and row 3 at -108. The child paths looked up here must exist in the template
        /// or the lookups fail.
        /// </summary>
        public Mailinfo(int i, Transform list , GameObject template)
        {
            index = i;
            m_Mail = ((GameObject)GameObject.Instantiate(template)).transform;
            m_Mail.parent = list;
            m_Mail.localPosition = new Vector3(-21f, 132f - 80 * i, -100f);
            m_Mail.localScale = Vector3.one;

            m_Icon = m_Mail.FindChild("GUIMain_Mail_Icon").GetComponent<UISprite>();
            m_Date = m_Mail.Find("MailListInfo/GUIMain_Mail_Date").GetComponent<UILabel>();
            m_Time = m_Mail.Find("MailListInfo/GUIMain_Mail_Time").GetComponent<UILabel>();
            m_PlayerLevel = m_Mail.Find("MailListInfo/GUIMain_Mail_PlayerLevel").GetComponent<UILabel>();
            m_PlayerName = m_Mail.Find("MailListInfo/GUIMain_Mail_ResPlayerName").GetComponent<UILabel>();

            //FightInfo
            m_FightInfo = m_Mail.FindChild("MailFightInfo").gameObject;
            m_IsWin = m_FightInfo.transform.Find("GUIMain_Mail_IsWin").GetComponent<UISprite>();
            m_PlayerPower = m_FightInfo.transform.Find("GUIMain_Mail_PowerValue").GetComponent<UILabel>();
            m_Mode = m_FightInfo.transform.Find("GUIMain_Mail_Mode").GetComponent<UISprite>();

            //NormalInfo
            m_NormalInfo = m_Mail.FindChild("MailNormalInfo").gameObject;
            m_Title = m_NormalInfo.transform.FindChild("NormalTitle").GetComponent<UILabel>();
            m_MailContent = m_NormalInfo.transform.Find("NormalContent").GetComponent<UILabel>();


            m_Delete = m_Mail.FindChild("GUIMain_Mail_Delete").gameObject.GetComponent<UIButton>();
            // The row's own button opens the mail, while m_FirstButton and m_SecondButton are the
            // action buttons whose handlers GUIMail assigns.
            m_MailButton = m_Mail.gameObject.GetComponent<UIButton>();
            m_FirstButton = m_Mail.Find("GUIMain_Mail_Avenge").GetComponent<UIButton>();
            m_SecondButton = m_Mail.Find("GUIMain_Mail_UnKnown").GetComponent<UIButton>();
            m_MailBack = m_Mail.FindChild("GUIMain_Mail_List_Background").gameObject.GetComponent<UISprite>();
        }

        public void HideMail()
        {
            m_Mail.gameObject.SetActive(false);
        }

        /// <summary>
        /// Lets OpenMail tint the row as soon as it is clicked, before the list is rebuilt.
        /// </summary>
        public void SetRead()
        {
            m_MailBack.color = m_ReadColor;
        }
        /// <summary>
        /// state 0 is a defence report, 1 an attack report and 2 normal mail. The title and level
        /// are turned back on first because the assist overload hides them and rows are reused
        /// across tabs.
        /// </summary>
        public void SetActive(int state,MailContent m)
        {
            m_Mail.gameObject.SetActive(true);
            m_Title.gameObject.SetActive(true);
            m_PlayerLevel.gameObject.SetActive(true);

            if (state == 0 || state == 1)
            {
                m_MailButton.isEnabled = true;
                m_FightInfo.SetActive(true);
                m_NormalInfo.SetActive(false);
                m_PlayerPower.text = m.FightPower.ToString();
                m_PlayerName.text = m.ReportPlayer;
                // Picks the mode badge. Mode 1 shows the same badge as mode 0 on defence reports
                // and a different one on attack reports. Other mode values leave the previous
                // badge in place.
                switch (m.mode)
                {
                    case 0:
                        m_Mode.spriteNameEx = "UI_BK_panel_zhanbao_lueduo01";
                        break;
                    case 1:
                        if(state == 0)
                            m_Mode.spriteNameEx = "UI_BK_panel_zhanbao_lueduo01";
                        else
                            m_Mode.spriteNameEx = "UI_BK_panel_zhanbao_fuchou01";
                        break;
                    case 2:
                        m_Mode.spriteNameEx = "UI_BK_panel_zhanbao_zhenya01";
                        break;
                    case 3:
                        m_Mode.spriteNameEx = "UI_BK_panel_zhanbao_taofa01";
                        break;
                }
                // Attack reports only show the win or lose badge and never any action buttons.
                if (state == 1)//Attack
                {
                    if (m.isWin == true)
                        m_IsWin.spriteName = "UI_BK_panel_zhanbao_jingongshengli";
                    else
                        m_IsWin.spriteName = "UI_BK_panel_zhanbao_jingongshibai";
                    m_FirstButton.gameObject.SetActive(false);
                    m_SecondButton.gameObject.SetActive(false);
                }

                if (state == 0)//Defence
                {
                    if (m.isWin == true)
                    {
                        m_IsWin.spriteName = "UI_BK_panel_zhanbao__fangshoushengli";
                    }
                    else
                    {
                        m_IsWin.spriteName = "UI_BK_panel_zhanbao_fangshoushibai";
                    }

                    // For a mode 0 report, or a lost mode 1 report, a loss offers reward-revenge
                    // (if CanAward) and avenge (if CanAvenge). For example, a lost mode 1 report
                    // with CanAward true and CanAvenge false shows only the first button.
                    if (m.mode == 0 || (m.mode == 1 && m.isWin == false))//LueDuo or FuChou
                    {
                        if (m.isWin == false)
                        {
                            //Reward Revenge
                            if (m.CanAward)
                            {
                                m_FirstButton.gameObject.SetActive(true);
                                m_FirstButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("dic_mail_xuanshang");
                            }
                            else
                                m_FirstButton.gameObject.SetActive(false);
                            if (m.CanAvenge)
                            {
                                m_SecondButton.gameObject.SetActive(true);
                                m_SecondButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("battle_rev");
                            }
                            else
                                m_SecondButton.gameObject.SetActive(false);
                        }
                        else
                        {
                            //Lucky
                            if (m.CanGetReward && m.mode == 0)
                            {
                                m_FirstButton.gameObject.SetActive(true);
                                m_FirstButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("Lucky_Mail");
                            }
                            else
                                m_FirstButton.gameObject.SetActive(false);
                            m_SecondButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (m.CanGetReward && m.mode == 0)
                        {
                            m_FirstButton.gameObject.SetActive(true);
                            m_FirstButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("Lucky_Mail");
                        }
                        else
                            m_FirstButton.gameObject.SetActive(false);
                        m_SecondButton.gameObject.SetActive(false);
                    }
                }
            }

            // Normal mail shows its title and text. System mail has no action button and shows a
            // dictionary name instead of the sender.
            if (state == 2)
            {
                m_FightInfo.SetActive(false);
                m_NormalInfo.SetActive(true);
                m_Title.text = m.Title;
                m_MailContent.text = m.info;
                m_PlayerName.text = m.SendPlayer;
				m_SecondButton.gameObject.SetActive(false);
                if ( m.isSystem == true){
					m_FirstButton.gameObject.SetActive(false);
                    m_PlayerName.text = Dic.get("mail_system");
                    m_MailButton.isEnabled = true;
                }
                else
                {
                    // League invites turn off the row's own button, so only the accept button
                    // responds. Ordinary mail gets a reply button and stays openable.
                    if (m.isLeagueInvide == true)
                    {
                        m_FirstButton.gameObject.SetActive(true);
                        m_FirstButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("dic_mail_tongyi");
                        m_MailButton.isEnabled = false;
                    }
                    else
                    {
                        m_FirstButton.gameObject.SetActive(true);
                        m_FirstButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("dic_mail_huifu");
                        m_MailButton.isEnabled = true;
                    }
                }
            }

            // Both branches set the colour, because a reused row may still carry the tint from an
            // earlier mail.
            if (m.isRead == true)
                m_MailBack.color = m_ReadColor;
            else
                m_MailBack.color = Color.white;
            m_Date.text = m.ResDate;
            m_Time.text = m.ResTime;
            // The icon is looked up in GameData.HeadIcon by MailIcon, so that value has to be a
            // valid key or index there.
            m_Icon.spriteNameEx = GameData.HeadIcon[m.MailIcon];
            m_PlayerLevel.text = "lv." + m.Playerlevel.ToString();

            MailState = state;
        }
        /// <summary>
        /// Shows an assist request as a normal-style row without title, level or action buttons.
        /// The content is the dictionary prefix followed by the target's tagName.
        /// </summary>
        public void SetActive(int state, AssistInfo info)
        {
            m_Mail.gameObject.SetActive(true);
            m_MailButton.isEnabled = true;
            m_FirstButton.gameObject.SetActive(false);
            m_SecondButton.gameObject.SetActive(false);

            m_FightInfo.SetActive(false);
            m_NormalInfo.SetActive(true);
            m_Title.gameObject.SetActive(false);
            m_PlayerName.text = info.invName;
            m_PlayerLevel.gameObject.SetActive(false);
            m_Icon.spriteName = GameData.HeadIcon[info.invIcon];
            m_MailContent.text = Dic.get("Mail_Help") + info.tagName;

            // Pads each part to two digits by hand, so 7 March 09:05 becomes "03/07" and "09:05".
            // The string l is reused for both labels.
            DateTime d = info.time;
            string l = string.Empty;

            if (d.Month < 10)
                l = "0" + d.Month.ToString();
            else
                l = d.Month.ToString();
            l += "/";
            if (d.Day < 10)
                l += "0" + d.Day.ToString();
            else
                l += d.Day.ToString();
            m_Date.text = l;

            if (d.Hour < 10)
                l = "0" + d.Hour.ToString();
            else
                l = d.Hour.ToString();
            l += ":";
            if (d.Minute < 10)
                l += "0" + d.Minute.ToString();
            else
                l += d.Minute.ToString();
            m_Time.text = l;
            // Assist rows never show as read, so the background is always reset to white.
            m_MailBack.color = Color.white;
            MailState = state;
        }
    }

    /*-----------------------------------------------------------------------*/
    private void OpenWriteForm(object arg)
    {
        // The argument is the empty string from the write button or the sender name from a reply
        // button.
        string PlayerName = (string)arg;
        GDMail.OpenWriteMail(PlayerName);
    }

    private void OpenMail(object arg)
    {
        // arg is the row index, which points both into the row pool and into the GameData list for
        // the current tab.
        Mailinfo mf = (Mailinfo)MailList[(int)arg];
        mf.SetRead();
        GameData.Mail.OpenMail(m_MailType,(int)arg);
    }
    private void AgreeLeagueInvide(object arg)
    {
        int id = (int)arg;
        GameData.Mail.RequestAgreeLeagueInvide(id);
    }
    /// <summary>
    /// Asks for confirmation through message 70. Only the confirm callback does anything.
    /// </summary>
    private void DeleteAllMail(object arg)
    {
        GameData.Message.OpenMessage(70, null, ConfirmDeleteAllMail, Cancel);
    }
    private void ConfirmDeleteAllMail()
    {
        // Sends one delete request per visible row by index, using the count from the last
        // refresh. On tab 3 DeleteMail returns without sending anything.
        if (m_MailNum == 0)
            return;
        for (int i = 0; i < m_MailNum; i++)
            DeleteMail(i);
    }
    private void Cancel()
    { 
    }
    /// <summary>
    /// Builds one network event for the current tab. Normal mail uses CW_MAIL with leading value 4.
    /// Reports use CW_REPORT with leading value 3, then the mail id, then 0 for attack or 1 for
    /// defence.
    /// </summary>
    private void DeleteMail(object arg)
    {
        NetEvent e = null;
        switch (m_MailType)
        {
            case 2:
                e = new NetEvent(Protocol.CW_MAIL);
                e.putInt(4, 8);
                MailContent m2 =(MailContent)GameData.Mail.getNormalMail()[(int)arg];
                e.putInt(m2.id,32);
                break;
            case 1:
                e = new NetEvent(Protocol.CW_REPORT);
                e.putInt(3, 8);
                MailContent m1 = (MailContent)GameData.Mail.getAtkReport()[(int)arg];
                e.putInt(m1.id, 32);
                e.putInt(0, 1);
                break;
            case 0:
                e = new NetEvent(Protocol.CW_REPORT);
                e.putInt(3, 8);
                MailContent m0 = (MailContent)GameData.Mail.getDefReport()[(int)arg];
                e.putInt(m0.id, 32);
                e.putInt(1, 1);
                break;
            case 3:
                // Assist entries are removed through RemoveHelp instead, so no event is built
                // here.
                return;
        }
        // flip is called once all fields are written and before sending.
        e.flip();
        NetWork.sendWorldEvent(e);
    }

    /// <summary>
    /// Shows a marker when GameData reports a new item for normal mail, defence reports or assist
    /// requests. Reset is called before the marker becomes visible.
    /// </summary>
    private void CheckEvent()
    {
        if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventNorMail))
        {
            m_EventNormal.Reset();
            m_EventNormal.gameObject.SetActive(true);
        }
        else
            m_EventNormal.gameObject.SetActive(false);

        if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventDefMail))
        {
            m_EventDefence.Reset();
            m_EventDefence.gameObject.SetActive(true);
        }
        else
            m_EventDefence.gameObject.SetActive(false);

        if (GameData.NewEvent.CheckNewEvent(GDNewEvent.eventAsisMail))
        {
            m_EventAssis.Reset();
            m_EventAssis.gameObject.SetActive(true);
        }
        else
            m_EventAssis.gameObject.SetActive(false);
    }
}
