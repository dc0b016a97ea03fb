/*
 * Displays the player's heroes on nine fixed cards, each wrapped by a _HeroInfo that binds its
 * labels, sprites, buttons and model slot. Awake builds the wrappers and routes each card click to
 * Switch with the card index. OnEnable fills the cards through InitializeHeroList, then may jump
 * straight to a hero named by GameData.SceneSkip. Heroes are packed onto the leading cards in slot
 * order, so a card index and a hero slot can differ; later updates find a card by comparing
 * info.slot. The level-up button either opens a cost confirmation that ends in
 * GameData.Unit.RequestHeroLevelUp, or opens the grade-up window.
 */
using System.Collections;
using UnityEngine;

public class GUIHeroList : GUIBase {
	public GameObject[] m_HeroLists;
	public UIPanel m_ListPanel;
	public GUIResourceBar m_ResourceBar;
	public UIButton m_ToHeroBag;

	/// <summary>
	/// Nine cards; Awake and the per-card loops index 0 to 8, so m_HeroLists needs at least nine
	/// entries.
	/// </summary>
	private _HeroInfo[] _HeroInfos = new _HeroInfo[9];
	/// <summary>
	/// Set by LevelUp and read by ConfirmLevelUp once the confirmation message returns.
	/// </summary>
	private HeroInfo _CurrentHero;
	
	/// <summary>
	/// One card: caches its child widgets, shows or hides them for a HeroInfo, and owns the model
	/// spawned under modelSlot.
	/// </summary>
	public class _HeroInfo
	{
		public GameObject obj;	
		public HeroInfo info;
		public GameObject hero;
		public int modelID;
		public UILabel name;
		public UILabel level;
		public Effect_Power_Static heropower;
		public Transform modelSlot;
		public UIButton levelup;
		public UIButton button;
		public UISprite quality;
		public UISprite position;
		public UILabel rebuildLevel;
		
		/// <summary>
		/// Children are looked up by fixed names, so each must exist under the card or the chained
		/// lookup throws; modelID -1 marks that no model is loaded yet.
		/// </summary>
		public _HeroInfo(GameObject theHero)
		{
			obj = theHero;
			
			Transform panel = theHero.transform.FindChild("GUIHeroPanel");
			button = theHero.GetComponent<UIButton>();
			level = panel.FindChild("GUIHeroList_Level").FindChild("GUIHeroList_Level").GetComponent<UILabel>();
			name = panel.FindChild("GUIHeroList_Name").FindChild("GUIHeroList_Name").GetComponent<UILabel>();
			quality = name.transform.parent.FindChild("GUIHeroList_Name_Quality").GetComponent<UISprite>();
			levelup = panel.FindChild("GUIHeroLIst_Rankup").GetComponent<UIButton>();
			heropower = panel.FindChild("Effect_Power_Static").GetComponent<Effect_Power_Static>();
			modelSlot = theHero.transform.FindChild("GUIHeroList_Slot");
			position = panel.FindChild("GUIHeroList_Position").GetComponent<UISprite>();
			rebuildLevel = panel.FindChild("GUIHeroList_RebuildLevel").GetComponent<UILabel>();
			
			modelID = -1;
		}
		
		/// <summary>
		/// A null info blanks the card and disables its button; a non-null info fills every widget
		/// and rebuilds the model only when its booth model id changed.
		/// </summary>
		public void reset(HeroInfo info)
		{
			this.info = info;
			// Assigned before the null test, so emptying the card also clears the level-up
			// button's argument.
			levelup.onClickArg = info;
			if(info != null)
			{
				obj.SetActive(true);
				
				level.transform.parent.gameObject.SetActive(true);
				name.transform.parent.gameObject.SetActive(true);
				
				modelSlot.gameObject.SetActive(true);
				levelup.gameObject.SetActive(true);
				button.isEnabled = true;
				heropower.gameObject.SetActive(true);

				if (level)
				{
					level.text = info.level.ToString();
				}
				name.text = info.GetName();
				// The suffix is quality + 1 appended after the fixed prefix, so quality 0 gives a
				// name ending in "01" and quality 2 one ending in "03".
				quality.spriteName = "UI_ICONS_yingxiongpinji0" + (1+info.quality).ToString();

				heropower.SetNum(info.getCombat());
				if (info.rebuildLevel == 0)
				{
					rebuildLevel.gameObject.SetActive(false);
				}
				else
				{
					rebuildLevel.gameObject.SetActive(true);
					rebuildLevel.text = Dic.get("rebuild") + info.rebuildLevel;
				}

				// Clears the marker, then scans three tactics of three units each; unit index 0
				// picks one sprite, indexes 1 and 2 the other, and a later match overwrites an
				// earlier one.
				position.spriteName = string.Empty;
				for (int i = 0; i < 3; i++)
				{
					TacticInfo tactic = GameData.Tactic.GetTacticInfo(i);
					for (int j = 0; j < 3; j++)
					{
						if (tactic.units[j] != null && tactic.units[j].info == info)
						{
							position.gameObject.SetActive(true);
							if (j == 0)
							{
								position.spriteName = "UI_ICONS_zhujiang";
							}
							else
							{
								position.spriteName = "UI_ICONS_fujiang";
							}
						}
					}
				}
				
				// No tactic holds this hero, so the marker is hidden.
				if ( position.spriteName == string.Empty )
				{
					position.gameObject.SetActive(false);
				}

				// Comparing booth model ids avoids rebuilding on every refresh; old slot children
				// are destroyed first, and hero is filled in only when the generator calls
				// finishGenerator.
				if( modelID != info.GetBoothModel())
				{
					DeleteHero();
					modelID = info.GetBoothModel();
					Generator.FinishGenerator finishGenerator = delegate(GameObject model) {
						hero = model;
					};
					
					info.generatorBoothModel( modelSlot, finishGenerator );	
				}
			}
			else
			{
				rebuildLevel.gameObject.SetActive(false);
				position.gameObject.SetActive(false);
				level.transform.parent.gameObject.SetActive(false);
				name.transform.parent.gameObject.SetActive(false);
				modelSlot.gameObject.SetActive(false);
				levelup.gameObject.SetActive(false);
				heropower.gameObject.SetActive(false);
				button.isEnabled = false;
				
				// Setting modelID back to -1 forces the next non-null reset to generate a model
				// again.
				if( hero != null )
				{
					GameObject.Destroy(hero);
					hero = null;
					modelID = -1;
				}
			}
		}

		/// <summary>
		/// Unity's Destroy takes effect after the frame, so the child count stays valid while
		/// looping by index.
		/// </summary>
		public void DeleteHero()
		{
			//找模型slot的下级，如果有，则删除
			int childcount = modelSlot.GetChildCount();
			for (int i = 0; i < childcount; i++)
			{
				Transform child = modelSlot.GetChild(i);
				GameObject.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Pushes an action only when the model exists, has a GameCommand and has no current
		/// command. The id is clientID + 501 rounded down to tens, plus 1; clientID 1234 gives
		/// 1735, then 1731.
		/// </summary>
		public void UpdateAction()
		{
			if (hero == null)
				return;
			GameCommand gameCommand = hero.GetComponent<GameCommand>();
			if (gameCommand == null)
				return;
			
			if( gameCommand.getCurrentCommand() != null )
			{
				return;
			}

			ActionCommand ac = new ActionCommand();
			int actionID = info.getClientID() + 501;
			actionID = (actionID / 10) * 10 + 1;
			ac.actionID = actionID;
			ac.gameObj = hero;
			ac.PushCommand();
		}

		/// <summary>
		/// Stops any SkillAction still running on the model; OnEnable calls this for all nine
		/// cards.
		/// </summary>
		public void resetAction()
		{
			if( hero != null )
			{
				SkillAction mn = hero.GetComponent<SkillAction>();
				if ( mn != null )
				{
					mn.stopAction();
				}
			}
		}
	}

	private void Awake()
	{
		for (int i = 0; i < 9; ++i)
		{
			_HeroInfos[i] = new _HeroInfo( m_HeroLists[i] );
			// The card index is the click argument that Switch passes on to
			// GameData.Unit.SelectHero.
			_HeroInfos[i].button.onClick = Switch;
			_HeroInfos[i].button.onClickArg = i;
		}
		m_ToHeroBag.onClick = ToHeroBag;
	}
	/// <summary>
	/// Cards must be filled before checkSkip, because it counts the cards that hold a hero; when a
	/// skip happens, the method returns before the two events are registered.
	/// </summary>
	private void OnEnable()
	{
		m_ResourceBar.gameObject.SetActive(true);
		InitializeHeroList();

		for (int i = 0; i < 9; ++i)
		{
			_HeroInfos[i].resetAction();
		}

		if (checkSkip())
			return;

		EventSystem.NotifyEvent("GUI_HERO_UPDATEINFO", OnEvent);
		EventSystem.NotifyEvent("GUI_SKIP_ENTERINTERFACE", OnEvent);
	}

	/// <summary>
	/// param[0] is a position among cards holding a hero, so heroPos 2 selects the third such card.
	/// Returns false when no skip is pending or the position lies past the filled cards.
	/// </summary>
	private bool checkSkip()
	{
		if (GameData.SceneSkip.skipName == "GUIHero" && GameData.SceneSkip.SkipParam != null)
		{
			ArrayList param = (ArrayList)(GameData.SceneSkip.SkipParam);
			int heroPos = (int)param[0];
			
			int pos = 0;
			for (int i = 0; i < _HeroInfos.Length; i++)
			{
				if (_HeroInfos[i].info != null)
				{
					if (pos == heroPos)
					{
						Switch(i);
						return true;
					}
					pos++;
				}
			}
		}
		return false;
	}

	private void OnDisable()
	{
		EventSystem.RemoveEvent("GUI_HERO_UPDATEINFO", OnEvent);
		EventSystem.RemoveEvent("GUI_SKIP_ENTERINTERFACE", OnEvent);
	}

	private void OnDestroy()
	{
		EventSystem.RemoveEvent("GUI_HERO_UPDATEINFO", OnEvent);
	}
	
	private void Update()
	{
		UpdateAction();
	}
	
	private void OnEvent(string strEvt, ArrayList args)
	{
		switch (strEvt)
		{
		// args[0] is a hero slot; the level-up action goes to the card's current model before the
		// card is reset.
		case "GUI_HERO_UPDATEINFO":
			playLevelupAction((int)args[0]);
			UpdateHero((int)args[0]);
			break;
		case "GUI_SKIP_ENTERINTERFACE":
			checkSkip();
			break;
		}
	}

	/// <summary>
	/// arg is the HeroInfo that reset stored as onClickArg. The message gets "0", the gold cost and
	/// the soul cost as strings.
	/// </summary>
	private void LevelUp(object arg)
	{
		_CurrentHero = (HeroInfo)arg;

		ArrayList param = new ArrayList();
		param.Add("0");
		param.Add( _CurrentHero.GetLevelUpGold().ToString() );
		param.Add( _CurrentHero.GetLevelUpSoul().ToString() );


		GameData.Message.OpenMessage( 4, param, ConfirmLevelUp, CancelLevelUp );
		
		EventSystem.PushEvent("GUIDE_HEROLEVELUP");
	}
	
	private void ConfirmLevelUp()
	{
		
		int slot = _CurrentHero.serverID;
		
		GameData.Unit.RequestHeroLevelUp( slot );
	}
	
	private void CancelLevelUp()
	{
		Logger.LogInfo("Cancel Level Up");
	}
	
	private void Switch( object arg )
	{
		GameData.Unit.SelectHero((int)arg);
	}
	
	/// <summary>
	/// Matches cards by the slot of the hero they currently show, then refreshes them with freshly
	/// fetched data.
	/// </summary>
	private void UpdateHero( int slot )
	{
		
		HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(slot);
		
		for (int i = 0; i < 9; ++i)
		{
			if ( _HeroInfos[i] != null && _HeroInfos[i].info != null &&
			     _HeroInfos[i].info.slot == slot)
			{
				_HeroInfos[i].reset(info);
				UpdateLevelUp(_HeroInfos[i], info);
			}
		}
	}
	
	/// <summary>
	/// Levels ending in 9 switch the button to grade-up: level 19 opens ShowGradeUp, level 99
	/// leaves no handler, and level 20 uses LevelUp.
	/// </summary>
	private void UpdateLevelUp(_HeroInfo hero, HeroInfo info)
	{
		if (info.level % 10 == 9)
		{
			hero.levelup.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("heroatt_gdup");
			if( info.level == 99 )
			{
				hero.levelup.onClick = null;
			}
			else
			{
				hero.levelup.onClick = ShowGradeUp;
			}
		}
		else
		{
			hero.levelup.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("heroatt_lvlup");
			hero.levelup.onClick = LevelUp;
		}
	}
	
	/// <summary>
	/// Heroes in slots 0, 4 and 7 with five active slots fill cards 0 to 2, leave cards 3 and 4
	/// empty but visible, and hide cards 5 to 8.
	/// </summary>
	private void InitializeHeroList()
	{
		//按槽位加载英雄！
		int index = 0;
		for (int i = 0 ; i < 9 ; ++i)
		{
			HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if (info != null)
			{
				_HeroInfos[index].reset(info);
				UpdateLevelUp(_HeroInfos[index], info);
				++index;
			}
		}
		
		int sloted = GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroActived);
		if (sloted <= 4)
		{
			m_ListPanel.GetComponent<UIDraggablePanel>().enabled = false;
		}
		else
		{
			m_ListPanel.GetComponent<UIDraggablePanel>().enabled = true;
		}
		
		for (; index < 9; ++index)
		{
			if (index < sloted)
			{
				_HeroInfos[index].reset(null);
				_HeroInfos[index].obj.SetActive(true);
			}
			else
			{
				_HeroInfos[index].obj.SetActive(false);
			}
		}
	}
	#region GUIHero_GradeUp
	
	/// <summary>
	/// The hero is handed over in the open callback, and only when a window object is supplied.
	/// </summary>
	private void ShowGradeUp( object arg )
	{
		GUISystem.Open("GUIHero_GradeUp", 
		               delegate(GameObject ui) {
			if( ui != null )
			{
				ui.GetComponent<GUIHeroList_GradeUp>().SetHero((HeroInfo)arg);
			}
		}
		               );
	}
	
	#endregion
	
	#region ToHeroBag
	private void ToHeroBag(object arg)
	{
		GUISystem.Open("GUIHeroBag");
	}
	#endregion
	
	private void UpdateAction()
	{
		for (int i = 0; i < 9; ++i)
		{
			_HeroInfos[i].UpdateAction();
		}
	}

	/// <summary>
	/// Only the first card with a matching slot gets the action. The id is clientID rounded down to
	/// tens, plus 511; 1234 gives 1230, then 1741.
	/// </summary>
	private void playLevelupAction(int slot)
	{
		for (int i = 0; i < 9; ++i)
		{
			if ( _HeroInfos[i] != null && _HeroInfos[i].info != null &&
			     _HeroInfos[i].info.slot == slot)
			{
				GameObject heroObj = _HeroInfos[i].hero;
				int actionID = _HeroInfos[i].info.getClientID() / 10 * 10;
				int oldActionID = actionID + 511;
				ActionCommand ac = new ActionCommand();
				ac.gameObj = heroObj;
				ac.actionID = oldActionID;
				ac.PushCommand();
				break;
			}
		}
	}

}
