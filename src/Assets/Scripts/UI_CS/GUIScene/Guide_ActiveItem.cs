/*
 * Destroys this guide object when its action button is clicked.
 */
using UnityEngine;

public class Guide_ActiveItem : MonoBehaviour
{
    public UIButton _ActionButton;
    public int _SystemID;

    void Start()
    {
        _ActionButton.onClick = DoAction;
    }

    void DoAction(object arg)
    {
        Destroy(gameObject);
    }
}
