/*
 * Static helpers that create game objects. GenerateMain returns the main procedure object, reusing
 * an existing instance. Generate creates models looked up by ID in the "Models" table and loaded
 * through the resource manager. GenerateScene loads scenes additively. The hit and skill-name
 * boards are opened through GUISystem. Track paths, circles, trails, range decals and bullet radii
 * are instantiated from Resources prefabs. Model and board creation finish in callbacks, while the
 * other helpers return the instance directly.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Generate calls this with the new instance, or with null when the node, the loaded object or
    /// the instance is missing.
    /// </summary>
    public delegate void FinishGenerator(GameObject obj);

    /// <summary>
    /// Generate places the instance under mParent at local position mPosition and sets its layer to
    /// mLayer.
    /// </summary>
    public class ModelInfo
    {
        public int mModelID;
        public Transform mParent;
        public int mLayer;
        public Vector3 mPosition;

        /// <summary>
        /// Shared cache of the "Models" table, filled by the first Generate call and reused after
        /// that.
        /// </summary>
        public static DBCItem _ModelDBC = null;
    }

    public static GameObject GenerateMain()
    {
        // The search uses the name Unity gives a clone of the MainProcedure prefab, so later calls
        // find the first instance instead of creating another.
        GameObject mainObj = GameObject.Find("MainProcedure(Clone)");
        if (mainObj == null)
        {
            mainObj = (GameObject)Instantiate(Resources.Load("Base/Main/MainProcedure", typeof(GameObject)));
        }

        return mainObj;
    }

    public static void Generate(ModelInfo info, FinishGenerator fun)
    {
        if (ModelInfo._ModelDBC == null)
            ModelInfo._ModelDBC = DBCManager.getDBC("Models");

        // The record is found by the model ID turned into a string. Its "group" selects the
        // resource node and its "name" selects the object within that node.
        DBCRecord model = ModelInfo._ModelDBC.getRecord("id", info.mModelID.ToString());
        ResourceNode ressusb = ResourceManager.getNode(model.get("group").strVal());
        if (ressusb == null)
        {
            Logger.LogError("ResouceManager load Model fail! [" + model.get("id").strVal() + "]");
            // When the node is missing, the callback receives null right away, before Generate
            // returns.
            fun(null);
            return;
        }

        // The callback may run after Generate has returned, so it keeps using the info and fun
        // that were captured here.
        ressusb.LoadObject(model.get("name").strVal()
            , delegate(GameObject obj)
            {
                if (obj == null)
                {
                    fun(null);
                }
                else
                {
                    GameObject go = (GameObject)Instantiate(obj);
                    if (go == null)
                    {
                        fun(null);
                        return;
                    }
                    go.layer = info.mLayer;
                    go.transform.parent = info.mParent;
                    go.transform.localPosition = info.mPosition;
                    // Local scale is reset to one whatever scale the prefab carries.
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.localRotation = go.transform.rotation;
                    fun(go);
                }
            });
    }

    public static AsyncOperation GenerateScene(string scene)
    {
        // Additive loading keeps the scenes already loaded, and callers can poll the returned
        // AsyncOperation for progress.
        return Application.LoadLevelAdditiveAsync(scene);
    }

    public static void GenerateBeHit(int index, Transform hud, string text)
    {
        GameObject go = null;
        // For example, index 2 opens "BeHitBoard_2". When text is empty, the label keeps the text
        // the board already has.
        GUISystem.Open("BeHitBoard_" + index.ToString(), delegate(GameObject objUI) {
            go = objUI;
            go.transform.parent = hud;
            go.transform.localScale = new Vector3(18, 18, 1);
            go.transform.localPosition = new Vector3(0, 0, -1);
            if(text != string.Empty)
                go.GetComponent<UILabel>().text = text;
        });
    }

    public static void GenerateSkillName(Transform hud, string text)
    {
        GameObject go = null;
        GUISystem.Open("BeHitBoard_Skill", delegate(GameObject objUI) {
            go = objUI;
            go.transform.parent = hud;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0, -10);
            // On this board the label sits on the child named "Text", not on the root as in
            // GenerateBeHit.
            if (text != string.Empty)
                go.transform.Find("Text").GetComponent<UILabel>().text = text;
        });
    }

    public static TrackPath GenerateTrackPath(int id)
    {
        // For example, id 5 loads "TrackPath/TrackPath_5".
        GameObject tp = (GameObject)Instantiate(Resources.Load("TrackPath/TrackPath_" + id.ToString(), typeof(GameObject)));
        if (tp == null) return null;
        TrackPath path = tp.GetComponent<TrackPath>();
        return path;
    }

    public static GameObject GenerateCircle(int id)
    {
        GameObject circle = (GameObject)Instantiate(Resources.Load("Base/Circle/Circle_" + id.ToString(), typeof(GameObject)));
        return circle;
    }

    public static GameObject GenerateTrail(int id)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("Base/Trail/Trail_" + id.ToString(), typeof(GameObject)));
        return obj;
    }

    public static GameObject GenRangeDecal(Transform tran)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Logic/RangeDecal"));
        obj.transform.parent = tran;
        // The decal is placed 2 units above the parent's origin, in the parent's local space.
        obj.transform.localPosition = new Vector3(0f, 2f, 0f);
        return obj;
    }

    public static GameObject AddBulletRadius(GameObject obj, float radius)
    {
        GameObject gb = (GameObject)Instantiate(Resources.Load("Prefabs/Logic/BulletRadius"));
        gb.transform.parent = obj.transform;
        gb.transform.localPosition = Vector3.zero;
        gb.transform.localScale = new Vector3(1, 1, 1);
        // The prefab must have a SphereCollider. Its radius is in local units, so the parent's
        // scale also changes the effective size.
        gb.GetComponent<SphereCollider>().radius = radius;
        return gb;
    }
}
