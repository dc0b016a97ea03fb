/*
 * Drives the league hero panel: it reads the player's hero at the chosen position from
 * GameData.League.Unit and shows it in one of two views, a reward view (interface 0) with
 * experience, rank-up chance and three paid rewards, or a summon view (interface 1) with skills,
 * attributes and summon cost. Switch and ToPos store the chosen view and position, and both end in
 * RefreshPos, which dispatches to RefreshReward or RefreshSummon. Those two share _CurrentHero and
 * the booth model in m_HeroSlot. Button handlers only send requests, and the redraw comes back
 * through the GUI_LEAGUE_UNIT_REFRESHHERO event. Update keeps pushing an action onto the model
 * when it is idle.
 */
using System.Collections;
using UnityEngine;

public class GUILeagueUnit_Hero : GUIBase {
    /// <summary>
    /// Holds the widgets and table data of the four skill slots, indexed 0 to 3; id and record stay
    /// empty until Reset runs, and SelectSkill reads them, so Reset must come first.
    /// </summary>
    public class _HeroSkillInfo {
        public const int avalidSkillNum = 4;
        public HeroInfo info;
        public UISprite[] icon = new UISprite[avalidSkillNum];
        public UISprite[] beselect = new UISprite[avalidSkillNum];
        public UILabel[] level = new UILabel[avalidSkillNum];
        public int[] id = new int[avalidSkillNum];
        public DBCRecord[] record = new DBCRecord[avalidSkillNum];

        /// <summary>
        /// Looks up children named GUISkill_0 to GUISkill_3 under trans, each with Icon, Select and
        /// Level children; FindChild returns null for a missing name, so a missing slot throws on
        /// the next lookup.
        /// </summary>
        public _HeroSkillInfo(Transform trans) {
            for (int i = 0; i < avalidSkillNum; i++) {
                Transform root = trans.FindChild("GUISkill_" + i.ToString());
                icon[i] = root.FindChild("GUISkill_Icon").GetComponent<UISprite>();
                beselect[i] = root.FindChild("GUISkill_Select").GetComponent<UISprite>();
                level[i] = root.FindChild("GUISkill_Level").GetComponent<UILabel>();
            }
        }

        public void Reset(HeroInfo info) {
            for (int i = 0; i < avalidSkillNum; i++) {
                // Skill ids come from the AI table's defaultSkill_i column, matched by the hero's
                // client id; the same id then keys both League_BossSkill and Skill_Level.
                id[i] = DBCManager.getDBC("AI").findValue("defaultSkill_" + i.ToString(), "id", info.getClientID().ToString()).intVal();
                record[i] = DBCManager.getDBC("League_BossSkill").getRecord("id", id[i].ToString());
                // Shows the current level over the record's A value, e.g. level 3 with A of 10
                // gives "3/10"; info.skillLevels needs at least four entries.
                level[i].text = info.skillLevels[i].ToString() + "/" + record[i].get("A").strVal();
                icon[i].spriteName = DBCManager.getDBC("Skill_Level").findValue("icon", "id", id[i].ToString()).strVal();
            }
        }

        /// <summary>
        /// Highlights only the slot at index; an index outside 0 to 3 hides every highlight.
        /// </summary>
        public void Select(int index) {
            for (int i = 0; i < beselect.Length; i++) {
                if (i == index)
                    beselect[i].gameObject.SetActive(true);
                else
                    beselect[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Widgets of one reward entry and the League_BossReward row it currently shows.
    /// </summary>
    class _RewardInfo {
        public UILabel exp;
        public UILabel con;
        public UILabel cost;
        public UISprite costIcon;
        public UIButton reward;
        public DBCRecord record;

        public _RewardInfo(Transform trans) {
            exp = trans.FindChild("GUILEagueUnit_Hero_ExpGain").GetComponent<UILabel>();
            con = trans.FindChild("GUILEagueUnit_Hero_ConGain").GetComponent<UILabel>();
            cost = trans.FindChild("GUILEagueUnit_Hero_Cost").GetComponent<UILabel>();
            costIcon = trans.FindChild("GUILEagueUnit_Hero_CostIcon").GetComponent<UISprite>();
            reward = trans.FindChild("GUILeagueUnit_Hero_Reward").GetComponent<UIButton>();
        }

        public void Reset(DBCRecord record) {
            this.record = record;
            exp.text = Dic.get("league_expplus") + "+" + record.get("grow").strVal();
            con.text = Dic.get("league_cont") + "+" + record.get("contribution").strVal();
            // Cost type 0 shows the money field and 1 the gold field, each with its own icon; any
            // other value leaves the previous cost text and icon in place.
            switch (record.get("costtype").intVal()) {
                case 0:
                    cost.text = record.get("money").strVal();
                    costIcon.spriteName = "UI_juwai_yuanbao";
                    break;
                case 1:
                    cost.text = record.get("gold").strVal();
                    costIcon.spriteName = "UI_shangcheng_jinqian";
                    break;
            }
        }
    }

    public GameObject m_ISummon;
    public UIButton[] m_Skills;
    public UILabel m_SkillName;
    public UILabel m_SkillDesc;
    public UIButton m_SkillLevelUp;
    public UILabel m_SkillCost;
    public UILabel m_SkillLevelNeed;
    public UILabel m_SkillPersent;

    /// <summary>
    /// Four-slot skill view built in Awake from the parent of m_Skills[0].
    /// </summary>
    _HeroSkillInfo _Skill;
    /// <summary>
    /// Index of the selected skill; it is kept when another hero is shown, so the new hero opens on
    /// the same slot.
    /// </summary>
    int _CurrentSkill = 0;
    public UILabel[] m_AttValues;
    public UISlider[] m_AttSliders;

    public GameObject m_IReward;
    public UISlider m_HeroExpBar;
    public UILabel m_HeroExp;
    public UILabel m_HeroName;
    public UILabel m_HeroLevel;
    public Transform[] m_Rewards;
    /// <summary>
    /// Fixed at three entries; Awake writes one per m_Rewards element, so m_Rewards must hold at
    /// most three.
    /// </summary>
    _RewardInfo[] _Rewards = new _RewardInfo[3];
    public UILabel m_RewardDesc;

    public UILabel m_HeroRankUpPersent;
    public UIButton m_HeroRankUp;

    public Transform m_HeroSlot;
    /// <summary>
    /// Booth model id now shown in m_HeroSlot; it starts at 0, and the model is rebuilt only when
    /// the hero's id differs from it.
    /// </summary>
    int _ModelID;
    GameObject _HeroModel;
    public UIButton m_HeroSummon;

    public Effect_Power_Static m_HeroPower;
    public UILabel m_HeroLName;
    public UISprite m_HeroQuality;
    public UILabel m_HeroSummonCost;
    public UILabel m_NoHeroNotice;
    public GameObject m_INoHero;

    public UIButton[] m_Switch;
    public UIButton[] m_ToPos;
    public UILabel m_Fund;

    /// <summary>
    /// Summon cost grows linearly with the league's summon count, base + count * increase, e.g.
    /// 1000 + 3 * 200 = 1600.
    /// </summary>
    int _SummonCostBase;
    int _SummonCostIncreace;

    HeroInfo _CurrentHero;
    /// <summary>
    /// -1 means no view or position chosen yet; RefreshPos, RefreshReward and RefreshSummon return
    /// early on -1.
    /// </summary>
    int _CurrentInterface = -1;
    int _CurrentPos = -1;

    void Awake() {
        _SummonCostBase = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_boss_summon_cost").intVal();
        _SummonCostIncreace = DBCManager.getDBC("Conf").findValue("value", "name", "num_league_boss_summon_cost_inc").intVal();
        m_NoHeroNotice.text = Dic.get("league_nohero");
        m_RewardDesc.text = Dic.get("league_rewarddesc").Replace("\\n", "\n");
        
        // The parent of m_Skills[0] must hold the GUISkill_ children; each button passes its own
        // index to SelectSkill.
        _Skill = new _HeroSkillInfo(m_Skills[0].transform.parent);
        for (int i = 0; i < m_Skills.Length; i++) {
            m_Skills[i].onClick = SelectSkill;
            m_Skills[i].onClickArg = i;
        }

        for (int i = 0; i < m_Rewards.Length; i++) {
            _Rewards[i] = new _RewardInfo(m_Rewards[i]);
            // Rewards are taken by row index, so reward button i sends index i and shows the i-th
            // row of League_BossReward.
            _Rewards[i].Reset(DBCManager.getDBC("League_BossReward").getRecord(i));
            _Rewards[i].reward.onClick = Reward;
            _Rewards[i].reward.onClickArg = i;
        }
        
        for (int i = 0; i < m_Switch.Length; i++) {
            m_Switch[i].onClick = Switch;
            m_Switch[i].onClickArg = i;
        }

        for (int i = 0; i < m_ToPos.Length; i++) {
            m_ToPos[i].onClick = ToPos;
            m_ToPos[i].onClickArg = i;
        }

        m_SkillLevelUp.onClick = SkillLevelUp;
        m_HeroRankUp.onClick = HeroRankUp;
        m_HeroSummon.onClick = HeroSummon;

        // Subscribed for the object's whole lifetime, so hero refreshes arrive even while the
        // panel is disabled; the fund event is tied to OnEnable and OnDisable instead.
        EventSystem.NotifyEvent("GUI_LEAGUE_UNIT_REFRESHHERO", OnEvent);
    }

    void OnDestroy() {
        EventSystem.RemoveEvent("GUI_LEAGUE_UNIT_REFRESHHERO", OnEvent);
    }

    void OnEnable() {
        // With a value of 2 or more, view, position, model and buttons stay as they were; the fund
        // subscription below is made either way.
        if (GameData.League.Unit.jumpToInterface < 2) {
            // Switch returns early when the view is unchanged, so the ToPos call after it is what
            // forces a redraw on re-enable.
            Switch(GameData.League.Unit.jumpToInterface);
            if (_CurrentPos > 0) {
                ToPos(_CurrentPos);
            } else {
                ToPos(0);
            }
            // Stops any SkillAction still running on the model from an earlier showing.
            ResetHeroAction();
            RefreshFund();
            RefreshPosButtons();
        }

        EventSystem.NotifyEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
    }

    void OnDisable() {
        EventSystem.RemoveEvent("GUI_LEAGUE_REFRESHMYLEAGUE", OnEvent);
    }

    void RefreshPosButtons() {
        // Only the first tactic_num buttons of the league level's row are shown, spaced 108 apart
        // and centred on x = 0: with 3 they sit at 108, 0 and -108.
        int num = DBCManager.getDBC("League_Level").getRecord(GameData.League.Manager.myLeague.level).get("tactic_num").intVal();
        for (int i = 0; i < m_ToPos.Length; i++) {
            if (i < num) {
                m_ToPos[i].gameObject.SetActive(true);
                m_ToPos[i].transform.localPosition = new Vector3(54 * (num - 1) - 108 * i, 0.0f, 0.0f);
            } else {
                m_ToPos[i].gameObject.SetActive(false);
            }
        }
    }

    void OnEvent(string evtStr, ArrayList args) {
        switch (evtStr) {
            case "GUI_LEAGUE_UNIT_REFRESHHERO":
                RefreshPos();
                break;
            case "GUI_LEAGUE_REFRESHMYLEAGUE":
                RefreshFund();
                break;
        }
    }

    void RefreshFund() {
        m_Fund.text = GameData.League.Manager.myLeague.fund.ToString();
    }

    /// <summary>
    /// Swaps the tab backgrounds of the old and new view, then redraws; clicking the current tab
    /// does nothing.
    /// </summary>
    void Switch(object arg) {
        if (_CurrentInterface == (int)arg)
            return;
        if (_CurrentInterface >= 0)
            m_Switch[_CurrentInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_hengyeqian02";
        _CurrentInterface = (int)arg;
        m_Switch[_CurrentInterface].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_hengyeqian01";
        RefreshPos();
    }

    /// <summary>
    /// Unlike Switch, this always redraws, even for the position already selected.
    /// </summary>
    void ToPos(object arg) {
        if (_CurrentPos >= 0)
            m_ToPos[_CurrentPos].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lan";
        _CurrentPos = (int)arg;
        m_ToPos[_CurrentPos].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv_01";
        RefreshPos();
    }

    /// <summary>
    /// View 0 hides the summon controls and shows rewards; view 1 shows them and hides the power
    /// effect; any other value draws nothing.
    /// </summary>
    void RefreshPos() {
        if (_CurrentInterface == -1)
            return;
        switch (_CurrentInterface) {
            case 0:
                m_HeroSummonCost.gameObject.SetActive(false);
                m_HeroSummon.gameObject.SetActive(false);
                RefreshReward();
                break;
            case 1:
                m_HeroSummonCost.gameObject.SetActive(true);
                m_HeroSummon.gameObject.SetActive(true);
                m_HeroPower.gameObject.SetActive(false);
                RefreshSummon();
                break;
        }
    }

    void RefreshReward() {
        if (_CurrentPos == -1)
            return;
        // The hero is cached in _CurrentHero for SelectSkill and UpdateHeroAction; when none is at
        // this position, only the no-hero notice is shown.
        HeroInfo info = GameData.League.Unit.getSelfHero(_CurrentPos);
        _CurrentHero = info;
        if (info == null) {
            m_HeroLName.transform.parent.gameObject.SetActive(false);
            m_HeroPower.gameObject.SetActive(false);
            m_ISummon.SetActive(false);
            m_IReward.SetActive(false);
            m_INoHero.SetActive(true);
            return;
        } else {
            m_HeroLName.transform.parent.gameObject.SetActive(true);
            m_HeroPower.gameObject.SetActive(true);
            m_ISummon.SetActive(false);
            m_IReward.SetActive(true);
            m_INoHero.SetActive(false);
        }

        // The slot is cleared and a new booth model requested only when the model id changes;
        // _HeroModel is set by the callback, so it stays null until that runs.
        if (_ModelID != info.GetBoothModel()) {
            DeleteHero();
            _ModelID = info.GetBoothModel();
            info.generatorBoothModel(m_HeroSlot, delegate(GameObject obj) {
                _HeroModel = obj;
            });
        }

        m_HeroPower.SetNum(info.combatEffectiveness);
        m_HeroLevel.text = Dic.get("league_herolv") + info.level.ToString() + "/" + info.GetMaxLevel().ToString();

        m_HeroName.text = Dic.get("Quality_" + info.quality) + Dic.get("point2") + GameData.ItemQuality[info.quality] + info.GetName();
        m_HeroLName.text = info.GetName();
        m_HeroQuality.spriteName = "UI_ICONS_yingxiongpinji0" + (1 + info.quality).ToString();

        DBCRecord levelRecord = DBCManager.getDBC("League_BossLevel").getRecord(info.level);
        // rate_q plus the quality gives the rank-up chance as a fraction, shown times 100, e.g.
        // 0.35 shows 35%.
        float persent = levelRecord.get("rate_q" + info.quality.ToString()).floatVal();
        int maxExp = levelRecord.get("lvup_grow").intVal();
        m_HeroExp.text = GameData.League.Unit.getSelfHeroExp(_CurrentPos).ToString() + "/" + maxExp.ToString();
        // Bar fill is exp divided by lvup_grow, e.g. 50 of 100 gives 0.5.
        m_HeroExpBar.sliderValue = (float)GameData.League.Unit.getSelfHeroExp(_CurrentPos) / (float)maxExp;

        // Rank-up is offered only when the bar is full and the rate is not -1.
        if (persent == -1 || m_HeroExpBar.sliderValue < 1.0f) {
            m_HeroRankUpPersent.gameObject.SetActive(false);
            m_HeroRankUp.gameObject.SetActive(false);
        } else {
            m_HeroRankUpPersent.gameObject.SetActive(true);
            m_HeroRankUpPersent.text = Dic.get("league_sucper") + (persent * 100.0f).ToString() + "%";
            m_HeroRankUp.gameObject.SetActive(true);
        }
    }

    void RefreshSummon() {
        if (_CurrentPos == -1)
            return;
        HeroInfo info = GameData.League.Unit.getSelfHero(_CurrentPos);
        _CurrentHero = info;
        if (info == null) {
            m_HeroLName.transform.parent.gameObject.SetActive(false);
            m_ISummon.SetActive(false);
            m_IReward.SetActive(false);
            m_INoHero.SetActive(true);
            return;
        } else {
            m_HeroLName.transform.parent.gameObject.SetActive(true);
            m_ISummon.SetActive(true);
            m_IReward.SetActive(false);
            m_INoHero.SetActive(false);
        }

        if (_ModelID != info.GetBoothModel()) {
            DeleteHero();
            _ModelID = info.GetBoothModel();
            info.generatorBoothModel(m_HeroSlot, delegate(GameObject obj) {
                _HeroModel = obj;
            });
        }

        m_HeroLName.text = info.GetName();
        m_HeroQuality.spriteName = "UI_ICONS_yingxiongpinji0" + (1 + info.quality).ToString();
        m_HeroSummonCost.text = Dic.get("league_cfund") + (_SummonCostBase + GameData.League.Manager.myLeague.summonCount * _SummonCostIncreace).ToString();

        // Reset must come before SelectSkill, which reads the ids and records it fills.
        _Skill.Reset(info);
        SelectSkill(_CurrentSkill);

        // All four attributes share one cap, read from League_BossCall's max_q column for the
        // hero's quality.
        int maxAtt = DBCManager.getDBC("League_BossCall").findValue("max_q" + info.quality.ToString(), "tid", (info.id / 10000).ToString()).intVal();
        m_AttValues[0].text = (info.force + info.forceEx).ToString() + "/" + maxAtt.ToString();
        m_AttValues[1].text = (info.physique + info.physiqueEx).ToString() + "/" + maxAtt.ToString();
        m_AttValues[2].text = (info.knack + info.knackEx).ToString() + "/" + maxAtt.ToString();
        m_AttValues[3].text = (info.tactic + info.tacticEx).ToString() + "/" + maxAtt.ToString();

        // Each value and bar includes the Ex bonus, e.g. force 60 plus forceEx 15 with a cap of
        // 100 shows 75/100 and fills 0.75.
        m_AttSliders[0].sliderValue = (float)(info.force + info.forceEx) / (float)maxAtt;
        m_AttSliders[1].sliderValue = (float)(info.physique + info.physiqueEx) / (float)maxAtt;
        m_AttSliders[2].sliderValue = (float)(info.knack + info.knackEx) / (float)maxAtt;
        m_AttSliders[3].sliderValue = (float)(info.tactic + info.tacticEx) / (float)maxAtt;
    }

    /// <summary>
    /// Needs a non-null _CurrentHero and a filled _Skill, which holds once RefreshSummon has shown
    /// a hero; chance, cost and level shown are for reaching level + 1.
    /// </summary>
    void SelectSkill(object arg) {
        _CurrentSkill = (int)arg;

        DBCRecord record = _Skill.record[_CurrentSkill];
        int level = _CurrentHero.skillLevels[_CurrentSkill];

        m_SkillName.text = Dic.get(DBCManager.getDBC("Skill_Level").findValue("name", "id", _Skill.id[_CurrentSkill].ToString()).strVal()) + " Lv." + _CurrentHero.skillLevels[_CurrentSkill].ToString();
        int desc_id = record.get("id").intVal();
        DBCRecord descRecord = DBCManager.getDBC("Skill_Level").getRecord("id", desc_id.ToString());
        m_SkillDesc.text = GUISkill.GetDesc(descRecord, level);

        DBCRecord bossRecord = DBCManager.getDBC("League_BossSkill").getRecord("id", _Skill.id[_CurrentSkill].ToString());
        int max_c_1 = bossRecord.get("C1").intVal();
        // C2 is a comma-separated pair: the level where the step changes, then the step per level
        // up to it.
        var list_c_2 = bossRecord.get("C2").strVal().Split(',');
        int change_lv = int.Parse(list_c_2[0]);
        int change_1 = int.Parse(list_c_2[1]);
        var list_c_2_2 = bossRecord.get("C2").strVal().Split(',');
        int change_2 = int.Parse(list_c_2_2[1]);
        int money_1 = bossRecord.get("E1").intVal();
        int money_2 = bossRecord.get("E2").intVal();

        int percent = 0;
        // Success drops by change_1 per level up to change_lv and by change_2 per level after it;
        // e.g. C1 10000, change_lv 5 and change_1 500 at level 2 give 10000 - 3 * 500 = 8500.
        if (level <= change_lv) {
            percent = max_c_1 - (level + 1) * change_1;
        } else {
            percent = max_c_1 - change_lv * change_1 - (level + 1 - change_lv) * change_2;
        }

        // Values are hundredths of a percent, rounded up, so 8500 shows 85%; 10000 or more is
        // capped at 100%.
        m_SkillPersent.text = Dic.get("league_sucper") + ((percent >= 10000) ? 100 : Mathf.CeilToInt(percent / 100.0f)) + "%";
        // Cost is (level + 1) * E1 + E2, e.g. level 2 with E1 200 and E2 1000 costs 1600.
        m_SkillCost.text = Dic.get("league_cfund") + ((level + 1) * money_1 + money_2).ToString();

        // Required level is B1 + B2 * (level + 1), e.g. B1 10 and B2 5 at level 2 need 25.
        int requireLevel = bossRecord.get("B1").intVal() + bossRecord.get("B2").intVal() * (level + 1);
        m_SkillLevelNeed.text = Dic.get("league_clevel") + requireLevel.ToString();

        _Skill.Select(_CurrentSkill);
    }

    /// <summary>
    /// Sends only the position and skill index; the panel redraws when GUI_LEAGUE_UNIT_REFRESHHERO
    /// arrives.
    /// </summary>
    void SkillLevelUp(object arg) {
        GameData.League.Unit.RequestHeroSkillLevelUp(_CurrentPos, _CurrentSkill);
    }

    void HeroRankUp(object arg) {
        GameData.League.Unit.RequestHeroGradeUp(_CurrentPos);
    }

    void HeroSummon(object arg) {
        GameData.League.Unit.RequestHeroSummon(_CurrentPos);
    }

    void Reward(object arg) {
        GameData.League.Unit.RequestHeroReward(_CurrentPos, (int)arg);
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so the child count and indices stay
    /// stable during the loop.
    /// </summary>
    void DeleteHero() {
        int count = m_HeroSlot.GetChildCount();
        for (int i = 0; i < count; i++) {
            var obj = m_HeroSlot.GetChild(i);
            Object.Destroy(obj.gameObject);
        }
    }

    /// <summary>
    /// Runs every frame but pushes an action only when the model has a GameCommand with no current
    /// command, so at most one action is queued at a time.
    /// </summary>
    void UpdateHeroAction() {
        if (_HeroModel == null || _CurrentHero == null)
            return;
        GameCommand gCmd = _HeroModel.GetComponent<GameCommand>();
        if (gCmd == null)
            return;
        if (gCmd.getCurrentCommand() != null)
            return;
        ActionCommand act = new ActionCommand();
        
        int id = _CurrentHero.getClientID() + 501;
        // Rounds down to a multiple of ten and adds 1, e.g. client id 1234 gives 1735, then 1731.
        id = (id / 10) * 10 + 1;
        act.actionID = id;
        act.gameObj = _HeroModel;
        act.PushCommand();
    }

    void ResetHeroAction() {
        if (_HeroModel != null) {
            SkillAction act = _HeroModel.GetComponent<SkillAction>();
            if (act != null) {
                act.stopAction();
            }
        }
    }

    void Update() {
        UpdateHeroAction();
    }
}
