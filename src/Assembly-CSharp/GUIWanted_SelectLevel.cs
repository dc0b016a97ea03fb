/*
 * Lets the player choose a level for a wanted posting and publish it. SetInfo must be called first
 * to supply the ids; until then Confirm does nothing. Level buttons pass their index to Select,
 * which highlights one button and enables Confirm. Confirm either sends the publish request and
 * hides the panel, or opens a purchase dialog when item 100008 is short.
 */
using System;
using UnityEngine;

public class GUIWanted_SelectLevel : MonoBehaviour
{
	public UIButton[] m_Level;

	public UIButton m_Close;

	public UIButton m_Confirm;

	public UILabel m_Caption;

	public UILabel m_LeftChance;

	private int _Type = -1;

	private int _ReportID;

	private int _UID = -1;

	private int _CurrentLevel = -1;

	private int _CityID = -1;

	private void Awake()
	{
		for (int i = 0; i < this.m_Level.Length; i++)
		{
			this.m_Level[i].onClick = new OnClick(this.Select);
			// The index becomes the level passed to Select, so the order of m_Level sets the level
			// order.
			this.m_Level[i].onClickArg = i;
		}
		this.m_Close.onClick = new OnClick(this.Close);
		this.m_Confirm.onClick = new OnClick(this.Confirm);
	}

	private void OnEnable()
	{
		if (this._CurrentLevel != -1)
		{
			this.m_Level[this._CurrentLevel].transform.FindChild("Select").gameObject.SetActive(false);
			this._CurrentLevel = -1;
		}
		// Remaining chances are 10 minus today's count; for example, 3 used shows 7.
		this.m_LeftChance.text = Dic.@get("wanted_leftchance") + (10 - GameData.UserInfo.getByteNum(GDUserInfo.DAILY_REWARD_NUM)).ToString();
		this.m_Confirm.isEnabled = false;
	}

	private void CheckChance()
	{
		if (GameData.UserInfo.getByteNum(GDUserInfo.DAILY_REWARD_NUM) == 10)
		{
			this.m_Confirm.isEnabled = false;
		}
		else
		{
			this.m_Confirm.isEnabled = true;
		}
	}

	private void Select(object arg)
	{
		// Clicking the already selected button changes nothing.
		if (this._CurrentLevel == (int)arg)
		{
			return;
		}
		if (this._CurrentLevel != -1)
		{
			this.m_Level[this._CurrentLevel].transform.FindChild("Select").gameObject.SetActive(false);
		}
		this._CurrentLevel = (int)arg;
		this.m_Level[this._CurrentLevel].transform.FindChild("Select").gameObject.SetActive(true);
		this.m_Confirm.isEnabled = true;
	}

	private void Close(object arg)
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Confirm(object arg)
	{
		if (this._Type < 0)
		{
			return;
		}
		// The cost grows with the level: index 0 needs 1 item and index 2 needs 5. A true result
		// means the items were short, so publishing stops.
		if (this.CheckUp(this._CurrentLevel * 2 + 1))
		{
			return;
		}
		// The request takes a 1-based level.
		GameData.Wanted.RequestWantedPublish(this._UID, this._Type, this._CurrentLevel + 1, this._CityID, this._ReportID);
		base.gameObject.SetActive(false);
	}

	public void SetInfo(int uid, int type, int cityID, int reportID)
	{
		this._UID = uid;
		this._Type = type;
		this._CityID = cityID;
		this._ReportID = reportID;
		this.m_Caption.text = Dic.@get("wanted_type_" + type.ToString());
	}

	private bool CheckUp(int need)
	{
		int itemNumByCode = GameData.Bag.GetItemNumByCode(100008);
		if (itemNumByCode >= need)
		{
			return false;
		}
		DBCRecord @record = DBCManager.getDBC("Mall").getRecord("code", "100008");
		GameObject gui = null;
		// The dialog offers to buy only the shortfall, which is the amount needed minus the amount
		// owned.
		GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
		{
			gui = objUI;
			GUINumSelect component = gui.GetComponent<GUINumSelect>();
			component.SetBuy(99, @record.@get("tid").intVal(), @record.@get("currency").intVal(), @record.@get("money").intVal(), need - itemNumByCode, GameData.ItemQuality[@record.@get("quality").intVal()] + Dic.@get(@record.@get("dic_name").strVal()) + "[-]");
		});
		GameData.Message.OpenMessage(325);
		return true;
	}
}
