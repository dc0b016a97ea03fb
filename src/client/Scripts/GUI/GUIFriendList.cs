/*
 * A friend-picker panel lists the player's friends, lets one be highlighted, and on confirm sends
 * an assist request for the current target before hiding itself. It listens for the friend-list
 * refresh event from Awake until OnDestroy. Each time it is shown, it either requests the friend
 * list (when the cached list is empty) or rebuilds the rows at once, then clears the selection and
 * takes the target from GameData.Friend. Refresh matches the pooled row objects to the data, and
 * Optimize, driven by panel drags, switches rows outside the clip range on or off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIFriendList : MonoBehaviour 
{
	public UILabel             m_Num;				//数量
	public UIDraggablePanel    m_List;				//列表
	public UIButton            m_Confirm;			//确定
	public UIButton            m_Close;				//关闭
	/// <summary>
	/// Row wrapper that adds a selection highlight sprite, found by child name, to the base friend
	/// row.
	/// </summary>
	private class _FriendInfo : GUIFriend._FriendInfo
	{
		public UISprite    beselect;
		public _FriendInfo(Transform trans) : base(trans)
		{
			this.beselect = trans.FindChild("GUIMain_Friend_List_Select").GetComponent<UISprite>();
		}
		public void Select()
		{
			this.beselect.gameObject.SetActive(true);
		}
		public void UnSelect()
		{
			this.beselect.gameObject.SetActive(false);
		}
	}
	private List<_FriendInfo>  _FriendList = new List<_FriendInfo>();
	private _FriendInfo        _CurrentFriend;
	private FriendInfo         _TargetInfo;
	//模板
	public GameObject          _FriendItemModel;
	/// <summary>
	/// Absolute scroll distance summed across drags; visibility is only recomputed once it reaches
	/// 64.
	/// </summary>
	private float              _OptCount = 0f;
	//---------------------------------------------------------------
	//UI加载完成页面
	private void Awake()
	{
		m_Close.onClick = Close;
		m_Confirm.onClick = SendHelpMessage;
		m_List.onMove = Optimize;
		EventSystem.NotifyEvent("GUI_FRIEND_REFRESHMYFRIEND",new EventDelegate(OnEvent));
	}
	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_FRIEND_REFRESHMYFRIEND",new EventDelegate(OnEvent));
	}
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_FRIEND_REFRESHMYFRIEND":
			this.Refresh();
			break;
		}
	}
	//显示
	private void OnEnable()
	{
		// With an empty cache, the rows are built later, when the refresh event arrives.
		if(GameData.Friend.myFriendList.Count == 0)
		{
			GameData.Friend.RequestMyFriend();
		}
		else
		{
			this.Refresh();
		}
		_CurrentFriend = null;
		m_Confirm.isEnabled = false;
		SetTarget(GameData.Friend.GetTarget());
	}

	private void OnDisable()
	{
		if(_CurrentFriend != null)
		{
			_CurrentFriend.UnSelect();
		}
	}
	//刷新列表
	private void Refresh()
	{
		// Grows the pool to the data length, then resets rows in order and destroys any surplus;
		// --i revisits the element shifted into the removed slot.
		for(int i=_FriendList.Count; i<GameData.Friend.myFriendList.Count; ++i)
		{
			this.AddNew();
		}
		for(int i=0; i<_FriendList.Count; ++i)
		{
			if(i < GameData.Friend.myFriendList.Count)
			{
				_FriendList[i].Reset(GameData.Friend.myFriendList[i]);
			}
			else
			{
				Destroy(_FriendList[i].obj);
				_FriendList.RemoveAt(i);
				--i;
			}
		}
		m_Num.text = Dic.get("friend_friendnum")+ GameData.Friend.myFriendList.Count
			+ "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_nRelation);
		// A y of 108 pushes the counter past 64, forcing an immediate visibility pass.
		Optimize(new Vector3(0f,108f,0f));
	}
	//新添加内容条目
	private void AddNew()
	{
		GameObject item = Instantiate(_FriendItemModel) as GameObject;
		item.transform.parent = m_List.transform;
		// Rows step down 78 from 132, so the third row (Count 2) sits at 132 - 156 = -24; it
		// starts hidden until Optimize shows it.
		item.transform.localPosition = new Vector3(0,132 - _FriendList.Count * 78,0);
		item.SetActive(false);
		item.transform.localScale = Vector3.one;
		_FriendInfo info = new _FriendInfo(item.transform);
		_FriendList.Add(info);
		info.button.onClick = Select;
		info.button.onClickArg = info;
	}
	//选择好友
	private void Select(object arg)
	{
		// Re-clicking the highlighted row does nothing; otherwise the highlight moves and confirm
		// is enabled.
		if(_CurrentFriend == (_FriendInfo)arg)
		{
			return;
		}
		if(_CurrentFriend != null)
		{
			_CurrentFriend.UnSelect();
		}
		_CurrentFriend = (_FriendInfo)arg;
		_CurrentFriend.Select();
		m_Confirm.isEnabled = true;
	}
	//关闭期中谈
	private void Close(object arg)
	{
		Destroy(gameObject);
	}

	//求助操作
	private void SendHelpMessage(object arg)
	{
		GameData.Wanted.RequestAssistSend(_CurrentFriend.info.uid,_TargetInfo.uid,_TargetInfo.name);
		// Hiding rather than destroying runs OnDisable, which clears the highlight.
		gameObject.SetActive(false);
	}

	private void SetTarget(FriendInfo info)
	{
		_TargetInfo = info;
	}

	//滑动优化
	private void Optimize(Vector3 relative)
	{
		_OptCount += Mathf.Abs(relative.y);
		if(_OptCount >= 64)
		{
			_OptCount = 0;
			List<_FriendInfo> list = _FriendList;
			Transform trans = m_List.transform;
			for(int i=0; i<list.Count; ++i)
			{
				GameObject item = list[i].obj;
				// Outside the clip range, the first and last rows are hidden. Rows within five of
				// an end stay shown while that end row is active.
				if(Mathf.Abs(item.transform.localPosition.y + trans.localPosition.y) > trans.GetComponent<UIPanel>().clipRange.w)
				{
					if(i == 0 || i == list.Count - 1)
					{
						item.SetActive(false);
					}
					else if(i < 5 && list[0].obj.activeSelf)
					{
						item.SetActive(true);
					}
					else if(i > list.Count - 6 && list[list.Count - 1].obj.activeSelf)
					{
						item.SetActive(true);
					}
					else
					{
						item.SetActive(false);
					}
				}
				else
				{
					item.SetActive(true);
				}
			}
		}
	}
}
