/*
 * Small popup whose close button destroys its own game object.
 */
using UnityEngine;

public class GUIEvent_WorldBoss_Manual : MonoBehaviour
{
    [SerializeField]
    public UIButton m_Close;

    void Start()
    {
        m_Close.onClick = Close;
    }

    void Close(object arg)
    {
        DestroyObject(gameObject);
    }
}
