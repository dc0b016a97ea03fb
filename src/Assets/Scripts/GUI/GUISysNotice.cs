/*
 * Keeps a row of notice icons in step with GameData.SysNotice.noticeList, reusing a pool of slots
 * made from a template. Refresh runs on enable and whenever the refresh event fires. Clicking a
 * slot handles the notice by type, removes it from the shared list and lays the row out again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUISysNotice : MonoBehaviour
{
	private class _SysNoticeInfo
	{
		public UIButton button;

		public UISpriteAnimation effect;

		public UISprite icon;

		public GameObject obj;

		public SysNoticeInfo info;

		public _SysNoticeInfo(Transform trans)
		{
			obj = trans.gameObject;
			button = trans.GetComponent<UIButton>();
			effect = trans.FindChild("GUINewSystem_Effect").GetComponent<UISpriteAnimation>();
			icon = trans.FindChild("GUINewSystem_Icon").GetComponent<UISprite>();
		}

		/// <summary>
		/// A null info hides the slot but keeps it in the pool for reuse.
		/// </summary>
		public void Reset(SysNoticeInfo info)
		{
			this.info = info;
			if (info != null)
			{
				obj.gameObject.SetActive(value: true);
				icon.spriteName = info.icon;
			}
			else
			{
				obj.gameObject.SetActive(value: false);
			}
		}
	}

	public GUINewSystem m_NewSystem;

	public Transform m_Contrainer;

	public GameObject _SysNoticeModel;

	private List<_SysNoticeInfo> _NoticeList = new List<_SysNoticeInfo>();

	private void OnEnable()
	{
		Refresh(0);
		// The listener added here is removed in OnDisable, so refresh events reach the panel only
		// while it is enabled.
		EventSystem.NotifyEvent("GUI_SYSNOTICE_REFRESH", OnEvent);
	}

	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_SYSNOTICE_REFRESH", OnEvent);
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
		case "GUI_SYSNOTICE_REFRESH":
			Refresh(0);
			break;
		}
	}

	/// <summary>
	/// The pool only grows. Slots past the list length are hidden, not destroyed.
	/// </summary>
	private void Refresh(object arg)
	{
		for (int i = _NoticeList.Count; i < GameData.SysNotice.noticeList.Count; i++)
		{
			Add();
		}
		for (int j = 0; j < GameData.SysNotice.noticeList.Count; j++)
		{
			_NoticeList[j].Reset(GameData.SysNotice.noticeList[j]);
		}
		for (int k = GameData.SysNotice.noticeList.Count; k < _NoticeList.Count; k++)
		{
			_NoticeList[k].Reset(null);
		}
		int count = GameData.SysNotice.noticeList.Count;
		for (int l = 0; l < GameData.SysNotice.noticeList.Count; l++)
		{
			// Centres the row with 80 units between icons: three notices land at -80, 0 and 80.
			_NoticeList[l].obj.transform.localPosition = new Vector3(-40 * (count - 1) + l * 80, 0f, 0f);
		}
	}

	private void Add()
	{
		GameObject gameObject = (GameObject)Object.Instantiate(_SysNoticeModel);
		gameObject.transform.parent = m_Contrainer;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		_SysNoticeInfo item = new _SysNoticeInfo(gameObject.transform);
		_NoticeList.Add(item);
		item.button.onClick = Action;
		// Passing the slot itself as the click argument lets Action read the notice bound to it
		// when it is clicked.
		item.button.onClickArg = item;
	}

	private void Action(object arg)
	{
		_SysNoticeInfo obj = (_SysNoticeInfo)arg;
		// NewSystem and Message notices are used once and removed. A Shortcut notice stays and
		// nothing happens when it is clicked.
		switch (obj.info.type)
		{
		case SysNoticeInfo.TYPE.NewSystem:
			m_NewSystem.gameObject.SetActive(value: true);
			m_NewSystem.Set(obj.info);
			GameData.SysNotice.noticeList.Remove(obj.info);
			obj.Reset(null);
			Refresh(0);
			break;
		case SysNoticeInfo.TYPE.Message:
			GameData.Message.OpenMessage((int)obj.info.args[0]);
			GameData.SysNotice.noticeList.Remove(obj.info);
			obj.Reset(null);
			Refresh(0);
			break;
		case SysNoticeInfo.TYPE.Shortcut:
			break;
		}
	}
}
