/*
 * Lets the player pick heroes, up to a cap, from nine fixed slots for a boss battle or for
 * defence. Awake binds each slot and reads the mode, boss id, cap and stored slot list from
 * GameData.Event.heroSelectorArgs, then calls SetMode or SetDefendMode. Both fill the slots, drop
 * stale picks, and then either reapply the stored picks or auto-pick occupied slots. Select
 * toggles one slot and keeps the count, the list, the total power and both labels in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIEvent_HeroSelector : MonoBehaviour
{
	/// <summary>
	/// Caches one slot's widgets, found by child name, along with the hero shown in it. The select
	/// sprite's active state is the selection flag.
	/// </summary>
	public class _HeroInfo{
		public UIButton button;
		public UISprite icon;
		public UISprite quality;
		public UILabel level;
		public UISprite border;
		public UISprite select;
		public UILabel rebuildLevel;
		
		public GameObject obj;
		
		public HeroInfo info;
		
		public _HeroInfo(Transform trans){
			obj 		= trans.gameObject;
			button 		= trans.GetComponent<UIButton>();
			icon 		= trans.FindChild("Hero_Icon").GetComponent<UISprite>();
			quality 	= trans.FindChild("Hero_Quality").GetComponent<UISprite>();
			border  	= trans.FindChild("Hero_Border").GetComponent<UISprite>();
			level	= trans.FindChild("Hero_Level").GetComponent<UILabel>();
			select		= trans.FindChild("Hero_Select").GetComponent<UISprite>();
			rebuildLevel = trans.FindChild("Hero_RebuildLevel").GetComponent<UILabel>();
		}
		
		/// <summary>
		/// A null hero hides every part except the select marker, which this method leaves as it
		/// was.
		/// </summary>
		public void Reset(HeroInfo info){
			this.info = info;
			if(info != null){
				icon.gameObject.SetActive(true);
				quality.gameObject.SetActive(true);
				level.gameObject.SetActive(true);
				border.gameObject.SetActive(true);
				icon.spriteNameEx 		= info.GetIcon();
				quality.spriteNameEx 	= GameData.QualityIcon[info.quality];
				level.text 				= "Lv." + info.level;
				if(info.rebuildLevel == 0){
					rebuildLevel.gameObject.SetActive(false);
				}else{
					rebuildLevel.gameObject.SetActive(true);
					rebuildLevel.text = "+" + info.rebuildLevel;
				}
			}else{
				rebuildLevel.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
				quality.gameObject.SetActive(false);
				level.gameObject.SetActive(false);
				border.gameObject.SetActive(false);
			}
		}
		
		public void Select(){
			select.gameObject.SetActive(true);
		}
		
		public void UnSelect(){
			select.gameObject.SetActive(false);
		}
		
		public bool IsBeSelected(){
			return select.gameObject.activeSelf;
		}
	}
	
	private _HeroInfo[] _HeroInfos = new _HeroInfo[9];
	
	public Transform m_List;
	
	public UILabel m_SelectedNum;
	public UILabel m_TotalPower;
	
	public UIButton m_StartBattle;
	public UIButton m_Close;
	
	private int _Count;
	private int _MaxHero;
	private int _HeroCount;
	private List<int> _SelectedList;
	private int _BossID;
	private int _TotalPower;
	
	// Use this for initialization
	private void Awake ()
	{
		for(int i=0;i<_HeroInfos.Length;++i)
		{
			_HeroInfos[i] = new _HeroInfo(m_List.FindChild("HeroSelector_List_"+i));
			_HeroInfos[i].button.onClick = Select;
			// The slot index is passed with each click so that Select knows which slot fired.
			_HeroInfos[i].button.onClickArg = i;
		}

		ArrayList args = GameData.Event.heroSelectorArgs;
		switch((int)args[0])
		{
		case 0:		//个人竞赛
			SetMode((int)args[1],(int)args[2],(List<int>)args[3]);
			break;
		case 1:		//世界竞赛
			SetMode((int)args[1],(int)args[2],(List<int>)args[3]);
			break;
		case 2:		//关卡防守
			SetDefendMode((List<int>)args[3]);
			break;
		}
	}
	
	private void RefreshList()
	{
		for(int i=0;i<_HeroInfos.Length;++i)
		{
			_HeroInfos[i].Reset(GameData.Unit.GetSelfHeroInfoBySlot(i));
		}
	}
	
	private void RefreshSelect()
	{
		_HeroCount = 0;
		_TotalPower = 0;
		for(int i=0;i<_HeroInfos.Length;++i)
		{
			_HeroInfos[i].UnSelect();
		}
		for(int i=0;i<_SelectedList.Count;++i)
		{
			// The loop always takes the head, and Select appends it again, so while Select accepts
			// each entry the count stays fixed. Each stored slot is reapplied once, in order,
			// rebuilding the count and power from zero.
			int selected = _SelectedList[0];
			_SelectedList.RemoveAt(0);
			Select(selected);
		}
	}
	
	private void Select(object arg)
	{
		int index = (int)arg;
		
		HeroInfo info = _HeroInfos[index].info;
		if(info == null)
		{
			return;
		}
		
		if(_HeroInfos[index].IsBeSelected())
		{
			_HeroInfos[index].UnSelect();
			_HeroCount--;
			_SelectedList.Remove(index);
			_TotalPower -= info.combatEffectiveness;
		}else{
			// At the cap, another pick shows message 39 and changes nothing. Deselecting is always
			// allowed.
			if(_HeroCount == _MaxHero)
			{
				GameData.Message.OpenMessage(39);
				return;
			}
			_HeroInfos[index].Select();
			_HeroCount++;
			_SelectedList.Add(index);
			_TotalPower += info.combatEffectiveness;
		}
		
		m_TotalPower.text = Dic.get("boss_totalpower")+_TotalPower;
		m_SelectedNum.text = Dic.get("boss_heroselected")+_HeroCount+"/"+_MaxHero;
	}
	
	private void StartBattle(object arg)
	{
		if(_SelectedList.Count == 0)
		{
			GameData.Message.OpenMessage(62);
			return;
		}
		// A cap of 3 is treated as the personal boss, which needs the boss id. Any other cap goes
		// to the world boss.
		if(_MaxHero == 3)
		{
			GameData.Event.PersonalBoss.RequestStartBattle(_BossID);
		}else{
			GameData.Event.WorldBoss.RequestStartBattle();
		}
	}
	
	private void Close(object arg)
	{
		Destroy(gameObject);
	}
	
	public void SetMode(int bossid, int maxhero, List<int> selectedlist)
	{
		m_StartBattle.onClick = StartBattle;
		m_Close.onClick = Close;
		
		// RefreshList runs first because Select reads each slot's hero.
		RefreshList();
		
		_BossID = bossid;
		_MaxHero = maxhero;
		// The caller's list is kept by reference, so later picks also change the list inside
		// heroSelectorArgs.
		_SelectedList = selectedlist;
		
		for(int i=0;i<selectedlist.Count;++i)
		{
			if(GameData.Unit.GetSelfHeroInfoBySlot(selectedlist[i]) == null)
			{
				selectedlist.RemoveAt(i);
				// Stepping back rechecks the entry that shifted into this index.
				--i;
			}
		}
		
		if(selectedlist.Count == 0)
		{
			// Select appends to this same list, so the loop stops at the cap. For example, a cap
			// of 3 with heroes in slots 0, 2, 5 and 7 selects 0, 2 and 5.
			for(int i=0;i<9 && selectedlist.Count != _MaxHero;++i)
			{
				HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
				if(info == null)
				{
					continue;
				}
				Select(i);
			}
		}else{
			RefreshSelect();
		}
	}
	
	public void SetDefendMode(List<int> selectedlist)
	{
		// Defence has no battle to start, so both buttons push GUI_EVENTDEFEND_REFRESHHERO and
		// close.
		m_StartBattle.onClick = CloseDefendHero;
		m_Close.onClick = CloseDefendHero;
		
		RefreshList();
		
		_MaxHero = 5;
		_SelectedList = selectedlist;
		
		for(int i=0;i<selectedlist.Count;++i)
		{
			if(GameData.Unit.GetSelfHeroInfoBySlot(selectedlist[i]) == null)
			{
				selectedlist.RemoveAt(i);
				--i;
			}
		}
		
		if(selectedlist.Count == 0)
		{
			for(int i=0;i<9 && selectedlist.Count != _MaxHero;++i)
			{
				HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
				if(info == null)
				{
					continue;
				}
				Select(i);
			}
		}else{
			RefreshSelect();
		}
	}
	
	private void CloseDefendHero(object arg)
	{
		EventSystem.PushEvent("GUI_EVENTDEFEND_REFRESHHERO");
		Destroy(gameObject);
	}
}
