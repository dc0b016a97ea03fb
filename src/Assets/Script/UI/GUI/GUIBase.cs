/*
 * Abstract base for GUI panels that carries state numbers and a layer name; Show makes the panel
 * visible and opens its back state.
 */
using UnityEngine;
/// <summary>
/// GUI 系统
/// </summary>
//-----------------------------------------------------------------
// GUIBase
//-----------------------------------------------------------------
public abstract class GUIBase : MonoBehaviour {
	
	public int _BackState;
	public int _ReturnState;
	public float _StartTime;
	
	private string _LayerName;
	
	public string LayerName
	{
		get
		{
			return _LayerName;
		}
		set
		{
			_LayerName = value;
		}
	}
	
	public void Show()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		// With _BackState 3, this opens "BackState_3".
		GUISystem.Open("BackState_" + _BackState);
	}
	
}
