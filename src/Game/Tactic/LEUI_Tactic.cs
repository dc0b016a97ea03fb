/*
 * Models a battle formation. TacticCell holds up to four unit stacks (hero or army) for one grid
 * position. TacticInfo owns 76 such cells, three hero slots and a city cell. TacticInfo.refresh
 * looks up the formation record by tactic id and level, then rebuilds each cell's state from that
 * record's code bitmask and empties every cell. The network methods read and write fixed-width bit
 * fields in a set order. Because refresh empties the cells, ResTactic must run before ResCells, or
 * the unpacked cells are wiped. The own value, 0 or not, picks whether units resolve against the
 * player's own data or another player's data.
 */
using UnityEngine;

[System.Serializable]
public class TacticCell
{
    /// <summary>
    /// Number of unit stacks per cell; every loop over units and all unpack bounds use it.
    /// </summary>
    public const int MaxUintSize = 4;
    public const int Cell_Adapter = 0;
    public const int Cell_UnAdapter = 1;
    public int state = Cell_UnAdapter;
    public int slot;
    public Unit[] units = new Unit[MaxUintSize];
    /// <summary>
    /// Passed in by the owning TacticInfo; 0 selects self lookups in unpack, any other value
    /// selects other-player lookups.
    /// </summary>
    private int own;
	/// <summary>
	/// Set by AddUnit, RemoveUnit and Change; Clear and the unpack methods leave it untouched.
	/// </summary>
	private bool Changed;
    public TacticCell(int own)
    {
        this.own = own;
    }

    /// <summary>
    /// Deep copy: each non-null Unit is cloned, and state, slot and Changed are copied too.
    /// </summary>
    public TacticCell Clone()
    {
        TacticCell cell = new TacticCell(own);
        for (int i = 0; i < units.Length; ++i)
        {
            cell.units[i] = units[i] != null ? units[i].Clone() : null;
        }
        cell.state = state;
        cell.slot = slot;
        cell.Changed = Changed;
        return cell;
    }
    public void Clear()
    {
        for (int i = 0; i < MaxUintSize; ++i)
        {
            units[i] = null;
        }
    }
    public int GetUnitCount()
    {
        int count = 0;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (units[i] != null) count++;
        }
        return count;
    }

    public Unit GetUnit(int index)
    {
        if (index < 0 || index >= MaxUintSize) return null;
        return units[index];
    }

    /// <summary>
    /// Sums stack counts rather than counting stacks, so two stacks of 3 and 2 give 5.
    /// </summary>
    public int GetAICount()
    {
        int count = 0;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (units[i] != null)
            {
                count += units[i].num;
            }
        }
        return count;
    }

    /// <summary>
    /// Army stacks whose arm type is Type_Pre or Type_Destroy add nothing; hero stacks and all
    /// other army stacks add their own population.
    /// </summary>
    public int GetPopulation()
    {
        int population = 0;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (units[i] != null)
            {

                if (units[i].info.getTag() == BaseInfo.TYPE_ARM)
                {
                    // 前置部队
                    ArmInfo info = (ArmInfo)units[i].info;
                    if (info.getArmType() == (int)ArmType.Type_Pre || info.getArmType() == (int)ArmType.Type_Destroy)
                    {
                        continue;
                    }
                }
                population += units[i].GetPopulation();
            }
        }
        return population;
    }

    /// <summary>
    /// Adds up the place of army stacks whose arm type is 0, whatever value type holds.
    /// </summary>
    public int GetPlaceByType(int type)
	{
		int num = 0;
		for(int i=0; i<MaxUintSize; ++i)
		{
			if(units[i] != null)
			{
                if (units[i].info.getTag() == BaseInfo.TYPE_ARM)
				{
					// 前置部队
					ArmInfo info = (ArmInfo)units[i].info;
                    if (info.getArmType() == 0)
					{
						// 前锋
						num += units[i].GetPlace();
					}
				}
			}
		}
		return num;
	}
	
	public int GetPlace()
	{
        int num = 0;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (units[i] != null)
            {
                num += units[i].GetPlace();
            }
        }
        return num;
    }

    /// <summary>
    /// Wire layout: a 3-bit stack count, then for each stack a 2-bit tag. A hero then writes a
    /// 32-bit server id and a 4-bit count; an army writes a 14-bit info id and a 4-bit count. Any
    /// other tag writes only the tag bits.
    /// </summary>
    public void pack(NetEvent evt)
    {
        int cnt = this.GetUnitCount();
        evt.putInt(cnt, 3);
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (null == this.units[i])
            {
                continue;
            }
            int tag = this.units[i].info.getTag();
            evt.putInt(tag, 2);
            switch (tag)
            {
                case BaseInfo.TYPE_HERO:
                    {
                        evt.putInt(((HeroInfo)(this.units[i].info)).serverID, 32);
                        evt.putInt(this.units[i].num, 4);
                    } break;
                case BaseInfo.TYPE_ARM:
                    {
                        evt.putInt(this.units[i].info.id, 14);
                        evt.putInt(this.units[i].num, 4);
                    } break;
            }
        }
    }

    /// <summary>
    /// Reads the layout pack writes. Stack i goes into slot i, so stacks come out packed to the
    /// front.
    /// </summary>
    public void unpack(NetEvent evt)
    {
        int num = evt.getInt(3);
        for (int i = 0; i < MaxUintSize; i++)
        {
            units[i] = null;
        }
        // A 3-bit count can reach 7. Every entry is still read so the stream stays aligned, but
        // only the first four are stored.
        for (int i = 0; i < num; ++i)
        {
            int tag = evt.getInt(2);
            int id = 0;
            int number = 1;
            BaseInfo info = null;
            // For an unknown tag no id or count is read, and a null info with count 1 is passed
            // on.
            switch (tag)
            {
                case BaseInfo.TYPE_HERO:
                    {
                        id = evt.getInt(32);
                        number = evt.getInt(4);
                        if (this.own == 0)
                        {
                            info = GameData.Unit.GetSelfHeroInfoByID(id);
                        }
                        else
                        {
                            info = GameData.Unit.GetOtherHeroInfoByID(id);
                        }
                    } break;
                case BaseInfo.TYPE_ARM:
                    {
                        id = evt.getInt(14);
                        number = evt.getInt(4);
                        if (this.own == 0)
                        {
                            info = GameData.Unit.GetSelfArmInfo(id);
                        }
                        else
                        {
                            info = GameData.Unit.GetOtherArmInfo(id);
                        }
                    } break;
            }
            if (i < MaxUintSize)
            {
                upDateUnit(i, info, number);
            }
        }
    }

    /// <summary>
    /// Same layout as unpack, but both kinds of unit come from the league self lists. The hero id
    /// is shifted down by one before the lookup.
    /// </summary>
    public void Leagueunpack(NetEvent evt)
    {
        int num = evt.getInt(3);
        for (int i = 0; i < MaxUintSize; i++)
        {
            units[i] = null;
        }
        for (int i = 0; i < num; ++i)
        {
            int tag = evt.getInt(2);
            int id = 0;
            int number = 1;
            BaseInfo info = null;
            switch (tag)
            {
                case BaseInfo.TYPE_HERO:
                    {
                        id = evt.getInt(32);
                        number = evt.getInt(4);
                        info = GameData.League.Unit.getSelfHero(id - 1);
                    } break;
                case BaseInfo.TYPE_ARM:
                    {
                        id = evt.getInt(14);
                        number = evt.getInt(4);
                        info = GameData.League.Unit.getSelfArm(id);
                    } break;
            }
            if (i < MaxUintSize)
            {
                upDateUnit(i, info, number);
            }
        }
    }

    /// <summary>
    /// Same layout as unpack, resolved against the league other-side lists. The hero id is read
    /// only to consume its 32 bits; getOtherHero takes no id.
    /// </summary>
    public void Siegeunpack(NetEvent evt)
    {
        int num = evt.getInt(3);
        for (int i = 0; i < MaxUintSize; i++)
        {
            units[i] = null;
        }
        for (int i = 0; i < num; ++i)
        {
            int tag = evt.getInt(2);
            int id = 0;
            int number = 1;
            BaseInfo info = null;
            switch (tag)
            {
                case BaseInfo.TYPE_HERO:
                    {
                        id = evt.getInt(32);
                        number = evt.getInt(4);
                        info = GameData.League.Unit.getOtherHero();
                    } break;
                case BaseInfo.TYPE_ARM:
                    {
                        id = evt.getInt(14);
                        number = evt.getInt(4);
                        info = GameData.League.Unit.getOtherArm(id);
                    } break;
            }
            if (i < MaxUintSize)
            {
                upDateUnit(i, info, number);
            }
        }
    }

    /// <summary>
    /// Replaces the slot with a freshly generated unit and discards any previous stack there; slot
    /// is not range-checked.
    /// </summary>
    public void upDateUnit(int slot, BaseInfo info, int num)
    {
        units[slot] = GameData.Unit.Gen(info, num);
    }

    /// <summary>
    /// Refused when the total stack count is exactly 9. A matching stack gets one more; otherwise a
    /// new stack of 1 is put in the last empty slot found. If there is no match and no empty slot,
    /// nothing changes.
    /// </summary>
    public void addBaseInfo(BaseInfo info)
    {
        if (GetAICount() == 9) return;
        bool isFind = false;
        int idle = -1;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            Unit unit = units[i];
            if (unit == null)
            {
                idle = i;
            }
            else if (unit.info == info)
            {
                unit.num++;
                isFind = true;
            }
        }

        if (isFind == false)
        {
            if (idle != -1)
            {
                upDateUnit(idle, info, 1);
            }
        }
    }
    /// <summary>
    /// Only the first matching stack loses one. A stack that reaches 0 leaves a hole and is not
    /// compacted, unlike in RemoveUnit.
    /// </summary>
    public void subBaseInfo(BaseInfo info)
    {
        for (int i = 0; i < MaxUintSize; ++i)
        {
            Unit unit = units[i];
            if (unit != null && unit.info == info)
            {
                unit.num -= 1;
                if (unit.num == 0)
                {
                    units[i] = null;
                }
                return;
            }
        }
    }

    public int getArmSize(int type)
    {
        int sum = 0;
        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (this.units[i] != null
                && this.units[i].info.getTag() == BaseInfo.TYPE_ARM)
            {
                ArmInfo info = (ArmInfo)this.units[i].info;
                if (info.getArmType() == type)
                {
                    sum += this.units[i].num;
                }
            }
        }
        return sum;
    }

    /// <summary>
    /// Place budget per cell is 9. For example, if the cell uses 6 and info.GetPlace() is 2, adding
    /// 2 would reach 10, so nothing is added. Otherwise the count joins the first stack with the
    /// same info, or else a new stack goes into the first empty slot.
    /// </summary>
    public void AddUnit(BaseInfo info, int num)
    {
        if (this.GetPlace() + num * info.GetPlace() > 9)
        {
            return;
        }

        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (this.units[i] != null && info == this.units[i].info)
            {
                Changed = true;
                this.units[i].num += num;
                return;
            }
        }

        for (int i = 0; i < MaxUintSize; ++i)
        {
            if (this.units[i] == null)
            {
                Changed = true;
                this.upDateUnit(i, info, num);
                return;
            }
        }
    }

    /// <summary>
    /// The guard compares against the whole cell's place, not the matching stack's count.
    /// </summary>
    public void RemoveUnit(BaseInfo info, int num)
    {
        if (this.GetPlace() - num * info.GetPlace() < 0)
        {
            return;
        }

        for (int i = 0; i < MaxUintSize; ++i)
        {
            // Assumes stacks are packed to the front: scanning stops at the first empty slot, so a
            // match after a hole is never found.
            if (this.units[i] == null)
            {
                break;
            }

            if (info == this.units[i].info)
            {
                Changed = true;
                this.units[i].num -= num;
                // An emptied stack is closed up by shifting later stacks left. For example,
                // [A,B,C,empty] with A removed becomes [B,C,empty,empty], which keeps the
                // packed-front rule the scan above relies on.
                if (this.units[i].num == 0)
                {
                    this.units[i] = null;
                    for (int j = i; j < MaxUintSize - 1; ++j)
                    {
                        if (this.units[j + 1] == null)
                        {
                            this.units[j] = null;
                            break;
                        }
                        this.units[j] = this.units[j + 1];
                    }
                    this.units[MaxUintSize - 1] = null;
                }
                return;
            }
        }
    }
	
	public void Change()
	{
		Changed = true;
	}
	
	public bool IsChanged()
	{
		return Changed;
	}
}

[System.Serializable]
public class TacticInfo
{
    /// <summary>
    /// Bit flags in flag: bit 0 marks the formation as deployed, and bits 1 to 3 mark hero slots 0
    /// to 2 as active. FLAG_REVERSE is also used as a bit width in ResHeros.
    /// </summary>
    public const int FLAG_ACTIVE = 1 << 0;
    public const int FLAG_ACTIVE_MAIN = 1 << 1;
    public const int FLAG_ACTIVE_VICE_A = 1 << 2;
    public const int FLAG_ACTIVE_VICE_B = 1 << 3;
    public const int FLAG_REVERSE = 1 << 4;

    /// <summary>
    /// Size of cells; only the first 25 form the 5 by 5 grid read by calculateCellType.
    /// </summary>
    public const int MaxTacticCellNum = 76;
    public const int MaxTacticHero = 3;
	/// <summary>
	/// Number of leading cells refreshDefend sets up; cells from 66 on keep their old state.
	/// </summary>
	public const int MaxDefendCellNum = 66;
	
	public int flag = 0;
    public int own = 0;
    public int scene = 0;
    public int atk = 0;
    public int tacticlevel = 0;
    public int tacitcID = 0;
	public int tacitcState = 0;
	public int userlevel = 0;	// 用户等级
    // base info
    public int code = 0;
    public string city_scene;
    // heros
    public Unit[] units = new Unit[MaxTacticHero];
    // tactic cells
    public TacticCell[] cells = new TacticCell[MaxTacticCellNum];
	
	/// <summary>
	/// Separate cell holding the generated city unit in slot 0; its slot index is -1 so it never
	/// aliases a grid cell.
	/// </summary>
	public TacticCell city;
	
	public int[] MaxArmNum = new int[]{100, 5, 5, 5};	// 兵数上限, 前线, 中军, 后军

    /// <summary>
    /// Every cell is created unavailable and knows its own index, so cells is never null after
    /// construction.
    /// </summary>
    public TacticInfo(int own)
    {
        this.own = own;
        for (int i = 0; i < MaxTacticCellNum; ++i)
        {
            this.cells[i] = new TacticCell(own);
            this.cells[i].state = TacticCell.Cell_UnAdapter;
            this.cells[i].slot = i;
        }
        this.city = new TacticCell(own);
        this.city.state = TacticCell.Cell_UnAdapter;
        this.city.slot = -1; ;
        for (int i = 0; i < MaxTacticHero; ++i)
        {
            this.units[i] = null;
        }
		
		this.tacitcState = 0;
    }

    /// <summary>
    /// Index maps to row index/5 and column index%5 on a 5 by 5 grid; indices outside 0 to 24 are
    /// always unavailable. State 0 reads bit index directly, and any other state mirrors rows top
    /// to bottom. For example, index 7 is row 1, column 2: state 0 reads bit 7, while the mirrored
    /// form reads bit (4-1)*5+2 = 17.
    /// </summary>
    public static int calculateCellType(int code, int state, int index)
    {
        if (index >= 25 || index < 0) return TacticCell.Cell_UnAdapter;
        bool b = false;
        int i = index / 5;
        int j = index % 5;
        if (state == 0)
        {
            b = (code & (1 << index)) != 0;
        }
        else
        {
            b = (code & (1 << ((4 - i) * 5 + j))) != 0;
        }

        return b ? TacticCell.Cell_Adapter : TacticCell.Cell_UnAdapter;
    }


    public TacticInfo Clone()
    {
        TacticInfo ti = new TacticInfo(this.own);
        for (int i = 0; i < this.units.Length; ++i)
        {
            ti.units[i] = this.units[i] != null ? this.units[i].Clone() : null;
        }
        for (int i = 0; i < this.cells.Length; ++i)
        {
            ti.cells[i] = this.cells[i] != null ? this.cells[i].Clone() : null;
        }
        ti.flag = this.flag;
        ti.scene = this.scene;
        ti.atk = this.atk;
        ti.tacticlevel = this.tacticlevel;
        ti.tacitcID = this.tacitcID;
        ti.tacitcState = this.tacitcState;
        ti.userlevel = this.userlevel;
        ti.code = this.code;
        ti.city_scene = this.city_scene;
        ti.city = this.city != null ? this.city.Clone() : null;
		// The loaded table record is carried over, so getBuffID and getMaxArm on the copy work
		// without another refresh.
		ti.tacticInfo = tacticInfo;
        return ti;
    }
	
	private DBCRecord tacticInfo = null;
	
	public int FightPower	= 0;
	public int ArmNum = 0;		// 兵数上限
	/// <summary>
	/// The level comes from the slot 0 hero's tacticLevel entry for this tactic, or 0 with no hero.
	/// The record id is tactic id times 100 plus level, so tactic 3 at level 5 looks up 305.
	/// </summary>
	public void refresh()
	{
		HeroInfo info = null;
		if(units[0] != null)
		{
			info = (HeroInfo)units[0].info;
			tacticlevel = info.tacticLevel[tacitcID];
		}
		else
		{
			tacticlevel = 0;
		}
        tacticInfo = DBCManager.getDBC("Tactic").getRecord("id", GenTacticDBID(tacitcID, tacticlevel).ToString());
        // On a missing record, code, cell states and the city keep their previous values.
        if (tacticInfo == null)
        {
            Logger.LogError("Load Tactic info error!");
            return;
        }
        this.code = tacticInfo.get("code").intVal();
        for (int i = 0; i < MaxTacticCellNum; i++)
        {
            this.cells[i].state = calculateCellType(this.code, getTacticState(), i);
            // Every cell is emptied, so any placed units are dropped on each refresh.
            this.cells[i].Clear();
        }
        BaseInfo city = BaseInfo.Gen(BaseInfo.TYPE_CITY, this.scene, this.userlevel);
        this.city.units[0] = GameData.Unit.Gen(city, 1);
	}
	
	// 判断出征队中上阵的英雄
    public bool isSlotActive(int slot)
    {
        bool ret = false;
        // Slots 0, 1 and 2 map to the main, vice A and vice B flags; any other slot gives false.
        switch (slot)
        {
        case 0: ret = (this.flag & FLAG_ACTIVE_MAIN) != 0;
            break;
        case 1:
            ret = (this.flag & FLAG_ACTIVE_VICE_A) != 0;
            break;
        case 2:
            ret = (this.flag & FLAG_ACTIVE_VICE_B) != 0;
            break;
        }
        return ret;
    }
    // 判断出征队是否正在参战
    public bool isActive()
    {
        return (this.flag & FLAG_ACTIVE) != 0;
    }
	
	public int getTacticState()
	{
		return tacitcState;
	}
	

    /// <summary>
    /// State 0 reads column v4 and any other state reads v6. This depends on tacticInfo having been
    /// loaded by refresh.
    /// </summary>
    public int getBuffID()
    {
        if (getTacticState() == 0)
        {
            return this.tacticInfo.get("v4").intVal();
        }
        else
        {
            return this.tacticInfo.get("v6").intVal();
        }
    }

    /// <summary>
    /// Builds the same id as GenTacticDBID from an explicit level, so a buff can be read for a
    /// level other than the current one.
    /// </summary>
    public int getBuffID(int level)
    {
        if (getTacticState() == 0)
        {
            return DBCManager.getDBC("Tactic").findValue("v4", "id", (tacitcID * 100 + level).ToString()).intVal();
        }
        else
        {
            return DBCManager.getDBC("Tactic").findValue("v6", "id", (tacitcID * 100 + level).ToString()).intVal();
        }
    }
	
	/// <summary>
	/// Returns the hero slot whose server id matches, or -1; every filled hero slot is cast to
	/// HeroInfo.
	/// </summary>
	public int getHeroSlot(int id)
	{
		for(int i=0; i<MaxTacticHero; ++i)
		{
			if(this.units[i] != null)
			{
				HeroInfo info = (HeroInfo)this.units[i].info;
				if(info.serverID == id)
				{
					return i;
				}
			}
		}
		return -1;
	}

    /// <summary>
    /// Out-of-range slots are ignored. The same info only updates the count and keeps the existing
    /// Unit; a different info regenerates the slot.
    /// </summary>
    public void updateHero(int slot, HeroInfo info, int num)
    {
        if (slot < 0 || slot >= MaxTacticHero)
        {
            return;
        }
        if (units[slot] != null && units[slot].info == info)
        {
            units[slot].num = num;
        }
        else
        {
            units[slot] = GameData.Unit.Gen(info, num);
        }
    }

    /// <summary>
    /// Writes an 8-bit flag, a 4-bit tactic id and a 1-bit state, the order ResTactic reads back.
    /// </summary>
    public void pack(NetEvent evt)
    {
        evt.putInt(this.flag, 8);
        evt.putInt(this.tacitcID, 4);
		evt.putInt(tacitcState, 1);
    }

    public void ResTactic(NetEvent evt)
    {
        this.flag = evt.getInt(8);
        this.tacitcID = evt.getInt(4);
		this.tacitcState = evt.getInt(1);
        // Rebuilds cell states and empties all cells, so cell data must be read after this call.
        this.refresh();
    }

    public void ResHeros(NetEvent evt)
    {
        for (int i = 0; i < MaxTacticHero; ++i)
        {
            // Each of the three slots starts with a 1-bit presence marker; an absent slot reads
            // nothing more.
            int flag = evt.getInt(1);
            if (flag == 1)
            {
                int tag = evt.getInt(2);
                if (tag == BaseInfo.TYPE_HERO)
                {
                    int serverID = evt.getInt(32);
                    // The count width is the value of FLAG_REVERSE, which is 16 bits.
                    int num = evt.getInt(TacticInfo.FLAG_REVERSE);
                    HeroInfo info = null;
                    if (own == 0)
                    {
                        info = GameData.Unit.GetSelfHeroInfoByID(serverID);
                    }
                    else
                    {
                        info = GameData.Unit.GetOtherHeroInfoByID(serverID);
                    }
                    // A server id that resolves to nothing leaves the slot with null info and a
                    // count of 0.
                    if (info == null)
                    {
                        Logger.LogError("Res Self Tactic Heros Fail! with serverID [" + serverID + "]");
                        this.updateHero(i, null, 0);
                    }
                    else
                    {
                        this.updateHero(i, info, num);
                    }
                }
                else
                {
                    // After a non-hero tag, no further bits are read for this slot.
                    Logger.LogError("Res Self Tactic Heros Fail! with tag error!");
                    this.updateHero(i, null, 0);
                    continue;
                }
            }
            else
            {
                this.updateHero(i, null, 0);
            }
        }
    }

    public void ResCells(NetEvent evt)
    {
        // A 7-bit entry count, then for each entry a 7-bit cell index followed by that cell's
        // unpack data.
        int num = evt.getInt(7);
        for (int i = 0; i < num; ++i)
        {
            int index = evt.getInt(7);
            if (index < 0 || index >= MaxTacticCellNum)
            {
                // Indices 76 to 127 fit in 7 bits but have no cell; a throwaway cell consumes
                // their bits so the next entry starts at the right place.
                new TacticCell(own).unpack(evt);
                continue;
            }
            this.cells[index].unpack(evt);
        }
    }

    public int GetPopulation()
    {
        int population = 0;
        for (int i = 0; i < MaxTacticCellNum; ++i)
        {
            population += cells[i].GetPopulation();
        }
        return population;
    }

    public int GetArmNum()
    {
        int armnum = 0;
        for (int i = 0; i < MaxTacticCellNum; ++i)
        {
            armnum += cells[i].GetAICount();
        }
        return armnum;
    }
	
	/// <summary>
	/// Computes the same sum as GetPopulation.
	/// </summary>
	public int GetFightPopu()
    {
        int population = 0;
        for (int i = 0; i < MaxTacticCellNum; ++i)
        {
            population += cells[i].GetPopulation();
        }
        return population;
    }
	
	public int GetPlaceByType(int type)
	{
		int num = 0;
		for(int i=0; i<MaxTacticCellNum; ++i)
		{
			num += cells[i].GetPlaceByType(type);
		}
		return num;
	}
	
	public int GetTacticDBID()
	{
		return GenTacticDBID(tacitcID, tacticlevel);
	}
	
	/// <summary>
	/// Record id scheme: tactic id times 100 plus level, so levels are assumed to stay below 100.
	/// </summary>
	public static int GenTacticDBID(int id, int level)
	{
		return id*100 + level;
	}
	
    public int getArmSize(int type)
    {
        int sum = 0;
        for (int j = 0; j < MaxTacticCellNum; ++j)
        {
            if (cells[j] != null)
            {
                sum += cells[j].getArmSize(type);
            }
        }
        return sum;
    }
	
	/// <summary>
	/// Reads column "Arm" followed by the type number, for example Arm2 for type 2, from the record
	/// loaded by refresh.
	/// </summary>
	public int getMaxArm(int type)
	{
		return tacticInfo.get("Arm"+type).intVal();
	}
	
	/// <summary>
	/// Defence setup: level goes to 0 and the code mask is not used. Cells 0 to 61 become available
	/// and 62 to 65 unavailable, because the test is i &gt; 61. Units are not cleared.
	/// </summary>
	public void refreshDefend()
	{
		this.tacticlevel = 0;
		for (int i = 0; i < MaxDefendCellNum; i++)
        {
			if(i > (MaxDefendCellNum - 5))
			{
				this.cells[i].state = TacticCell.Cell_UnAdapter;
			}
			else
			{
				this.cells[i].state = TacticCell.Cell_Adapter;
			}
        }
		
        BaseInfo city = BaseInfo.Gen(BaseInfo.TYPE_CITY, this.scene, 0);
        this.city.units[0] = GameData.Unit.Gen(city, 1);
	}

	/// <summary>
	/// League setup marks all 76 cells available and empties them, then builds the city with level
	/// 1.
	/// </summary>
	public void refreshLeagueTactic()
	{
		
		for (int i = 0; i < MaxTacticCellNum; i++)
        {
            this.cells[i].state = TacticCell.Cell_Adapter;
            this.cells[i].Clear();
        }
        BaseInfo city = BaseInfo.Gen(BaseInfo.TYPE_CITY, this.scene, 1);
        this.city.units[0] = GameData.Unit.Gen(city, 1);
	}
}
