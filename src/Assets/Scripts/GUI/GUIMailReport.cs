/*
 * Fills a battle-report mail panel from the mail that GameData.Mail currently holds, and does this
 * every time the panel is enabled. RefreshMail chooses the gain or loss layout from the mail type.
 * It also reports the mail as read and fills the resource and opponent labels. It then clones the
 * shared template once for each dead hero and each dead army unit, placing them in two rows. The
 * button handlers get their data through onClickArg, and Close destroys the whole panel.
 */
using System.Collections;
using UnityEngine;

public class GUIMailReport : MonoBehaviour
{
	public UILabel[] m_ReportResource;	// 邮件奖励资源
	public UIButton m_AddBlackButton;	// 加入黑名单
	public UIButton m_HelpButton;		// 救援
	public UILabel[] m_ReportInfo;		// 战斗信息
	public Transform m_ReportHeroParent;// 英雄死亡列表
	public Transform m_ReportArmyParent;// 兵死亡列表
	public UIButton m_Close;			// 关闭
	public GameObject m_ReportTemplate;	// 死亡器型

	// Use this for initialization
	void Start()
	{
		m_Close.onClick = Close;
	}

	// 刷新战报信息
	private void OnEnable()
	{
		RefreshMail(GameData.Mail.GetMailInfo(), GameData.Mail.GetMailType());
	}

	/// <summary>
	/// Type 1 shows gains and hides both buttons. Any other type shows losses and wires the
	/// blacklist and help buttons. The read request is sent with 0 or 1 to match these two
	/// branches, and the local isRead flag stops it being sent again on the next enable.
	/// </summary>
	private void RefreshMail(MailContent m, int m_MailType)
	{
		if (m_MailType == 1)
		{
			m_ReportResource[0].text = Dic.get("Fighting_End_huode");

			if(!m.isRead)
			{
				GameData.Mail.SendReadMail(0,m.id);
				m.isRead = true;
			}

			m_AddBlackButton.gameObject.SetActive(false);
			m_HelpButton.gameObject.SetActive(false);
		}
		else
		{
			m_ReportResource[0].text = Dic.get("Fighting_End_sunshi");

			if (!m.isRead)
			{
				GameData.Mail.SendReadMail(1,m.id);
				m.isRead = true;
			}

			m_AddBlackButton.gameObject.SetActive(true);
			m_AddBlackButton.onClick = AddBlackList;
			// The whole mail is passed along so that AddBlackList can read both the sender's id
			// and name from it.
			m_AddBlackButton.onClickArg = m;
			m_HelpButton.gameObject.SetActive(true);
			m_HelpButton.onClick = OpenHelp;
		}

		// Indices 1 to 5 are used here, so the label array needs at least six entries.
		m_ReportResource[1].text = m.jade.ToString();
		m_ReportResource[2].text = m.money.ToString();
		m_ReportResource[3].text = m.exploit.ToString();
		m_ReportResource[4].text = m.Exp.ToString();
		m_ReportResource[5].text = m.GetHonour.ToString();

		// i is declared outside the loops so that it holds the tile count afterwards; for example,
		// 8 heroes leave i at 8, which turns on dragging.
		int i;
		for (i=0; i<m.deadHeroNum; i++)
		{
			var hero = (MailContent.Mail_HeroInfo)m.deadHero[i];
			Transform trans = GenHeroUnit(i, hero.heroid, hero.heroQuality, hero.heroLevel);
			// Only type 0 tiles become clickable, and the list order (player id, then hero server
			// id) is the order OpenHeroTip reads them in.
			if (m_MailType == 0)
			{
				var btn = trans.GetComponent<UIButton>();
				btn.onClick = OpenHeroTip;
				var a = new ArrayList();
				a.Add(m.PlayerID);
				a.Add(hero.serverID);
				btn.onClickArg = a;
			}
		}
		if (i > 7)
		{
			m_ReportHeroParent.GetComponent<UIDraggablePanel>().enabled = true;
		}
		else
		{
			m_ReportHeroParent.GetComponent<UIDraggablePanel>().enabled = false;
		}

		for (i=0; i<m.deadArmyNum; i++)
		{
			var army = (MailContent.Mail_ArmyInfo)m.deadArmy[i];
			GenArmUnit(i, army.armId, army.armNum, army.armLevel);
		}
		if (i > 7)
		{
			m_ReportArmyParent.GetComponent<UIDraggablePanel>().enabled = true;
		}
		else
		{
			m_ReportArmyParent.GetComponent<UIDraggablePanel>().enabled = false;
		}

		m_ReportInfo[0].text = m.ReportPlayer;
		m_ReportInfo[1].text = "lv." + m.Playerlevel.ToString();
		m_ReportInfo[2].text = m.FightPower.ToString();
		m_ReportInfo[3].text = m.Honour.ToString();
		m_ReportInfo[4].text = Dic.get("MSG_attack_battlelog_cuihuidu")+": " + m.destroyRate.ToString() + "%";
		m_ReportInfo[5].text = Dic.get("MSG_attack_battlelog_FATT")+ ": ";
		// fightTime is in seconds and is shown as zero-padded minutes and seconds, so 125 becomes
		// "02:05".
		if(m.fightTime / 60 < 10)
		{
			m_ReportInfo[5].text += "0" + (m.fightTime / 60).ToString() + ":";
		}
		else
		{
			m_ReportInfo[5].text += (m.fightTime / 60).ToString() + ":";
		}

		if(m.fightTime % 60 < 10)
		{
			m_ReportInfo[5].text += "0" + (m.fightTime % 60).ToString();
		}
		else
		{
			m_ReportInfo[5].text += (m.fightTime % 60).ToString();
		}
	}

	// 查看英雄
	private void OpenHeroTip(object arg)
	{
		// Both entries are unboxed as int, so they must be stored as int.
		var a = (ArrayList)arg;
		if (a == null)
			return;
		int PlayerId = (int)a[0];
		int HeroId = (int)a[1];
		if(HeroId == -1)
		{
			return;	// 表明是NPC信息
		}
		GameData.Unit.RequestViewHero(PlayerId, HeroId);
	}
	
	//打开
	private void OpenHelp(object arg)
	{
		GUISystem.Open("GUIAdvice");
	}
	
	// 生成英雄单位
	private Transform GenHeroUnit(int index, int id, int quality, int level)
	{
		// Each tile is spaced 80 units from the previous one starting at x = -253, so index 3 sits
		// at x = -13.
		GameObject obj = Instantiate(m_ReportTemplate) as GameObject;
		obj.SetActive(true);
		obj.transform.parent = m_ReportHeroParent; 
		obj.transform.localScale = Vector3.one; 
		obj.transform.localPosition = new Vector3(-253 + 80 * index, 0, -10);	// 数值为了卡固定坐标  别改
		// Hero ids are scaled by 10000 with kind 0 before lookup, so id 12 is looked up as 120000,
		// while army units pass their raw id with kind 1.
		HeroInfo info = (HeroInfo)BaseInfo.Gen(0, id * 10000, level);

		Transform background=obj.transform.Find("GUIWarrior_Background");
		// quality is used directly as an index into GameData.QualityIcon.
		background.GetComponent<UISprite>().spriteNameEx = GameData.QualityIcon[quality];
		background.localScale=new Vector3(69,84,1);
		obj.transform.Find("GUIWarrior_Icon").GetComponent<UISprite>().spriteNameEx = info.GetIcon();
		obj.transform.Find("GUIWarrior_Level").GetComponent<UILabel>().text = "Lv." + level.ToString();
		obj.transform.Find("GUIWarrior_Name").GetComponent<UILabel>().text = info.GetName();
		return obj.transform;
	}
	
	// 生成兵种单位
	private Transform GenArmUnit(int index, int id, int num, int level)
	{
		// This uses the same layout as the hero tiles, but the name label shows the unit count,
		// such as "x30".
		GameObject obj = Instantiate(m_ReportTemplate) as GameObject;
		obj.SetActive(true);
		obj.transform.parent = m_ReportArmyParent; 
		obj.transform.localScale = Vector3.one; 
		obj.transform.localPosition = new Vector3(-253 + 80 * index, 0, -10);	// 数值为了卡固定坐标  别改
		ArmInfo info = (ArmInfo)BaseInfo.Gen(1, id, level);

		Transform background=obj.transform.Find("GUIWarrior_Background");
		background.GetComponent<UISprite>().spriteNameEx = "UI_ICON_dikuang_xia01";
		background.localScale=new Vector3(69,84,1);
		obj.transform.Find("GUIWarrior_Icon").GetComponent<UISprite>().spriteNameEx = info.GetIcon();
		obj.transform.Find("GUIWarrior_Level").GetComponent<UILabel>().text = "Lv." + level.ToString();
		obj.transform.Find("GUIWarrior_Name").GetComponent<UILabel>().text = "x" + num.ToString();
		return obj.transform;
	}

	private void AddBlackList(object arg)
	{
		var m = (MailContent)arg;
		GameData.Friend.RequestAddBlackList(m.PlayerID, m.ReportPlayer);
	}

	private void Close(object arg)
	{
		// This destroys the whole panel object, not just hides it.
		Destroy(gameObject);
	}
}
