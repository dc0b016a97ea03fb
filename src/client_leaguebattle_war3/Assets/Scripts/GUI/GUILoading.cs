/*
 * Component that only exposes one label, info, and has no behaviour of its own.
 */
using UnityEngine;

public class GUILoading : MonoBehaviour {
	public UILabel info;
}
