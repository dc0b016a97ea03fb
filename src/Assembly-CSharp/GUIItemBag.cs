/*
 * Shows the main item bag in pages of 21 slots on top of GUIBagBase. The first enable builds
 * enough pages for the opened slot count, and later enables refresh the existing ones. Events
 * either refresh one slot from GameData.Bag or float a "+value" label over a slot after a sale.
 * Sort asks GameData.Bag to sort bag 0.
 */
using System.Collections;
using UnityEngine;

public class GUIItemBag : GUIBagBase
{
	public UIButton m_Sort;
	public GameObject _BagItemModel;
	public GameObject m_FlyTemplate;

	protected override void Initialize()
	{
		_PagePointOffsetY = -12f;
		_NewPageOffset = 640f;
		PageSize           = 21;
		_BagType		   = 0;
		_OpenBag		   = GameData.UserInfo.getInt(GDUserInfo.IDX_nItemMain);
		
		base.Initialize ();
		_OpenBagOP = 0;
	        			   _OpenNumOP      = 17;
		// 105 / 21 caps the bag at 5 pages.
		_MaxPage = 105 / PageSize;

		_BagLimitData = DBCManager.getDBC("Limit_Item_Main");
	}

	protected override void OnEnable()
	{
		if (_FirstTime)
		{
			// Rounds up, so 30 opened slots give ceil(30 / 21) = 2 pages.
			for (int i = 0; i < Mathf.CeilToInt((float)_OpenBag / (float)PageSize); ++i)
				AddPage(i);
			_FirstTime = false;
		}
		else
		{
			BagRefresh();
		}

		base.OnEnable();

		EventSystem.NotifyEvent("GUI_BAG_REFRESHMAIN", OnEvent);
		EventSystem.NotifyEvent("GUI_BAG_SALEMAIN", OnEvent);

		ResetBagNum();
		
		m_Sort.onClick = Sort;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		EventSystem.RemoveEvent("GUI_BAG_REFRESHMAIN", OnEvent);
		EventSystem.RemoveEvent("GUI_BAG_SALEMAIN", OnEvent);
		
		GameData.NewEvent.CloseNewEvent(GDNewEvent.eventMainBag);
	}
	
	protected override void OnEvent(string evtStr, ArrayList args)
	{
		base.OnEvent(evtStr,args);
		switch (evtStr)
		{
		case "GUI_BAG_REFRESHMAIN":
			RefreshBag((int)args[0]);
			break;
		case "GUI_BAG_SALEMAIN":
			CreateFly((int)args[0],(int)args[1]);
			break;
		}
	}

	private void CreateFly(int pos, int val)
	{
		new GUIFlyObj(m_FlyTemplate, "+" + val.ToString(),
		                       this._Bag[pos].icon.transform.position + new Vector3(0f,-40f,-3000),
		                       this._Bag[pos].icon.transform.position + new Vector3(0f,40f,-3000));
	}
	
	private void Sort(object arg)
	{
		GameData.Bag.RequestBagSort(0);
	}
	
	private void RefreshBag(int pos)
	{
		Item item = GameData.Bag.getMain(pos);
		_Bag[pos].reset(item);
	}
	
	protected override void CancelPress(Vector3 relative)
	{
		base.CancelPress (relative);
	}
	
	protected override void ResetBagNum()
	{
		int totalNum = GameData.Bag.getMainCount();
		m_BagNum.text = totalNum + " / " + GameData.UserInfo.getInt(GDUserInfo.IDX_nItemMain);
	}
	
	
	/// <summary>
	/// With 30 opened slots and page 1: start 21, end 42 capped to 30, so slots 21 to 29 show items
	/// and 30 to 41 are disabled. Slots at or past end are indexed directly, relying on pages
	/// created earlier in the loop.
	/// </summary>
	protected override void AddPage(int page)
	{
		int totalPage = _Bag.Count;
		
		int start = page*PageSize;
		int end = (page + 1)*PageSize;
		if (end > _OpenBag)
		    end = _OpenBag;
		
		for (int i = start; i < start + PageSize; i++)
		{
			if (i < end)
			{
				//加载一个新的页
				if (totalPage <= i)
				{
					AddNewPage();
					totalPage = _Bag.Count;
				}
				
				Item item = GameData.Bag.getMain(i);
				
				_Bag[i].reset(item);
			}
			else
			{
				ChangeButtonStatus(_Bag[i], false);
			}
		}
		
		//如果加满一页且恰巧意味着刚刚应该添加一个新的页.
		if (_OpenBag % PageSize == 0 && end == _OpenBag && _OpenBag != _MaxPage * PageSize)
		{
			AddNewPage();
			for (int i = _Bag.Count - PageSize; i < _Bag.Count; i++)
			{
				ChangeButtonStatus(_Bag[i], false);
			}
		}
	}
	
	protected override void AddNewPage()
	{
		GameObject obj = (GameObject)Instantiate(_BagItemModel);
		obj.SetActive(true);
		obj.transform.parent = m_BagContainer.transform;
		// Pages sit side by side, 640 units apart on x.
		obj.transform.localPosition = new Vector3(_TotalPage * _NewPageOffset,0f,0f);
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.identity;
		obj.GetComponent<ExtendData>().intData[0] = _TotalPage;
		
		for (int i = 0; i < PageSize ; i++)
		{
			_BagItem bagItem = new _BagItem(obj.transform.FindChild("GUIBag_" + i),this);
			ChangeButtonStatus(bagItem,true);
			// Stores the slot's global index; slot 3 on page 2 gets 3 + 2 × 21 = 45.
			bagItem.button.GetComponent<ExtendData>().intData[0] = i + _TotalPage * PageSize;
			_Bag.Add(bagItem);
		}
		
		_TotalPage++;
	}

	protected override void ResetEx(_BagItem item)
	{
		if (item.item == null)
			return;
		
		item.icon.transform.localPosition = new Vector3(0f,13f,-4f);
		
		// A stack count is shown only for items whose max tile exceeds one.
		if (item.item.getMaxTile() > 1)
		{
			item.subfix.gameObject.SetActive(true);
			item.subfix.text = "x" + item.item.tile;
		}
		else
		{
			item.subfix.gameObject.SetActive(false);
		}
	}
}
