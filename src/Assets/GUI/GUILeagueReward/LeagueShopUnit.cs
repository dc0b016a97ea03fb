/*
 * Binds one league-shop slot to a DBCRecord row. The constructor caches the slot's child widgets
 * by path, and Reset fills them from the record and the player's league level. Buy then opens
 * GUINumSelect with a purchase cap, and TipShopItem shows a tooltip for the item that Reset built.
 * Hide blanks an unused slot.
 */
using UnityEngine;using System.Collections.Generic;
public class LeagueShopUnit
{
	private UILabel _Name;
	private UILabel _Cost;
	private UISprite _Icon;
	private UISprite _Quality;
	private UISprite _ResourceIcon;
	private GameObject _ContributeLabel;
	private UILabel _Num;
	private DBCRecord _Rec;
	private Transform _Tran;
	public Item _Item;
	public bool _CanBuy;
	public UIButton _Buy;
	public UIButton _TipItem;

	/// <summary>
	/// The slot's own UIButton becomes the buy button, and the RewardItem child's button opens the
	/// tooltip.
	/// </summary>
	public LeagueShopUnit(Transform trans, DBCRecord rec)
	{
		_Tran = trans;
		_Name = trans.Find("Name").GetComponent<UILabel>();
		_Cost = trans.Find("Cost").GetComponent<UILabel>();
		_Icon = trans.Find("RewardItem/ItemIcon").GetComponent<UISprite>();
		_Quality = trans.Find("RewardItem/ItemQuality").GetComponent<UISprite>();
		_Num = trans.Find("RewardItem/Num").GetComponent<UILabel>();
		_Buy = trans.GetComponent<UIButton>();
		_ResourceIcon = trans.Find("ResourceIcon").GetComponent<UISprite>();
		_ContributeLabel = trans.Find("Contribute").gameObject;
		_Rec = rec;
		_TipItem = trans.Find("RewardItem").GetComponent<UIButton>();
	}

	public int getCurrencytType()
	{
		return _Rec.get("currency_type").intVal();
	}

	public int getCurrencytValue()
	{
		return _Rec.get("currency_value").intVal();
	}

	public int getTid()
	{
		return _Rec.get("tid").intVal();
	}

	public int getNeedLevel()
	{
		return _Rec.get("level").intVal();
	}

	public void Reset()
	{
		_Name.text = Dic.get(_Rec.get("dic_name").strVal());
		//是否能购买
		int myLevel = GameData.League.Manager.myLeague.level;
		// If the league's level is below the record's level, the slot is locked. The cost label
		// then shows the league_levellow text with %l replaced by the required level, so a
		// required level of 3 shows that text with 3.
		if (myLevel < _Rec.get("level").intVal())
		{
			_CanBuy = false;
			_Buy.isEnabled = false;
			string str = Dic.get("league_levellow");
			str = str.Replace("%l", _Rec.get("level").intVal().ToString());
			_Cost.text = str;
			_Cost.transform.localPosition = new Vector3(-20, -18, -20);
			_ContributeLabel.gameObject.SetActive(false);
			_ResourceIcon.gameObject.SetActive(false);
		}
		else
		{
			_CanBuy = true;
			_Buy.isEnabled = true;
			_Cost.text = _Rec.get("currency_value").intVal().ToString();
			_Cost.transform.localPosition = new Vector3(30, -18, -20);
			_Buy.onClick = Buy;
			// Buy casts this tid back to int and passes it to the dialog as the index.
			_Buy.onClickArg = _Rec.get("tid").intVal();
			int currency_type = _Rec.get("currency_type").intVal();
			// Currency type 5 shows the Contribute label instead of a resource icon. Other types
			// get their sprite from GetResourceIcon.
			if (currency_type == 5)
			{
				_ContributeLabel.SetActive(true);
				_ResourceIcon.gameObject.SetActive(false);
			}
			else
			{
				_ContributeLabel.SetActive(false);
				_ResourceIcon.gameObject.SetActive(true);
				_ResourceIcon.spriteName = GetResourceIcon(currency_type);
			}
		}
		string strType = _Rec.get("type").strVal();
		// _Item is only set for item records. For other types it keeps any earlier value, and the
		// slot shows the record's own icon and count with the tooltip button disabled.
		if (strType == "item")
		{
			int itemCode = _Rec.get("code").intVal();
			_Item = Item.Gen(1, itemCode, 1);
			_Icon.spriteNameEx = _Item.getIcon();
			_Quality.spriteNameEx = GameData.QualityIcon[_Item.getQuality()];
			_Num.gameObject.SetActive(false);
			_Quality.gameObject.SetActive(true);
			_TipItem.isEnabled = true;
			_TipItem.onClick = TipShopItem;
		}
		else
		{
			_Num.gameObject.SetActive(true);
			_Icon.spriteNameEx = _Rec.get("icon").strVal();
			_Quality.gameObject.SetActive(false);
			_Num.text = _Rec.get("num").intVal().ToString();
			_TipItem.isEnabled = false;
		}
	}

	void TipShopItem(object arg)
	{
		GameData.Tooltip.Show(this);
	}

	void Buy(object arg)
	{
		int index = (int)arg;
		GameObject guiobj = null;
		GUISystem.Open("GUINumSelect", objUI =>
		{
			guiobj = objUI;
			GUINumSelect numSelect = guiobj.GetComponent<GUINumSelect>();

			int maxNum = _Rec.get("max_num").intVal();
			// A max_num of 0 gives a cap of 99. Otherwise, for class 2 records, the tactic arm
			// units already owned are subtracted from the cap: a max of 10 with 3 owned allows 7.
			// With 10 owned, message 41 is shown and the dialog is not set up.
			if (maxNum == 0)
			{
				maxNum = 99;
			}
			else if (_Rec.get("class").intVal() == 2)
			{
				int haveNum = GameData.Tactic.TacticArm.GetUnitByID(_Rec.get("code").intVal()).num;
				if (haveNum >= maxNum)
				{
					GameData.Message.OpenMessage(41);
					return;
				}
				maxNum -= haveNum;
			}

			numSelect.SetBuyLeagueItem(
				maxNum,
				index,
				_Rec.get("currency_type").intVal(),
				_Rec.get("currency_value").intVal(),
				1,
				_Name.text);
		});
	}

	public void Hide()
	{
		// Children are looked up by path on each call. RewardBack is made fully transparent rather
		// than deactivated.
		_Tran.Find("Contribute").gameObject.SetActive(false);
		_Tran.Find("Cost").gameObject.SetActive(false);
		_Tran.Find("Name").gameObject.SetActive(false);
		_Tran.Find("RewardBack").GetComponent<UISprite>().color = new Color32(0, 0, 0, 0);
		_Tran.Find("RewardItem").gameObject.SetActive(false);
		_Tran.Find("ResourceIcon").gameObject.SetActive(false);
		_Tran.Find("Reward_zhuangshi").gameObject.SetActive(false);
	}
	/// <summary>
	/// Maps currency types 0 to 3 to sprite names. Any other value, including 5, returns an empty
	/// name.
	/// </summary>
	public string GetResourceIcon(int index)
	{
		switch (index)
		{
			case 0:
				return "UI_juwai_yuanbao";
			case 1:
				return "UI_shangcheng_jinqian";
			case 2:
				return "UI_juwai_yu";
			case 3:
				return "UI_ICON_gongxun";
		}
		return string.Empty;
	}
}
