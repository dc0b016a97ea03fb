/*
 * Tracks troop stacks, where each Unit pairs a BaseInfo with a count and multiplies that info's
 * per-unit values by the count. UnitList keeps its stacks in ascending order of info id. Stacks
 * are found by BaseInfo reference or by id, and new stacks come from GameData.Unit.Gen and are
 * placed before the first larger id. List totals add up every stack.
 */
using System.Collections.Generic;

public class Unit
{
    public BaseInfo info;
    public int num;

    /// <summary>
    /// Copies the info reference and the count into a new Unit, so both share one BaseInfo.
    /// </summary>
    public Unit Clone()
    {
        return new Unit() { info = this.info, num = this.num };
    }

    /// <summary>
    /// Per-unit value times count, e.g. 3 population per unit with num 10 gives 30; GetPlace and
    /// GetCombat use the same rule.
    /// </summary>
    public int GetPopulation()
    {
        return info.GetPopulation() * num;
    }
    public int GetPlace()
    {
        return info.GetPlace() * num;
    }
    public int GetCombat()
    {
        return info.getCombat() * num;
    }
}

public class UnitList
{
    List<Unit> _UnitList = new List<Unit>();

    /// <summary>
    /// The new list holds the same Unit objects, so a change to num made through one list shows in
    /// the other.
    /// </summary>
    public UnitList Clone()
    {
        UnitList unitList = new UnitList();
        for (int i = 0; i < _UnitList.Count; i++)
        {
            unitList._UnitList.Add(_UnitList[i]);
        }

        return unitList;
    }

    public void Clear()
    {
        _UnitList.Clear();
    }

    public int GetCount()
    {
        return _UnitList.Count;
    }
    public int GetPopulation()
    {
        int count = 0;
        for (int i = 0; i < _UnitList.Count; i++)
        {
            count += _UnitList[i].GetPopulation();
        }

        return count;
    }
    /// <summary>
    /// Total head count over all stacks, skipping null entries, whereas GetPopulation adds up each
    /// stack's weighted population.
    /// </summary>
    public int GetArmNum()
    {
        int num = 0;
        for (int i = 0; i < _UnitList.Count; i++)
        {
            if (_UnitList[i] != null)
            {
                num += _UnitList[i].num;
            }
        }
        return num;
    }

    public Unit GetUnitByIndex(int index)
    {
        if (index < 0 || index >= _UnitList.Count)
        {
            return null;
        }

        return _UnitList[index];
    }
    public Unit GetUnitByID(int id)
    {
        for (int i = 0; i < _UnitList.Count; i++)
        {
            Unit unit = _UnitList[i];
            if (unit.info.id == id)
            {
                return unit;
            }
        }

        return null;
    }
    public Unit GetUnitByBaseInfo(BaseInfo info)
    {
        for (int i = 0; i < _UnitList.Count; i++)
        {
            Unit unit = _UnitList[i];
            if (unit.info == info)
            {
                return unit;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets a stack's count outright and creates the stack if this info is absent; the count is
    /// stored as given, even zero or negative, because only IncreaseUnit removes stacks.
    /// </summary>
    public void resetUnit(BaseInfo info, int num)
    {
        if (info == null)
        {
            return; 
        }

        Unit unit = GetUnitByBaseInfo(info);
        if (unit != null)
        {
            unit.num = num;
        }
        else
        {
            unit = GameData.Unit.Gen(info, num);

            bool inserToList = false;
            // Keeps ascending id order, e.g. ids 2, 5, 9 plus a new 6 gives 2, 5, 6, 9; an equal
            // id goes after the existing one, and with no larger id the stack is appended.
            for (int i = 0; i < _UnitList.Count; ++i)
            {
                Unit otherInfo = _UnitList[i];
                if (unit.info.id < otherInfo.info.id)
                {
                    _UnitList.Insert(i, unit);
                    inserToList = true;
                    break;
                }
            }
            if (!inserToList)
                _UnitList.Add(unit);
        }
    }

    /// <summary>
    /// Adds a signed delta, e.g. num 5 with increase -7 gives -2 and the stack is removed; an
    /// absent info is only added when increase is positive.
    /// </summary>
    public void IncreaseUnit(BaseInfo info, int increase)
    {
        if (info == null)
        {
            return;
        }

        Unit unit = GetUnitByBaseInfo(info);
        if (unit != null)
        {
            int count = unit.num + increase;
            if (count <= 0)
            {
                _UnitList.Remove(unit);
            }
            else
            {
                unit.num = count;
            }
        }
        else
        {
            if (increase > 0)
            {
                unit = GameData.Unit.Gen(info, increase);

                bool inserToList = false;
                for (int i = 0; i < _UnitList.Count; ++i)
                {
                    Unit otherInfo = _UnitList[i];
                    if (unit.info.id < otherInfo.info.id)
                    {
                        _UnitList.Insert(i, unit);
                        inserToList = true;
                        break;
                    }
                }
                if (!inserToList)
                    _UnitList.Add(unit);
            }
        }
    }
}
