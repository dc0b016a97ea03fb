/*
 * Shows the bonus screen with five tabs. Tabs 0, 1 and 3 list rows from the "Bonus" DBC table, tab
 * 2 only shows message 13, and tab 4 shows an activation-code input. ChangeReward walks record ids
 * upward from (tab + 1) * 10000 until one is missing, reusing pooled Award rows and setting each
 * row's claim state from its term and received checks. The Get button sends a CW_BONUS packet, and
 * the GUI_REWARD_RECEIVEAWARD event marks the matching row as claimed.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIRward : GUIBase
{
	/// <summary>
	/// Holds references to the parts of one instantiated award row, including four item slots found
	/// as RewardItem_0 to RewardItem_3. Instances are made with new, not added as components.
	/// </summary>
	private class Award : MonoBehaviour
	{
		public Transform AwardForm;

		public int AwardId;

		public int AwardOp;

		public Transform ItemList;

		public GameObject ReceiveAward;

		public UISprite GetButtonIcon;

		public GameObject GetButtonLabel;

		public UIButton GetButton;

		public UIButton[] AwardItem = new UIButton[4];

		public UISprite[] ItemIcon = new UISprite[4];

		public UILabel[] ItemNum = new UILabel[4];

		public UISprite[] ItemQuality = new UISprite[4];

		public UISprite RewardIcon;

		public UILabel AwardName;

		/// <summary>
		/// Indexed by tab number in SetRewardIcon, so only tabs 0 to 3 have an icon.
		/// </summary>
		private string[] RewardIconList = new string[4] { "UI_BK_lingjiang_denglu", "UI_BK_lingjiang_jiangling", "UI_BK_lingjiang_jiangling", "UI_ICON_qirihaoli" };

		public Award(Transform t, int id, int op)
		{
			AwardForm = t;
			AwardId = id;
			AwardOp = op;
			ItemList = t.FindChild("ItemList");
			for (int i = 0; i < 4; i++)
			{
				AwardItem[i] = ItemList.FindChild("RewardItem_" + i).GetComponent<UIButton>();
				ItemIcon[i] = AwardItem[i].transform.FindChild("ItemIcon").GetComponent<UISprite>();
				ItemNum[i] = AwardItem[i].transform.FindChild("Label").GetComponent<UILabel>();
				ItemQuality[i] = AwardItem[i].transform.FindChild("ItemQuality").GetComponent<UISprite>();
			}
			RewardIcon = t.Find("RewardUnitIcon").GetComponent<UISprite>();
			ReceiveAward = t.FindChild("ReceiveAward").gameObject;
			GetButton = t.FindChild("GetRewardButton").GetComponent<UIButton>();
			GetButtonIcon = GetButton.gameObject.transform.Find("Sprite").GetComponent<UISprite>();
			AwardName = t.FindChild("UnitName").FindChild("Label").GetComponent<UILabel>();
		}

		public void Delete()
		{
			UnityEngine.Object.Destroy(AwardForm.gameObject);
		}

		public void Hide()
		{
			AwardForm.gameObject.SetActive(false);
		}

		public void Active()
		{
			AwardForm.gameObject.SetActive(true);
		}

		/// <summary>
		/// States 0 and 2 hide the Get button and show ReceiveAward with different sprites. State 1
		/// shows an enabled button; any other value changes nothing.
		/// </summary>
		public void setGetButton(int index)
		{
			switch (index)
			{
			case 0:
				GetButton.gameObject.SetActive(false);
				ReceiveAward.GetComponent<UISprite>().spriteName = "UI_CTRL_lingjiang_yilingqu";
				ReceiveAward.SetActive(true);
				break;
			case 1:
				GetButton.gameObject.SetActive(true);
				ReceiveAward.SetActive(false);
				GetButton.isEnabled = true;
				break;
			case 2:
				GetButton.gameObject.SetActive(false);
				ReceiveAward.GetComponent<UISprite>().spriteName = "UI_CTRL_lingjiang_bukelingqu";
				ReceiveAward.SetActive(true);
				break;
			}
		}

		public void SetRewardIcon(int index)
		{
			RewardIcon.spriteName = RewardIconList[index];
			RewardIcon.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Pool of Award rows, reused across tabs by slot index and only hidden, never destroyed.
	/// </summary>
	public ArrayList m_AwardList = new ArrayList();

	public DBCItem m_AwardDBC;

	public UIButton[] m_TypeSelect;

	/// <summary>
	/// Remembers the last tab across enables; -1 until one is chosen.
	/// </summary>
	public int m_CurrentType = -1;

	public Transform[] m_MissionList;

	public UISprite[] m_TabIcon;

	public Transform m_AwardListForm;

	public GameObject _RewardListPanel;

	public GameObject _ActivatePanel;

	public UIInput m_ActivateInput;

	public UIButton m_ActivateButton;

	private ArrayList m_RewardList = new ArrayList();

	public GameObject m_RewardTemplate;

	/// <summary>
	/// Assumes at least five tab buttons, and passes each button's index as its click argument.
	/// </summary>
	private void Start()
	{
		m_ActivateButton.onClick = SubmitActivate;
		for (int i = 0; i < 5; i++)
		{
			m_TypeSelect[i].onClick = SelectType;
			m_TypeSelect[i].onClickArg = i;
		}
	}

	/// <summary>
	/// The Bonus table is fetched once, and the last tab reopens on each enable.
	/// </summary>
	private void OnEnable()
	{
		if (m_AwardDBC == null)
		{
			m_AwardDBC = DBCManager.getDBC("Bonus");
		}
		EventSystem.NotifyEvent("GUI_REWARD_RECEIVEAWARD", OnEvent);
		if (m_CurrentType != -1)
		{
			SelectType(m_CurrentType);
		}
		else
		{
			SelectType(0);
		}
	}

	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_REWARD_RECEIVEAWARD", OnEvent);
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
		case "GUI_REWARD_RECEIVEAWARD":
		{
			int id = (int)args[0];
			ReceiveAward(id);
			break;
		}
		}
	}

	private void clearAwardList()
	{
		for (int i = m_AwardList.Count - 1; i >= 0; i--)
		{
			Award award = (Award)m_AwardList[i];
			award.Hide();
		}
	}

	/// <summary>
	/// Tab 2 never becomes current: it only shows message 13 and leaves the previous tab selected.
	/// </summary>
	private void SelectType(object arg)
	{
		if ((int)arg == 2)
		{
			GameData.Message.OpenMessage(13);
			return;
		}
		m_CurrentType = (int)arg;
		for (int i = 0; i < 5; i++)
		{
			if (i == m_CurrentType)
			{
				m_TabIcon[i].spriteName = "UI_CTRL_junying01";
			}
			else
			{
				m_TabIcon[i].spriteName = "UI_CTRL_junying02";
			}
		}
		if (m_CurrentType == 4)
		{
			_RewardListPanel.SetActive(false);
			_ActivatePanel.SetActive(true);
		}
		else
		{
			_RewardListPanel.SetActive(true);
			_ActivatePanel.SetActive(false);
			ChangeReward(m_CurrentType);
		}
	}

	/// <summary>
	/// Hides all rows and scrolls to the top, then fills slots in record order. Rows beyond the new
	/// count stay hidden.
	/// </summary>
	private void ChangeReward(int index)
	{
		clearAwardList();
		SpringPanel spring = m_AwardListForm.GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		UIPanel.ScrollTo(m_AwardListForm.GetComponent<UIPanel>(), new Vector3(0f, 0f, 0f));
		int recordId = (index + 1) * 10000;
		int changeNum = -1;
		int itemCount = -1;
		int slot = 0;
		DBCRecord record = m_AwardDBC.getRecord("id", recordId.ToString());
		GameObject awardObject = null;
		while (record != null)
		{
			changeNum = record.get("changenum").intVal();
			// A changenum other than -1 redirects to a variant id from ChangeID. With changenum 0
			// and 3 continuous days, 10000 becomes 10300. If the variant is missing, the base id
			// is skipped.
			if (changeNum != -1)
			{
				record = m_AwardDBC.getRecord("id", ChangeID(changeNum, recordId).ToString());
				if (record == null)
				{
					recordId++;
					record = m_AwardDBC.getRecord("id", recordId.ToString());
					continue;
				}
			}
			Award award = null;
			// Tab 1 lists only unclaimed rows; claimed ones are skipped without using a slot.
			if (index == 1 && IsReceive(record.get("readway").intVal(), record.get("readparam").intVal()))
			{
				recordId++;
				record = m_AwardDBC.getRecord("id", recordId.ToString());
				continue;
			}
			if (m_AwardList.Count > slot)
			{
				award = (Award)m_AwardList[slot];
				award.AwardId = record.get("id").intVal();
				award.AwardOp = record.get("op").intVal();
			}
			else
			{
				awardObject = (GameObject)UnityEngine.Object.Instantiate(m_RewardTemplate);
				awardObject.transform.parent = m_AwardListForm;
				// New rows stack 92 apart downward from y = 152: slot 0 at 152, slot 2 at -32.
				awardObject.transform.localPosition = new Vector3(-25f, 152 - 92 * slot, -350f);
				awardObject.transform.localScale = new Vector3(1f, 1f, 1f);
				award = new Award(awardObject.transform, record.get("id").intVal(), record.get("op").intVal());
				m_AwardList.Add(award);
			}
			// Incremented before it becomes the Get button's argument, so that argument is
			// one-based and SendGetAward subtracts 1.
			slot++;
			award.AwardName.text = Dic.get(record.get("name").strVal());
			for (int i = 0; i < 4; i++)
			{
				int itemId = record.get("id" + i).intVal();
				// An id of -1 hides the slot.
				if (itemId == -1)
				{
					award.AwardItem[i].gameObject.SetActive(false);
					continue;
				}
				// Ids below 10 are resource types drawn by getResourceIcon, with the button
				// disabled. A count of 0 shows "Max", and counts over 9999 show in units of 10000
				// by integer division: 25000 shows 2 plus the resource_wan text.
				if (itemId < 10)
				{
					award.AwardItem[i].isEnabled = false;
					award.ItemIcon[i].spriteNameEx = getResourceIcon(itemId);
					itemCount = record.get("num" + i).intVal();
					if (itemCount == 0)
					{
						award.ItemNum[i].text = "Max";
					}
					else if (itemCount > 9999)
					{
						itemCount /= 10000;
						award.ItemNum[i].text = itemCount + Dic.get("resource_wan");
					}
					else
					{
						award.ItemNum[i].text = itemCount.ToString();
					}
					award.AwardItem[i].gameObject.SetActive(true);
					award.ItemQuality[i].gameObject.SetActive(false);
				}
				else
				{
					// Other ids are real items; clicking opens their tooltip.
					Item item = Item.Gen(0, itemId, record.get("num" + i).intVal());
					award.ItemIcon[i].spriteNameEx = item.getIcon();
					award.ItemNum[i].text = record.get("num" + i).intVal().ToString();
					award.AwardItem[i].onClick = TipItem;
					award.AwardItem[i].onClickArg = item;
					award.AwardItem[i].gameObject.SetActive(true);
					award.AwardItem[i].isEnabled = true;
					award.ItemQuality[i].spriteNameEx = GameData.QualityIcon[item.getQuality()];
					award.ItemQuality[i].gameObject.SetActive(true);
				}
				award.ItemIcon[i].transform.localScale = new Vector3(60f, 60f, 1f);
			}
			award.SetRewardIcon(index);
			// Tab 0 checks the term first: if the term value does not exactly equal termmax, the
			// row is unavailable, otherwise its received flag decides. Other tabs check received
			// first, then need the term to reach termmax or have no term (-1).
			if (index == 0)
			{
				if (getTermNum(record.get("termnum").intVal()) != record.get("termmax").intVal() && record.get("termnum").intVal() != -1)
				{
					award.setGetButton(2);
				}
				else if (IsReceive(record.get("readway").intVal(), record.get("readparam").intVal()))
				{
					award.setGetButton(0);
				}
				else
				{
					award.setGetButton(1);
				}
			}
			else if (IsReceive(record.get("readway").intVal(), record.get("readparam").intVal()))
			{
				award.setGetButton(0);
			}
			else if (getTermNum(record.get("termnum").intVal()) >= record.get("termmax").intVal() || record.get("termnum").intVal() == -1)
			{
				award.setGetButton(1);
			}
			else
			{
				award.setGetButton(2);
			}
			award.GetButton.onClick = SendGetAward;
			award.GetButton.onClickArg = slot;
			award.Active();
			recordId++;
			record = m_AwardDBC.getRecord("id", recordId.ToString());
		}
	}

	private void TipItem(object arg)
	{
		Item item = (Item)arg;
		item.tooltip(3);
	}

	/// <summary>
	/// Maps a term index to the player's current value: level, recharge amount, total logins, or
	/// continuous login days clamped to 1 to 7. Any other index gives -1.
	/// </summary>
	public static int getTermNum(int index)
	{
		switch (index)
		{
		case 0:
			return GameData.UserInfo.getInt(GDUserInfo.IDX_level);
		case 1:
			return GameData.UserInfo.getInt(GDUserInfo.IDX_rechargeAmount);
		case 2:
			return GameData.UserInfo.getInt(GDUserInfo.IDX_totallogin);
		case 3:
		{
			int day = GameData.UserInfo.getInt(GDUserInfo.IDX_continuous);
			if (day < 1)
			{
				day = 1;
			}
			if (day > 7)
			{
				day = 7;
			}
			return day;
		}
		default:
			return -1;
		}
	}

	/// <summary>
	/// Offsets a base id by 100 per step: continuous days capped at 6, or VIP level capped at 15,
	/// with 0 counted as 1. VIP 20 adds 1500; other indexes leave the id unchanged.
	/// </summary>
	public static int ChangeID(int index, int id)
	{
		int step = -1;
		switch (index)
		{
		case 0:
			step = GameData.UserInfo.getInt(GDUserInfo.IDX_continuous);
			if (step > 6)
			{
				step = 6;
			}
			if (step == 0)
			{
				step = 1;
			}
			id += step * 100;
			break;
		case 1:
			step = GameData.UserInfo.getInt(GDUserInfo.IDX_vip);
			if (step > 15)
			{
				step = 15;
			}
			if (step == 0)
			{
				step = 1;
			}
			id += step * 100;
			break;
		}
		return id;
	}

	/// <summary>
	/// Resource types 0 to 8 have icons; anything else gets string.Empty.
	/// </summary>
	private string getResourceIcon(int index)
	{
		switch (index)
		{
		case 0:
			return "UI_juwai_yuanbao";
		case 1:
			return "UI_ICON_shangcheng_jinqian01";
		case 2:
			return "UI_ICON_shangcheng_hunyu01";
		case 3:
			return "UI_ICON_exp";
		case 4:
			return "UI_ICONS_suipian";
		case 5:
			return "UI_ICON_hunzhi";
		case 6:
			return "UI_ICON_jiangling";
		case 7:
			return "UI_ICON_tili";
		case 8:
			return "UI_juwai_youqing";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Selects which daily flag shows the bonus as claimed. Way 3 offsets from PRIZE_LOGIN_DAYS_1
	/// by param, and unknown ways count as unclaimed.
	/// </summary>
	public static bool IsReceive(int way, int param)
	{
		switch (way)
		{
		case 0:
			return GameData.UserInfo.checkDaily(param);
		case 1:
			return GameData.UserInfo.checkDaily(8, param);
		case 2:
			return GameData.UserInfo.checkDaily(9, param);
		case 3:
			return GameData.UserInfo.checkDaily(GDUserInfo.PRIZE_LOGIN_DAYS_1 + param);
		default:
			return false;
		}
	}

	/// <summary>
	/// The argument is the one-based slot set in ChangeReward. Writes AwardOp then AwardId into the
	/// packet, flips it and sends it as a world event.
	/// </summary>
	private void SendGetAward(object arg)
	{
		Award award = (Award)m_AwardList[(int)arg - 1];
		NetEvent netEvent = new NetEvent(Protocol.CW_BONUS);
		netEvent.putInt(award.AwardOp, 8);
		netEvent.putInt(award.AwardId, 32);
		netEvent.flip();
		NetWork.sendWorldEvent(netEvent);
	}

	/// <summary>
	/// Message 801 is shown whatever the tab. The row update only happens when the id belongs to
	/// the current tab, found by id / 10000 - 1: 20305 maps to tab 1.
	/// </summary>
	private void ReceiveAward(int id)
	{
		GameData.Message.OpenMessage(801);
		if (m_CurrentType != id / 10000 - 1)
		{
			return;
		}
		Award award = null;
		foreach (Award listedAward in m_AwardList)
		{
			award = listedAward;
			if (award.AwardId == id)
			{
				break;
			}
		}
		award.setGetButton(0);
	}

	/// <summary>
	/// Sends the typed code and clears the field immediately, without waiting for a reply.
	/// </summary>
	private void SubmitActivate(object arg)
	{
		GameData.ActCode.RequestActCode(m_ActivateInput.text);
		m_ActivateInput.text = string.Empty;
	}
}
