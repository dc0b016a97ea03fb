/*
 * When the button is clicked, pushes a GUIDE_FUNCTION event with no arguments and destroys this
 * guide object.
 */
using UnityEngine;

public class Guide_Function : MonoBehaviour
{
    public UIButton _ActionButton;

    void Start()
    {
        this._ActionButton.onClick = this.DoAction;
    }

    void DoAction(object arg)
    {
        EventSystem.PushEvent("GUIDE_FUNCTION");
        Destroy(gameObject);
    }
}
