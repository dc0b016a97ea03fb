/*
 * Plays timed visual effects on a game object. EffectObject reads one row of the "Effect" table by
 * id and turns each filled effect slot into an EffectItem bound to the object's transform; upDate
 * ticks those items and stop tears them down. Impact is a component holding ImpactItem entries,
 * each pairing a caller-given serial and a lifetime with its own EffectObject. Its Update advances
 * each entry every frame and stops and drops those whose time has run out, while removeImpact
 * drops entries by serial on demand.
 */
using System.Collections;
using UnityEngine;

public class EffectObject
{
    
    const int MAXEFFECT = 5;                        // 一个特效最多有几个子特效

    DBCRecord mEffectInfo;                           // 特效角色信息
    ArrayList mEffectArray = new ArrayList();       // 特效数组

    public GameObject mObject;                      // 绑定物体
    public int mEffectID;
    bool mActive;

    /// <summary>
    /// Shared table cache, filled on first use by the speed overload only; the other overload looks
    /// the table up on every call.
    /// </summary>
    static DBCItem mEffectDBC = null;

    // 初始化特效
    public bool initialize(GameObject obj, int id, float speed)
    {
        if (mEffectDBC == null)
        {
            mEffectDBC = DBCManager.getDBC("Effect");
        }
        mObject = obj;
        mEffectID = id;
        mEffectInfo = mEffectDBC.getRecord("id", id.ToString());
        if (mEffectInfo == null)
            return false;

        // Slots come from columns effect0 to effect4 with matching binding, beginTime and
        // effectTime columns; a slot whose model id is zero or below is skipped, so an effect can
        // end up with no items.
        for (int i = 0; i < MAXEFFECT; ++i)
        {
            int modelid = mEffectInfo.get("effect" + i).intVal();
            if (modelid > 0)
            {
                EffectItem effItem = new EffectItem(mObject.transform);
                effItem.ModelID = modelid;
                effItem.Binding = mEffectInfo.get("binding" + i).strVal();
                effItem.BeginSinceAction = mEffectInfo.get("beginTime" + i).floatVal();
                effItem.ActionTickTime = 0.0f;
                effItem.LastTime = mEffectInfo.get("effectTime" + i).floatVal();

                // Start delay and duration are divided by speed, e.g. beginTime 1.0 and effectTime
                // 2.0 at speed 2 become 0.5 and 1.0; EffectSpeed is set only when speed differs
                // from 1.
                if (speed != 1.0f)
                {
                    effItem.BeginSinceAction = effItem.BeginSinceAction / speed;
                    effItem.LastTime = effItem.LastTime / speed;
                    effItem.EffectSpeed = speed;
                }
                // Items are appended to the existing list, so a second initialize without stop
                // adds to what is already there.
                mEffectArray.Add(effItem);
            }
        }
        mActive = true;
        return true;
    }
    // 初始化特效
    public bool initialize(GameObject obj, int id)
    {
        mObject = obj;
        mEffectID = id;
        mEffectInfo = DBCManager.getDBC("Effect").getRecord("id", id.ToString());
        if (mEffectInfo == null)
            return false;

        for (int i = 0; i < MAXEFFECT; ++i)
        {
            int modelid = mEffectInfo.get("effect" + i).intVal();
            if (modelid > 0)
            {
                EffectItem effItem = new EffectItem(mObject.transform);
                effItem.ModelID = modelid;
                effItem.Binding = mEffectInfo.get("binding" + i).strVal();
                effItem.BeginSinceAction = mEffectInfo.get("beginTime" + i).floatVal();
                effItem.ActionTickTime = 0.0f;
                effItem.LastTime = mEffectInfo.get("effectTime" + i).floatVal();

                mEffectArray.Add(effItem);
            }
        }
        mActive = true;
        return true;
    }


    // 刷新
    public void upDate()
    {
        if (!mActive)
            return;

        int arrayCount = mEffectArray.Count;
        for (int i = 0; i < arrayCount; ++i)
        {
            EffectItem effItem = (EffectItem)mEffectArray[i];
            effItem.update();
        }

    }

    // 停止
    public void stop()
    {
        // 销毁特效
        int arrayCount = mEffectArray.Count;
        for (int i = 0; i < arrayCount; ++i)
        {
            EffectItem effItem = (EffectItem)mEffectArray[i];
            effItem.stop();
        }
        mEffectArray.Clear();
        mActive = false;
    }
}

public class ImpactItem
{
    public string serial;
    public float tickTime;
    public float lastTime;
    public EffectObject Effect;
}
public class Impact : MonoBehaviour
{
    public ArrayList mImpactList = new ArrayList();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Walks backwards so removing the current entry does not shift entries still to be
        // visited.
        for (int i = mImpactList.Count - 1; i >= 0; i--)
        {
            ImpactItem item = (ImpactItem)mImpactList[i];
            item.tickTime += Time.deltaTime;
            // A lastTime of -1 means the entry never expires; otherwise it stops on the first
            // frame its summed deltas exceed lastTime, e.g. lastTime 3 ends just after 3 seconds.
            if (item.tickTime > item.lastTime && item.lastTime != -1.0f)
            {
                item.Effect.stop();
                mImpactList.Remove(item);
            }
            else
                item.Effect.upDate();
        }
    }

    public void addImpact(int id,string serial, float lastTime)
    {
        ImpactItem impactItem = new ImpactItem();
        impactItem.serial = serial;
        impactItem.Effect = new EffectObject();
        // stop empties the item list and clears the active flag before initialize fills it;
        // initialize's result is ignored, so an unknown id still adds an entry whose effect stays
        // inactive.
        impactItem.Effect.stop();
        impactItem.Effect.initialize(gameObject, id);
        impactItem.tickTime = 0.0f;
        impactItem.lastTime = lastTime;
        mImpactList.Add(impactItem);
    }
    public void removeImpact(string serial)
    {
        // Removes every entry carrying this serial, not only the first.
        for (int i = mImpactList.Count - 1; i >= 0; i--)
        {
            ImpactItem item = (ImpactItem)mImpactList[i];
            if (item.serial == serial)
            {
                item.Effect.stop();
                mImpactList.Remove(item);
            }
        }
    }
    public int getImpactCount()
    {
        return mImpactList.Count;
    }
    public string getImpactSerial(int index)
    {
        // Out-of-range indexes yield an empty string instead of throwing.
        if (index < 0||index >= mImpactList.Count)
            return string.Empty;
        ImpactItem item = (ImpactItem)mImpactList[index];
        return item.serial;
    }
}
