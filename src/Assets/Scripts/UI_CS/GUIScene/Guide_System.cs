/*
 * When the button is clicked, pushes a GUIDE_SYSTEM event with _SystemID as its only argument and
 * destroys this guide object.
 */
using UnityEngine;
using System.Collections;

public class Guide_System : MonoBehaviour
{
    public UIButton _ActionButton;
    public int _SystemID;

    void Start()
    {
        _ActionButton.onClick = DoAction;
    }

    void DoAction(object arg)
    {
        ArrayList args = new ArrayList();
        // Receivers find the system id as a boxed int at index 0.
        args.Add(_SystemID);
        EventSystem.PushEvent("GUIDE_SYSTEM",args);
        Destroy(gameObject);
    }
}
