/*
 * Stores BaseInfo entries twice: in a Hashtable keyed by id for lookup and in a List for order and
 * index access. Every add or remove updates both stores.
 */
using System.Collections.Generic;
using System.Collections;

public class InfoContainer
{
    private Hashtable _InfoHash = new Hashtable();
    private List<BaseInfo> _InfoList = new List<BaseInfo>();

    /// <summary>
    /// Hashtable.Add throws on a duplicate id before the list is touched, so the two stores stay in
    /// step.
    /// </summary>
    public void push(int id, BaseInfo obj)
    {
        _InfoHash.Add(id, obj);
        _InfoList.Add(obj);
    }

    public BaseInfo get(int id)
    {
        if(_InfoHash.Contains(id)){
            return (BaseInfo)_InfoHash[id];
        }

        return null;
    }

    public BaseInfo getByIndex(int index)
    {
        if (index < 0 || index >= _InfoList.Count)
        {
            return null;
        }
        return _InfoList[index];
    }

    public int getIndex(BaseInfo info)
    {
        if (info == null)
        {
            return -1;
        }

        for (int i = 0; i < getCount(); i++)
        {
            if (getByIndex(i) == info)
            {
                return i;
            }
        }

        return -1;
    }

    public int getCount()
    {
        return _InfoList.Count;
    }


    public void pop(int id)
    {
        BaseInfo info = get(id);
        if (info != null)
        {
            _InfoHash.Remove(id);
            _InfoList.Remove(info);
        }
    }

    public void popByIndex(int index)
    {
        BaseInfo info = getByIndex(index);
        if (info != null)
        {
            // The id is not known here, so the hash is scanned for the same object; breaking right
            // after Remove ends the enumeration before it can fail.
            foreach (DictionaryEntry de in _InfoHash)
            {
                if (de.Value == info)
                {
                    _InfoHash.Remove(de.Key);
                    break;
                }                
            }

            _InfoList.Remove(info);
        }
    }

    public void clear()
    {
        _InfoHash.Clear();
        _InfoList.Clear();
    }

    /// <summary>
    /// Reorders only the list, ascending by id, so indexes from getByIndex change while id lookups
    /// do not.
    /// </summary>
    public void Sort()
    {
        _InfoList.Sort(SortByID);
    }
    private int SortByID(BaseInfo x, BaseInfo y)
    {
        return x.id - y.id;
    }
}
