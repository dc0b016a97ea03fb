/*
 * Displays a scrollable world boss ranking from GameData.Event.WorldBoss.rankList, reusing row
 * objects cloned from a template. While enabled, it flags the ranking as shown and listens for the
 * refresh-rank event, which redraws the rows. Dragging past the list's edge requests 20 entries
 * starting 10 above or below the current start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIEvent_WorldBoss_Rank : MonoBehaviour 
{
	private class _RankInfo
	{
		public UILabel name;
		public UILabel rank;
		public UILabel damage;
		
		public GameObject obj;
		
		public WBRankInfo info;
		
		public GUIRewardItem[] items = new GUIRewardItem[3];
		
		public _RankInfo(Transform trans)
		{
			obj = trans.gameObject;
			name   = trans.FindChild("WorldBoss_RankList_Name").GetComponent<UILabel>();
			rank   = trans.FindChild("WorldBoss_RankList_Rank").GetComponent<UILabel>();
			damage = trans.FindChild("WorldBoss_RankList_Damage").GetComponent<UILabel>();
			for(int i=0;i<items.Length;++i)
			{
				items[i] = trans.FindChild("GUIRewardItem_"+i).GetComponent<GUIRewardItem>();
			}
		}
		
		public void Reset(WBRankInfo info)
		{
			this.info = info;
			
			if(info != null)
			{
				obj.gameObject.SetActive(true);
				name.text     = info.name;
				rank.text     = "NO."+info.rank;
				damage.text   = Dic.get("boss_damage")+info.damage;
				// The record index is rank minus one, so rank 1 reads record 0, and each of the
				// three items reads bonus0 to bonus2.
				DBCRecord record = DBCManager.getDBC("WorldBoss").getRecord(info.rank-1);
				for(int i=0;i<items.Length;++i)
				{
					items[i].gameObject.SetActive(true);
					items[i].SetData(record.get("bonus"+i).strVal());
				}
			}else{
				obj.gameObject.SetActive(false);
			}
		}
	}
	
	public UIButton m_Close;
	public Transform m_List;
	public Transform m_RankTemplate;
	
	private List<_RankInfo> _RankList = new List<_RankInfo>();
	
	private void Awake()
	{
		// Destroying the panel also runs OnDisable, which clears the flag and the listener.
		m_Close.onClick = Close;
		m_List.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
	}
	
	private void Close(object arg)
	{
		Destroy(gameObject);
	}
	
	private void OnEnable()
	{
		// The flag and listener set here are undone in OnDisable.
		GameData.Event.WorldBoss.rankShowed = true;
		EventSystem.NotifyEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHRANK, OnEvent);
		Refresh();
	}
	
	private void OnDisable()
	{
		GameData.Event.WorldBoss.rankShowed = false;
		EventSystem.RemoveEvent(GUIEvent_WorldBoss.GUI_WORLDBOSS_REFRESHRANK, OnEvent);
	}
	
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_WORLDBOSS_REFRESHRANK":
			Refresh();
			break;
		}
	}
	
	public void Refresh()
	{
		// Rows are only added, never destroyed, and the third loop hides any rows beyond the
		// current list.
		for(int i=_RankList.Count;i<GameData.Event.WorldBoss.rankList.Count;++i)
		{
			AddNew();
		}
		
		for(int i=0;i<GameData.Event.WorldBoss.rankList.Count;++i)
		{
			_RankList[i].Reset(GameData.Event.WorldBoss.rankList[i]);
		}
		
		for(int i=GameData.Event.WorldBoss.rankList.Count;i<_RankList.Count;++i)
		{
			_RankList[i].Reset(null);
		}
		
		SpringPanel panel = m_List.GetComponent<SpringPanel>();
		if(panel!=null)
		{
			// After a refresh, this springs the list back to a fixed offset.
			panel.target = new Vector3(0f,-18f,0f);
			panel.enabled = true;
		}
	}
	
	private void AddNew()
	{
		GameObject obj = (GameObject)Instantiate(m_RankTemplate.gameObject);
		
		_RankInfo info = new _RankInfo(obj.transform);
		obj.transform.parent = m_List.transform;
		// Rows are stacked 78 units apart from y=132, so the third row (Count 2) sits at y=-24.
		obj.transform.localPosition = new Vector3(0f,132-78*_RankList.Count,0f);
		obj.gameObject.SetActive(true);
		obj.transform.localScale = Vector3.one;
		_RankList.Add(info);
	}
	
	private void ShowMore(Vector3 direction)
	{
		int start = GameData.Event.WorldBoss.start;
		if(direction.y > 32)
		{
			// For example, start 5 becomes 0 when dragging upward, and start 85 is clamped to 90
			// when dragging downward.
			start = start - 10 >= 0 ? start - 10 : 0;
			Logger.LogInfo("show upper");
			GameData.Event.WorldBoss.RequestRankList(start,20);
		}else if(direction.y < -32)
		{
			start = start + 10 <= 90 ? start + 10  : 90;
			Logger.LogInfo("show downer");
			GameData.Event.WorldBoss.RequestRankList(start,20);
		}
	}
}
