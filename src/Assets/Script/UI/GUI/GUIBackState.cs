/*
 * Hooks an optional return button so that a click asks GUISystem to go back to the previous state.
 */
using UnityEngine;
//-----------------------------------------------------------------
// GUIBackState
//-----------------------------------------------------------------
public class GUIBackState : MonoBehaviour {
	
    public UIButton _Return;
    //-------------------------------------------------------------
    void Start()
    {
        // If no button is assigned, nothing is hooked up.
        if (_Return != null)
            _Return.onClick = Return ;
     }
    void Return(object arg)
    {
        GUISystem.Return();
    }
}
