using UnityEngine;

/// <summary>
/// Empty component; attaching it adds no behaviour.
/// </summary>
public class GUILeague : MonoBehaviour 
{
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
