/*
 * Keeps the live model instances of one side, keyed by serial number, as children of this
 * transform, and builds them from inactive template models. The static ModelHash holds those
 * templates and every container shares it. When createObject finds no template for an id, it asks
 * Generator to build one and clones it in the callback; when a template exists, it clones it at
 * once. Either way the clone gets an optional HUD from SetHudContainer, and the caller receives
 * the clone or null through fun. Removal is deferred: removeObject and CleanContainer only queue
 * serials, and Update destroys the queued objects.
 */
using UnityEngine;
using System.Collections;

public class CharacterContainer : MonoBehaviour
{
    /// <summary>
    /// Maps model id to an inactive template GameObject that is only ever cloned, never shown;
    /// because it is static, a template built by one container serves all of them.
    /// </summary>
    public static Hashtable ModelHash = new Hashtable();


    public int mLayer;
    public string mCamp;

	Transform ModelContainer;

    GUIHudContainer m_HudContainer;

    /// <summary>
    /// Maps serial to the live clone; a serial stays here until cleanRemoveSerialList handles it,
    /// so findObject still returns it during the frame it was queued.
    /// </summary>
    Hashtable m_Container = new Hashtable();
    ArrayList mRemveSerialList = new ArrayList();

    void Awake()
    {

    }
    void Update()
    {
        cleanRemoveSerialList();
    }

    public void createObject(int serial, int id, Vector3 pos, int type, Generator.FinishGenerator fun)
    {
        // A serial that is already registered is rejected with fun(null), which keeps one object
        // per serial.
        if (m_Container.Contains(serial)) { fun(null); return; }
        GameObject obj = null;

        try
        {
            if (!ModelHash.ContainsKey(id))
            {
				if(ModelContainer==null)
				{
					// Templates are parented under the sibling child named "ModelContainer",
					// looked up once on first need.
					ModelContainer = this.transform.parent.Find("ModelContainer");
				}
                // The template is generated far away at (1000,1000,1000) and then deactivated, so
                // it never appears among the placed clones.
                Generator.Generate(new Generator.ModelInfo { mModelID = id, mParent = ModelContainer, mPosition = new Vector3(1000, 1000, 1000), mLayer = mLayer },
                    delegate(GameObject obj1)
                   {
                       // The id is checked again because another request for the same id may have
                       // stored a template first; the new model is then destroyed and the stored
                       // one is cloned instead.
                       if (ModelHash.ContainsKey(id))
                       {
                           GameObject.Destroy(obj1);
                           obj = (GameObject)ModelHash[id];
                       }
                       else
                       {
                           obj = obj1;
                           obj.SetActive(false);
                           ModelHash.Add(id, obj);
                       }
                       // Only the clone is placed at pos relative to this container, with unit
                       // scale and this container's layer.
                       obj = (GameObject)GameObject.Instantiate(obj);
                       obj.transform.parent = this.transform;
                       obj.transform.localPosition = pos;
                       obj.layer = mLayer;
                       obj.transform.localScale = Vector3.one;
                       obj.SetActive(true);
                       if (m_HudContainer != null)
                       {
                           m_HudContainer.GenHud(obj, type);
                       }
                       m_Container.Add(serial, obj);
                       fun(obj);
                   });
                // The callback registers the object and calls fun itself, so this path must skip
                // the registration after the try block.
                return;
            }
            else
            {
                obj = (GameObject)ModelHash[id];
                obj = (GameObject)GameObject.Instantiate(obj);
                obj.transform.parent = this.transform;
                obj.transform.localPosition = pos;
                obj.layer = mLayer;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
            }
        }
        catch (System.Exception e)
        {
            // A synchronous failure is logged with the model id and reported to the caller as
            // fun(null), and nothing is registered.
            string errStr = "Character Container create object error : \n " + e.Message + "\n" + e.StackTrace +
                ".  id = " + id.ToString();
            Logger.LogError(errStr);
            fun(null);
            return;
        }
        m_Container.Add(serial, obj);
        if (m_HudContainer != null)
        {
            m_HudContainer.GenHud(obj, type);
        }
        fun(obj);
    }

    public void removeObject(int serial)
    {
        // Duplicate requests are ignored so each serial is queued once per frame.
        if (mRemveSerialList.Contains(serial))
            return;

        mRemveSerialList.Add(serial);

    }

    /// <summary>
    /// Cleans the container，移除所有对象
    /// 等容器变成大厅模式时 \+调用
    /// </summary>
    public void CleanContainer()
    {
        // Serials are only queued here, so m_Container is not changed while it is being
        // enumerated.
        foreach (DictionaryEntry pair in m_Container)
        {
            this.removeObject((int)pair.Key);
        }
    }

    /// <summary>
    /// Cleans the remove serial list.
    /// </summary>
    public void cleanRemoveSerialList()
    {
        // Each queued serial that is still registered is unregistered and destroyed; an unknown
        // serial is only logged, and the queue is emptied afterwards either way.
        foreach (int serial in mRemveSerialList)
        {
            GameObject obj = this.findObject(serial);
            if (obj != null)
            {
                m_Container.Remove(serial);
                GameObject.Destroy(obj);
            }
            else
            {
                Logger.LogInfo("remove object fail : [" + serial + "]");
            }
        }
        mRemveSerialList.Clear();
    }

    public GameObject findObject(int serial)
    {
        if (!m_Container.Contains(serial))
        {
            return null;
        }
        return (GameObject)m_Container[serial];
    }

    /// <summary>
    ///找所有范围内的物体
    /// </summary>
    /// <returns>The object.</returns>
    /// <param name="org">Org.</param>
    /// <param name="range">Range.</param>
    public ArrayList findObject(Vector2 org, float range)
    {
        ArrayList tArray = new ArrayList();
        // Matches compare world x with org.x and world z with org.y. A per-axis check rejects far
        // objects before the squared test, which is strict: with range 5, offsets 3 and 4 give 25,
        // which is not below 25, so that object is left out.
        foreach (DictionaryEntry pair in m_Container)
        {
            GameObject obj = (GameObject)(pair.Value);
            // A destroyed Unity object compares equal to null, so stale entries are skipped here.
            if (obj == null)
                continue;
            
            float x = 0.0f;
            float y = 0.0f;
            x = Mathf.Abs(obj.transform.position.x - org.x);
            if (x > range)
                continue;
            y = Mathf.Abs(obj.transform.position.z - org.y);
            if (y > range)
                continue;
            Vector2 tempV = new Vector2(x, y);

            if (tempV.sqrMagnitude < range * range)
                tArray.Add(obj);

        }
        return tArray;
    }
    /// <summary>
    /// Gets the container number.
    /// 返回容器数量
    /// </summary>
    /// <returns>The container length.</returns>
    public int GetCount()
    {
        return m_Container.Count;
    }

    /// <summary>
    /// Sets the hud container.
    /// </summary>
    /// <param name="hud">Hud.</param>
    public void SetHudContainer(GUIHudContainer hud)
    {
        m_HudContainer = hud;
    }


}
