using UnityEngine;

/// <summary>
/// Game window
/// </summary>
//-----------------------------------------------------------------
// GUIGame 
//-----------------------------------------------------------------
public abstract class GUIGame : MonoBehaviour
{
}
