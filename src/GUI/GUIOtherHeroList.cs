/*
 * Shows up to nine heroes of a player being viewed. On enable it packs the non-null entries of
 * GameData.Unit.viewHeroList into the first slots, hides the rest, and allows list dragging only
 * above four heroes. Each slot builds its hero booth model through a callback and rebuilds it only
 * when the model id changes. Each frame, every model that has no running command gets an idle
 * action. Clicking a slot shows that hero's tooltip.
 */
using UnityEngine;

public class GUIOtherHeroList : GUIBase
{
    public GameObject[] m_HeroLists;
    public UIPanel m_ListPanel;
    public UILabel m_UserName;

    /// <summary>
    /// Sets the slot array size and every loop bound, so m_HeroLists and viewHeroList need at least
    /// this many entries.
    /// </summary>
    private const int HERO_MAX_COUNT = 9;
    private HeroInfo _CurrentHero;
    private class _HeroInfo
    {
        public GameObject obj;
        public HeroInfo info;
        public GameObject hero;
        /// <summary>
        /// Id of the booth model built in this slot; -1 means none, which forces a rebuild on the
        /// next hero.
        /// </summary>
        public int modelID;
        public UILabel name;
        public UILabel level;
        public Effect_Power_Static heropower;
        public Transform modelSlot;
        public UIButton button;
        public UISprite quality;
        public UILabel rebuildLevel;
        public _HeroInfo(GameObject theHero)
        {
            obj = theHero;
            Transform theHeroPanel = theHero.transform.FindChild("GUIHeroPanel");
            button = theHero.GetComponent<UIButton>();
            level = theHeroPanel.FindChild("GUIHeroList_Level").FindChild("GUIHeroList_Level").GetComponent<UILabel>();
            name = theHeroPanel.FindChild("GUIHeroList_Name").FindChild("GUIHeroList_Name").GetComponent<UILabel>();
            quality = name.transform.parent.FindChild("GUIHeroList_Name_Quality").GetComponent<UISprite>();
            heropower = theHeroPanel.FindChild("Effect_Power_Static").GetComponent<Effect_Power_Static>();
            modelSlot = theHero.transform.FindChild("GUIHeroList_Slot");
            rebuildLevel = theHeroPanel.FindChild("GUIHeroList_RebuildLevel").GetComponent<UILabel>();
            modelID = -1;
        }
        /// <summary>
        /// With a hero, it shows and fills the widgets. With null, it hides them, disables the
        /// button and destroys any model, resetting modelID so a later hero always rebuilds.
        /// </summary>
        public void reset(HeroInfo info)
        {
            this.info = info;
            if (info != null)
            {
                obj.SetActive(true);
                level.transform.parent.gameObject.SetActive(true);
                name.transform.parent.gameObject.SetActive(true);
                modelSlot.gameObject.SetActive(true);
                button.isEnabled = true;
                heropower.gameObject.SetActive(true);
                if(level)
                {
                    level.text = info.level.ToString();
                }
                name.text = info.GetName();
                // The sprite suffix is quality plus one, so quality 0 gives the sprite ending in
                // 01.
                quality.spriteName = "UI_ICONS_yingxiongpinji0" + (info.quality + 1);
                heropower.SetNum(info.getCombat());
                if (info.rebuildLevel == 0)
                {
                    rebuildLevel.gameObject.SetActive(false);
                }
                else
                {
                    rebuildLevel.gameObject.SetActive(true);
                    rebuildLevel.text = Dic.@get("rebuild") + info.rebuildLevel.ToString();
                }
                // The model is rebuilt only when the id differs, so enabling again with the same
                // hero keeps the existing model. The slot's old children are cleared first.
                if (modelID != info.GetBoothModel())
                {
                    DeleteHero();
                    modelID = info.GetBoothModel();

                    // hero is set only when this callback runs; until then UpdateAction does
                    // nothing for the slot.
                    info.generatorBoothModel(modelSlot,delegate(GameObject obj)
                    {
                        hero = obj;
                    });
                }
            }
            else
            {
                rebuildLevel.gameObject.SetActive(false);
                name.transform.parent.gameObject.SetActive(false);
                modelSlot.gameObject.SetActive(false);
                heropower.gameObject.SetActive(false);
                button.isEnabled = false;
                if (hero != null)
                {
                    Destroy(hero);
                    hero = null;
                    modelID = -1;
                }
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the child count and indices stay valid
        /// while looping.
        /// </summary>
        public void DeleteHero()
        {
            int childNum = modelSlot.GetChildCount();
            for (int i = 0; i < childNum; i++)
            {
                Transform child = modelSlot.GetChild(i);
                Destroy(child.gameObject);
            }
        }
        /// <summary>
        /// Does nothing without a model, without a GameCommand, or while a command is running.
        /// Otherwise it pushes an action with id ((clientID + 501) / 10) * 10 + 1; for example,
        /// clientID 1234 gives 1735 and then 1731.
        /// </summary>
        public void UpdateAction()
        {
            if (hero == null)
            {
                return;
            }
            GameCommand command = hero.GetComponent<GameCommand>();
            if (command == null)
            {
                return;
            }
            if (command.getCurrentCommand() != null)
            {
                return;
            }
            ActionCommand resetAction = new ActionCommand();
            int cid = info.getClientID() + 501;
            cid = (cid / 10) * 10 + 1;
            resetAction.actionID = cid;
            resetAction.gameObj = hero;
            resetAction.PushCommand();
        }
        /// <summary>
        /// Stops any SkillAction still running on the model; OnEnable calls this for every slot.
        /// </summary>
        public void resetAction()
        {
            if (hero != null)
            {
                SkillAction action = hero.GetComponent<SkillAction>();
                if (action != null)
                {
                    action.stopAction();
                }
            }
        }
    }
    private _HeroInfo[] _HeroInfos = new _HeroInfo[HERO_MAX_COUNT];
	
    void Awake()
    {
        for (int i = 0; i < HERO_MAX_COUNT; ++i)
        {
            _HeroInfos[i] = new _HeroInfo(m_HeroLists[i]);
            // The slot index is the click argument that ShowTooltip uses to find the slot's hero.
            _HeroInfos[i].button.onClick = ShowTooltip;
            _HeroInfos[i].button.onClickArg = i;
        }
    }
    void OnEnable()
    {
        m_UserName.text = GameData.Unit.RequestViewUserName;
        InitializeHeroList();
        for (int i = 0; i < HERO_MAX_COUNT; ++i)
        {
            _HeroInfos[i].resetAction();
        }
    }
    void OnDisable()
    {
        // On close the list is scrolled back to (0, -2, 0) and its SpringPanel is disabled, so the
        // next opening starts at the top with no leftover spring motion.
        UIPanel.ScrollTo(m_ListPanel, new Vector3(0, -2, 0));
        SpringPanel spring = m_ListPanel.GetComponent<SpringPanel>();
        if (spring != null)
        {
            m_ListPanel.GetComponent<SpringPanel>().enabled = false;
        }
    }

    void Update()
    {
        UpdateAction();
    }
    void ShowTooltip(object arg)
    {
        _HeroInfos[(int)arg].info.tooltip(2);
    }
    void InitializeHeroList()
    {
        int heroNum = 0;
        for (int i = 0; i < HERO_MAX_COUNT; ++i)
        {
            HeroInfo hero = GameData.Unit.viewHeroList[i];
            if (hero != null)
            {
                _HeroInfos[heroNum].reset(hero);
                ++heroNum;
            }
        }
        // Four or fewer heroes fit without scrolling, so dragging is turned off.
        if (heroNum <= 4)
        {
            m_ListPanel.GetComponent<UIDraggablePanel>().enabled = false;
        }
        else
        {
            m_ListPanel.GetComponent<UIDraggablePanel>().enabled = true;
        }
        // Continues from the last filled slot and hides every remaining one.
        for (; heroNum < HERO_MAX_COUNT; ++heroNum)
        {
            _HeroInfos[heroNum].obj.SetActive(false);
        }
    }

    void UpdateAction()
    {
        for (int i = 0; i < HERO_MAX_COUNT; ++i)
        {
            _HeroInfos[i].UpdateAction();
        }
    }
}
