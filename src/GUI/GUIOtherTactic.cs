/*
 * Shows up to three defensive lineups of another player. Each entry in m_EmbattleList is wrapped
 * as an _EmbattleInfo with three hero slots, power, tactic name and description, and entries are
 * refreshed on each enable. Clicking an entry enters that scene. The show and hide buttons move
 * the panel with a tween; when it finishes, ShowBackground toggles the fade, swaps the button
 * sprite and turns the matching collider back on.
 */
using UnityEngine;

public class GUIOtherTactic : MonoBehaviour
{
    public Transform[] m_EmbattleList;
    public UIButton m_Return;
    public UIButton m_Show;
    public UIButton m_Hide;
    public TweenPosition m_TweenPos;
    public TweenAlpha m_TweenAlp;
    public BoxCollider m_ShowCollider;
    public BoxCollider m_HideCollider;
    class _EmbattleInfo
    {
        /// <summary>
        /// One hero slot. A filled slot hides its two empty-slot backgrounds and shows icon,
        /// quality frame and level; an empty slot does the opposite.
        /// </summary>
        class _HeroInfo
        {
            public UISprite bk0;
            public UISprite bk1;
            public UISprite icon;
            public UISprite background;
            public UISprite quality;
            public UILabel level;
            public HeroInfo info;
            public GameObject obj;
            public _HeroInfo(Transform trans)
            {
                obj = trans.gameObject;
                bk0 = trans.FindChild("GUIMain_Deffence_Hero_Background0").GetComponent<UISprite>();
                bk1 = trans.FindChild("GUIMain_Deffence_Hero_Background1").GetComponent<UISprite>();
                icon = trans.FindChild("GUIMain_Deffence_Hero_Icon").GetComponent<UISprite>();
                quality = trans.FindChild("GUIMain_Deffence_Hero_Quality").GetComponent<UISprite>();
                background = trans.FindChild("GUIMain_Deffence_Hero_IconBackground").GetComponent<UISprite>();
                level = trans.FindChild("GUIMain_Deffence_Hero_Level").GetComponent<UILabel>();
            }
            public void Reset(HeroInfo info)
            {
                this.info = info;
                if(info != null)
                {
                    bk0.gameObject.SetActive(false);
                    bk1.gameObject.SetActive(false);
                    level.gameObject.SetActive(true);
                    quality.gameObject.SetActive(true);
                    background.gameObject.SetActive(true);
                    icon.gameObject.SetActive(true);
                    icon.spriteNameEx = info.GetIcon();
                    icon.depth = 8;
                    level.text = "Lv." + info.level.ToString();
                    quality.spriteNameEx = GameData.QualityIcon[info.quality];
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
        public UILabel power;
        public UILabel tactics;
        public UILabel tacticsDesc;
        public UIButton button;
        public UISprite[] icons = new UISprite[3];
        TacticInfo info;
        GameObject obj;
        _HeroInfo[] heros = new _HeroInfo[3];
        /// <summary>
        /// Tactic label colors indexed by getTacticState(), so that state must be 0 or 1.
        /// </summary>
        Color32[] color = new Color32[2]
        {
            new Color32(0,148,255,255),
            new Color32(224,106,26,255),
        };

        public _EmbattleInfo(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            for (int i = 0; i < heros.Length; i++)
            {
                heros[i] = new _HeroInfo(trans.FindChild("GUIMain_Deffence_Hero_" + i));
            }
            power = trans.FindChild("GUIMain_Deffence_Power").GetComponent<UILabel>();
            tactics = trans.FindChild("GUIMain_Deffence_Tactics").GetComponent<UILabel>();
            tacticsDesc = trans.FindChild("GUIMain_Deffence_TacticsDesc").GetComponent<UILabel>();
        }

        /// <summary>
        /// A null info hides the whole entry. num is how many hero slots are shown (callers pass
        /// 3); within those, a null unit shows as an empty slot.
        /// </summary>
        public void Reset(TacticInfo info,int num)
        {
            this.info = info;
            if (info == null)
            {
                obj.SetActive(false);
                return;
            }
            obj.SetActive(true);
            button.onClick = SwitchSence;
            // The scene number is the click argument later passed to EnterOtherScene.
            button.onClickArg = info.scene;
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
            string level = string.Empty;
            // A tactic level of 0 keeps the labels white with no level suffix. Otherwise the
            // labels take the state color, and level 2, for example, appends " Lv.2".
            if (info.tacticlevel != 0)
            {
                tactics.color = color[info.getTacticState()];
                tacticsDesc.color = color[info.getTacticState()];
                level = " Lv." + info.tacticlevel.ToString();
            }
            else
            {
				tactics.color = Color.white;
				tacticsDesc.color = Color.white;
            }
            power.text = Dic.@get("battle_power") + info.atk;
            // The tactic name is looked up by id in the "name" column of the Tactic table and then
            // localized.
            tactics.text = Dic.@get("battle_tactics") + Dic.@get(DBCManager.getDBC("Tactic").findValue("name", "id", info.GetTacticDBID().ToString()).strVal()) + level;
            // A tacitcState of 0 takes the description from column v5; any other value takes it
            // from v7.
            if (info.tacitcState == 0)
            {
                tacticsDesc.text = Dic.@get("battle_desc") + Dic.@get(DBCManager.getDBC("Tactic").findValue("v5", "id", info.GetTacticDBID().ToString()).strVal());
            }
            else
            {
                tacticsDesc.text = Dic.@get("battle_desc") + Dic.@get(DBCManager.getDBC("Tactic").findValue("v7", "id", info.GetTacticDBID().ToString()).strVal());
            }
        }

        void SwitchSence(object arg)
        {
            GameData.Tactic.EnterOtherScene((int)arg);
        }
    }
    /// <summary>
    /// Fixed at three entries, so Awake and the refresh loop assume m_EmbattleList holds no more
    /// than three.
    /// </summary>
    _EmbattleInfo[] _EmbattleInfos = new _EmbattleInfo[3];
    void Awake()
    {
        m_Show.onClick = Show;
        m_Show.onClickArg = true;
        m_Hide.onClick = Show;
        m_Hide.onClickArg = false;
        m_TweenPos.onFinished = ShowBackground;
        m_Return.onClick = Return;
        for (int i = 0; i < m_EmbattleList.Length; i++)
        {
            _EmbattleInfos[i] = new _EmbattleInfo(m_EmbattleList[i]);
        }
    }
    void OnEnable()
    {
        RefreshEmbattleInfo();
    }

    void OnDestroy()
    {
    }

    void RefreshEmbattleInfo()
    {
        for (int i = 0; i < m_EmbattleList.Length; i++)
        {
            if (i < GameData.Tactic.GetOtherSceneCount())
            {
                _EmbattleInfos[i].Reset(GameData.Tactic.GetOtherTacticInfo(i), 3);
            }
            else
            {
                _EmbattleInfos[i].Reset(null, 0);
            }
        }
    }
    void Return(object arg)
    {
        GUISystem.Return();
    }
    /// <summary>
    /// The argument is true for the show button and false for the hide button. The pressed button's
    /// collider is disabled so it can't be clicked again mid-tween; ShowBackground turns it back
    /// on.
    /// </summary>
    void Show(object arg)
    {
        m_TweenPos.Toggle();
        if ((bool)arg)
        {
            m_ShowCollider.enabled = false;
        }
        else
        {
            m_HideCollider.enabled = false;
        }
    }
    /// <summary>
    /// A nonzero factor means the tween ended at its forward end, giving sprite 02 and enabling the
    /// hide collider. A factor of 0 means it is back at the start, giving sprite 01 and enabling
    /// the show collider.
    /// </summary>
    void ShowBackground(UITweener tween)
    {
        m_TweenAlp.Toggle();
        if (tween.tweenFactor != 0)
        {
            m_Show.GetComponent<UISprite>().spriteName = "UI_xianshiyincang_02";
            m_HideCollider.enabled = true;
        }
        else
        {
            m_Show.GetComponent<UISprite>().spriteName = "UI_xianshiyincang_01";
            m_ShowCollider.enabled = true;
        }
    }
}
