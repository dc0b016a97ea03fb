/*
 * Holds league technology entries, each a _TechnologyInfo wrapping one template clone with its
 * name, level, icon and button. Enabling the window resets every entry with no record, and
 * RefreshLevel writes level 0 against each entry's max.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILeagueTechnology : GUIBase
{
	public UIDraggablePanel m_TechList;
	public Transform m_TechTemplate;

	public UILabel m_Contribution;
	public UILabel m_ContributionCost;

	public UILabel m_TechName;
	public UILabel m_TechDesc;

	public UIButton m_LevelUp;

	public UISprite m_TechIcon;

	private List<_TechnologyInfo> _TechList = new List<_TechnologyInfo>();
	
	void Awake()
	{
		m_LevelUp.onClick = LevelUp;

		for(int i=0,imax = 0;i<imax;++i)
		{
			GameObject item = (GameObject)GameObject.Instantiate(m_TechTemplate);
			item.SetActive(true);
			item.transform.parent = m_TechList.transform;
			item.transform.localScale = Vector3.one;
			// Entries fill columns of two: x steps 88 per pair from -260, and y is 52 for an even
			// count and -52 for an odd one, so count 3 lands at -172, -52.
			item.transform.localPosition = new Vector3(-260f + Mathf.Floor(_TechList.Count/2)*88f,(-_TechList.Count%2*2+1)*52f,0);
			_TechnologyInfo tech = new _TechnologyInfo(item.transform);
			tech.button.onClick = SelectTech;
			tech.button.onClickArg = tech;
			_TechList.Add(tech);
		}

		// Fewer than ten entries turns dragging of the list panel off.
		if(_TechList.Count<10)
		{
			m_TechList.enabled = false;
		}
	}
	void OnDestroy()
	{
	}
	void OnEnable()
	{
		Refresh();
	}
	void OnDisable()
	{
	}
	void Refresh()
	{
		for(int i=0;i<_TechList.Count;i++)
		{
			_TechList[i].Reset(null);
		}
	}
	void RefreshLevel()
	{
		for(int i=0;i<_TechList.Count;i++)
		{
			_TechList[i].SetLevel(0);
		}
	}

	void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_LEAGUE_ARM":
			break;
		}
	}

	void LevelUp(object arg)
	{

	}
	void SelectTech(object arg)
	{
		_TechnologyInfo tech = (_TechnologyInfo)arg;
	}
	class _TechnologyInfo
	{
		public GameObject obj;
		public DBCRecord record;
		public UILabel	name;
		public UILabel	level;
		public UISprite	icon;
		public UIButton button;

		private int max;

		public _TechnologyInfo(Transform trans)
		{
			obj = trans.gameObject;
			button = trans.GetComponent<UIButton>();
			level = trans.FindChild("Level").GetComponent<UILabel>();
			name = trans.FindChild("Name").GetComponent<UILabel>();
			icon = trans.FindChild("Icon").GetComponent<UISprite>();
		}
		public void Reset(DBCRecord record)
		{
			this.record = record;
			this.max = 0;

			if(this.max ==0)
			{
				icon.color = Color.gray;
			}
			else
			{
				icon.color = Color.white;
			}
		}
		public void SetLevel(int num)
		{
			// Shows num/max, for example "0/0" right after Reset.
			level.text = num.ToString()+"/"+max.ToString();
		}
	}
}
