/*
 * Keeps the active impact objects for each target and ticks them. ActiveImpact and StopImpact do
 * not change the live table at once: additions wait in mWaitHash and removals wait in
 * mDestroyList. Each onTick first merges the waiting additions, then applies the removals, and
 * only then ticks every stored object.
 */
using UnityEngine;
using System.Collections;
public class ImpactSystem : MonoBehaviour {
    Hashtable mWaitHash = new Hashtable();
    Hashtable mImpactHash = new Hashtable();
    ArrayList mDestroyList = new ArrayList();
    void Start () {
        mImpactHash.Clear();
        mDestroyList.Clear();
    }

    public void onTick(){
        AddWaitHash();
        CleanDestroyList();
        foreach(DictionaryEntry pair in mImpactHash){
            ArrayList tmpList = (ArrayList)pair.Value;
            foreach(ImpactObject obj in tmpList){
                obj.onTick();
            }
        }
    }

    /// <summary>
    /// Objects with a null target are dropped. Others wait in mWaitHash until the next onTick
    /// merges them and ticks them in that same call.
    /// </summary>
    public void ActiveImpact(ImpactObject obj)
    {
        ArrayList children;
        if(obj.target != null)
        {
            if(mWaitHash.Contains(obj.target)){
                children = (ArrayList)mWaitHash[obj.target];
                children.Add(obj);
            }else{
                children = new ArrayList();
                children.Add(obj);
                mWaitHash.Add(obj.target,children);
            }
        }
    }

    /// <summary>
    /// The object is removed at the start of the next onTick, before any object is ticked.
    /// </summary>
    public void StopImpact(ImpactObject obj)
    {
        mDestroyList.Add(obj);
    }

    public void CleanDestroyList()
    {
        foreach(ImpactObject obj in mDestroyList)
        {
            if(obj.target != null)
            {
                if(mImpactHash.Contains(obj.target)){
                    ArrayList children = (ArrayList)mImpactHash[obj.target];
                    children.Remove(obj);
                }}
        }
        mDestroyList.Clear();

    }

    public void AddWaitHash()
    {
        foreach(DictionaryEntry pair in mWaitHash)
        {
            AIObject cur = (AIObject)pair.Key;
            ArrayList curList = (ArrayList)pair.Value;
            if(mImpactHash.Contains(cur)){
                ArrayList savList = (ArrayList)mImpactHash[cur];
                foreach(ImpactObject obj in curList)
                {
                    savList.Add(obj);
                }
            }else{
                // The queued ArrayList is stored as is. Only mWaitHash's entries are cleared
                // afterwards, so the list stays intact in mImpactHash.
                mImpactHash.Add(cur,curList);
            }
        }
        mWaitHash.Clear();
    }

    public void AddWaitImpact()
    {
    }

    public ArrayList GetImpactArray(AIObject ai){

        if(mImpactHash.Contains(ai))
            return (ArrayList)mImpactHash[ai];

        // For an unknown target, a fresh empty list is returned, so adding to it registers
        // nothing.
        return new ArrayList();
    }
}
