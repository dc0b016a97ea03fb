/*
 * Holds one hero's client-side state, filled from server packets and combined with static table
 * lookups. unpack reads a fixed-order bit stream in this order: header, base and extra stats,
 * skills, tactic levels, training levels, ten item slots, 39 attribute values and a hash.
 * unpackCard reads only the leading part of that stream. refresh must run first, because it
 * creates the attribute objects and the per-track Train helpers that unpack and the training
 * queries rely on. Each nested Train reads its requirements from the "Train" table and reads its
 * live level from the hero's shared train array.
 */
using System.Collections.Generic;

public class HeroInfo : BaseInfo
{
    public int serverID;     // server's id(mcc), hero->id
    public int tID;
    public int slot;

    public const int MaxTacticNum = 8;					// 布阵卡槽
    public const int MaxItemNum = 10;					// 装备
    /// <summary>
    /// Equipment takes the slots right after the eight soul slots, so with MaxItemNum 10 souls sit
    /// at item indexes 0 to 7 and equips at 8 and 9.
    /// </summary>
    public const int EquipOffset = MaxTacticNum;
    public const int SoulOffset = 0;


    #region Attribute

    public const int MaxAttributeNum = 39;

    #endregion

    #region Skill

    public const int MaxSkillCount = 4;

    #endregion

    #region Train

    public const int MaxTrainNum = 35;
    public const int MaxTrainLevel = 10;
    public const int MaxNeedGift = 2;
    // Data
    public int[] train = new int[MaxTrainNum];
    /// <summary>
    /// One Train helper per track, created on the first refresh. The wrappers below index it by
    /// track id, so they need refresh to have run.
    /// </summary>
    public Train[] trainInfo = new Train[MaxTrainNum];
    #region member function
    public int GetTrainNeedLevel(int tid)
    {
        return trainInfo[tid].GetNeedLevel();
    }

    public int GetTrainNeedCosted(int tid)
    {
        return trainInfo[tid].GetNeedCosted();
    }

    public int[] GetTrainNeedGift(int tid)
    {
        return trainInfo[tid].GetNeedGift();
    }

    public int[] GetTrainNeedGiftLevel(int tid)
    {
        return trainInfo[tid].GetNeedGiftLevel();
    }

    public bool CanTrainLevelUp(int tid)
    {
        return trainInfo[tid].CanLevelUp();
    }

    public int GetMaxTrainLevel(int tid)
    {
        return trainInfo[tid].GetMaxLevel();
    }

    /// <summary>
    /// Requirements of one training track, read from the Train row whose tid equals the track
    /// index. It keeps a back-reference to the owning hero so it can read that hero's live level
    /// for the track.
    /// </summary>
    public class Train
    {
        private int id;
        private int[] needLevel;    // 升级的人物式
        private int maxLevel;       // 最大的等级
        private List<int> needGift; // 所有需要的归道
        private int needCosted;     // 所有需要的花费

        HeroInfo hero;

        public Train(HeroInfo info, int index)
        {
            hero = info;
            id = index;
            refresh(index);
        }

        /// <summary>
        /// Shared by every Train instance of every hero. It is loaded on the first refresh and
        /// reused afterwards, including by GetName, GetDesc, GetIcon and GetAttibute.
        /// </summary>
        private static DBCItem _TrainData = null;
        public void refresh(int index)
        {
            if (_TrainData == null)
                _TrainData = DBCManager.getDBC("Train");

            maxLevel = _TrainData.findValue("max_level", "tid", index.ToString()).intVal();
            // 升级所需玩家等级
            string[] needLevels = _TrainData.findValue("need_herolevel", "tid", index.ToString()).strVal().Split(" ".ToCharArray());
            needLevel = new int[MaxTrainLevel];
            // Pads the list to MaxTrainLevel entries with -1. For example, "5 10 15" gives 5, 10,
            // 15 followed by seven -1 values, and GetNeedLevel indexes this by the current level.
            for (int i = 0; i < MaxTrainLevel; ++i)
            {
                if (i < needLevels.Length)
                {
                    needLevel[i] = int.Parse(needLevels[i]);
                }
                else
                {
                    needLevel[i] = -1;
                }
            }
            // 培养所需天赋值
            needCosted = _TrainData.findValue("need_costed", "tid", index.ToString()).intVal();
            // 所需归道类型
            needGift = new List<int>();
            // Reads need_train1 and need_train2 as "track=level" pairs and stores them flat, so
            // "3=2" then "7=1" give needGift [3, 2, 7, 1]. The first column without an '=' stops
            // the loop, so a blank need_train1 also skips need_train2.
            for (int i = 0; i < MaxNeedGift; ++i)
            {
                string[] gifts = _TrainData.findValue("need_train" + (i + 1), "tid", index.ToString()).strVal().Split("=".ToCharArray());
                if (gifts.Length < 2)
                {
                    break;
                }
                needGift.Add(int.Parse(gifts[0]));
                needGift.Add(int.Parse(gifts[1]));
            }
        }

        public string GetName()
        {
            return Dic.get(_TrainData.findValue("dicName", "tid", id.ToString()).strVal());
        }

        public string GetDesc()
        {
            return Dic.get(_TrainData.findValue("dicDesc", "tid", id.ToString()).strVal());
        }

        public string GetIcon()
        {
            return _TrainData.findValue("icon", "tid", id.ToString()).strVal();
        }

        /// <summary>
        /// Reads column "effect" plus index. A missing cell yields null instead of an attribute.
        /// </summary>
        public Att_Append GetAttibute(int index)
        {
            DBCCell attVal = _TrainData.findValue("effect" + index, "tid", id.ToString());
            if (attVal == null)
            {
                return null;
            }
            return Att_Append.Gen(attVal.strVal());
        }

        public HeroInfo GetHero()
        {
            return hero;
        }

        public int GetID()
        {
            return id;
        }

        /// <summary>
        /// Reads the hero's shared train array rather than a cached copy, so it follows each
        /// unpackTrain.
        /// </summary>
        public int GetLevel()
        {
            return hero.train[id];
        }

        public int GetMaxLevel()
        {
            return maxLevel;
        }

        /// <summary>
        /// Returns -1 once the track is at maxLevel; otherwise it uses the current level as the
        /// index into needLevel.
        /// </summary>
        public int GetNeedLevel()
        {
            if (GetLevel() == maxLevel)
            {
                return -1;
            }

            return needLevel[GetLevel()];
        }

        public int GetNeedCosted()
        {
            return needCosted;
        }

        public int[] GetNeedGift()
        {
            if (needGift.Count == 0)
            {
                return null;
            }

            // Takes the even positions of the flat pair list. With [3, 2, 7, 1] this returns track
            // ids [3, 7], and GetNeedGiftLevel below returns the odd positions [2, 1].
            int[] need = new int[needGift.Count / 2];
            for (int i = 0; i < need.Length; ++i)
                need[i] = needGift[i * 2];

            return need;
        }

        public int[] GetNeedGiftLevel()
        {
            if (needGift.Count == 0)
            {
                return null;
            }

            int[] need = new int[needGift.Count / 2];
            for (int i = 0; i < need.Length; ++i)
                need[i] = needGift[i * 2 + 1];

            return need;
        }

        /// <summary>
        /// Checks, in order: the hero level against GetNeedLevel, the hero's total spent training
        /// points against needCosted, then each prerequisite track's level against its required
        /// level. The first failed check returns false.
        /// </summary>
        public bool CanLevelUp()
        {
            if (GetNeedLevel() == -1)
            {
                return true;
            }

            if (hero.level < GetNeedLevel())
            {
                return false;
            }

            if (hero.GetTrainPointUsed() < needCosted)
            {
                return false;
            }

            int[] needG = GetNeedGift();
            int[] needL = GetNeedGiftLevel();

            if (needG == null)
            {
                return true;
            }

            // needG and needL are built from the same pair list, so they have equal length and
            // index i of each refers to the same prerequisite.
            for (int i = 0; i < needG.Length; ++i)
            {
                if (hero.train[needG[i]] < needL[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    #endregion
    #endregion

    public int tactic;
    public int force;
    public int knack;
    public int physique;

    public int forceEx = 0;
    public int physiqueEx = 0;
    public int knackEx = 0;
    public int tacticEx = 0;

    // Data
    public int flag;
    public int quality;
    public int rebuildLevel;
    public int combatEffectiveness;
    public int sp;		// Skill Point
    public bool isSupportHero;
	public int[] skillLevels = new int[MaxSkillCount];
	public int[] tacticLevel = new int[MaxTacticNum];
    public Item[] items = new Item[MaxItemNum];
    /// <summary>
    /// Attribute values at fixed indexes. genNetAttribute maps indexes 4 to 38 onto combat fields,
    /// and CheckHeroAtt hashes all 39.
    /// </summary>
    public Att_Item[] attributes = new Att_Item[MaxAttributeNum];

    /// <summary>
    /// HeroLevel row for the current level, set in unpack and unpackCard. The getters below return
    /// 0 while it is null.
    /// </summary>
    private DBCRecord levelInfo;
    /// <summary>
    /// Read by getMoveSpeed and getAtkSpeed, which return 0 while it is null.
    /// </summary>
    private DBCRecord attributeInfo;

    /// <summary>
    /// Hash string received at the end of unpack and compared by CheckHeroAtt.
    /// </summary>
    public string HeroMd5 = string.Empty;

    /// <summary>
    /// Two-step lookup. The Hero row for tID gives, in column "quality" plus quality (quality2 for
    /// quality 2), a tid into Hero_Data, whose leadership column is returned.
    /// </summary>
    public int getLeaderShip()
    {
        string cid = DBCManager.getDBC("Hero").findValue("quality" + quality, "tid", tID.ToString()).strVal();
        return DBCManager.getDBC("Hero_Data").findValue("leadership", "tid", cid).intVal();
    }

	/// <summary>
	/// Same two-step lookup as getLeaderShip, but reads maxlv.
	/// </summary>
	public int GetMaxLevel()
	{
		string cid = DBCManager.getDBC("Hero").findValue("quality" + quality, "tid", tID.ToString()).strVal();
		return DBCManager.getDBC("Hero_Data").findValue("maxlv", "tid", cid).intVal();
	}

    /// <summary>
    /// Cost of levelling up from the current level, read from the HeroLevel row keyed by level;
    /// GetLevelUpGold below reads the gold column of the same row.
    /// </summary>
    public int GetLevelUpSoul()
    {
        return DBCManager.getDBC("HeroLevel").findValue("consume_jade", "level", level.ToString()).intVal();
    }

    public int GetLevelUpGold()
    {
        return DBCManager.getDBC("HeroLevel").findValue("consume_gold", "level", level.ToString()).intVal();
    }

    public int getOpenSoul()
    {
        if (levelInfo == null)
            return 0;
        return levelInfo.get("open_soul_num").intVal();
    }

    public int getOpenSkill()
    {
        if (levelInfo == null)
            return 0;
        return levelInfo.get("open_skill_num").intVal();
    }

    /// <summary>
    /// Same lookup chain as getLeaderShip, but through getRecord, so a missing Hero or Hero_Data
    /// row returns 0.
    /// </summary>
    public int getMaxZiZhi()
    {
        int cid = tID;
        DBCRecord heroData = DBCManager.getDBC("Hero").getRecord("tid", cid.ToString());
        if (heroData == null)
            return 0;

        cid = heroData.get("quality" + quality).intVal();
        heroData = DBCManager.getDBC("Hero_Data").getRecord("tid", cid.ToString());
        if (heroData == null)
            return 0;

        return heroData.get("talent_limit").intVal();
    }

    /// <summary>
    /// Scales sale_base by quality. For example, sale_base 100 and quality 2 give 100 × 3 × 5 =
    /// 1500.
    /// </summary>
    public int getSale()
    {
        if (levelInfo == null)
            return 0;
        return levelInfo.get("sale_base").intVal() * (quality + 1) * 5;
    }

    #region Items
    
    /// <summary>
    /// Accepts only positions 0 and 1, mapped to item slots 8 and 9. The cast throws if that slot
    /// holds an item that is not an Item_Equip.
    /// </summary>
    public Item_Equip getEquip(int pos)
    {
        if (pos < 0 || pos >= 2)
            return null;
        return (Item_Equip)items[pos + EquipOffset];
    }

    /// <summary>
    /// Positions 0 to 7 map straight to item slots 0 to 7 because SoulOffset is 0.
    /// </summary>
    public Item_Soul getSoul(int pos)
    {
        if (pos < 0 || pos >= MaxTacticNum)
            return null;
        return (Item_Soul)items[pos + SoulOffset];
    }

    #endregion
    
    #region Tip

    public const int TIP_MODE_NULL = 0;
    public const int TIP_MODE_BUTTON = 1;
    public const int TIP_MODE_SKILL = 2;
    /// <summary>
    /// Tooltip mode read back through GetTipTag. Each tooltip call sets it before calling
    /// base.tooltip, so during that call it matches the requested mode.
    /// </summary>
    int _TipTag = TIP_MODE_BUTTON;
    /// <summary>
    /// The parameterless form always resets the mode to TIP_MODE_BUTTON.
    /// </summary>
    public override void tooltip()
    {
        _TipTag = TIP_MODE_BUTTON;
        base.tooltip();
    }

    public void tooltip(int tag)
    {
        _TipTag = tag;
        base.tooltip();
    }

    public int GetTipTag()
    {
        return _TipTag;
    }

    #endregion

    public const int FLAG_TACTIC = (1 << 0);    // 是否在布阵中
    public const int FLAG_BATTLE = (1 << 1);    // 是否被入侵选中

    #region Train Move To Hero, Use Uint64

    /// <summary>
    /// Read from 9 bits in unpackTrain.
    /// </summary>
    public int remainTrain;

    /// <summary>
    /// Sum of all training track levels, recomputed on each unpackTrain and compared against a
    /// track's needCosted in CanLevelUp.
    /// </summary>
    private int _TrainPointUsed = 0;
    public int GetTrainPointUsed()
    {
        return _TrainPointUsed;
    }

    #endregion

    #region Refresh

    /// <summary>
    /// The attribute objects are recreated on every refresh. The Train helpers are created only
    /// once, detected by trainInfo[0] still being null.
    /// </summary>
    public override void refresh()
    {
        base.refresh();

        for (int i = 0; i < MaxAttributeNum; ++i)
            attributes[i] = new Att_Item(i);
        if (trainInfo[0] == null)
        {
            for (int i = 0; i < MaxTrainNum; i++)
                trainInfo[i] = new Train(this, i);
        }
    }

    #endregion

    #region BaseInfo

    public override int getClientID()
    {
        return id;
    }

    public override int getTag()
    {
        return BaseInfo.TYPE_HERO;
    }

    /// <summary>
    /// Starts from the Attribute built for GetAttributeID and overwrites its fields. HP and the
    /// attack and defence values each add two slots (for example, HP is slot 4 plus slot 10), MP is
    /// fixed at 100, and attack speed is divided by slot 16.
    /// </summary>
    public override Attribute genNetAttribute(Charactor ch)
    {
        Attribute att = Attribute.Gen(GetAttributeID(), ch);
        att.MaxHP = att.HP = attributes[4].ToInt() + attributes[10].ToInt();
        att.MaxMP = att.MP = 100;
        att.MinAtk = attributes[5].ToInt() + attributes[11].ToInt();
        att.MaxAtk = attributes[6].ToInt() + attributes[12].ToInt();
        att.MagAtk = attributes[7].ToInt() + attributes[13].ToInt();
        att.PhyDef = attributes[8].ToInt() + attributes[14].ToInt();
        att.MagDef = attributes[9].ToInt() + attributes[15].ToInt();
        att.AtkSpeed /= attributes[16].ToFloat();
        att.Dodge = attributes[18].ToFloat();
        att.Hit = attributes[19].ToFloat();
        att.Crit = attributes[20].ToFloat();
        att.CritValue = attributes[21].ToFloat();
        att.CritRateDown = attributes[22].ToFloat();
        att.CritValueDown = attributes[23].ToFloat();
        att.Thump = attributes[24].ToFloat();
        att.ThumpValue = attributes[25].ToInt();
        att.MortalRate = attributes[26].ToFloat();
        att.IgnorePhyRate = attributes[27].ToFloat();
        att.IgnorePhyValue = attributes[28].ToInt();
        att.Parry = attributes[29].ToFloat();
        att.ParryRate = attributes[30].ToFloat();
        att.ParryValue = attributes[31].ToInt();
        att.ParryDown = attributes[32].ToFloat();
        att.DamageUpRate = attributes[33].ToFloat();
        att.DamageUpValue = attributes[34].ToInt();
        att.DamageDownRate = attributes[35].ToFloat();
        att.DamageDownValue = attributes[36].ToInt();
        att.BloodSuck = attributes[37].ToFloat();
        att.DamageRebound = attributes[38].ToFloat();

        return att;
    }

    public override Attribute genTabAttribute(Charactor ch)
    {
        return Attribute.Gen(GetAttributeID(), ch);
    }

    public float getMoveSpeed()
    {
        if (attributeInfo == null)
            return 0;
        return attributeInfo.get("speed").floatVal();
    }

    /// <summary>
    /// Divides the table attack speed by slot 16 and rounds to two decimals. For example, 1.0 / 3 =
    /// 0.3333 becomes round(33.33) / 100 = 0.33. A slot 16 of zero or less returns 0 instead of
    /// dividing.
    /// </summary>
    public float getAtkSpeed()
    {
        if (attributeInfo == null)
            return 0;
        if (attributes[16].ToFloat() <= 0)
            return 0;

        float speed = attributeInfo.get("atkspeed").floatVal() / attributes[16].ToFloat();
        return (float)(System.Math.Round((double)(speed * 100)) / 100);
    }

    public override int getCombat()
    {
        return combatEffectiveness;
    }

    #endregion

    public int getWeapon()
    {
        return -1;
    }

    /// <summary>
    /// For example, flag 3 sets both bits, so isInvade and isTactic are both true.
    /// </summary>
    public bool isInvade()
    {
        return (flag & FLAG_BATTLE) != 0;
    }

    public bool isTactic()
    {
        return (flag & FLAG_TACTIC) != 0;
    }

    #region Item

    /// <summary>
    /// Out-of-range slots are ignored. A non-null item also gets its pos set to the slot, while
    /// null just clears the slot.
    /// </summary>
    public void pushItem(int slot, Item item)
    {
        if (slot < 0 || slot >= MaxItemNum)
            return;

        items[slot] = item;
        if (item != null)
            item.pos = slot;
    }

    public Item getItem(int slot)
    {
        if (slot < 0 || slot >= MaxItemNum)
            return null;
        return items[slot];
    }

    /// <summary>
    /// Clears the slot without touching the removed item's pos.
    /// </summary>
    public void remove(int slot)
    {
        if (slot < 0 || slot >= MaxItemNum)
            return;

        items[slot] = null;
    }

    #endregion

    /// <summary>
    /// Reads 9 bits of remaining points, then 4 bits for each of the 35 tracks, so levels range 0
    /// to 15. For example, levels 2 and 3 with the rest at 0 give a used total of 5.
    /// </summary>
    public void unpackTrain(NetEvent evt)
    {
        _TrainPointUsed = 0;
        remainTrain = evt.getInt(9);
        for (int i = 0; i < MaxTrainNum; ++i)
        {
            train[i] = evt.getInt(4);
            _TrainPointUsed += train[i];
        }
    }

    #region UnPack

    /// <summary>
    /// Fields must be read in exactly this order and with these bit widths, since each getInt
    /// consumes the next bits of the event.
    /// </summary>
    public void unpack(NetEvent evt)
    {
        flag = evt.getInt(8);
        level = evt.getInt(8);
        quality = evt.getInt(4);
        // Saved before overwriting so the power effect can animate from the old value to the new
        // one.
        int oldcombatEffectiveness = combatEffectiveness;
        combatEffectiveness = evt.getInt(32);
        rebuildLevel = evt.getInt(32);

        // The power effect opens only while one of these five hero screens is the current layer.
        GUIBase bas = GUISystem.getCurrentLayer();
        if (bas != null)
        {
            string layerName = bas.LayerName;
            if (layerName == "GUIHero" || layerName == "GUIHeroList" || layerName == "GUICombine" || layerName == "GUIRebuild" || layerName == "GUIInherit")
            {
                GUISystem.Open("Effect_Power", (ui) =>
                {
                    if (ui != null)
                    {
                        ui.GetComponent<Effect_Power>().SetStartEnd(oldcombatEffectiveness, combatEffectiveness);
                    }
                });
            }
        }

        levelInfo = DBCManager.getDBC("HeroLevel").getRecord("level", level.ToString());
        // On a missing HeroLevel row the method returns before reading stats, skills, training,
        // items, attributes and hash, so those fields keep their previous values.
        if (levelInfo == null)
        {
            Logger.LogError("Load HeroLevel info fail!");
            return;
        }

        force = evt.getInt(16);
        physique = evt.getInt(16);
        knack = evt.getInt(16);
        tactic = evt.getInt(16);

        forceEx = evt.getInt(16);
        physiqueEx = evt.getInt(16);
        knackEx = evt.getInt(16);
        tacticEx = evt.getInt(16);

        sp = evt.getInt(16);

		skillLevels[0] = evt.getInt(7);
		skillLevels[1] = evt.getInt(7);
		skillLevels[2] = evt.getInt(7);
		skillLevels[3] = evt.getInt(7);
        
        for (int i = 0; i < MaxTacticNum; ++i)
            tacticLevel[i] = evt.getInt(4);


        unpackTrain(evt);

        for (int i = 0; i < MaxItemNum; ++i)
        {
            // One presence bit per slot; a 0 clears the slot.
            if (evt.getInt(1) == 1)
            {
                int id = evt.getInt(32);
                int code = evt.getInt(20);
                int tile = evt.getInt(10);

                // Keeps the existing Item object when id and code match and only updates its tile.
                // Otherwise it builds a new item and sets its pos.
                if (items[i] != null && items[i].id == id && items[i].code == code)
                    items[i].tile = tile;
                else
                {
                    items[i] = Item.Gen(id, code, tile);
                    items[i].pos = i;
                }
            }
            else
                items[i] = null;
        }

        // The attributes entries are created by refresh, so refresh must have run before this
        // loop.
        for (int i = 0; i < MaxAttributeNum; ++i)
        {
            attributes[i].data = Encryptor.create(evt.getInt(32));
        }

        HeroMd5 = evt.getString();
    }

    /// <summary>
    /// Concatenates the decoded attribute values as decimal strings with no separator, so values 12
    /// and 5 contribute "125". It then appends a fixed suffix and compares the lowercase MD5 hex of
    /// the result with HeroMd5.
    /// </summary>
    public bool CheckHeroAtt()
    {
        string s = string.Empty;
        for (int i = 0; i < MaxAttributeNum; ++i)
        {
            s += Encryptor.decodeing(attributes[i].data).ToString();
        }
        s += "HERO_ATT_SALT_PLACEHOLDER";
        s = MD5.GetMd5Hash(s).ToLower();
        return s == HeroMd5;
    }
    #region UnPackCard
    /// <summary>
    /// Reads the same leading fields as unpack, with the same widths, but stops after the extra
    /// stats. No power effect, skills, training, items or attributes are read, and slot stores the
    /// card position passed in.
    /// </summary>
    public void unpackCard(int slot, NetEvent evt)
    {
        this.slot = slot;

        flag = evt.getInt(8);
        level = evt.getInt(8);
        quality = evt.getInt(4);
        combatEffectiveness = evt.getInt(32);
        rebuildLevel = evt.getInt(32);

        force = evt.getInt(16);
        physique = evt.getInt(16);
        knack = evt.getInt(16);
        tactic = evt.getInt(16);

        forceEx = evt.getInt(16);
        physiqueEx = evt.getInt(16);
        knackEx = evt.getInt(16);
        tacticEx = evt.getInt(16);

        levelInfo = DBCManager.getDBC("HeroLevel").getRecord("level", level.ToString());
        if (levelInfo == null)
        {
            Logger.LogError("Load HeroLevel info fail!");
            return;
        }
    }
    #endregion
    #endregion
}
