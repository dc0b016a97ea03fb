/*
 * Drives a hero-selection screen. On wake it reads the "Hero_Show" table and, for each icon slot,
 * sets the icon from the "hero_icon" column and builds a matching hidden preview model under
 * _Slot, then selects index 0. The selected index is the shared state. SelectHero hides the
 * previous hero and its highlight, then shows the new one along with its name, icon and detail
 * text. Update keeps the shown hero playing an action whenever its command queue is empty. The
 * confirm button sends the row's "hero_code" through GameData, and a "GUI_SELECTHERO_FAIL" event
 * resets the choice to index 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUISelectHero : GUIBase {

    /// <summary>
    /// -1 means nothing is selected yet: SelectHero skips the un-highlight step only for this
    /// value, and Update does nothing while the index is negative.
    /// </summary>
    private int _SelectedHeroIndex = -1;
    private DBCItem _LoginConfigDBC;

    /// <summary>
    /// Filled in the same order as _HeroIcons, so icon i and _HeroList[i] both come from the table
    /// row whose "index" is i.
    /// </summary>
    private List<_Hero> _HeroList = new List<_Hero>();

    public UIButton     _SelectHeroButton;
    public UIButton[]       _HeroIcons;
    public UISprite         _SelectedHeroIcon;
    public UILabel          _SelectedHeroName;
    public UILabel          _SelectedHeroInfo;
    public Transform        _Slot;

    private GameObject m_oLoginGameObject;

    private void Awake()
    {
        _LoginConfigDBC = DBCManager.getDBC("Hero_Show");
        for (int i=0; i<_HeroIcons.Length; ++i)
        {
            // Each icon passes its own slot number as the click argument, which SelectHero casts
            // back to int.
            _HeroIcons[i].onClick = SelectHero;
            _HeroIcons[i].onClickArg = i;
            _HeroIcons[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteNameEx = _LoginConfigDBC.findValue("hero_icon", "index", i.ToString()).strVal();
            _HeroIcons[i].transform.FindChild("Selected").gameObject.SetActive(false);

            _HeroList.Add(new _Hero(_Slot, _LoginConfigDBC.findValue("hero_model", "index", i.ToString()).intVal(), _LoginConfigDBC.findValue("hero_weapon", "index", i.ToString()).intVal()));
        }

        _SelectHeroButton.onClick = SendChooseHero;

        EventSystem.NotifyEvent("GUI_SELECTHERO_FAIL", OnEvent);

        // Placed after the loop because SelectHero reads _HeroList[0] and the icon's "Selected"
        // child.
        SelectHero(0);

        m_oLoginGameObject = GameObject.Find("Pro_Login");
        if (m_oLoginGameObject != null)
        {
            m_oLoginGameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Together these guards keep the index inside _HeroList, so nothing runs before the first
        // selection.
        if (_SelectedHeroIndex < 0)
        {
            return;
        }

        if (_SelectedHeroIndex >= _HeroList.Count)
        {
            return;
        }

        _HeroList[_SelectedHeroIndex].UpdateAction();
    }

    private void onDestroy( )
    {
        EventSystem.RemoveEvent("GUI_SELECTHERO_FAIL", OnEvent);
    }

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_SELECTHERO_FAIL":
                {
                    // A failed selection reply sends the screen back to the first hero.
                    SelectHero(0);
                }
                break;
        }
    }

    void SelectHero(object arg)
    {
        if (_SelectedHeroIndex != -1)
        {
            _HeroIcons[_SelectedHeroIndex].transform.FindChild("Selected").gameObject.SetActive(false);
            _HeroList[_SelectedHeroIndex].Show(false);
        }

        // arg must be a boxed int within the range of _HeroIcons; any other type makes the cast
        // throw.
        _SelectedHeroIndex = (int)arg;
        _HeroIcons[_SelectedHeroIndex].transform.FindChild("Selected").gameObject.SetActive(true);

        _SelectedHeroIcon.spriteNameEx = _LoginConfigDBC.findValue("hero_icon", "index", _SelectedHeroIndex.ToString()).strVal();
        _SelectedHeroName.text = Dic.get( _LoginConfigDBC.findValue("dic_hero_name", "index", _SelectedHeroIndex.ToString()).strVal() );
        // 将字符串内的"\n"转换为"换行符"
        string strTemp = Dic.get( _LoginConfigDBC.findValue("dic_hero_detail", "index", _SelectedHeroIndex.ToString()).strVal() );
        strTemp = strTemp.Replace ("\\n","\n");
        _SelectedHeroInfo.text = strTemp;

        _HeroList[_SelectedHeroIndex].Show(true);
    }

    void SendChooseHero(object arg)
    {
        // Uses the currently selected row's code, and opens the loading panel before the request
        // is sent.
        int code = _LoginConfigDBC.findValue("hero_code", "index", _SelectedHeroIndex.ToString()).intVal();
        GameData.Loading.OpenLoading("Loading_RegisterHero");
        GameData.UserInfo.RequestSelectHero(code);
    }

    /// <summary>
    /// Wraps one preview model; code is the model ID passed to Generator and also the base for the
    /// action IDs in Show and UpdateAction.
    /// </summary>
    class _Hero
    {
        public GameObject hero;
        public int code;
        public _Hero(Transform tran, int code, int locatorID)
        {
            this.code = code;

            try
            {
                // hero stays null until the generator callback runs, so Show and UpdateAction
                // check for it. The callback adds the Charactor, Movement, GameCommand and
                // SkillAction components, builds locators from the row's "hero_weapon" value, and
                // hides the model.
                Generator.Generate(new Generator.ModelInfo ()
                                   {
                    mModelID = code,
                    mParent = tran,
                    mPosition = Vector3.zero,
                    mLayer = 9
                },
                delegate(GameObject obj)
                {
                    hero = obj;
                    Charactor charactor = hero.AddComponent<Charactor>();
                    hero.AddComponent<Movement>();
                    hero.AddComponent<GameCommand>();
                    hero.AddComponent<SkillAction>();

                    charactor.createLocators(locatorID, false);
                    Show(false);
                });
            }
            catch (Exception e)
            {

                string str = "ChooseHero GenerateHero : \n " + e.Message + "\n" + e.StackTrace;
                Logger.LogError(str);
            }
        }

        public void Show(bool val)
        {
            if (hero != null)
            {
                hero.SetActive(val);

                if (val)
                {
                    ActionCommand cmd = new ActionCommand();
                    // Integer division replaces the last digit with 1: for code 1003, 1003 + 511 =
                    // 1514, 1514 / 10 * 10 = 1510, and adding 1 gives 1511.
                    int actionID = code + 511;
                    actionID = actionID / 10*10 + 1;
                    cmd.actionID = actionID;
                    cmd.gameObj = hero;

                    cmd.PushCommand();
                }
            }
        }

        public void UpdateAction()
        {
            if (hero == null)
            {
                return;
            }

            var gc = hero.GetComponent<GameCommand>();
            if (gc == null)
            {
                return;
            }

            if (gc.getCurrentCommand() != null)
            {
                return;
            }

            ActionCommand cmd = new ActionCommand();
            // Same rounding as in Show but with 501: code 1003 gives 1504 → 1500 → 1501. It is
            // pushed only when getCurrentCommand returns null, so it is queued again every time
            // the queue empties.
            int actionID = code + 501;
            actionID = actionID / 10 * 10 + 1;
            cmd.actionID = actionID;
            cmd.gameObj = hero;

            cmd.PushCommand();
        }
    }
}
