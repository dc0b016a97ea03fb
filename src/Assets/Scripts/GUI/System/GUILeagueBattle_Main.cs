/*
 * Shows the league siege overview for one kingdom at a time: its name, illustration, open time and
 * owning league, plus an action button whose label and handler follow the siege war state. Kingdom
 * buttons switch the shown kingdom, and the action and rank buttons send requests through
 * GameData.League.Battle. OnEvent opens the stage, apply or rank window, or refreshes the state,
 * when the matching event arrives.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueBattle_Main : GUIBase {
	public UIButton[]			m_To;
	public UILabel				m_League;
	public UILabel				m_Kingdom;
	public UILabel				m_Time;
	public UIButton				m_Action;
	public UISprite				m_Illustration;
	public UIButton				m_ToRank;
	public UIButton				m_ShowBattle;

	/// <summary>
	/// Open day of the current siege kingdom, set in OnEnable; To compares each shown kingdom's
	/// open day against it.
	/// </summary>
	int							_Today;
	
	void Awake()
	{
		m_ShowBattle.onClick = ShowManual;
		m_ToRank.onClick = ToRank;

		// Each kingdom button passes its own index to To, so button order must match
		// League_Kingdom record ids, as Initialize also assumes.
		for(int i=0;i<m_To.Length;i++)
		{
			m_To[i].onClick = To;
			m_To[i].onClickArg = i;
		}

		Initialize();
		
		EventSystem.NotifyEvent("GUI_LEAGUE_SIEGEVIEW", new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_LEAGUE_BATTLEWARSATTE",new EventDelegate(OnEvent));
	}
	void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_LEAGUE_SIEGEVIEW", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_LEAGUE_BATTLEWARSATTE", new EventDelegate(OnEvent));
	}
	void OnEnable()
	{
		// These two handlers are registered only while the window is enabled, unlike the two
		// registered in Awake for its whole life.
		EventSystem.NotifyEvent("GUI_LEAGUE_SIEGEAPPLYLIST",new EventDelegate(OnEvent));
		EventSystem.NotifyEvent("GUI_LEAGUE_BATTLERANK",new EventDelegate(OnEvent));

		int ikingdom = GameData.League.Battle.GetSiegeKingdom();

		_Today = DBCManager.getDBC("League_Kingdom").getRecord(ikingdom).get("openday").intVal();

		for(int i=0;i<m_To.Length;i++)
		{
			if(i==ikingdom)
			{
				m_To[i].transform.FindChild("Effect").gameObject.SetActive(true);
			}
			else
			{
				m_To[i].transform.FindChild("Effect").gameObject.SetActive(false);
			}
		}

		// Shows the siege kingdom first, then sets the action button from the current war state.
		To(ikingdom);

		RefreshState();
	}
	void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_LEAGUE_SIEGEAPPLYLIST", new EventDelegate(OnEvent));
		EventSystem.RemoveEvent("GUI_LEAGUE_BATTLERANK", new EventDelegate(OnEvent));
	}
	void OnEvent(string evtStr, ArrayList args)
	{
		switch(evtStr)
		{
		case "GUI_LEAGUE_SIEGEVIEW":
			GUISystem.Open("GUILeagueBattle_Stage");
			break;
		case "GUI_LEAGUE_BATTLEWARSATTE":
			RefreshState();
			break;
		case "GUI_LEAGUE_SIEGEAPPLYLIST":
			GUISystem.Open("GUILeagueBattle_Apply");
			break;
		case "GUI_LEAGUE_BATTLERANK":
			GUISystem.Open("GUILeagueBattle_Rank");
			break;
		}
	}

	void Initialize()
	{
		for(int i=0;i<m_To.Length;i++)
		{
			m_To[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = DBCManager.getDBC("League_Kingdom").getRecord(i).get("icon").strVal();
		}
	}
	void RefreshState()
	{
		// States 0 and 1 give the apply button, 2 gives the siege button, and 3 and 4 give the end
		// button; any other value leaves the button as it was.
		switch(GameData.League.Battle.GetSiegeLeagueWarState())
		{
		case 0:
			m_Action.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
			m_Action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegeapp");
			m_Action.onClick = ToApply;
			break;
		case 1:
			m_Action.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
			m_Action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegeapp");
			m_Action.onClick = ToApply;
			break;
		case 2:
			m_Action.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_anniu04";
			m_Action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegebat");
			m_Action.onClick = ToSiege;
			break;
		case 3:
			m_Action.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
			m_Action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegeend");
			m_Action.onClick = ToEnd;
			break;
		case 4:
			m_Action.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
			m_Action.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("league_siegeend");
			m_Action.onClick = ToEnd;
			break;
		}
	}
	
	void To(object arg)
	{
		// arg is a kingdom index, used both as the League_Kingdom record id and as the index into
		// kingdomList.
		int ikindom = (int)arg;
		DBCRecord kindom = DBCManager.getDBC("League_Kingdom").getRecord(ikindom);
		m_Kingdom.text = Dic.get(kindom.get("dic_name").strVal());

		string illustration = kindom.get("illustration").strVal();
		m_Illustration.spriteName = kindom.get("illustration").strVal();


		// The dictionary text holds literal backslash-n pairs, which become real line breaks here.
		m_Time.text = Dic.get("league_opentime").Replace("\\n","\n");
		int oday = kindom.get("openday").intVal();
		// On the open day, the rank and action buttons show and the time gets the today prefix.
		// Otherwise they hide and the prefix comes from the key day_ plus the day number, for
		// example day_3.
		if(oday == _Today)
		{
			m_ToRank.gameObject.SetActive(true);
			m_Action.gameObject.SetActive(true);
			m_Time.text = Dic.get("day_today") + m_Time.text;
			m_Time.color = new Color32(48,255,48,255);
		}
		else
		{
			m_ToRank.gameObject.SetActive(false);
			m_Action.gameObject.SetActive(false);
			m_Time.text = Dic.get("day_"+oday.ToString()) + m_Time.text;
			m_Time.color = new Color32(48,255,0,255);
		}

		KingdomInfoList kingdominfo = GameData.League.Kingdom.kingdomList[(int)arg];
		// A lid of 0 means no league holds the kingdom.
		if(kingdominfo.lid != 0)
		{
			m_League.text = Dic.get("league_capture") + kingdominfo.leagueName;
		}
		else
		{
			m_League.text = Dic.get("league_noowner");
		}
	}	
	void ToSiege(object arg)
	{		
		GameData.League.Battle.RequestSiegeView();
	}
	void ToApply(object arg)
	{
		GameData.League.Battle.RequestApplyList();
	}
	void ToEnd(object arg)
	{
		GameData.Message.OpenMessage(316);
	}
	void ToRank(object arg)
	{
		GameData.League.Battle.RequestAtkInfo();
	}
	void ShowManual(object arg)
	{
		GUISystem.Open("GUILeagueBattle_Manual");
	}
}
