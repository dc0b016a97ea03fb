/*
 * Adds drag-and-drop equipping on top of the shared bag. Update tracks a press as a timed gesture:
 * releasing within 0.3 s twice gives a double click, one release shows a tooltip after 0.3 s, and
 * holding for 0.5 s starts a drag. A drag carries the item icon on the cursor and hides it in the
 * bag. Dropping on an equipment slot calls Equip, and dropping on the bag calls Unequip. Mount,
 * UnMount and UpdateBagSlot are hooks for subclasses, and the equip-change event plays the sound
 * for the last action.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIEquipBag : GUIBagBase
{
	public AudioClip m_AudioEquip;
	public AudioClip m_AudioUnEquip;

	public UIDraggablePanel m_DragSlot;
	public UIButton m_DropBag;

	protected bool _BeClicked;
	protected bool _BeScrolled;
	protected float _PressTimer;
	protected float _ClickTimer;
	protected bool _DragSucceed;
	protected float _RestoreIconTimer;
	protected bool _StartDrag;
	protected bool _StartDrop;

	/// <summary>
	/// Set only by StartDrag and cleared on each new press, so drops act only at the end of a
	/// long-press drag.
	/// </summary>
	protected bool _EnableEquip;

	/// <summary>
	/// Records whether the last request was an equip or an unequip, so the change event picks the
	/// sound.
	/// </summary>
	protected bool _EquipOP;

	protected override void Initialize()
	{
		m_DropBag.onDrop = new OnDrop(Unequip);

		m_DragBag.GetComponent<UICenterOnChild>().onFinished = new SpringPanel.OnFinished(Restore);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		EventSystem.NotifyEvent("GUI_BAG_EQUIPCHANGE", new EventDelegate(OnEvent));
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		EventSystem.RemoveEvent("GUI_BAG_EQUIPCHANGE", new EventDelegate(OnEvent));
	}

	protected override void OnEvent(string evtStr, ArrayList args)
	{
		base.OnEvent(evtStr, args);
		switch(evtStr)
		{
		case "GUI_BAG_EQUIPCHANGE":
			UpdateBagSlot((int)args[0], (int)args[1]);
			if(_EquipOP)
			{
				NGUITools.PlaySound(m_AudioEquip, GameData.Config.getUIVolume());
			}
			else
			{
				NGUITools.PlaySound(m_AudioUnEquip, GameData.Config.getUIVolume());
			}
			break;
		}
	}

	protected override void AddNewPage()
	{
		base.AddNewPage();
		// Pages hold 15 items, so only the items of the new page get the drop handler; with
		// _TotalPage = 3 this starts at index 30.
		for(int i = (_TotalPage - 1) * 15; i < _Bag.Count; i++)
		{
			_Bag[i].button.onDrop = new OnDrop(Unequip);
		}
	}

	private void Restore()
	{
		ChangePage();
	}

	protected override void BePressed(System.Object arg, bool isPress)
	{
		if(isPress)
		{
			// Counts fingers currently down; a press is tracked only while exactly one is down.
			_ButtonDown++;
		}
		else
		{
			if(_ButtonDown > 0)
			{
				_ButtonDown--;
			}
		}

		_BagItem item = (_BagItem)arg;
		if(arg == null || item.IsNull)
		{
			_BePressed = false;
			return;
		}
		if(_ButtonDown == 1 && isPress)
		{
			_CurrentItem = item;
			_BePressed = true;
			_DragSucceed = false;
			_BeScrolled = false;
			_EnableEquip = false;
			_StartDrag = false;
		}
		else if(_ButtonDown <= 1 && !isPress)
		{
			if(_StartDrag)
			{
				_StartDrop = true;
			}
			if(!_BeScrolled)
			{
				// A second release while a click is pending counts as a double click.
				if(_BeClicked)
				{
					_BeClicked = false;
					DoubleClick();
				}
				else if(_ClickDelay == 0.0f)
				{
					_ClickTimer = 0.0f;
					_BeClicked = true;
				}
			}
			_ButtonDown = 0;
			_BeScrolled = false;
			_BePressed = false;
			_PressTimer = 0.0f;
			if(m_DragBag)
			{
				m_DragBag.enabled = true;
			}
			if(m_DragSlot)
			{
				m_DragSlot.enabled = true;
			}
			UICursor.Clear();
		}
	}

	protected void ShowIcon()
	{
		if(_CurrentItem == null)
		{
			return;
		}
		if(_CurrentItem.icon != null)
		{
			_CurrentItem.icon.gameObject.SetActive(true);
		}
		if(_CurrentItem.name != null)
		{
			_CurrentItem.name.gameObject.SetActive(true);
		}
		if(_CurrentItem.subfix != null)
		{
			_CurrentItem.subfix.gameObject.SetActive(true);
		}
		if(_CurrentItem.iconBackground != null)
		{
			_CurrentItem.iconBackground.gameObject.SetActive(true);
		}
		if(_CurrentItem.iconBorder != null)
		{
			_CurrentItem.iconBorder.gameObject.SetActive(true);
		}
	}

	protected void HideIcon()
	{
		if(_CurrentItem == null)
		{
			return;
		}
		if(_CurrentItem.icon != null)
		{
			_CurrentItem.icon.gameObject.SetActive(false);
		}
		if(_CurrentItem.name != null)
		{
			_CurrentItem.name.gameObject.SetActive(false);
		}
		if(_CurrentItem.subfix != null)
		{
			_CurrentItem.subfix.gameObject.SetActive(false);
		}
		if(_CurrentItem.iconBackground != null)
		{
			_CurrentItem.iconBackground.gameObject.SetActive(false);
		}
		if(_CurrentItem.iconBorder != null)
		{
			_CurrentItem.iconBorder.gameObject.SetActive(false);
		}
	}

	protected override void CancelPress(Vector3 relative)
	{
		_BePressed = false;
		_BeScrolled = true;
	}

	protected virtual void Equip(System.Object arg, GameObject obj)
	{
		// Only acts on a drop target that carries ExtendData with a true first flag; its first int
		// is used as the bag index, and the dragged entry's button gives the slot index.
		if(!_EnableEquip || obj.GetComponent<ExtendData>() == null || obj.GetComponent<ExtendData>().boolData.Length == 0)
		{
			return;
		}
		if(_BeScrolled || !obj.GetComponent<ExtendData>().boolData[0])
		{
			_BeScrolled = false;
			return;
		}
		_EquipOP = true;
		Mount((Item)_Bag[obj.GetComponent<ExtendData>().intData[0]].item, ((_BagItem)arg).button.GetComponent<ExtendData>().intData[0]);
		Logger.LogDebug("Mount Bag "+obj.GetComponent<ExtendData>().intData[0]+" To Slot "+((_BagItem)arg).button.GetComponent<ExtendData>().intData[0]);
	}

	protected virtual void Unequip(System.Object arg, GameObject obj)
	{
		if(!_EnableEquip || obj.GetComponent<ExtendData>() == null || obj.GetComponent<ExtendData>().boolData.Length == 0)
		{
			return;
		}
		// The mirror of Equip: the target's first flag must be false, and its first int is used as
		// the slot to clear.
		if(_BeScrolled || obj.GetComponent<ExtendData>().boolData[0] == true)
		{
			_BeScrolled = false;
			return;
		}
		_EquipOP = false;
		UnMount(obj.GetComponent<ExtendData>().intData[0]);
		Logger.LogDebug("UnMount "+obj.GetComponent<ExtendData>().intData[0]);
	}

	protected override void Update()
	{
		base.Update();
		if(_BePressed)
		{
			// Holding for 0.5 s turns the press into a drag.
			_PressTimer += Time.deltaTime;
			if(_PressTimer >= 0.5f)
			{
				StartDrag();
				_BePressed = false;
			}
		}
		else if(_BeClicked)
		{
			_ClickTimer += Time.deltaTime;
			if(_ClickTimer > 0.3f)
			{
				_BeClicked = false;
				_ClickTimer = 0.0f;
				ShowTooltip(_CurrentItem);
			}
		}
		if(_StartDrop)
		{
			// Waits 0.1 s after a drop before showing the bag icon again, unless the drag
			// succeeded.
			_RestoreIconTimer += Time.deltaTime;
			if(_RestoreIconTimer >= 0.1f)
			{
				if(!_DragSucceed)
				{
					ShowIcon();
				}
				_StartDrop = false;
			}
		}
	}

	protected virtual void StartDrag()
	{
		if(m_DragBag)
		{
			m_DragBag.enabled = false;
		}
		if(m_DragSlot)
		{
			m_DragSlot.enabled = false;
		}
		_StartDrag = true;
		_BeClicked = false;
		_EnableEquip = true;
		// CancelPress marks the gesture as scrolled, so the release that ends the drag gives no
		// click.
		CancelPress(Vector3.zero);

		UICursor.Set(_CurrentItem.icon.atlas, _CurrentItem.icon.spriteName, new Vector3(1.56f, 1.5f, 1.5f));
		UICursor.SetAlpha(192);
		Logger.LogInfo(_CurrentItem.icon.name + " StartDrag");
		HideIcon();

	}

	protected virtual void DoubleClick()
	{
		_ClickDelay = 0.2f;
	}

	protected virtual void Mount(Item item, int slot)
	{
	}

	protected virtual void UnMount(int slot)
	{
	}

	protected virtual void UpdateBagSlot(int bagIndex, int slotIndex)
	{
		_CurrentItem = null;
	}
}
