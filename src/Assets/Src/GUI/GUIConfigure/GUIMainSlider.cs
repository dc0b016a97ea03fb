/*
 * Fills up to three lineup panels on a main-screen slider from game data each time the component
 * is enabled. Awake wraps each listed transform in an _EmbattleInfo, which finds its labels,
 * buttons and three hero slots by child name. OnEnable then calls RefreshEmbattleInfo, which fills
 * a panel only when its index is below the user's tactic count. Each filled panel binds its two
 * buttons to that tactic's scene, and each hero slot shows either a hero's icon, level and quality
 * or empty backgrounds.
 */
using UnityEngine;

public class GUIMainSlider : MonoBehaviour
{
    public Transform[] m_EmbattleList;

    /// <summary>
    /// Fixed at three wrappers, so m_EmbattleList must hold at most three entries because both
    /// loops index this array by list position.
    /// </summary>
    _EmbattleInfo[] _EmbattleInfos = new _EmbattleInfo[3]; 



    /// <summary>
    /// Unity runs Awake before OnEnable, so the wrappers exist before the first refresh fills them.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < m_EmbattleList.Length; i++)
        {
            _EmbattleInfos[i] = new _EmbattleInfo(m_EmbattleList[i]);
        }
    }
    private void OnEnable()
    {
        RefreshEmbattleInfo();
    }
    void OnDestroy()
    {
    }

    /// <summary>
    /// Example: with a tactic count of 2 and three panels, panels 0 and 1 get their tactic and
    /// panel 2 is hidden through Reset(null, 0). The hero count is the per-index value stored after
    /// IDX_nTactic0Vice plus one, so a stored 0 shows one hero slot.
    /// </summary>
    void RefreshEmbattleInfo()
    {
        for (int i = 0; i < m_EmbattleList.Length; i++)
        {
            if (i < GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic))
            {
                _EmbattleInfos[i].Reset(GameData.Tactic.GetTacticInfo(i), GameData.UserInfo.getInt(GDUserInfo.IDX_nTactic0Vice + i) + 1);
            }
            else
            {
                _EmbattleInfos[i].Reset(null, 0);
            }
        }
    }

    class _EmbattleInfo
    {
        public UILabel power;
        public UILabel tactics;
        public UILabel tacticsDesc;
        public UIButton button;
        public UIButton embattle;

        public UISprite[] icons = new UISprite[3];

        _HeroInfo[] heros = new _HeroInfo[3];

        TacticInfo info;

        GameObject obj;

        /// <summary>
        /// Indexed by getTacticState(), so that call must return 0 or 1.
        /// </summary>
        Color32[] color = new Color32[]{ new Color32(0, 148, 255, 255), new Color32(224, 106, 26, 255)};

        /// <summary>
        /// Every named child must exist, because GetComponent is called directly on each FindChild
        /// result.
        /// </summary>
        public _EmbattleInfo( Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            for (int i = 0; i < heros.Length; i++)
            {
                heros[i] = new _HeroInfo(trans.FindChild("GUIMain_Deffence_Hero_" + i.ToString()));
            }
            power = trans.FindChild("GUIMain_Deffence_Power").GetComponent<UILabel>();
            tactics = trans.FindChild("GUIMain_Deffence_Tactics").GetComponent<UILabel>();
            tacticsDesc = trans.FindChild("GUIMain_Deffence_TacticsDesc").GetComponent<UILabel>();
            embattle = trans.FindChild("GUIMain_Deffence_Embattle").GetComponent<UIButton>();
        }
        /// <summary>
        /// A null info hides the whole panel. Otherwise both buttons carry info.scene as their
        /// click argument, and num controls how many hero slots are visible.
        /// </summary>
        public void Reset(TacticInfo info, int num)
        {
            this.info = info;

            if (info != null)
            {
                obj.SetActive(true);
                button.onClick = new OnClick(SwitchSence);
                button.onClickArg = info.scene;

                embattle.onClick = new OnClick(GotoEmbattle);
                embattle.onClickArg = info.scene;
                // Example: with num 2, slots 0 and 1 are shown and slot 2 is hidden. units is read
                // only for visible slots, and a null unit shows an empty slot.
                for (int i = 0; i < 3; i++)
                {
                    if (i < num)
                    {
                        heros[i].obj.SetActive(true);
                        if (info.units[i] != null)
                        {
                            heros[i].Reset((HeroInfo)info.units[i].info);
                        }
                        else
                        {
                            heros[i].Reset(null);
                        }
                    }
                    else
                    {
                        heros[i].obj.SetActive(false);
                    }
                }

                // A tactic level of 0 leaves the text white and adds no level suffix.
                string lv = string.Empty;
          
                if (info.tacticlevel != 0)
                {
                    tactics.color = color[info.getTacticState()];
                    tacticsDesc.color = color[info.getTacticState()];
                    lv = " Lv." + info.tacticlevel.ToString();
                }
                else
                {
                    tactics.color = Color.white;
                    tacticsDesc.color = Color.white;
                }
                power.text = Dic.get("battle_power") + info.atk.ToString();
                // The name key is read from the "name" column of the Tactic table row whose id
                // equals GetTacticDBID(), and that key is then localized through Dic.
                tactics.text = Dic.get("battle_tactics") + Dic.get(DBCManager.getDBC("Tactic").findValue("name", "id", info.GetTacticDBID().ToString()).strVal()) + lv;

                // A tactic state of 0 takes its description key from column v5, and any other
                // state uses column v7.
                if (info.tacitcState == 0)
                {
                    tacticsDesc.text = Dic.get("battle_desc") +
                                       Dic.get(
                                           DBCManager.getDBC("Tactic")
                                               .findValue("v5", "id", info.GetTacticDBID().ToString())
                                               .strVal());
                }
                else
                {
                    tacticsDesc.text = Dic.get("battle_desc") +
                                       Dic.get(
                                           DBCManager.getDBC("Tactic")
                                               .findValue("v7", "id", info.GetTacticDBID().ToString())
                                               .strVal());
                }
            }
            else
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// arg is the scene that Reset stored in onClickArg. Without a tactic or a unit in the
        /// first slot, message 46 is opened and the scene is not entered.
        /// </summary>
        void GotoEmbattle(object arg)
        {
            if (info == null || info.units[0] == null)
            {
                GameData.Message.OpenMessage(46);
                return;
            }
            GameData.Tactic.EnterScene((int)arg);
        }
        void SwitchSence( object arg)
        {
            // Requires a live object named "Main" that carries a Pro_Main component.
            GameObject.Find("Main").GetComponent<Pro_Main>().ChangeCity((int)arg);
        }


        class _HeroInfo
        {
            public UISprite bk0;
            public UISprite bk1;
            public UISprite icon;
            public UISprite background;
            public UISprite quality;
            public UILabel  level;

            public HeroInfo info;
            public GameObject obj;

            public _HeroInfo( Transform trans)
            {
                obj = trans.gameObject;
                bk0 = trans.FindChild("GUIMain_Deffence_Hero_Background0").GetComponent<UISprite>();
                bk1 = trans.FindChild("GUIMain_Deffence_Hero_Background1").GetComponent<UISprite>();
                icon = trans.FindChild("GUIMain_Deffence_Hero_Icon").GetComponent<UISprite>();
                quality = trans.FindChild("GUIMain_Deffence_Hero_Quality").GetComponent<UISprite>();
                background = trans.FindChild("GUIMain_Deffence_Hero_IconBackground").GetComponent<UISprite>();
                level = trans.FindChild("GUIMain_Deffence_Hero_Level").GetComponent<UILabel>();
            }

            /// <summary>
            /// A null hero shows the two placeholder backgrounds and hides the hero parts, and a
            /// hero does the reverse. The icon depth of 7 keeps it above the quality frame at 6,
            /// and info.quality must be a valid index into GameData.QualityIcon.
            /// </summary>
            public void Reset( HeroInfo info)
            {
                this.info = info;
                if (info != null)
                {
                    bk0.gameObject.SetActive(false);
                    bk1.gameObject.SetActive(false);
                    level.gameObject.SetActive(true);
                    quality.gameObject.SetActive(true);
                    background.gameObject.SetActive(true);
                    icon.gameObject.SetActive(true);

                    icon.spriteNameEx = info.GetIcon();
                    icon.depth = 7;
                    
                    level.text = "Lv."+info.level.ToString();

                    quality.spriteNameEx = GameData.QualityIcon[info.quality];
                    quality.depth = 6;
                }
                else
                {
                    bk0.gameObject.SetActive(true);
                    bk1.gameObject.SetActive(true);
                    level.gameObject.SetActive(false);
                    quality.gameObject.SetActive(false);
                    background.gameObject.SetActive(false);
                    icon.gameObject.SetActive(false);
                }
            }
        }

    }
}
