/*
 * Drives a hero's skill panel: four skill slots whose IDs, level caps and icons come from the AI,
 * Skill and Skill_Level tables. SetHero refills the slots and then SelectSkill, which shows the
 * chosen skill's current and next-level descriptions and what the next level costs in skill
 * points, gold, hero level and items, marking any unmet need in red. Level-up and reset requests
 * go to GameData.Unit. A GUI_USERINFO_REFRESH event, subscribed only while the panel is enabled,
 * redraws the panel and plays the level-up sound. GetDesc fills numeric placeholders in skill
 * descriptions and is public and static for use elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUISkill : MonoBehaviour
{
    public AudioClip            m_AudioLevelUp;
    public UIButton[]           m_Skills;
    public UIButton             m_SkillLevelUp;
    public UIButton             m_Reset;               // 技能重置按钮
    public UILabel              m_SP;
    public UILabel              m_DescName;
    public UILabel              m_DescCurrent;
    public UILabel              m_DescNext;
    public UILabel              m_CostSP;
    public UILabel              m_CostGold;
    public UILabel              m_CostItemNum; // 消耗道具的背包实际数量/道具消耗数量
    public UISprite             m_CostItemIcon;
    public UILabel              m_LevelNeed;
    public UIButton             m_ItemButton;
    public UIButton             m_ShowSPNotice;
    public TweenAlpha           m_SpNotice;
    public Transform            m_SkillList;

    private HeroInfo            _CurrentHero;
    /// <summary>
    /// Stays -1 until the first SelectSkill, which SetHero performs.
    /// </summary>
    private int                 _CurrentSkill = -1;
    private _HeroSkillInfo      _SkillInfo;

    void Awake()
    {
        _SkillInfo = new _HeroSkillInfo(m_SkillList);
        for (int i = 0; i < m_Skills.Length; ++i)
        {
            m_Skills[i].onClick = SelectSkill;
            // The slot index becomes the click argument that SelectSkill casts back to int.
            m_Skills[i].onClickArg = i;
        }

        m_SkillLevelUp.onClick = SkillLevelUp;

        m_Reset.onClick = Reset;

        m_ItemButton.onClick = ShowTooltip;
        m_ShowSPNotice.onPress = ShowSPNotice;
    }

    void OnEnable()
    {
        // The hero is kept while the panel is disabled, so reopening shows fresh data for the same
        // hero.
        if (_CurrentHero != null)
        {
            SetHero(_CurrentHero);
        }

        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList arg)
    {
        switch (evtStr)
        {
            case "GUI_USERINFO_REFRESH":
                // Redraws the current hero and plays the level-up sound on every user-info refresh
                // while enabled.
                SetHero(_CurrentHero);

                NGUITools.PlaySound(m_AudioLevelUp,GameData.Config.getUIVolume());
                break;
        }
    }

    void Reset( object arg )
    {
        DBCItem levelData = DBCManager.getDBC("HeroLevel");
        // The reset price is looked up by the hero's current level; zero selects the free-reset
        // message.
        int money = levelData.findValue("reset_skill_money", "level", _CurrentHero.level.ToString()).intVal();
        if( 0 != money )
        {
            ArrayList al = new ArrayList();
            al.Add( levelData.findValue("reset_skill_money", "level", _CurrentHero.level.ToString()).strVal() );
            // Message 31 shows the price string and offers cancel; message 30 only takes a
            // confirmation.
            GameData.Message.OpenMessage( 31 , al , ComfirmReset , Cancel );
        }
        else
        {
            GameData.Message.OpenMessage( 30 , null , ComfirmReset );
        }
    }

    void ComfirmReset()
    {
        GameData.Unit.RequestHeroSkillReset( _CurrentHero.serverID );
    }

    void Cancel()
    {
    }

    void SkillLevelUp(object arg)
    {
        // Relies on SelectSkill having turned the item count red when the bag holds fewer items
        // than needed; in that case no level-up request is sent.
        if (m_CostItemNum.transform.parent.gameObject.activeSelf && m_CostItemNum.color == Color.red)
        {
            int itemCode = _SkillInfo.record[_CurrentSkill].get("F").intVal();
            // Uses the same integer division as SelectSkill, so itemNeed matches the count shown.
            int itemNeed = (_CurrentHero.skillLevels[_CurrentSkill] + 1) / _SkillInfo.record[_CurrentSkill].get("G").intVal();
            int itemNum = GameData.Bag.GetItemNumByCode(itemCode);
            DBCRecord recordItem = DBCManager.getDBC("Mall").getRecord("code", itemCode.ToString());
            GameObject guinumselect = null;
            GUISystem.Open("GUINumSelect", delegate(GameObject objUI) {
                guinumselect = objUI;
                GUINumSelect GUINUM = guinumselect.GetComponent<GUINumSelect>();
                // Opens a purchase dialog for only the missing amount, itemNeed - itemNum.
                GUINUM.SetBuy(99,
                         recordItem.get("tid").intVal(),
                         recordItem.get("currency").intVal(),
                         recordItem.get("money").intVal(),
                         itemNeed - itemNum,
                         GameData.ItemQuality[recordItem.get("quality").intVal()] + Dic.get(recordItem.get("dic_name").strVal()) + "[-]");
            });
            GameData.Message.OpenMessage(948);
            return;
        }
        GameData.Unit.RequestHeroSkillUp(_CurrentHero.serverID, _CurrentSkill);
    }

    public void SetHero(HeroInfo info)
    {
        if (info == null)
        {
            return;
        }

        _SkillInfo.Reset(info);

        m_SP.text = Dic.get("skill_point") + info.sp.ToString();

        // A different hero starts at skill 0; the same hero keeps the selected skill so a refresh
        // after levelling up stays on it.
        if (_CurrentHero != info)
        {
            _CurrentHero = info;
            SelectSkill(0);
        }
        else
        {
            _CurrentHero = info;
            SelectSkill(_CurrentSkill);
        }
    }

    void SelectSkill(object arg)
    {
        _CurrentSkill = (int)arg;
        // Must run after _SkillInfo.Reset for this hero, since record and id are indexed by the
        // slot number.
        DBCRecord skill = _SkillInfo.record[_CurrentSkill];
        int currentLevel = _CurrentHero.skillLevels[_CurrentSkill];

        // 技能名称+技能等级
        m_DescName.text =
            Dic.get(DBCManager.getDBC("Skill_Level").findValue("name", "id", _SkillInfo.id[_CurrentSkill].ToString()).strVal())
            + " Lv." + _CurrentHero.skillLevels[_CurrentSkill].ToString();

        // 当前技能等级的效果描述
        int currentSkillID = skill.get("id").intVal();
        DBCRecord currentSkill = DBCManager.getDBC("Skill_Level").getRecord("id", currentSkillID.ToString());
        m_DescCurrent.text = GetDesc(currentSkill, currentLevel);

        // 下级技能描述
        if (currentLevel == skill.get("A").intVal())
        {
            m_DescNext.text = Dic.get("skill_name_null");
        }
        else
        {
            m_DescNext.text = GetDesc(currentSkill, currentLevel + 1);
        }

        // 技能升级消耗技能点
        int costSP = skill.get("C1").intVal() + skill.get("C2").intVal() * (currentLevel + 1);
        m_CostSP.text = Dic.get("skill_point") + costSP.ToString();
        m_CostSP.color = costSP <= _CurrentHero.sp ? Color.white : Color.red;

        // 技能升级消耗金币
        int costGold = skill.get("E1").intVal() + skill.get("E2").intVal() * (currentLevel + 1);
        m_CostGold.text = costGold.ToString();
        // Gold is compared with user-info slot 8.
        m_CostGold.color = costGold <= GameData.UserInfo.getInt(8) ? Color.white : Color.red;

        // 技能升级英雄等级需求
        int costLevel = skill.get("B1").intVal() + skill.get("B2").intVal() * (currentLevel + 1);
        m_LevelNeed.text = Dic.get("skill_levelneed") + costLevel.ToString();
        m_LevelNeed.color = costLevel <= _CurrentHero.level ? Color.white : Color.red;

        // 技能升级消耗道具
        int costItemCode = skill.get("F").intVal();
        // Integer division means an item is needed only at some levels: with G = 5, reaching level
        // 4 gives 4 / 5 = 0 (no item), and level 5 gives 5 / 5 = 1.
        int costItemNum = (currentLevel + 1) / skill.get("G").intVal(); // 0代表不需要道具
        if (costItemNum != 0)
        {
            m_CostItemIcon.transform.parent.gameObject.SetActive(true);
            int itemNum = GameData.Bag.GetItemNumByCode(costItemCode);
            m_CostItemNum.text = itemNum.ToString() + "/" + costItemNum.ToString();
            m_CostItemNum.color = itemNum >= costItemNum ? Color.white : Color.red;
            // The generated item is used for the icon and passed to the tooltip button as its
            // click argument.
            Item cost = Item.Gen(0, costItemCode, costItemNum);
            m_CostItemIcon.spriteNameEx = cost.getIcon();
            m_ItemButton.onClickArg = cost;
        }
        else
        {
            m_CostItemIcon.transform.parent.gameObject.SetActive(false);
        }

        _SkillInfo.Select(_CurrentSkill);
    }

    void ShowTooltip(object arg)
    {
        ((Item)arg).tooltip(3);
    }

    /// <summary>
    /// Replaces each "[%base|grow%]" token with base + grow × level, or with "0" at level 0, until
    /// no "[%" remains; "[%10|2.5%]" at level 3 becomes 17.5.
    /// </summary>
    public static string GetDesc( DBCRecord skill, int level )
    {
        // 清除技能描述括位内的内容，将其替换为数值加成
        string strDesc = Dic.get( skill.get("cdescripe").strVal() );
        while( true )
        {
            // 清除技能描述括位内的内容，将其替换为数值加成
            int leftIndex = strDesc.IndexOf("[%");
            int rightIndex = strDesc.IndexOf("%]");
            if( -1 == leftIndex ) break;

            // 将基础基数与成长基数读取出来，计算共计的加成效果
            string[] strModel = strDesc.Substring( leftIndex + 2, rightIndex - leftIndex - 2 ).Split('|');
            // Invariant culture keeps "2.5" parsing the same whatever the device locale.
            double baseValue = double.Parse( strModel[0], System.Globalization.CultureInfo.InvariantCulture);
            double growValue = double.Parse( strModel[1], System.Globalization.CultureInfo.InvariantCulture);
            // Removes the token together with its four bracket characters, then inserts the value
            // where it began.
            strDesc = strDesc.Remove( leftIndex , rightIndex -leftIndex + 2 );

            if( level == 0 )
            {
                strDesc = strDesc.Insert( leftIndex , "0" );
            }
            else
            {
                strDesc = strDesc.Insert( leftIndex , ( baseValue + growValue * level ).ToString() );
            }
        }

        return strDesc;
    }

    void ShowSPNotice(object arg, bool isPress)
    {
        if(isPress)
        {
            // The notice tween plays forward while pressed and backwards on release.
            m_SpNotice.Play(true);
        }
        else
        {
            m_SpNotice.Play(false);
        }
    }

    public int GetCurrentSkill()
    {
        return _CurrentSkill;
    }

    /// <summary>
    /// Holds the four skill slots' widgets and, after Reset, each slot's skill ID and Skill table
    /// record.
    /// </summary>
    public class _HeroSkillInfo
    {
        public HeroInfo info;

        public const int avalidSkillNum = 4;
        public UISprite[] icon = new UISprite[avalidSkillNum];
        public UISprite[] beselect = new UISprite[avalidSkillNum];
        public UILabel[] level = new UILabel[avalidSkillNum];
        public int[] id = new int[avalidSkillNum];
        public DBCRecord[] record = new DBCRecord[avalidSkillNum];

        public _HeroSkillInfo(Transform trans)
        {
            for (int i = 0; i < avalidSkillNum; ++i)
            {
                // Expects children named GUISkill_0 to GUISkill_3, each with Icon, Select and
                // Level children.
                Transform child = trans.FindChild("GUISkill_" + i);
                icon[i] = child.FindChild("GUISkill_Icon").GetComponent<UISprite>();
                beselect[i] = child.FindChild("GUISkill_Select").GetComponent<UISprite>();
                level[i] = child.FindChild("GUISkill_Level").GetComponent<UILabel>();
            }
        }

        public void Reset(HeroInfo info)
        {
            for (int i = 0; i < avalidSkillNum; ++i)
            {
                // Looks up the slot's skill ID in the AI table column defaultSkill_i, using the
                // hero's client ID as the row key.
                id[i] = DBCManager.getDBC("AI").findValue("defaultSkill_" + i, "id", info.getClientID().ToString()).intVal();
                record[i] = DBCManager.getDBC("Skill").getRecord("id", id[i].ToString());
                // Shows "current/max", with the maximum from column A.
                level[i].text = info.skillLevels[i].ToString() + '/' + record[i].get("A").strVal();
                icon[i].spriteName = DBCManager.getDBC("Skill_Level").findValue("icon", "id", id[i].ToString()).strVal();
            }
        }

        /// <summary>
        /// Turns on the highlight for index and off for the other slots; an index outside 0 to 3
        /// clears all highlights.
        /// </summary>
        public void Select(int index)
        {
            for (int i = 0; i < beselect.Length; ++i)
            {
                if (i == index)
                {
                    beselect[i].gameObject.SetActive(true);
                }
                else
                {
                    beselect[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
