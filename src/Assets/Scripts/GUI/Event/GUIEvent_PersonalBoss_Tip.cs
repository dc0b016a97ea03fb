/*
 * Detail panel for one personal boss. On Awake it binds the close button to destroy the panel and
 * shows the record indexed by the event data's personalBossID. It fills in the icon, name,
 * description and one reward item per bonus column.
 */
using UnityEngine;

public class GUIEvent_PersonalBoss_Tip : MonoBehaviour
{
	public UIButton			m_Close;
	public UISprite			m_Icon;
	public UILabel			m_BossName;
	public UILabel			m_Desc;
	public GUIRewardItem[]	m_Items;
	
	private DBCRecord		_CurrentBoss;

	private void Awake()
	{
		m_Close.onClick = DisableSelf;
		Set(GameData.Event.personalBossID);
	}
	
	public void Set(int tid)
	{
		_CurrentBoss = GameData.Event.PersonalBoss.record[tid];
		Refresh();
	}
	
	void Refresh()
	{
		int bonusId				= _CurrentBoss.get("tid").intVal();
		m_Icon.spriteNameEx		= _CurrentBoss.get("icon").strVal();
		m_BossName.text			= Dic.get(_CurrentBoss.get("dic_name").strVal());
		m_Desc.text				= Dic.get("boss_desc")+Dic.get(_CurrentBoss.get("dic_desc").strVal());
		// Item i shows the record's "bonus"+i value, so the length of the item array sets how many
		// bonus columns are read.
		for(int i = 0 ;	i < m_Items.Length ; i++)
		{
			m_Items[i].gameObject.SetActive(true);
			m_Items[i].SetData(_CurrentBoss.get("bonus"+i).strVal());
		}
	}
	
	void DisableSelf(object arg)
	{
		Destroy(gameObject);
	}
}
