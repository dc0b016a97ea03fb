/*
 * Battle bar that shows an anger gauge and one button per hero on the field for firing final
 * skills. It listens on EventSystem from Start until OnDestroy. Hero add and remove events create
 * or destroy buttons from a template, anger updates fill the gauge and light each hero whose cost
 * is met, and the start of a defence tactic clears all buttons. Pressing a button fires the hero's
 * final skill and, on success, removes the button and pushes EXSKILL_ACTION.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIExSkill : MonoBehaviour
{
	private class _HeroInfo{
		public UISprite icon;
		public UISprite quality;
		public UISprite effect;
		public UISprite assit;
		public UIButton button;
		
		public AIObject ai;
		
		public GameObject obj;
		
		public _HeroInfo(Transform trans){
			obj 		= trans.gameObject;
			button = trans.GetComponent<UIButton>();
			icon   = trans.FindChild("GUIExSkill_Hero_Icon").GetComponent<UISprite>();
			quality= trans.FindChild("GUIExSkill_Hero_Quality").GetComponent<UISprite>();
			effect = trans.FindChild("GUIExSkill_Hero_Effect").GetComponent<UISprite>();
			assit  = trans.FindChild("GUIExSkill_Hero_Assist").GetComponent<UISprite>();
		}

		/// <summary>
		/// The quality frame and assist marker are set only for info tag 0, where the info is
		/// treated as a HeroInfo. Other tags keep the template's look.
		/// </summary>
		public void Reset(AIObject ai){
			this.ai = ai;
			if(ai != null){
				obj.SetActive(true);
				icon.spriteNameEx 	= ai.info.GetIcon();
				icon.depth = 1;
				if(ai.info.getTag() == 0){
					quality.spriteNameEx = GameData.QualityIcon[((HeroInfo)ai.info).quality];
					quality.depth = 0;
					if(((HeroInfo)ai.info).isSupportHero){
						assit.gameObject.SetActive(true);
					}else
					{
						assit.gameObject.SetActive(false);
					}
				}
			}else{
				obj.SetActive(false);
			}
		}
		
		public void Check(float anger)
		{
			if(anger >= ai.info.getAngerCost()){
				effect.gameObject.SetActive(true);
			}else{
				effect.gameObject.SetActive(false);
			}
		}
	}
	
	public UISlider m_AngerBar;
	public Transform m_HeroList;
	
	public UISprite m_BarEffect;
	public UISprite m_BarImage;
	
	public GameObject m_HeroBaseUnit;
	
	private List<_HeroInfo> _HeroInfos = new List<_HeroInfo>();
	
	// Use this for initialization
	private void Start ()
	{
		// Each subscription made here is paired with a removal in OnDestroy.
		EventSystem.NotifyEvent("EXSKILL_ANGER_UPDATE",OnEvent);
		EventSystem.NotifyEvent("ONBATTLE_HERO_ADD", OnEvent);
		EventSystem.NotifyEvent("ONBATTLE_HERO_REMOVE",OnEvent);
		EventSystem.NotifyEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
	}

	private void OnDestroy()
	{
		EventSystem.RemoveEvent("EXSKILL_ANGER_UPDATE",OnEvent);
		EventSystem.RemoveEvent("ONBATTLE_HERO_ADD",OnEvent);
		EventSystem.RemoveEvent("ONBATTLE_HERO_REMOVE",OnEvent);
		EventSystem.RemoveEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
	}
	
	private void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "EXSKILL_ANGER_UPDATE":
			float anger = (float)args[0];
			// The gauge is full at 1000 anger; for example, 500 gives 0.5. The bar effect shows
			// from full upward.
			m_AngerBar.sliderValue = anger/1000;
			if(m_AngerBar.sliderValue >= 1)
			{
				m_BarEffect.gameObject.SetActive(true);
			}else{
				m_BarEffect.gameObject.SetActive(false);
			}
			for(int i=0;i<_HeroInfos.Count;++i)
			{
				_HeroInfos[i].Check(anger);
			}
			break;
		case "ONBATTLE_HERO_ADD":
			Add((AIObject)args[0]);
			break;
		case "ONBATTLE_HERO_REMOVE":
			Remove((AIObject)args[0]);
			break;
		case "GAMELEVEL_DEFEND_STARTTACTIC":
			Clear();
			break;
		}
	}
	
	private void Add(AIObject ai)
	{
		GameObject obj = (GameObject)Instantiate(m_HeroBaseUnit);
		obj.transform.parent = m_HeroList;
		obj.SetActive(true);
		obj.transform.localScale = Vector3.one;
		_HeroInfo info = new _HeroInfo(obj.transform);
		_HeroInfos.Add(info);
		// The hero object itself is the click argument, and Action and Remove compare it by
		// reference.
		info.Reset(ai);
		info.button.onClick = Action;
		info.button.onClickArg = ai;
		
		RefreshList();
	}
	
	private void Remove(AIObject ai)
	{
		// Only the first matching entry is removed, and then the positions are repacked.
		for(int i=0;i<_HeroInfos.Count;++i)
		{
			if(ai == _HeroInfos[i].ai)
			{
				Destroy(_HeroInfos[i].obj);
				_HeroInfos.RemoveAt(i);
				RefreshList();
				return;
			}
		}
	}
	
	private void RefreshList()
	{
		for(int i=0;i<_HeroInfos.Count;++i)
		{
			_HeroInfos[i].obj.SetActive(true);
			// Buttons are packed left to right, 60 units apart by list index, so removals close
			// any gaps.
			_HeroInfos[i].obj.transform.localPosition = new Vector3(i*60,0,0);
		}
	}
	
	private void RefreshAi()
	{
		for(int i=0;i<_HeroInfos.Count;++i)
		{
			if(_HeroInfos[i].ai == null)
			{
				_HeroInfos.RemoveAt(i);
				RefreshList();
			}
		}
	}
	
	private void Action(object arg)
	{
		AIObject ai = (AIObject)arg;

		// The button is removed only when useFinalSkill reports success; otherwise it stays.
		if(ai.useFinalSkill())
		{
			Remove(ai);
			string evt = "EXSKILL_ACTION";
			ArrayList args = new ArrayList();
			args.Add(ai);
			EventSystem.PushEvent(evt,args);
		}
	}
	
	private void Clear()
	{
		// Walks backwards so that RemoveAt doesn't shift entries not yet visited.
		for(int i = _HeroInfos.Count - 1; i >= 0; --i)
		{
			Destroy(_HeroInfos[i].obj);
			_HeroInfos.RemoveAt(i);
		}
	}
	
	public Transform getHeroSkillTrans(int index){
		// An index past the end returns null rather than throwing.
		if(index >= _HeroInfos.Count){
			return null;
		}
		_HeroInfo info = _HeroInfos[index];
		if(info != null){
			return info.obj.transform;
		}
		return null;
	}
}
