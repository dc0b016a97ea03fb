/*
 * Deactivates its parent when destroyed as that parent's only remaining child.
 */
using UnityEngine;

public class PopGuiObject : MonoBehaviour {

    void OnDestroy()
    {
        if (transform.parent != null && transform.parent.GetChildCount() == 1)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }
}
