/*
 * Shows the player's blacklist as a scrolling list of pooled rows and handles adding names and
 * jumping to help, wanted or suppress actions. Rows are built from a template on demand and
 * reused. Refresh grows the pool to the list size, fills the used rows and hides the rest. The
 * window listens for GUI_FRIEND_REFRESHBLACKLIST from Awake until it is destroyed. OnEnable
 * requests the list when it is empty and otherwise refreshes from cached data. Both suppress
 * actions push GUI_BATTLE_TOSUPPRESS and then destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIBlacklist : MonoBehaviour
{
	public class _BlacklistInfo
	{
		public UISprite icon;
		public UILabel name;
		public UILabel power;
		public UIButton toHelp;
		public UIButton toWanted;
		public UIButton toSuppress;
		public FriendInfo info;
		public GameObject obj;

		/// <summary>
		/// Finds the row's widgets by child name; each lookup expects the template to contain that
		/// child.
		/// </summary>
		public _BlacklistInfo(Transform trans)
		{
			obj = trans.gameObject;
			icon = trans.FindChild("GUIBlackList_Icon").GetComponent<UISprite>();
			name = trans.FindChild("GUIBlackList_Name").GetComponent<UILabel>();
			power = trans.FindChild("GUIBlackList_Power").GetComponent<UILabel>();
			toHelp = trans.FindChild("GUIBlackList_ToHelp").GetComponent<UIButton>();
			toWanted = trans.FindChild("GUIBlackList_ToWanted").GetComponent<UIButton>();
			toSuppress = trans.FindChild("GUIBlackList_ToSuppress").GetComponent<UIButton>();
		}

		public void Reset(FriendInfo info)
		{
			this.info = info;
			// A null entry only hides the row and does not clear its widgets, so pooled rows keep
			// their old text while hidden.
			if (info != null)
			{
				obj.SetActive(true);
				icon.spriteNameEx = GameData.HeadIcon[info.icon];
				name.text = info.name + "  Lv." + info.level;
				power.text = Dic.get("heroatt_power") + info.power;
			}
			else
			{
				obj.gameObject.SetActive(false);
			}
		}
	}

	public UIInput m_Input;
	public UIDraggablePanel m_List;
	public UIButton m_AddBlackList;
	public UIButton m_Suppress;
	public UIButton m_Close;
	public SpringPanel m_SpringPanel;
	public GameObject _BlackListModel;
	List<_BlacklistInfo> _BlackList = new List<_BlacklistInfo>();
	bool _FirstRequest = true;
	void Awake()
	{
		m_AddBlackList.onClick = AddBlackList;
		m_Suppress.onClick = Suppress;
		m_Close.onClick = Close;
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHBLACKLIST", OnEvent);
	}

	void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHBLACKLIST", OnEvent);
	}

	void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
			case "GUI_FRIEND_REFRESHBLACKLIST":
				Refresh();
				// Scrolling is skipped on the first refresh. Later refreshes with five or more
				// entries spring the list by the pool size; e.g. 6 rows target y = 2 * 73.5 = 147.
				if (GameData.Friend.blacklistList.Count >= 5 && !_FirstRequest)
				{
					m_SpringPanel.target = new Vector3(0, (_BlackList.Count - 4) * 73.5f , 0);
					m_SpringPanel.enabled = true;
				}

				_FirstRequest = false;
				break;
		}
	}

    void OnEnable()
    {
        if (GameData.Friend.blacklistList.Count == 0)
        {
            GameData.Friend.RequestBlacklist();
        }
        else
        {
            Refresh();
        }
    }

	void Refresh()
	{
		// The pool never shrinks, so after this loop it holds at least as many rows as there are
		// entries.
		for (int i = _BlackList.Count; i < GameData.Friend.blacklistList.Count; i++)
		{
			AddNew();
		}
		
		for (int i = 0; i < GameData.Friend.blacklistList.Count; i++)
		{
			_BlackList[i].Reset(GameData.Friend.blacklistList[i]);
		}
		
		for (int i = GameData.Friend.blacklistList.Count; i < _BlackList.Count; i++)
		{
			_BlackList[i].Reset(null);
		}
		
		if (GameData.Friend.blacklistList.Count < 5)
		{
			// Below five entries the list stays fixed; the same threshold gates the spring scroll
			// in OnEvent.
			m_List.enabled = false;
		}
		else
		{
			m_List.enabled = true;
		}
	}

	void AddNew()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(_BlackListModel);
		obj.transform.parent = m_List.transform;
		// Rows stack downward 74 units apart from y = 122; e.g. the fourth row sits at 122 - 3 *
		// 74 = -100.
		obj.transform.localPosition = new Vector3(0, 122 - _BlackList.Count * 74, 0);
		obj.SetActive(true);
		obj.transform.localScale = Vector3.one;
		_BlacklistInfo info = new _BlacklistInfo(obj.transform);
		_BlackList.Add(info);
		info.toHelp.onClick = ToHelp;
		info.toHelp.onClickArg = info;
		info.toWanted.onClick = ToWanted;
		info.toWanted.onClickArg = info;
		info.toSuppress.onClick = ToSuppress;
		info.toSuppress.onClickArg = info;
	}

	void AddBlackList(object arg)
	{
		if (m_Input.text == string.Empty)
			return;
		// Adding by typed name passes -1 as the first argument; an empty input does nothing.
		GameData.Friend.RequestAddBlackList(-1, m_Input.text);
		m_Input.text = string.Empty;
	}

	void Suppress(object arg)
	{
		ArrayList arr = new ArrayList();
		// Suppressing by typed name sends uid 0 with the text, whereas ToSuppress sends the row's
		// own uid and name.
		arr.Add(0);
		arr.Add(m_Input.text);
		EventSystem.PushEvent("GUI_BATTLE_TOSUPPRESS", arr);
		m_Input.text = string.Empty;
		Close(0);
	}

	void Close(object arg)
	{
		GameObject.Destroy(this.gameObject);
	}

	void ToHelp(object arg)
	{
		GameData.Friend.SetTarget(((_BlacklistInfo)arg).info);
		GUISystem.Open("GUIFriendList");
	}

	void ToWanted(object arg)
	{
        GUIWanted_SelectLevel wanted;
        GameObject obj = null;
        GUISystem.Open("GUIWanted_SelectLevel", delegate(GameObject objUI){
            obj = objUI;
            wanted = obj.GetComponent<GUIWanted_SelectLevel>();
            wanted.SetInfo(((_BlacklistInfo)arg).info.uid, 1, -1, 0);
        });
	}

	void ToSuppress(object arg)
	{
		ArrayList arr = new ArrayList();
		arr.Add(((_BlacklistInfo)arg).info.uid);
		arr.Add(((_BlacklistInfo)arg).info.name);
		EventSystem.PushEvent("GUI_BATTLE_TOSUPPRESS", arr);
		Close(0);
	}
}
