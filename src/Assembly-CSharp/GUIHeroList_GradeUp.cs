/*
 * Fills a grade-up dialog for one hero from the "Grade" table record whose id is the hero level
 * divided by ten and rounded down. Costs turn red when the player's gold or jade is below them. Up
 * to four required items show owned/needed counts and open tooltips. Eleven attribute labels show
 * the second value of each "|"-separated field. The grade-up button sends
 * GameData.Unit.RequestHeroGradeUp for the stored hero, then destroys the dialog.
 */
using System;
using UnityEngine;

public class GUIHeroList_GradeUp : MonoBehaviour {

	public UISprite m_HeroIcon;
	public UISprite m_HeroIconQuality;
	public UILabel m_HeroName;
	public UILabel m_HeroLevel;
	public UILabel m_HeroGrade;
	public UILabel m_HeroQuality;
	public UIButton[] m_ItemNeedsButton;
	public UISprite[] m_ItemNeeds;
	public UISprite[] m_ItemNeedBKs;
	public UILabel[] m_ItemNeedsNum;
	public UILabel[] m_Attributes;
	public UIButton m_GradeUp;
	public UIButton m_GradeUpClose;
	public UILabel m_GradeUpPersent;
	public UILabel m_CostGold;
	public UILabel m_CostJade;

	/// <summary>
	/// GradeUp reads its serverID, so SetHero must run before the button is pressed.
	/// </summary>
	HeroInfo _CurrentHero;
	
	private void Awake()
	{
		m_GradeUp.onClick = GradeUp;
		m_GradeUpClose.onClick = CloseGradeUp;
	}

	private void GradeUp(object obj)
	{
		GameData.Unit.RequestHeroGradeUp(_CurrentHero.serverID);
		CloseGradeUp(0);


	}

	private void CloseGradeUp(object obj)
	{
		Destroy(this.gameObject);
	}

	public void SetHero(HeroInfo info)
	{
		_CurrentHero = info;

		// Level 19 gives grade id 1 and level 99 gives 9; the hero list offers this window at
		// levels ending in 9.
		int gradeID = Mathf.FloorToInt((info.level) / 10f);
		DBCRecord gradeRecord = DBCManager.getDBC("Grade").getRecord(gradeID);

		m_CostGold.text = info.GetLevelUpGold().ToString();
		m_CostJade.text = info.GetLevelUpSoul().ToString();
		if (GameData.UserInfo.getInt(GDUserInfo.IDX_gold) < info.GetLevelUpGold())
		{
			// NGUI colour tags: the cost is wrapped in red, and "[-]" ends the colour.
			m_CostGold.text = "[FF0000]" + m_CostGold.text + "[-]";
		}
		if (GameData.UserInfo.getInt(GDUserInfo.IDX_jade) < info.GetLevelUpSoul())
		{
			m_CostJade.text = "[FF0000]" + m_CostJade.text + "[-]";
		}

		m_HeroIcon.spriteNameEx = info.GetIcon();
		m_HeroIconQuality.spriteNameEx = GameData.QualityIcon[info.quality];
		m_HeroName.text = GameData.ItemQuality[info.quality] + info.GetName() + "[-]";
		m_HeroLevel.text = Dic.get("heroatt_level") + info.level;
		m_HeroQuality.text = Dic.get("heroatt_qual") + Dic.get("hero_quality_" + info.quality);
		m_HeroGrade.text = Dic.get("heroatt_grade") + Dic.get("hero_rank_" + gradeID.ToString());
		m_GradeUpPersent.text = Dic.get("combine_sucper") + gradeRecord.get("rate").strVal() + "%";

		// Holds code=count pairs split by "|"; "101=2|205=1" fills two of the four slots and hides
		// the other two. Pairs past the fourth are not shown, and Int32.Parse throws on a
		// non-numeric part.
		string[] needitem = gradeRecord.get("need_item").strVal().Split('|');

		for (int i = 0; i < 4; ++i)
		{
			if (i < needitem.Length)
			{
				string[] item = needitem[i].Split('=');

				int itemCode = Int32.Parse(item[0]);
				int needNum = Int32.Parse(item[1]);
				Item tooltipItem = Item.Gen(0, itemCode, 1);
				int itemNum = GameData.Bag.GetItemNumByCode(itemCode);

				m_ItemNeedsButton[i].onClick = ShowTooltip;
				m_ItemNeedsButton[i].onClickArg = tooltipItem;

				m_ItemNeeds[i].spriteNameEx = tooltipItem.getIcon();
				m_ItemNeedBKs[i].spriteNameEx = GameData.QualityIcon[tooltipItem.getQuality()];
				// Green when owned >= needed, otherwise red; 3 owned of 5 shows "3/5" in red.
				m_ItemNeedsNum[i].text = (itemNum >= needNum?"[00FF00]":"[FF0000]") + itemNum + "/" + needNum + "[-]";

				m_ItemNeeds[i].gameObject.SetActive(true);
				m_ItemNeedsNum[i].gameObject.SetActive(true);
				m_ItemNeedBKs[i].gameObject.SetActive(true);
			}
			else
			{
				m_ItemNeeds[i].gameObject.SetActive(false);
				m_ItemNeedsNum[i].gameObject.SetActive(false);
				m_ItemNeedBKs[i].gameObject.SetActive(false);
			}
		}


		// Each field must hold at least two "|"-separated numbers, because only index 1 is
		// displayed.
		int[] attNum = SpliteIt(gradeRecord.get("force").strVal());
		m_Attributes[0].text = Dic.get("heroatt_pow") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("physique").strVal());
		m_Attributes[1].text = Dic.get("heroatt_vit") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("knack").strVal());
		m_Attributes[2].text = Dic.get("heroatt_dex") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("tactic").strVal());
		m_Attributes[3].text = Dic.get("heroatt_int") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("attack_physical_0").strVal());
		// Attack is shown as a range from attack_physical_0 to attack_physical_1.
		m_Attributes[4].text = Dic.get("heroatt_att") + attNum[1] + "-";
		attNum = SpliteIt(gradeRecord.get("attack_physical_1").strVal());
		m_Attributes[4].text += attNum[1] + "[-]";
		attNum = SpliteIt(gradeRecord.get("attack_magical").strVal());
		m_Attributes[5].text = Dic.get("heroatt_mag") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("max_hp").strVal());
		m_Attributes[6].text = Dic.get("heroatt_life") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("attack_speed").strVal());
		// Divided by 100 as a float, so 150 shows as 1.5%.
		m_Attributes[7].text = Dic.get("heroatt_as") + (attNum[1] / 100f) + "%";
		attNum = SpliteIt(gradeRecord.get("defence_physical").strVal());
		m_Attributes[8].text = Dic.get("heroatt_pd") + attNum[1];
		attNum = SpliteIt(gradeRecord.get("defence_magical").strVal());
		m_Attributes[9].text = Dic.get("heroatt_md") + attNum[1];
		m_Attributes[10].text = Dic.get("heroatt_pot") + gradeRecord.get("gift_train_point").strVal();
	}

	/// <summary>
	/// "3|12" returns {3, 12}; an empty string splits into one empty part, which Int32.Parse
	/// rejects.
	/// </summary>
	private int[] SpliteIt(string str)
	{
		string[] att = str.Split('|');

		int[] attNum = new int[att.Length];

		for (int i = 0; i < attNum.Length; ++i)
		{
			attNum[i] = Int32.Parse(att[i]);
		}

		return attNum;
	}

	private void ShowTooltip(object obj)
	{
		((Item)obj).tooltip(3);
	}
}
