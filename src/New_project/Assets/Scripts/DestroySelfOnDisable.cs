/*
 * Destroys its GameObject as soon as this component or the object is disabled.
 */
using UnityEngine;

public class DestroySelfOnDisable : MonoBehaviour
{
    void OnDisable()
    {
        GameObject.Destroy(this.gameObject);
    }
}
